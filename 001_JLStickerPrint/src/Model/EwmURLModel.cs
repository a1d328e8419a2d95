/*
 * Reply envelope whose nested Data holds three nullable strings: code, printcode and url. data
 * itself is not marked nullable.
 */
namespace JL_StickerPrint.Model
{
    public class EwmURLModel
    {
        public bool success { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }


        public class Data
        {
            public string? code { get; set; } 
            public string? printcode { get; set; } 
            public string? url { get; set; }
        }
    }
}
