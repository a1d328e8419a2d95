// 替身：HandyControl 控件库（NuGet 上无法获取）。只含 ControlSet.xaml、Pass.xaml 与 ControlSet 用到的成员。
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    /// <summary>
    /// 密码框：内含一个 WPF PasswordBox
    /// </summary>
    public class PasswordBox : System.Windows.Controls.ContentControl
    {
        private readonly System.Windows.Controls.PasswordBox box = new System.Windows.Controls.PasswordBox();

        public PasswordBox()
        {
            Content = box;
        }

        public string Password
        {
            get { return box.Password; }
            set { box.Password = value; }
        }

        public void Clear()
        {
            box.Clear();
        }
    }

    /// <summary>
    /// 附加属性：占位文字与清除按钮
    /// </summary>
    public static class InfoElement
    {
        /// <summary>
        /// This only stores the value. HandyControl's styles draw it as placeholder text, but
        /// nothing here does.
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.RegisterAttached("Placeholder", typeof(string), typeof(InfoElement));

        public static void SetPlaceholder(DependencyObject element, string value) => element.SetValue(PlaceholderProperty, value);

        public static string GetPlaceholder(DependencyObject element) => (string)element.GetValue(PlaceholderProperty);

        public static readonly DependencyProperty ShowClearButtonProperty =
            DependencyProperty.RegisterAttached("ShowClearButton", typeof(bool), typeof(InfoElement));

        public static void SetShowClearButton(DependencyObject element, bool value) => element.SetValue(ShowClearButtonProperty, value);

        public static bool GetShowClearButton(DependencyObject element) => (bool)element.GetValue(ShowClearButtonProperty);
    }

    /// <summary>
    /// 消息框
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// This opens WPF's standard MessageBox, unlike HandyControl, which shows its own styled
        /// message window.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            return System.Windows.MessageBox.Show(messageBoxText);
        }
    }
}
