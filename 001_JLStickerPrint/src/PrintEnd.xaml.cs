/*
 * A notice window whose button hides it instead of closing it, so the same instance can be shown
 * again later.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace JL_StickerPrint
{
    /// <summary>
    /// PrintEnd.xaml 的交互逻辑
    /// </summary>
    public partial class PrintEnd : Window
    {
        public PrintEnd()
        {
            InitializeComponent();
            
        }

        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}
