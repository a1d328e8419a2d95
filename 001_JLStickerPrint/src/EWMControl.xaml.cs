/*
 * Displays a QR code image with its code text, a task count, a waiting marker and a list of MyItem
 * rows. The control is its own DataContext, so XAML bindings read Items and the other properties
 * directly. On load, background images come from the Img folder under file names read from
 * Control.xml. SetEWM converts a GDI bitmap for display and records the code in MissionCode, while
 * the other setters change text and visibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JL_StickerPrint
{
    /// <summary>
    /// EWMControl.xaml 的交互逻辑
    /// </summary>
    public partial class EWMControl : UserControl
    {
        
        public EWMControl()
        {
            InitializeComponent();
            
            // Items raises no change notice, so it is assigned before DataContext is set;
            // replacing it later would not reach bindings already made.
            Items = new System.Collections.ObjectModel.ObservableCollection<MyItem>();
            DataContext = this;

        }
        /// <summary>
        /// 记录当前面板上的识别码
        /// </summary>
        public string MissionCode { get; set; }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // When the named file is missing, the image keeps whatever source the XAML gave it.
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Img\\" + Command.PublicHelp.GetXMLNode("二维码图片", "BG", "Control.xml")))
            {
                ermbg.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img\\" + Command.PublicHelp.GetXMLNode("二维码图片", "BG", "Control.xml")));
            }
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Img\\" + Command.PublicHelp.GetXMLNode("二维码图片", "Bglc", "Control.xml")))
            {
                Bglc.Source = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img\\" + Command.PublicHelp.GetXMLNode("二维码图片", "Bglc", "Control.xml")));
            }
        }
        public System.Collections.ObjectModel.ObservableCollection<MyItem> Items { get; set; }
        /// <summary>
        /// 面板展示记录
        /// </summary>
        public class MyItem : System.ComponentModel.INotifyPropertyChanged
        {
            private string _num;
            public string Num
            {
                get { return _num; }
                set
                {
                    // Setting Num raises PropertyChanged so a bound row refreshes in place; adding
                    // or removing rows is reported by the ObservableCollection instead.
                    _num = value;
                    OnPropertyChanged("Num");
                }
            }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        public bool SetEWM(System.Drawing.Bitmap bitmap,string code)
        {
            try
            {
                //将Bitmap转换为BitmapImage
                IntPtr imgPtr = bitmap.GetHbitmap();
                BitmapSource bitmapsource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                imgPtr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // GetHbitmap hands back a GDI handle that the caller must free; the BitmapSource
                // already holds its own copy of the pixels, so the handle is deleted at once.
                DeleteObject(imgPtr);
                ewm.Source = bitmapsource;
                this.code.Content = code;
                MissionCode = code;
                return true;
            }
            catch (Exception)
            {
                // Any failure reports false; if it happens before the label is set, the previous
                // code and MissionCode stay in place.
                return false;
            }
        }
        public void SetAllTask(int num)
        {
            ALLTask.Text = num.ToString();
        }

        public void SetWaiting(bool Wait)
        {
            if (Wait)
            {
                Waiting.Visibility = Visibility.Visible;
            }
            else
            {
                Waiting.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// The task list and the Bglc image share one spot: exactly one of them is visible at a
        /// time.
        /// </summary>
        public void SetMisListbox(bool visble)
        {
            if (visble)
            {
                Listbox.Visibility = Visibility.Visible;
                Bglc.Visibility = Visibility.Hidden;
            }
            else
            {
                Listbox.Visibility = Visibility.Hidden;
                Bglc.Visibility = Visibility.Visible;
            }
        }
    }
}
