/*
 * Every member is nullable, including success and the int counts, so an unset value reads as null
 * rather than false or 0.
 */
namespace JL_StickerPrint.Model
{
    public class PrintDeviceStatusModel
    {
        public bool? success { get; set; }
        public string? msg { get; set; }
        public int? allowPrintMaxNum { get; set; }
        public int? printPageTotal { get; set; }
        public string? printSn { get; set; }
        public int? maxCredit { get; set; }
    }

}
