/*
 * A WPF window that dismisses itself from its Button_Click_8 handler, but only while the checkbox
 * cb is ticked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JL_StickerPrint.ErroForm
{
    /// <summary>
    /// UpdatePaper.xaml 的交互逻辑
    /// </summary>
    public partial class UpdatePaper : Window
    {
        public UpdatePaper()
        {
            InitializeComponent();
        }
        private void _closeTimer_Tick(object sender, EventArgs e)
        {

        }
        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            // An unticked box leaves the window open, so the user has to tick cb before this
            // button can close it.
            if (cb.IsChecked.Value)
            {
                this.Close();
            }
        }


        private void Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
