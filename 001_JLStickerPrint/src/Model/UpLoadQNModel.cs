/*
 * Reply envelope whose token sits at the top level beside success and msg, not inside a data
 * object.
 */
namespace JL_StickerPrint.Model
{
    public class UpLoadQNModel
    {
        public bool success { get; set; }
        public string msg { get; set; }
        public string token { get; set; }
    }

}
