/*
 * Asks for the settings password, with a masked box passtext and a plain box passtextmw, only one
 * of them visible at a time. The eye button swaps them and copies the input across, and the check
 * compares the visible box's trimmed text with Command.PublicHelp.LockPassword. A match raises
 * eventhandle, resets both boxes to masked mode and hides the window; a mismatch clears the input
 * and shows a modal error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace JL_StickerPrint
{
    /// <summary>
    /// Pass.xaml 的交互逻辑
    /// </summary>
    public partial class Pass : Window
    {
        public Pass()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CheckPass();
        }

        public delegate void Handle();
        /// <summary>
        /// 通过设置密码的回调
        /// </summary>
        public event Handle eventhandle;
        /// <summary>
        /// 后台密码判定
        /// </summary>
        private void CheckPass()
        {
            // Trimming means " 1234 " is accepted where the stored password is "1234".
            string PassStr = passtext.Visibility == Visibility.Visible ? passtext.Password.Trim() : passtextmw.Text.Trim();
            if (PassStr == Command.PublicHelp.LockPassword)
            {
                //进入设置模式
                eventhandle();
                passtext.Clear();
                passtext.Visibility = Visibility.Visible;
                passtextmw.Clear();
                passtextmw.Visibility = Visibility.Hidden;
                // The window is hidden, not closed, so the same instance can ask again later.
                Hide();
            }
            else
            {
                QustionForm WindowInformation = new QustionForm();
                WindowInformation.SetMSG("提示", "密码错误");
                passtext.Clear();
                passtextmw.Clear();
                // The boxes stay in their current masked or plain mode after a wrong entry.
                WindowInformation.ShowDialog();
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Both boxes are reset and masked mode restored, as after a correct password.
            passtext.Clear();
            passtext.Visibility = Visibility.Visible;
            passtextmw.Clear();
            passtextmw.Visibility = Visibility.Hidden;
            Hide();
        }

        /// <summary>
        /// 密码显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
            if (passtextmw.Visibility == Visibility.Visible)
            {
                passtextmw.Visibility = Visibility.Hidden;
                passtext.Visibility = Visibility.Visible;
                // Copying the input on each switch keeps what was typed when the user toggles
                // visibility.
                passtext.Password = passtextmw.Text;
            }
            else
            {
                passtextmw.Visibility = Visibility.Visible;
                passtext.Visibility = Visibility.Hidden;
                passtextmw.Text = passtext.Password;
            }
        }
    }
}
