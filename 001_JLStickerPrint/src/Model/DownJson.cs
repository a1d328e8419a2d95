/*
 * Plain record for one version entry. versionCode and clientVersionCode are typed object, dtime
 * and upTime are DateTime beside the upTimeStr text, and url and versionName may be null.
 */
using System;

namespace JL_StickerPrint.Model
{
    public class DownJson
    {
        public int id { get; set; }
        public object versionCode { get; set; }
        public string? versionName { get; set; }
        public string versionInfo { get; set; }
        public object clientVersionCode { get; set; }
        public object clientId { get; set; }
        public DateTime dtime { get; set; }
        public DateTime upTime { get; set; }
        public int force { get; set; }
        public string? url { get; set; }
        public string upTimeStr { get; set; }
        public int deviceType { get; set; }
        public int publish { get; set; }
    }
}
