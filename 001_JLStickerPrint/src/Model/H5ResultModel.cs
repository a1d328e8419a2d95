/*
 * A flat record of twelve members, all strings, so callers must parse any counts or times among
 * them such as printNum or dtime.
 */
namespace JL_StickerPrint.Model
{
    public class H5ResultModel
    {
        public string ID { get; set; }
        public string printCode { get; set; }
        public string token { get; set; }
        public string userId { get; set; }
        public string dtime { get; set; }
        public string status { get; set; }
        public string imageList { get; set; }
        public string printNum { get; set; }
        public string cut { get; set; }
        public string whiteBorder { get; set; }
        public string printSize { get; set; }
        public string imgType { get; set; }
    }
}
