using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace JL_StickerPrint.Command
{
    /// <summary>
    /// Waitting.xaml 的交互逻辑
    /// </summary>
    public partial class Waitting : Window
    {
        /// <summary>
        /// Closes itself 10 seconds after it is created. The timer stops at its first tick.
        /// </summary>
        public Waitting()
        {
            InitializeComponent();
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 10); // 10秒间隔
            timer.Tick += t_Tick;
            timer.Start();
        }
        private void t_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            Close();
        } 
    }
}
