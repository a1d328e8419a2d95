/*
 * Dialog that asks for a reprint count. OK checks the text and passes a positive integer to the
 * Resulteventhandle subscribers before closing. Cancel closes without calling them.
 */
using System.Windows;

namespace JL_StickerPrint.HistoryForm
{
    /// <summary>
    /// MissionRegist.xaml 的交互逻辑：输入重打份数
    /// </summary>
    public partial class MissionRegist : Window
    {
        public delegate void ResultHandle(int count);
        /// <summary>
        /// 确定份数的回调
        /// </summary>
        public event ResultHandle Resulteventhandle;

        public MissionRegist()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 确定：份数须为不小于1的整数
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(numb.Text.Trim()))
            {
                QustionForm qf = new QustionForm();
                qf.SetMSG("提示", "参数不能为空", true);
                qf.Show();
                return;
            }
            // Some input is rejected with a message, and the dialog stays open: non-numeric text,
            // values that overflow int, and values below 1. For example, " 3 " is trimmed and
            // gives 3, while "0" and "2.5" are rejected.
            if (!int.TryParse(numb.Text.Trim(), out int count) || count < 1)
            {
                QustionForm qf = new QustionForm();
                qf.SetMSG("提示", "输入参数非法，请检查", true);
                qf.Show();
                return;
            }
            Resulteventhandle?.Invoke(count);
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
