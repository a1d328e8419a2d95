/*
 * Works as a confirm-or-cancel dialog laid out like QustionForm: SetMSG sets a translated title
 * and a message that is translated unless translate is false. The confirm button raises
 * eventhandle, the cancel button raises eventCelhandle, and both then close the window, so a fresh
 * instance is needed for every prompt.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace JL_StickerPrint
{
    /// <summary>
    /// UpdateKnifeFRM.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateKnifeFRM : Window
    {
        public UpdateKnifeFRM()
        {
            InitializeComponent();

        }
        public delegate void CelHandle();

        /// <summary>
        /// 取消
        /// </summary>
        public event CelHandle eventCelhandle;
        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            // Subscribers run before Close, so they still see the window open.
            eventCelhandle?.Invoke();
            Close();
        }

        public void SetMSG(string title, string msg, bool translate = true)
        {
            tb.Text = Command.PublicHelp.GetLanguageString(title);
            if (translate)
                tbmsg.Text = Command.PublicHelp.GetLanguageString(msg);
            else
            {
                tbmsg.Text = msg;
            }
        }
        public delegate void Handle();
        /// <summary>
        /// 确定
        /// </summary>
        public event Handle eventhandle;
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            eventhandle?.Invoke();
            Close();
        }



    }
}
