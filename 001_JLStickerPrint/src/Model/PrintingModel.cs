namespace JL_StickerPrint.Model
{
    /// <summary>
    /// Local snapshot of kiosk, camera and printer state. The summaries list the known codes for
    /// each field.
    /// </summary>
    public class PrintingModel
    {
        /// <summary>
        /// 设备状态
        /// 0：离线
        /// 1：在线
        /// </summary>
        public int DeviceStatus { get; set; }
        /// <summary>
        /// 判断是否有连接摄像头状态
        /// 0：沒有连接
        /// 1：正在打开摄像头
        /// 2：打开摄像头失败
        /// 3：正在关闭摄像头
        /// 4：关闭摄像头失败
        /// </summary>
        public int CameraStatus { get; set; }
        /// <summary>
        /// 当前打印机的状态
        /// -1：打印机已开
        /// 0：未知异常
        /// 1：缺纸
        /// 2：打印机合盖
        /// 3：光盘异常
        /// 4：碳带用完
        /// 5：参数错误
        /// 6：等待打印
        /// 7：撕纸异常
        /// 10：打印机已关
        /// 11：硬件损坏
        /// 99：升级模式
        /// 100：打印机断开连接
        /// 101：打印机意外接入
        /// 102：连接失败
        /// 103：打开失败
        /// 104：打开成功
        /// 105：关闭失败
        /// 106：关闭成功
        /// 107：卡纸异常
        /// 108：运行中
        /// </summary>
        public int PrintStatus { get; set; }
        /// <summary>
        /// 剩余的打印纸数量
        /// </summary>
        public int PrintPageLeftOver { get; set; }
        /// <summary>
        /// 打印总数
        /// </summary>
        public int PrintPageTotal { get; set; }

    }


}
