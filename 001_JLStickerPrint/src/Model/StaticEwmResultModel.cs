/*
 * Reply envelope whose data is a nullable list of StaticH5ResultModel records. Each record uses
 * H5ResultModel's string member names minus ID, userId and whiteBorder, and its optional members
 * are marked nullable.
 */
using System.Collections.Generic;

namespace JL_StickerPrint.Model
{
    public class StaticEwmResultModel
    {
        public bool success { get; set; }
        public string msg { get; set; }
        public List<StaticH5ResultModel>? data { get; set; }
    }
    public class StaticH5ResultModel
    {
        public string printCode { get; set; }
        public string token { get; set; }
        public string status { get; set; }
        public string dtime { get; set; }
        public string? printNum { get; set; }
        public string? printSize { get; set; }
        public string? cut { get; set; }
        public string? imageList { get; set; }
        public string? imgType { get; set; }
    }

}
