/*
 * Shows a cut-error warning that the user can either snooze or acknowledge. Snoozing hides the
 * window and runs a ten-second DispatcherTimer whose ticks show it again while
 * Command.PublicHelp.CutError is set and hide it otherwise. Acknowledging clears that shared flag,
 * stops the timer, hides the window and raises Resulteventhandle. ShowForm is true while the
 * warning is pending, shown or snoozed, and false once it is acknowledged or a tick finds the flag
 * cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace JL_StickerPrint
{
    /// <summary>
    /// CutErroForm.xaml 的交互逻辑
    /// </summary>
    public partial class CutErroForm : Window
    {
        public bool ShowForm { get; set; } = false;
        public CutErroForm()
        {
            InitializeComponent();
            
        }

        public void SetTB(string txt)
        {
            tb.Text = txt;
            
        }

        private System.Windows.Threading.DispatcherTimer timer;
        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            // The timer is built once and reused, so repeated snoozes never attach a second Tick
            // handler.
            if (timer == null)
            {
                timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = new TimeSpan(0, 0, 10);
                timer.Tick += new EventHandler(timer_Tick);
                timer.IsEnabled = true;
            }
            timer.Start();
            Hide();
            ShowForm = true;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (Command.PublicHelp.CutError)
            {
                Show();
                ShowForm = true;
            }
            else
            {
                Hide();
                ShowForm = false;
            }
        }

        public delegate void ResultHandle();
        /// <summary>
        /// 知道了
        /// </summary>
        public event ResultHandle Resulteventhandle;
        private void check_Click(object sender, RoutedEventArgs e)
        {
            Command.PublicHelp.CutError = false;
            ShowForm = false;
            timer?.Stop();
            Hide();
            Resulteventhandle?.Invoke();
        }
    }
}
