/*
 * Presents a topmost error screen whose message and image depend on the error type passed to
 * SetTB. Its snooze button hides it for ten-second periods, and each timer tick shows it again
 * while either Command.PublicHelp.CutError or PrintError is set. A second button, after
 * confirmation in a QustionForm, starts the cutter program from the local application data folder
 * and tries to connect the shared client to it on the loopback address and CutPort.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace JL_StickerPrint
{
    /// <summary>
    /// LockScreen.xaml 的交互逻辑
    /// </summary>
    public partial class LockScreen : Window
    {
        public bool ShowForm { get; set; } = false;
        public LockScreen()
        {
            InitializeComponent();
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Topmost = true;

        }

        private string imgtype
        {
            get; set;
        }
        public void SetTB(string TB,string type)
        {
            tb.Text = TB;
            
            // imgtype keeps the last type, so the image file is reloaded only when the type
            // changes; an unknown type leaves image and button as they were but is still recorded.
            if (type!= imgtype)
            {
                if (type == "PrintErro")
                {
                    img.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img\\PrintErro.png"));
                    refrenshcut.Visibility = Visibility.Hidden;
                }
                else if (type == "APIErro")
                {
                    img.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img\\APIErro.png"));
                    refrenshcut.Visibility = Visibility.Hidden;
                }
                else if (type == "CutErro")
                {
                    img.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img\\SBWX.png"));
                    // Only the cut-error type makes refrenshcut visible; the other two types hide
                    // it.
                    refrenshcut.Visibility = Visibility.Visible;
                }
            }
            
            
            imgtype = type;
        }

        private System.Windows.Threading.DispatcherTimer timer;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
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
            // The screen stays up while either error flag remains set, whichever type SetTB was
            // last called with.
            if (Command.PublicHelp.CutError||Command.PublicHelp.PrintError)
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

        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            QustionForm WindowInformation = new QustionForm();
            WindowInformation.SetMSG("提示", "您确定要打开切割机服务吗");
            WindowInformation.eventhandle += async delegate
            {
                // Every failure inside, such as a missing executable, an unparsable CutPort or a
                // connect fault, is swallowed, so the user gets no message.
                try
                {
                    string localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string filePath = localPath + @"\Programs\project-quaneza\打印切割一体机.exe";
                    System.Diagnostics.Process.Start(filePath);
                    // The program listens only some time after it starts, so a refused connect is
                    // tried again once a second, up to ten times.
                    for (int i = 0; i < 10 && !await Command.PublicHelp.client.ConnectAsync(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, int.Parse(Command.PublicHelp.CutPort))); i++)
                    {
                        await System.Threading.Tasks.Task.Delay(1000);
                    }


                }
                catch (Exception )
                {
                }
            };
            // Show is modeless, so this handler returns at once and the launch runs only when the
            // user confirms.
            WindowInformation.Show();
        }
    }
}
