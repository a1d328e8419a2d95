// 替身：打印机套件 PrintCut_DSRX（DS-RX1 打印机的设备库，无法获取）。不连接任何设备：InitSDK 答复未连接此类打印机，其余返回空值或 0。
namespace PrintCut_DSRX
{
    public class DS_RX1Control
    {
        /// <summary>
        /// 初始化打印机，1 为已连接
        /// </summary>
        public int InitSDK(string PrintName) => 0;

        public string GetPrintStatus() => string.Empty;

        public string GetSerialNmuber() => string.Empty;

        public int GetPICNmuber() => 0;

        public string GetMediaStr() => string.Empty;
    }
}
