/*
 * Same member names as DeviceConfigModel.Type, but deviceType and langId are strings here instead
 * of ints, so copying values across needs conversion such as ToString or int.Parse.
 */
namespace JL_StickerPrint.Model
{
    public class typeModel
    {
        public string lockPassword { get; set; }
        public string deviceType { get; set; }
        public string langId { get; set; }
        public int paperDirection { get; set; }
        public int bannerType { get; set; }
        public bool type1 { get; set; }
        public bool type2 { get; set; }
        public bool type3 { get; set; }
        public bool type4 { get; set; }
        public bool type5 { get; set; }
        public bool type6 { get; set; }
        public bool type7 { get; set; }
        public bool type8 { get; set; }
    }
}
