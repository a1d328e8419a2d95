/*
 * User control that shows one print job as a card with a preview image, a status text and icon,
 * and a progress bar. Callers set imgmsg first, then drive the card with SetStatus for waiting,
 * printing, done, cutting or paused, and with ActionPro to start or finish progress. A one-second
 * DispatcherTimer, shared by ActionPro, SetStatus and timer_Tick, creeps the bar toward 99 until
 * ActionPro(false) sets it to 100.
 */
using JL_StickerPrint.Command;
using JL_StickerPrint.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JL_StickerPrint
{
    /// <summary>
    /// PrintControl.xaml 的交互逻辑
    /// </summary>
    public partial class PrintControl : UserControl
    {
        public PrintControl()
        {
            InitializeComponent();
            // Creating an empty range here means size is non-null after construction.
            size = new ControlSize();
            ImageBrush imgbrush = new ImageBrush();
            // The background comes from the Img folder beside the executable on disk, not from a
            // pack resource, so the file must be present there.
            imgbrush.ImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img\\PhotoBG.png"));
            PhotoBG.Background = imgbrush;
        }

        public ControlSize size { get; set; }

        /// <summary>
        /// Job whose ImgPath supplies the preview; it must be set before SetStatus(0) or
        /// SetStatus(1), which both dereference it.
        /// </summary>
        public JsonMsg imgmsg { get; set; }

        /// <summary>
        /// Stays null until ActionPro(true) first runs, so before that, statuses 3 and 4 only
        /// change the text.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = null;
        /// <summary>
        /// Status codes: 0 waiting, 1 printing, 2 complete, 3 cutting, 4 paused; any other value
        /// changes nothing.
        /// </summary>
        public void SetStatus(int status, string ID)
        {
            switch (status)
            {
                case 0:
                    PrintSatusTxt.Text = PublicHelp.GetLanguageString("等待打印");
                    PrintSatusNum.Text = ID;
                    PrintSatusTxt.Foreground = new SolidColorBrush(Colors.DarkGray);
                    PrintSatusNum.Foreground = new SolidColorBrush(Colors.Black);
                    PrintSatusImg.Source = new BitmapImage(new Uri("pack://application:,,,/Img/Wait.png"));
                    PrintSatusboder.BorderBrush = new SolidColorBrush(Colors.Black);
                    PrintSatusboder.BorderThickness = new Thickness(0.5);
                    pro.Visibility = Visibility.Collapsed;
                    // new Uri with no UriKind requires an absolute path, so a relative ImgPath
                    // throws here.
                    PrintIMG.Source = new BitmapImage(new Uri(imgmsg.ImgPath));
                    break;
                case 1:
                    PrintSatusTxt.Text = PublicHelp.GetLanguageString("正在打印");
                    PrintSatusNum.Text = ID;
                    PrintSatusImg.Source = new BitmapImage(new Uri("pack://application:,,,/Img/Printing.png"));
                    // The green color is parsed once and shared by the border and both texts.
                    var key = (Color)ColorConverter.ConvertFromString("#8AE3BD");
                    PrintSatusboder.BorderBrush = new SolidColorBrush(key);
                    PrintSatusTxt.Foreground = new SolidColorBrush(key);
                    PrintSatusNum.Foreground = new SolidColorBrush(key);
                    PrintSatusboder.BorderThickness = new Thickness(5);
                    pro.Visibility = Visibility.Visible;
                    PrintIMG.Source = new BitmapImage(new Uri(imgmsg.ImgPath));
                    break;
                case 2:
                    PrintSatusTxt.Text = PublicHelp.GetLanguageString("任务完成");
                    PrintSatusTxt.Foreground = new SolidColorBrush(Colors.DarkGray);
                    PrintSatusNum.Foreground = new SolidColorBrush(Colors.Black);
                    PrintSatusImg.Source = new BitmapImage(new Uri("pack://application:,,,/Img/PrintSucces.png"));
                    PrintSatusboder.BorderBrush = new SolidColorBrush(Colors.Black);
                    PrintSatusboder.BorderThickness = new Thickness(0.5);
                    // Opacity is set only in this case; cases 0 and 1 leave it as it was, so a
                    // card that reaches 2 stays dimmed.
                    PrintSatusboder.Opacity = 0.3;
                    pro.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    // Cutting and pausing change only the text and resume or halt the existing
                    // timer; the border, icon and image keep their previous look.
                    PrintSatusTxt.Text = PublicHelp.GetLanguageString("切割中");
                    if (timer != null)
                    {
                        timer.Start();
                    }
                    break;
                case 4:
                    PrintSatusTxt.Text = PublicHelp.GetLanguageString("暂停中");
                    if (timer != null)
                    {
                        timer.Stop();
                    }
                    break;
            }
        }
        /// <summary>
        /// 是否显示进度
        /// </summary>
        /// <param name="ispro"></param>
        public void ActionPro(bool ispro)
        {
            // Each call with true stops the old timer and builds a new one.
            if (ispro)
            {
                pro.Value = 0;
                timer?.Stop();
                timer = new System.Windows.Threading.DispatcherTimer();
                // One tick per second at one unit per tick, so the bar goes from 0 to 99 in about
                // 99 seconds.
                timer.Interval = new TimeSpan(0, 0, 0, 1, 0);
                timer.Tick += new EventHandler(timer_Tick);
                // Setting IsEnabled starts the timer, so no separate Start call is needed.
                timer.IsEnabled = true;
            }
            else
            {
                // Finishing jumps straight to 100, however far the ticks have got.
                pro.Value = 100;
                if (timer != null)
                {
                    timer.Stop();
                }
            }
        }


        private void timer_Tick(object sender, EventArgs e)
        {
            // Ticks never pass 99, so only ActionPro(false) shows 100; for example, after 120
            // seconds the bar still reads 99.
            if (pro.Value < 99)
            {
                pro.Value = pro.Value + 1;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clearing the source on unload drops the control's reference to the bitmap before the
            // forced collection runs.
            PrintIMG.Source = null;
            GC.Collect();
        }
    }
}
