/*
 * A calendar picker window that shows, for each day of a chosen year and month, a count derived
 * from the files in a dated folder under PublicHelp.CutImgeFile, and passes the chosen day on as
 * "yyyy-MM-dd" text. Window_Loaded creates Items, selects the current month, binds the window to
 * itself, builds the day list and selects today. Year and month changes first rebuild Items
 * through GetMissionCount and then recompute SelectDate through GetSelectDate; a day change only
 * recomputes SelectDate. On confirm, eventhandle receives SelectDate and the window closes.
 */
using JL_StickerPrint.Command;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace JL_StickerPrint.HistoryForm
{
    /// <summary>
    /// DateMission.xaml 的交互逻辑
    /// </summary>
    public partial class DateMission : Window
    {
        #region 代理
        // 申明委托
        public delegate void Handle(string msg);
        // 申明事件
        public event Handle eventhandle;
        #endregion
        #region 数据模型

        /// <summary>
        /// One day cell in the list: Numb is the day number as text, Handle the derived count text
        /// and BG the cell colour. Every setter raises PropertyChanged so bound controls refresh.
        /// </summary>
        public class MyItem : INotifyPropertyChanged
        {
            /// <summary>
            /// 图片
            /// </summary>
            private BitmapImage _imgsouce;
            public BitmapImage IMGSOUCE
            {
                get { return this._imgsouce; }
                set
                {
                    this._imgsouce = value;
                    this.OnPropertyChanged("IMGSOUCE");
                }
            }
            private bool _IsCheckedMSG;
            public bool IsCheckedMSG
            {
                get { return this._IsCheckedMSG; }
                set
                {
                    this._IsCheckedMSG = value;
                    this.OnPropertyChanged("IsCheckedMSG");
                }
            }
            private string _path;
            public string Path
            {
                get { return this._path; }
                set
                {
                    this._path = value;
                    this.OnPropertyChanged("Path");
                }
            }
            private string _bg;
            public string BG
            {
                get { return this._bg; }
                set
                {
                    this._bg = value;
                    this.OnPropertyChanged("BG");
                }
            }
            private string _Handle;
            public string Handle
            {
                get { return this._Handle; }
                set
                {
                    this._Handle = value;
                    this.OnPropertyChanged("Handle");
                }
            }
            private string _numb;
            public string Numb
            {
                get { return this._numb; }
                set
                {
                    this._numb = value;
                    this.OnPropertyChanged("Numb");
                }
            }
            private int _picnumb = 1;
            public int PicNumb
            {
                get { return this._picnumb; }
                set
                {
                    this._picnumb = value;
                    this.OnPropertyChanged("PicNumb");
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The event is raised only when something has subscribed. The names passed in are
            /// literal strings, so renaming a property means editing its string too.
            /// </summary>
            protected virtual void OnPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion

        public DateMission()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Items must exist before the month is selected and before GetMissionCount runs,
            // because GetMissionCount starts with Items.Clear().
            Items = new System.Collections.ObjectModel.ObservableCollection<MyItem>();
            //构造date 大约12月
            c.SelectedIndex = DateTime.Now.Month - 1;
            // Binding the window to itself lets the XAML reach Items.
            this.DataContext = this;
            GetMissionCount();
            // Day 15 becomes index 14. Today always falls inside the current month's list, which
            // GetMissionCount has just built.
            lb.SelectedIndex = DateTime.Now.Day - 1;
        }
        /// <summary>
        /// 获取所选日期
        /// </summary>
        private string SelectDate
        {
            // Holds the last date text built by GetSelectDate and stays null until a day is
            // selected.
            get;
            set;
        }
        private void lb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetSelectDate();
        }
        /// <summary>
        /// 根据选择的日和月获取文件夹的日期和次数
        /// </summary>
        private void GetSelectDate()
        {
            // Any exception is swallowed, so SelectDate keeps its previous value.
            try
            {
                // With no day selected, the method returns and SelectDate is left unchanged.
                if (lb.SelectedItem is null)
                {
                    return;
                }
                // Example: Year "2024", month index 2, selected Numb "5" gives "2024-03-05". Only
                // the first selected item is used.
                SelectDate = (Year.Text + "-" + (c.SelectedIndex + 1).ToString().PadLeft(2, '0') + "-" + (lb.SelectedItems.Cast<MyItem>().First().Numb).PadLeft(2, '0'));

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取所有日期下的文件夹的打印次数 
        /// </summary>
        private void GetMissionCount()
        {
            // A non-numeric Year.Text throws in Convert.ToInt16. The catch then leaves Items
            // empty, because it was already cleared.
            try
            {
                //先清空tiems
                Items.Clear();
                //构造图时要先获取 当月的天数
                //获取当前选择的年，月
                var year = Convert.ToInt16(Year.Text);
                //选择的月
                var month = Convert.ToInt16(c.SelectedIndex + 1);
                // For February 2024 this gives 29, and the loop runs i = 1 to 29 inclusive.
                var daysInMonth = DateTime.DaysInMonth(year, month);
                for (int i = 1; i < daysInMonth + 1; i++)
                {
                    var FileString = string.Empty;
                    //如果选中当前日期显示停靠文件夹次数
                    if (i == DateTime.Now.Day && month == DateTime.Now.Month && year == DateTime.Now.Year)
                    {
                        FileString = PublicHelp.CutImgeFile;

                    }
                    ///遍历--获取当月每个日期下文件夹的图片个数
                    else
                    {
                        // Other days read a subfolder named by date, for example
                        // CutImgeFile\2024-03-05.
                        FileString = PublicHelp.CutImgeFile + @"\" + Year.Text + "-" + month.ToString().PadLeft(2, '0') + "-" + i.ToString().PadLeft(2, '0');
                    }
                    var FileCount = string.Empty;
                    var d = new DirectoryInfo(FileString);
                    if (d.Exists)
                    {
                        FileInfo[] Files = d.GetFiles();
                        // One file counts as 1. Otherwise the file count is halved with integer
                        // division: 6 files give "3", 3 files give "1", and 0 files give "0".
                        FileCount = Files.Length == 1 ? "1"// 只有一个文件的时候打印次数为1
                                  : (Files.Length / 2).ToString();//大于1
                    }
                    else
                    {
                        FileCount = "0";
                    }
                    // Days whose count is "0" are shown gray; every other day uses the green hex
                    // colour.
                    Items.Add(new MyItem()
                    {
                        Numb = i.ToString(),
                        Handle = FileCount,
                        BG = FileCount == "0" ? "Gray" : "#33B779"
                    });
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// 初始化数据模型
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MyItem> Items { get; set; }

        /// <summary>
        /// Subscribers get SelectDate as it stands, which is null if no day was ever selected.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // 调用事件传递参数
            eventhandle?.Invoke(SelectDate);
            this.Close();
        }
        /// <summary>
        /// 向前一年
        /// </summary>
        private void YearUp_Click(object sender, RoutedEventArgs e)
        {
            // The year goes back by one. The day list is rebuilt before SelectDate is recomputed,
            // so the date text uses the new year.
            Year.Text = (int.Parse(Year.Text) - 1).ToString();
            GetMissionCount();
            GetSelectDate();

        }
        /// <summary>
        /// 向后一年
        /// </summary>
        private void YearDown_Click(object sender, RoutedEventArgs e)
        {
            // The year goes forward by one, in the same rebuild-then-recompute order as
            // YearUp_Click.
            Year.Text = (int.Parse(Year.Text) + 1).ToString();
            GetMissionCount();
            GetSelectDate();
        }
        /// <summary>
        /// 月份改变的时候重新读取文件夹
        /// </summary>
        private void c_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the combo box has no text, nothing is rebuilt.
            if (string.IsNullOrEmpty(c.Text))
            {

            }
            else
            {
                GetMissionCount();
                GetSelectDate();
            }

        }
        /// <summary>
        /// 关闭按钮
        /// </summary>

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
