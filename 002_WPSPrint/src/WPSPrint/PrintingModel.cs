/*
 * Holds device, camera and print status codes plus page counts as plain integers, with no
 * validation.
 */
namespace WPSPrint
{
    public class PrintingModel
    {
        public int DeviceStatus { get; set; }
        public int CameraStatus { get; set; }
        public int PrintStatus { get; set; }
        public int PrintPageLeftOver { get; set; }
        public int PrintPageTotal { get; set; }
    }
}
