/*
 * Shows the print history of one sticker-image folder as a horizontally scrolling list of cards.
 * From that list the user can reprint, delete, recut or prioritise an image, or switch to another
 * date. GetIMG runs on a worker task and builds MyItem cards first from the queue lists in
 * PublicHelp, then from the folder's files newest first, 30 new cards per call; it adds them to
 * Items through the Dispatcher, and handlefile remembers which names paging has passed. Every
 * reload goes through the one getimg task, either restarting it or chaining after it, and
 * scrolling near the right end asks for the next page. A ten-second timer re-reads the queue lists
 * to update each card's status text and re-sorts the view. Reprint and delete hand JsonMsg objects
 * to eventhandle and deleventhandle subscribers, priority passes a mission ID to UpHandleEvent,
 * and recut sends serialized JSON straight through PublicHelp.client.
 */
using JL_StickerPrint.Command;
using JL_StickerPrint.HistoryForm;
using Newtonsoft.Json;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using QRCoder;
using Point = System.Windows.Point;

namespace JL_StickerPrint
{
    /// <summary>
    /// HistoryPic.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryPic : Window
    {
        /// <summary>
        /// Callback types for the window's events: CancelHandle takes nothing, Handle and delHandle
        /// carry a JsonMsg built from a card's file name, and UpHandle carries only the card's ID.
        /// </summary>
        public delegate void CancelHandle();
        public delegate void Handle(JsonMsg msg);
        public delegate void UpHandle(string MissionID);
        public delegate void delHandle(JsonMsg msg);

        public HistoryPic()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Folder currently listed: PublicHelp.CutImgeFile on load, or a dated subfolder chosen in
        /// the date picker. Several handlers declare a local also called path, so inside them the
        /// field has to be written this.path.
        /// </summary>
        private string path { get; set; }
        /// <summary>
        /// Cards shown by the list; created in Window_Loaded, so it is null before the window has
        /// loaded. GetIMG adds to it through the Dispatcher but reads Count and searches it from
        /// its worker thread.
        /// </summary>
        public ObservableCollection<MyItem> Items { get; set; }
        /// <summary>
        /// Raised once per reprint copy with the message for the new file; it is invoked without a
        /// null check, so a subscriber must be attached before reprinting.
        /// </summary>
        public event Handle eventhandle;
        /// <summary>
        /// Reprints the selected cards. The selection is copied now because the lambda only runs
        /// when MissionRegist reports a count, and by then the selection may differ. For a count x,
        /// each card yields x new files in CutImgeFile, each announced through eventhandle, and
        /// then the list is reloaded.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<MyItem> selectedItems = new ObservableCollection<MyItem>();
            foreach (MyItem item in lb.SelectedItems)
            {
                selectedItems.Add(item);
            }
            MissionRegist missionRegist = new MissionRegist();
            // x is the copy count from the dialog; it replaces field 1 in the new name, while
            // msg.PrintNum still takes field 1 of the old name. With x = 0 nothing is queued, but
            // the list is still reloaded.
            missionRegist.Resulteventhandle += (x) =>
            {
                foreach (var item in selectedItems)
                {
                    for (int i = 0; i < x; i++)
                    {

                        #region 创建原稿件打印文件
                        // The card's file name holds '_'-separated fields read by index: 0 the
                        // size flag, 1 a count, 2 a cut/print boolean, 3 the profile flag and 4
                        // the mission ID. A name with fewer than five fields throws at name[4].
                        string NewName = item.Path;
                        // This local path shadows the field and is the card's image file; the
                        // Bitmap further down reads it, while the print copy source below uses
                        // this.path explicitly.
                        string path = item.IMGSOUCE.UriSource.LocalPath;
                        string[] name = NewName.Split('_');
                        // The reprint marker is added only once: an ID that already contains it is
                        // kept as is, so reprinting a reprint does not stack prefixes.
                        string MissionID = name[4].Contains(PublicHelp.GetLanguageString("重打")) ? name[4] : PublicHelp.GetLanguageString("重打") + "-" + name[4];
                        // Example: for "0_1_True_0_ABC_0001.png", x = 2 and i = 0, with R the
                        // localized reprint string and 123 the current milliseconds, the new name
                        // is "0_2_True_0_R-ABC_R-0000123.png". The D4 counter separates the copies
                        // of one run, and the milliseconds make a clash with an earlier run less
                        // likely.
                        string newname = name[0] + "_" + x.ToString() + "_" + name[2] + "_" + name[3] + "_" + MissionID + "_" + PublicHelp.GetLanguageString("重打") + "-" + i.ToString("D4") + DateTime.Now.ToString("fff") + ".png";
                        string newsrc = item.IMGSOUCE.UriSource.LocalPath;
                        string img = PublicHelp.CutImgeFile + "\\" + newname;
                        // The original image is copied to the new name only when it exists and the
                        // target does not, so File.Copy never overwrites.
                        if (File.Exists(newsrc))
                        {
                            if (!File.Exists(img))
                            {
                                File.Copy(newsrc, img);
                            }
                        }
                        // The printable version sits beside the image with a "print" prefix; it is
                        // copied from the listed folder into CutImgeFile under the same rule.
                        string print = this.path + "\\print" + item.Path;
                        string printfile = PublicHelp.CutImgeFile + "\\print" + newname;
                        if (File.Exists(print))
                        {
                            if (!File.Exists(printfile))
                            {
                                File.Copy(print, printfile);
                            }
                        }
                        JsonMsg msg = new JsonMsg();
                        // Size flag "0" means 6x4; any other value gives 6x8.
                        msg.size = name[0] == "0" ? "6x4" : "6x8";
                        msg.merterialType = "1";
                        msg.isProfile = name[3];
                        msg.MissonID = MissionID;
                        // Convert.ToBoolean accepts "True" or "False" in any letter case and
                        // throws on other text, which aborts the remaining copies.
                        msg.action = Convert.ToBoolean(name[2].Trim()) ? "cut" : "print";
                        msg.ImageName = newname;
                        msg.PrintNum = Convert.ToInt16(name[1]);
                        msg.pic = newname;
                        msg.ImgPath = img;
                        msg.PrintPath = printfile;
                        msg.PrintCode = PublicHelp.GetLanguageString("重打") + "-" + i.ToString("D4");
                        // When no print file could be copied, SetBlackElc regenerates it from the
                        // original image; the Bitmap is disposed afterwards to release its hold on
                        // the source file.
                        if (!File.Exists(printfile))
                        {
                            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(path);
                            PublicHelp.SetBlackElc(bitmap, printfile, msg);
                            bitmap.Dispose();
                        }
                        eventhandle.Invoke(msg);
                        #endregion
                    }
                };
                // Scrolling back to the left end sets the offset to 0, which
                // scrollview_ScrollChanged ignores, so the scroll event raised here does not ask
                // for another page.
                scrollview.ScrollToLeftEnd();
                try
                {
                    // After queuing, the list is rebuilt from scratch. handlefile is cleared too,
                    // or every file would count as already seen and nothing would load. A load
                    // still running finishes first, so only one worker fills the lists.
                    if (getimg != null && getimg.IsCompleted)
                    {
                        Items.Clear();
                        handlefile.Clear();
                        getimg = Task.Run(() => { GetIMG(); });
                    }
                    else
                    {
                        getimg = getimg.ContinueWith(t => { this.Dispatcher.Invoke(() => { Items.Clear(); handlefile.Clear(); }); GetIMG(); });
                    }
                }
                catch (AggregateException ex)
                {
                    foreach (Exception innerEx in ex.InnerExceptions)
                    {
                        PublicHelp.log($"Exception: {innerEx.Message}");
                    }
                }
            };
            missionRegist.Show();
        }
        /// <summary>
        /// Raised once per matching file when cards are deleted; like eventhandle it is invoked
        /// without a null check.
        /// </summary>
        public event delHandle deleventhandle;
        /// <summary>
        /// Deletes the selected cards from the view and reports every file of their missions. The
        /// selection is copied first because Items.Remove also drops the item from
        /// lb.SelectedItems, and a collection may not change while it is being enumerated.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ObservableCollection<MyItem> selectedItems = new ObservableCollection<MyItem>();
            foreach (MyItem item in lb.SelectedItems)
            {
                selectedItems.Add(item);
            }
            foreach (MyItem item in selectedItems)
            {
                string path = item.Path;
                string src = item.IMGSOUCE.UriSource.LocalPath;
                string printfile = PublicHelp.CutImgeFile + "\\print" + path;
                string[] actions = path.Split('_');
                DirectoryInfo folder = new DirectoryInfo(this.path);
                // Files are matched by the mission ID (field 4 without ".png") appearing anywhere
                // in their full path, so the card's image, its "print" copy and any other file
                // carrying the ID each raise their own message.
                IEnumerable<FileInfo> filelist = folder.GetFiles().Where(t => t.FullName.Contains(actions[4].Replace(".png", "")));
                foreach (FileInfo file in filelist)
                {
                    JsonMsg msg = new JsonMsg();
                    msg.size = actions[0] == "0" ? "6x4" : "6x8";
                    msg.merterialType = "1";
                    msg.MissonID = actions[4].Replace(".png", "");

                    msg.action = Convert.ToBoolean(actions[2].Trim()) ? "cut" : "print";
                    msg.ImageName = file.Name;
                    msg.PrintNum = Convert.ToInt16(actions[1]);
                    msg.pic = file.Name;
                    msg.ImgPath = file.FullName;
                    // PrintPath is built under CutImgeFile even when the listed folder is a dated
                    // subfolder.
                    msg.PrintPath = PublicHelp.CutImgeFile + "\\print" + file.Name;
                    // PrintCode is the mission ID with the current hour stamp (yyyyMMddhh,
                    // 12-hour) removed; an ID stamped in another hour keeps its full text.
                    msg.PrintCode = actions[4].Replace(".png", "").Replace(DateTime.Now.ToString("yyyyMMddhh"), "");
                    deleventhandle.Invoke(msg);
                }
                // Only the card is removed; this method itself deletes no files.
                Items.Remove(item);
            }
        }
        /// <summary>
        /// Collects every file under path depth first into the caller's list, adding a folder's own
        /// files before those of its subfolders.
        /// </summary>
        public void GetAllFiles(string path, List<FileInfo> fileList)
        {
            DirectoryInfo baseDirectory = new DirectoryInfo(path);
            fileList.AddRange(baseDirectory.GetFiles());
            foreach (var nextFolder in baseDirectory.GetDirectories()) GetAllFiles(nextFolder.FullName, fileList);
        }
        /// <summary>
        /// Loads one page of cards on a worker thread. Queued images come first, from
        /// PublicHelp.Missonlist and then MissonOtherlist, each matched by full path to a file in
        /// the listed folder. Then the folder's files, newest first, are added until the page limit
        /// is reached. The folder loop records passed names in handlefile, so the next call carries
        /// on where this one stopped.
        /// </summary>
        private void GetIMG()
        {
            try
            {
                // The wait window is a UI object, so it is created and shown through the
                // Dispatcher; every exit below closes it the same way.
                this.Dispatcher.Invoke(() =>
                {
                    waitting = new Command.Waitting();
                    waitting.Show();
                });
                DirectoryInfo folder = new DirectoryInfo(path);
                // GetFiles reads the folder once, but OrderByDescending is lazy, so each
                // FirstOrDefault and the final foreach sort that array again.
                IOrderedEnumerable<FileInfo> filelist = folder.GetFiles().OrderByDescending(t => t.CreationTime);
                // Page limit: with 30 cards already shown the limit is 60. Queue cards count
                // toward it but are never stopped by it, so if they alone reach the limit, the
                // file loop returns at its first unseen file.
                var MaxShowItem = Items.Count + 30;
                foreach (var item in PublicHelp.Missonlist)
                {
                    FileInfo mission = filelist.FirstOrDefault(t => t.FullName == item.imgmsg.ImgPath);
                    if (mission != null)
                    {
                        // A queued image already shown, by file name or by the mission ID in field
                        // 4, is skipped, so each mission appears on only one card.
                        if (Items.FirstOrDefault(t => t.Path == mission.Name) != null)
                        {
                            continue;
                        }
                        string[] actions = mission.Name.Split('_');
                        if (Items.FirstOrDefault(t => t.ID == actions[4]) != null)
                        {
                            continue;
                        }
                        // Names containing "print" are the printable copies and never get a card
                        // of their own.
                        if (mission.Name.Contains("print"))
                        {
                            continue;
                        }
                        // stopGetIMG is set when the window closes. Checking it before each card lets
                        // the closing handler's await finish early.
                        if (stopGetIMG)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                waitting?.Close();
                            });
                            return;
                        }
                        MyItem myItem = new MyItem();
                        myItem.Path = mission.Name;
                        // DecodePixelWidth 400 decodes a small version rather than the full image,
                        // and Freeze lets the UI thread use an image built on this worker thread.
                        myItem.IMGSOUCE = new BitmapImage();
                        myItem.IMGSOUCE.BeginInit();
                        myItem.IMGSOUCE.UriSource = new Uri(mission.FullName);
                        myItem.IMGSOUCE.DecodePixelWidth = 400;
                        myItem.IMGSOUCE.EndInit();
                        myItem.IMGSOUCE.Freeze();
                        // Only the head of Missonlist is shown as printing; the rest of that list
                        // is shown as waiting.
                        if (PublicHelp.Missonlist.IndexOf(item) == 0)
                        {
                            myItem.Handle = PublicHelp.GetLanguageString("正在打印");
                        }
                        else
                        {
                            myItem.Handle = PublicHelp.GetLanguageString("等待打印");
                        }
                        // Numb is field 5 when the name has one, otherwise the last four
                        // characters of field 4.
                        myItem.ID = actions[4];
                        myItem.Time = mission.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
                        if (actions.Length > 1)
                        {
                            if (actions != null && actions.Length > 5)
                            {
                                myItem.Numb = actions[5];
                            }
                            else
                            {
                                myItem.Numb = actions[4].Substring(actions[4].Length - 4, 4);
                            }
                        }
                        // Each card is added on the UI thread with its own Dispatcher call, so
                        // cards appear one by one as they load.
                        this.Dispatcher.Invoke(() =>
                        {
                            Items.Add(myItem);
                        });
                    }
                }
                // Same steps for MissonOtherlist, matched on its own ImgPath; every card from this
                // list is marked waiting.
                foreach (var item in PublicHelp.MissonOtherlist)
                {
                    FileInfo mission = filelist.FirstOrDefault(t => t.FullName == item.ImgPath);
                    if (mission != null)
                    {
                        if (Items.FirstOrDefault(t => t.Path == mission.Name) != null)
                        {
                            continue;
                        }
                        string[] actions = mission.Name.Split('_');
                        if (Items.FirstOrDefault(t => t.ID == actions[4]) != null)
                        {
                            continue;
                        }
                        if (mission.Name.Contains("print"))
                        {
                            continue;
                        }
                        if (stopGetIMG)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                waitting?.Close();
                            });
                            return;
                        }
                        MyItem myItem = new MyItem();
                        myItem.Path = mission.Name;
                        myItem.IMGSOUCE = new BitmapImage();
                        myItem.IMGSOUCE.BeginInit();
                        myItem.IMGSOUCE.UriSource = new Uri(mission.FullName);
                        myItem.IMGSOUCE.DecodePixelWidth = 400;
                        myItem.IMGSOUCE.EndInit();
                        myItem.IMGSOUCE.Freeze();
                        // The text is chosen from LanguageModel rather than through
                        // GetLanguageString; Timer_Tick only moves this card on when it equals
                        // what GetLanguageString returns for the same key.
                        myItem.Handle = PublicHelp.LanguageModel == "0" ? "等待打印" : "WatingPrint";
                        myItem.ID = actions[4];
                        myItem.Time = mission.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
                        if (actions.Length > 1)
                        {
                            if (actions != null && actions.Length > 5)
                            {
                                myItem.Numb = actions[5];
                            }
                            else
                            {
                                myItem.Numb = actions[4].Substring(actions[4].Length - 4, 4);
                            }
                        }
                        this.Dispatcher.Invoke(() =>
                        {
                            Items.Add(myItem);
                        });
                    }
                }
                // Each call looks only at files not yet in handlefile, so successive calls page
                // through the folder from newest to oldest.
                foreach (var NextFile in filelist)
                {
                    // Errors for one file, such as a name with fewer than five fields, are
                    // swallowed here so the rest of the folder still loads.
                    try
                    {
                        if (handlefile.FirstOrDefault(t => t == NextFile.Name) != null)
                        {
                            continue;
                        }
                        // The limit is checked before the name is recorded, so the file that hits
                        // the limit is looked at again on the next page.
                        if (Items.Count >= MaxShowItem)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                waitting?.Close();
                            });
                            return;
                        }
                        // A name is recorded before the checks that skip it, so print files, names
                        // already shown and malformed names are passed over for good and not
                        // retried on the next page.
                        handlefile.Add(NextFile.Name);
                        if (Items.FirstOrDefault(t => t.Path == NextFile.Name) != null)
                        {
                            continue;
                        }
                        if (NextFile.Name.Contains("print"))
                        {
                            continue;
                        }
                        string[] actions = NextFile.Name.Split('_');
                        // Another file of a mission that already has a card only raises that
                        // card's PicNumb; a mission with three image files ends with PicNumb 3
                        // once all three have been passed.
                        if (Items.FirstOrDefault(t => t.ID == actions[4]) != null)
                        {
                            Items.FirstOrDefault(t => t.ID == actions[4]).PicNumb++;
                            continue;
                        }
                        if (stopGetIMG)
                        {

                            this.Dispatcher.Invoke(() =>
                            {
                                waitting?.Close();
                            });
                            return;
                        }
                        MyItem myItem = new MyItem();
                        myItem.Path = NextFile.Name;
                        myItem.IMGSOUCE = new BitmapImage();
                        myItem.IMGSOUCE.BeginInit();
                        myItem.IMGSOUCE.UriSource = new Uri(NextFile.FullName);
                        myItem.IMGSOUCE.DecodePixelWidth = 400;
                        myItem.IMGSOUCE.EndInit();
                        myItem.IMGSOUCE.Freeze();
                        // Status comes from the queue lists: in MissonOtherlist means waiting,
                        // anywhere in Missonlist means printing (not only at its head, unlike the
                        // first loop), otherwise finished.
                        if (PublicHelp.MissonOtherlist.Find(t => t.ImgPath == NextFile.FullName) != null)
                        {
                            myItem.Handle = PublicHelp.LanguageModel == "0" ? "等待打印" : "WatingPrint";
                        }
                        else
                        {
                            if (PublicHelp.Missonlist.Find(t => t.imgmsg.ImgPath == NextFile.FullName) != null)
                            {
                                myItem.Handle = PublicHelp.GetLanguageString("正在打印");
                            }
                            else
                            {
                                myItem.Handle = PublicHelp.GetLanguageString("打印完成");
                            }
                        }
                        myItem.ID = actions[4];
                        myItem.Time = NextFile.CreationTime.ToString("yyyy-MM-dd HH:mm:ss");
                        if (actions.Length > 1)
                        {
                            if (actions != null && actions.Length > 5)
                            {
                                myItem.Numb = actions[5];
                            }
                            else
                            {
                                myItem.Numb = actions[4].Substring(actions[4].Length - 4, 4);
                            }
                        }
                        this.Dispatcher.Invoke(() =>
                        {
                            Items.Add(myItem);
                        });
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reached when the folder runs out before the limit; the wait window closes just
                // as on the early returns.
                this.Dispatcher.Invoke(() =>
                {
                    waitting?.Close();
                });
            }
            catch (Exception ex)
            {
                // Errors outside the per-file try, including a malformed name in either queue
                // loop, end the whole page load; the wait window is closed and the message logged.
                this.Dispatcher.Invoke(() =>
                {
                    waitting?.Close();
                });
                PublicHelp.log("获取图片失败" + ex.Message);
            }

        }
        /// <summary>
        /// Ten-second status refresh; started in Window_Loaded and stopped and cleared when the
        /// window closes.
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// Last date accepted by the date picker; null until one is chosen, so the first pick
        /// always reloads.
        /// </summary>
        private string uptime { get; set; }
        /// <summary>
        /// The current or most recent page-load task; every load path replaces it, and
        /// Window_Closing awaits whatever it holds last.
        /// </summary>
        Task getimg = null;
        /// <summary>
        /// File names the folder loop has already passed, kept across pages; cleared together with
        /// Items whenever the list restarts.
        /// </summary>
        List<string> handlefile = new List<string>();
        /// <summary>
        /// One card in the list. Every setter raises PropertyChanged with the property's name, so
        /// bindings pick up status and count changes made after the card is shown. Handle holds the
        /// displayed status text, which Timer_Tick compares and sorts on.
        /// </summary>
        public class MyItem : INotifyPropertyChanged
        {
            private BitmapImage _imgsouce;
            private bool _IsCheckedMSG;
            private string _path;
            private string _Handle;
            private string _numb;
            private string _time;
            /// <summary>
            /// Starts at 1 for the card's own file; GetIMG adds one for each further file with the
            /// same mission ID.
            /// </summary>
            private int _picnumb = 1;
            private string _ID;
            public BitmapImage IMGSOUCE
            {
                get { return _imgsouce; }
                set { _imgsouce = value; OnPropertyChanged("IMGSOUCE"); }
            }
            public bool IsCheckedMSG
            {
                get { return _IsCheckedMSG; }
                set { _IsCheckedMSG = value; OnPropertyChanged("IsCheckedMSG"); }
            }
            public string Path
            {
                get { return _path; }
                set { _path = value; OnPropertyChanged("Path"); }
            }
            public string Handle
            {
                get { return _Handle; }
                set { _Handle = value; OnPropertyChanged("Handle"); }
            }
            public string Numb
            {
                get { return _numb; }
                set { _numb = value; OnPropertyChanged("Numb"); }
            }
            public string Time
            {
                get { return _time; }
                set { _time = value; OnPropertyChanged("Time"); }
            }
            public int PicNumb
            {
                get { return _picnumb; }
                set { _picnumb = value; OnPropertyChanged("PicNumb"); }
            }
            public string ID
            {
                get { return _ID; }
                set { _ID = value; OnPropertyChanged("ID"); }
            }
            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Items is created before DataContext is set, so the bindings find a collection from the
        /// start; the first page then loads in the background and the status timer starts.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Items = new ObservableCollection<MyItem>();
            DataContext = this;

            path = PublicHelp.CutImgeFile;
            try
            {
                // getimg is still null on first load, so the else branch runs; both branches start
                // a fresh GetIMG.
                if (getimg != null && getimg.IsCompleted)
                {
                    Items.Clear();
                    getimg = Task.Run(() => { GetIMG(); });
                }
                else
                {
                    getimg = Task.Run(() => { GetIMG(); });
                }
            }
            catch (AggregateException ex)
            {
                foreach (Exception innerEx in ex.InnerExceptions)
                {
                    PublicHelp.log($"Exception: {innerEx.Message}");
                }
            }
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(10);
            timer.Tick += Timer_Tick;
            timer.Start();
        }
        /// <summary>
        /// Moves each card's status along using the queue lists, then re-sorts. The three ifs are
        /// not chained with else, so a card changed by one block is tested again by the next in the
        /// same tick: a waiting card found in MissonEndlist becomes finished in the second block,
        /// and the third block turns it back to printing if its ID is still in Missonlist.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                foreach (var item in Items)
                {
                    // Printing becomes finished once MissonEndlist holds the card's ID.
                    if (item.Handle == PublicHelp.GetLanguageString("正在打印"))
                    {
                        if (PublicHelp.MissonEndlist.Find(x => x.imgmsg.MissonID == item.ID) != null)//该任务已经打印完成
                        {
                            item.Handle = PublicHelp.GetLanguageString("打印完成");
                        }
                    }
                    if (item.Handle == PublicHelp.GetLanguageString("等待打印"))
                    {
                        if (PublicHelp.Missonlist.FindIndex(x => x.imgmsg.MissonID == item.ID) == 0)//该任务已经进入打印列表的
                        {
                            item.Handle = PublicHelp.GetLanguageString("正在打印");
                        }
                        else
                        {
                            if (PublicHelp.MissonEndlist.Find(x => x.imgmsg.MissonID == item.ID) != null)//该任务已经打印完成
                            {
                                item.Handle = PublicHelp.GetLanguageString("打印完成");
                            }
                        }
                    }
                    // A finished card goes back to printing when its ID is anywhere in Missonlist,
                    // and to waiting when MissonOtherlist holds it but MissonEndlist does not.
                    if (item.Handle == PublicHelp.GetLanguageString("打印完成"))
                    {
                        if (PublicHelp.Missonlist.FindIndex(x => x.imgmsg.MissonID == item.ID) == 0)//该任务已经进入打印列表的
                        {
                            item.Handle = PublicHelp.GetLanguageString("正在打印");
                        }

                        else if (PublicHelp.Missonlist.Find(x => x.imgmsg.MissonID == item.ID) != null)//该任务在打印列表中
                        { 
                            item.Handle = PublicHelp.GetLanguageString("正在打印");
                        }
                        else
                        {
                            if (PublicHelp.MissonEndlist.Find(x => x.imgmsg.MissonID == item.ID) != null)//该任务已经打印完成
                            {
                                item.Handle = PublicHelp.GetLanguageString("打印完成");
                            }
                            else if (PublicHelp.MissonOtherlist.Find(x => x.MissonID == item.ID) != null)//该任务在等待列表中
                            {
                                item.Handle = PublicHelp.GetLanguageString("等待打印");
                            }
                        }
                    }
                }
                // Sort keys are compared as strings: Handle order depends on the localized status
                // text, and the yyyy-MM-dd HH:mm:ss format of Time puts newest first in descending
                // text order. Refresh reapplies the sort, because changed properties alone do not
                // move items in the view.
                ICollectionView gpDataView = CollectionViewSource.GetDefaultView(this.Items);
                gpDataView.SortDescriptions.Clear();
                gpDataView.SortDescriptions.Add(new SortDescription("Handle", ListSortDirection.Descending));
                gpDataView.SortDescriptions.Add(new SortDescription("Time", ListSortDirection.Descending));
                gpDataView.Refresh();
            }
            catch (AggregateException ex)
            {
                foreach (Exception innerEx in ex.InnerExceptions)
                {
                    PublicHelp.log($"Exception: {innerEx.Message}");
                }
            }
        }
        public event CancelHandle Canceleventhandle;
        /// <summary>
        /// Raises Canceleventhandle when anyone has subscribed, then closes the window.
        /// </summary>
        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            if (Canceleventhandle != null)
            {
                Canceleventhandle();
            }
            this.Close();
        }

        /// <summary>
        /// Turns vertical wheel movement into horizontal scrolling at half the wheel delta, using
        /// integer division: Delta 120 (wheel up) moves 60 units left, -120 moves 60 right, kept
        /// between 0 and ScrollableWidth. The event is marked handled only when the offset changed,
        /// so at an edge the wheel reaches other handlers.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = this.scrollview;
            if (scrollViewer == null) return;

            double scrollDistance = Math.Abs(e.Delta / 2); // 控制滚动速度
            double newOffset = 0;
            if (e.Delta > 0)
            {
                newOffset = Math.Max(0, scrollViewer.HorizontalOffset - scrollDistance);
            }
            else
            {
                newOffset = Math.Min(scrollViewer.ScrollableWidth, scrollViewer.HorizontalOffset + scrollDistance);
            }

            if (newOffset != scrollViewer.HorizontalOffset)
            {
                scrollViewer.ScrollToHorizontalOffset(newOffset);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Asks for the next page when the right edge of the view comes within 200 units of the
        /// content's end. Example: extent 3000, viewport 1000 and offset 1800 give 2800 &gt;= 2800
        /// and load; offset 1700 does not. Offset 0 returns early, so a list sitting at its start
        /// never triggers a load here.
        /// </summary>
        private void scrollview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            bool IsMaxRightScroll = false;

            double curOffset = scrollview.HorizontalOffset;
            double viewportWidth = scrollview.ViewportWidth;
            double extentWidth = scrollview.ExtentWidth;
            if (curOffset == 0)
            {
                return;
            }
            if (curOffset + viewportWidth >= extentWidth - 200)
            {
                IsMaxRightScroll = true;
            }
            else
            {
                IsMaxRightScroll = false;
            }
            if (IsMaxRightScroll)
            {
                try
                {
                    // A new page starts only when the last load has finished; scroll events during
                    // a load are dropped, not queued.
                    if (getimg.IsCompleted)
                    {
                        getimg = Task.Run(() => { GetIMG(); });
                    }
                }
                catch (AggregateException ex)
                {
                    foreach (Exception innerEx in ex.InnerExceptions)
                    {
                        PublicHelp.log($"Exception: {innerEx.Message}");
                    }
                }
            }
        }
        /// <summary>
        /// Drag-to-scroll state: the touch's starting X and the scroll offset at that moment.
        /// </summary>
        double mPointX;
        double mOffsetX;
        bool mIsTouch = false;
        private void ScrollViewer_TouchDown(object sender, TouchEventArgs e)
        {
            mIsTouch = true;
            mOffsetX = scrollview.HorizontalOffset;
            TouchPoint touchPoint = e.GetTouchPoint(scrollview);
            mPointX = touchPoint.Position.X;
        }
        /// <summary>
        /// Dragging right by d sets the offset to the starting offset minus d, so the content
        /// follows the finger.
        /// </summary>
        private void ScrollViewer_TouchMove(object sender, TouchEventArgs e)
        {
            if (mIsTouch)
            {
                TouchPoint touchPoint = e.GetTouchPoint(scrollview);
                double MoveDistance = touchPoint.Position.X - mPointX;
                scrollview.ScrollToHorizontalOffset(mOffsetX - MoveDistance);
            }
        }
        /// <summary>
        /// Clearing mIsTouch stops TouchMove from scrolling until the next TouchDown records new
        /// start values.
        /// </summary>
        private void ScrollViewer_TouchUp(object sender, TouchEventArgs e)
        {
            mIsTouch = false;
            TouchPoint touchPoint = e.GetTouchPoint(scrollview);
            mOffsetX = scrollview.HorizontalOffset;
        }
        /// <summary>
        /// Marking boundary feedback handled stops the window from shifting when a touch drag
        /// reaches the end of the scroll range.
        /// </summary>
        private void scrollview_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Set when the window closes and never reset; GetIMG checks it before building each card.
        /// </summary>
        bool stopGetIMG = false;
        /// <summary>
        /// Wait window of the running load; replaced at each GetIMG start and closed through the
        /// Dispatcher on every exit path.
        /// </summary>
        Command.Waitting waitting = null;

        /// <summary>
        /// Stops the status timer and asks GetIMG to stop, then waits for the load task and
        /// disposes it. The handler is async void and does not cancel the close, so the window may
        /// finish closing before the await returns.
        /// </summary>
        private async void Window_Closing(object sender, CancelEventArgs e)
        {
            timer.Stop();
            timer = null;
            stopGetIMG = true;
            await getimg;
            getimg.Dispose();
        }

        private void lb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows how many cards are selected.
            number.Text = lb.SelectedItems.Count.ToString();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Clears the selection; the count shown updates through lb_SelectionChanged.
            lb.SelectedItems.Clear();
        }

        /// <summary>
        /// Recuts one selected image: more than one selected card shows a message and stops, and
        /// none does nothing. After confirmation the message is serialized to JSON, encoded as
        /// UTF-8 and sent straight through PublicHelp.client rather than through the window's
        /// events.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            if (lb.SelectedItems.Count > 1)
            {
                QustionForm form = new QustionForm();
                form.SetMSG("提示", "重新切割只支持单张重新切割，请重新选择需要切割的相片", true);
                form.Show();
                return;
            }
            if (lb.SelectedItems.Count > 0)
            {

                // The item is taken now because the selection may change before the dialog is
                // confirmed.
                MyItem item = lb.SelectedItems[0] as MyItem;
                QustionForm p = new QustionForm();
                p.SetMSG("提示", "请确认已把需要切割的相纸放入切割机；请确认选中的图片为需要重新切割的图片", true);
                p.eventhandle += () =>
                {
                    string path = item.Path;
                    string src = item.IMGSOUCE.UriSource.LocalPath;
                    // An image whose path contains "test" gets a fixed cut request for test.png at
                    // 6x4 instead of one built from its file name.
                    if (src.Contains("test"))
                    {
                        var msg = JsonConvert.SerializeObject(new JsonMsg()
                        {
                            action = "cut",
                            pic = "test.png",
                            size = "6x4",
                            merterialType = "1"
                        });
                        byte[] buffer = Encoding.UTF8.GetBytes(msg);
                        PublicHelp.client.Send(buffer);
                        PublicHelp.log("重新切割:" + msg);
                    }
                    else
                    {
                        // Fields are read as for reprint; the print file is looked for in the
                        // listed folder, and PrintCode is fixed text.
                        string printfile = this.path + "\\print" + path;
                        string[] actions = path.Split('_');
                        JsonMsg msg = new JsonMsg();
                        msg.size = actions[0] == "0" ? "6x4" : "6x8";
                        msg.merterialType = "1";
                        msg.isProfile = actions[3];
                        // MissonID is field 4 without ".png"; for a name with a sixth field, field
                        // 4 has no extension and is taken unchanged.
                        msg.MissonID = actions[4].Replace(".png", "");

                        msg.action = Convert.ToBoolean(actions[2].Trim()) ? "cut" : "print";
                        msg.ImageName = path;
                        msg.PrintNum = Convert.ToInt16(actions[1]);
                        msg.pic = path;
                        msg.ImgPath = src;
                        msg.PrintPath = printfile;
                        msg.PrintCode = "重新切割";
                        var json = JsonConvert.SerializeObject(msg);
                        byte[] buffer = Encoding.UTF8.GetBytes(json);
                        PublicHelp.client.Send(buffer);
                        PublicHelp.log("重新切割:" + json);
                    }
                };
                p.Show();
            }
        }

        /// <summary>
        /// Picks a date and lists that day's folder. selectdate is compared with today's date in
        /// yyyy-MM-dd form: a match maps to CutImgeFile itself, and any other date to the subfolder
        /// named by the date text.
        /// </summary>
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            DateMission dateMission = new DateMission();
            dateMission.eventhandle += (string selectdate) =>
            {
                // Picking the date already shown does nothing.
                if (uptime == selectdate)
                {
                    return;
                }
                if (selectdate == DateTime.Now.ToString("yyyy-MM-dd"))
                {
                    path = PublicHelp.CutImgeFile;
                }
                else
                {
                    // A date without its folder shows a message and leaves path and uptime
                    // unchanged, so the current list stays.
                    if (!Directory.Exists(PublicHelp.CutImgeFile + "\\" + selectdate))
                    {
                        QustionForm form = new QustionForm();
                        form.SetMSG("提示", "当前日期没有任务图片，请重新选择日期", true);
                        form.Show();
                        return;
                    }
                    path = PublicHelp.CutImgeFile + "\\" + selectdate;
                }
                uptime = selectdate;
                try
                {
                    // Changing the date resets the seen-file list, so paging starts over in the
                    // new folder. A load still running finishes first, so only one worker fills
                    // the lists.
                    if (getimg != null && getimg.IsCompleted)
                    {
                        Items.Clear();
                        handlefile.Clear();
                        getimg = Task.Run(() => { GetIMG(); });
                    }
                    else
                    {
                        getimg = getimg.ContinueWith(t => { this.Dispatcher.Invoke(() => { Items.Clear(); handlefile.Clear(); }); GetIMG(); });
                    }
                }
                catch (AggregateException ex)
                {
                    foreach (Exception innerEx in ex.InnerExceptions)
                    {
                        PublicHelp.log($"Exception: {innerEx.Message}");
                    }
                }
            };
            dateMission.Show();
        }

        public event UpHandle UpHandleEvent;
        /// <summary>
        /// Makes the card whose button was pressed a priority task after confirmation. The card
        /// comes from the button's DataContext, expected to be its MyItem; any other value throws
        /// in the cast and is logged below. Its ID goes to UpHandleEvent, and the list is then
        /// rebuilt so the statuses follow the new queue order.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            QustionForm form = new QustionForm();
            form.SetMSG("提示", "您确认要将当前任务设置为优先任务吗", true);
            form.eventhandle += () =>
            {
                try
                {
                    var item = (MyItem)((Button)sender).DataContext;
                    UpHandleEvent?.Invoke(item.ID);
                    try
                    {
                        if (getimg != null && getimg.IsCompleted)
                        {
                            Items.Clear();
                            handlefile.Clear();
                            getimg = Task.Run(() => { GetIMG(); });
                        }
                        else
                        {
                            getimg = getimg.ContinueWith(t => { this.Dispatcher.Invoke(() => { Items.Clear(); handlefile.Clear(); }); GetIMG(); });
                        }
                    }
                    catch (AggregateException ex)
                    {
                        foreach (Exception innerEx in ex.InnerExceptions)
                        {
                            PublicHelp.log($"Exception: {innerEx.Message}");
                        }
                    }

                }
                catch (Exception ex)
                {
                    PublicHelp.log("任务优先错误: " + ex.Message);
                }
            };
            form.Show();
        }
    }
}
