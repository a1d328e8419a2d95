/*
 * Serves as a two-button message box: SetMSG fills the title and message, confirm raises
 * eventhandle and cancel raises eventCelhandle, and either button then closes the window. A closed
 * window cannot be shown again, so each prompt needs a new instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace JL_StickerPrint
{
    /// <summary>
    /// QustionForm.xaml 的交互逻辑
    /// </summary>
    public partial class QustionForm : Window
    {
        public QustionForm()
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
            eventCelhandle?.Invoke();
            Close();
        }

        /// <summary>
        /// The title is always looked up with GetLanguageString; passing translate as false shows
        /// msg exactly as given.
        /// </summary>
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
            // Handlers run before Close, while the window is still open.
            eventhandle?.Invoke();
            Close();
        }



    }
}
