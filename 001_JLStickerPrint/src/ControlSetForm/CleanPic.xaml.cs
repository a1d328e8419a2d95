/*
 * Backs a settings dialog for scheduled cleanup of the photo folder and the log folders, and for
 * running those cleanups by hand. Window_Loaded fills both combo boxes and shows the values held
 * in PublicHelp. The save button writes the choices and the photo count to the XML settings and
 * back into PublicHelp. Each cleanup button opens a QustionForm, deletes only inside its
 * eventhandle callback, and reports success or failure in another QustionForm. Single files are
 * skipped when IsFileInUse reports them locked; DeleteFolder and whole-directory deletes do no
 * such check.
 */
using JL_StickerPrint.Command;
using System.Windows;
using System.Windows.Controls;

namespace JL_StickerPrint.ControlSetForm
{
    /// <summary>
    /// CleanPic.xaml 的交互逻辑
    /// </summary>
    public partial class CleanPic : Window
    {
        public CleanPic()
        {
            InitializeComponent();
        }

        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex.ToString() is never empty (it is "-1" with no selection), so in
                // practice only an empty count box triggers the prompt below.
                string PicCheck = combpic.SelectedIndex.ToString();
                string LOGCheck = cmblog.SelectedIndex.ToString();
                string PicNum = numbimg.Text;
                if (string.IsNullOrEmpty(PicCheck) || string.IsNullOrEmpty(LOGCheck) || string.IsNullOrEmpty(PicNum))
                {
                    QustionForm FQ = new QustionForm();
                    FQ.SetMSG("提示", "参数不能为空", true);
                    FQ.Show();
                    return;
                }
                // PicNum is parsed before the XML settings are written, so a non-numeric or
                // out-of-range count throws into the catch and nothing is saved.
                // Convert.ToInt16 limits the count to -32768..32767; for example "40000" throws
                // OverflowException and the dialog stays open.
                PublicHelp.PicNum = Convert.ToInt16(PicNum);
                // PIC, LOG and Num are stored as text, while PublicHelp keeps PIC and LOG as the
                // int indexes that Window_Loaded selects.
                PublicHelp.SetXML("定时配置", "PIC", PicCheck);
                PublicHelp.SetXML("定时配置", "LOG", LOGCheck);
                PublicHelp.SetXML("定时配置", "Num", PicNum);
                PublicHelp.PIC = combpic.SelectedIndex;
                PublicHelp.LOG = cmblog.SelectedIndex;
                this.Close();

            }
            catch (Exception ee)
            {
                PublicHelp.log($"保存定时配置错误{ee.Message}");
            }

        }

        /// <summary>
        /// After confirmation, deletes everything directly under PublicHelp.CutImgeFile: each
        /// subfolder goes with its contents, and top-level files go only when they are not locked.
        /// </summary>
        private void Button_Click_23(object sender, RoutedEventArgs e)
        {
            try
            {
                QustionForm FQ = new QustionForm();
                FQ.SetMSG("提示", "您确认要清理相册吗");
                // The deletion runs later inside the confirm callback, so the callback catches its
                // own exceptions; the surrounding try only covers building and showing the prompt.
                FQ.eventhandle += () =>
                {
                    try
                    {
                        DirectoryInfo di = new DirectoryInfo(PublicHelp.CutImgeFile);
                        FileSystemInfo[] fsinfos = di.GetFileSystemInfos();
                        // The first exception, such as a locked file inside a subfolder, stops the
                        // loop, so entries listed after it stay and the failure message is shown.
                        foreach (FileSystemInfo fsinfo in fsinfos)
                        {
                            if (fsinfo is DirectoryInfo)//判断是否为文件夹
                            {
                                DirectoryInfo subdir = new DirectoryInfo(fsinfo.FullName);

                                subdir.Delete(true);          //删除子目录和文件
                            }
                            else
                            {
                                if (!IsFileInUse(fsinfo.FullName))
                                {
                                    File.Delete(fsinfo.FullName);    //删除指定文件
                                }
                            }
                        }
                        QustionForm FQ2 = new QustionForm();
                        FQ2.SetMSG("提示", "清理相册成功");
                        FQ2.Show();

                    }
                    catch (Exception ee)
                    {
                        PublicHelp.log($"清理相册失败{ee.Message}");
                        QustionForm FQ3 = new QustionForm();
                        FQ3.SetMSG("提示", "清理相册失败");
                        FQ3.Show();
                    }
                };
                FQ.Show();
               
            }
            catch (Exception ee)
            {
                PublicHelp.log($"清理相册失败{ee.Message}");
                QustionForm FQ = new QustionForm();
                FQ.SetMSG("提示", "清理相册失败");
                FQ.Show();
            }
        }

        /// <summary>
        /// After confirmation, clears two log locations: the top-level files of a logs folder under
        /// the current user's roaming AppData, and the application's own logs folder under its base
        /// directory.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                QustionForm FQ = new QustionForm();
                FQ.SetMSG("提示", "您确认要清理日志吗");
                FQ.eventhandle += () =>
                {
                    try
                    {
                        string filePath = @"C:\Users\" + Environment.UserName + @"\AppData\Roaming\project-quaneza\logs";
                        DirectoryInfo theFolder = new DirectoryInfo(filePath);
                        // GetFiles throws if that folder is missing, which jumps to the failure
                        // message and leaves the application's logs folder untouched.
                        FileInfo[] fileInfo = theFolder.GetFiles();
                        foreach (FileInfo file in fileInfo)
                        {
                            if (!IsFileInUse(file.FullName))
                            {
                                File.Delete(file.FullName);
                            }
                        }
                        var path = AppDomain.CurrentDomain.BaseDirectory + "logs";
                         // The application's logs folder is removed entirely, itself included, and
                         // DeleteFolder does not skip locked files, so one file in use makes this
                         // cleanup report failure.
                         DeleteFolder(path);
                        QustionForm FQ2 = new QustionForm();
                        FQ2.SetMSG("提示", "清理日志成功");
                        FQ2.Show();

                    }
                    catch (Exception ee)
                    {
                        PublicHelp.log($"清理日志失败{ee.Message}");
                        QustionForm FQ3 = new QustionForm();
                        FQ3.SetMSG("提示", "清理日志失败");
                        FQ3.Show();
                    }
                };
                FQ.Show();
               
            }
            catch (Exception ee)
            {
                PublicHelp.log($"清理日志失败{ee.Message}");
                QustionForm FQ = new QustionForm();
                FQ.SetMSG("提示", "清理日志失败");
                FQ.Show();
            }
        }
        /// <summary>
        /// Removes dir depth first: files one by one, subfolders through recursion, then the
        /// emptied folder itself. A missing dir does nothing, and any deletion error propagates to
        /// the caller.
        /// </summary>
        public static void DeleteFolder(string dir)
        {
            if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
            {
                foreach (string d in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(d))
                    {
                        File.Delete(d); //直接删除其中的文件                        
                    }
                    else
                    {
                        DeleteFolder(d); //递归删除子文件夹 
                    }
                }
                Directory.Delete(dir, true); //删除已空文件夹                 
            }
        }

        /// <summary>
        /// Treats a file as in use when it cannot be opened with FileShare.None, that is, when
        /// another handle is open on it. The handle is closed before false is returned, so the
        /// caller can then delete the file. Only IOException, which includes a missing file, maps
        /// to true; other exceptions such as access denial propagate.
        /// </summary>
        public bool IsFileInUse(string filePath)
        {
            try
            {
                using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each combo needs its own ComboBoxItem instances because a WPF element can have only
            // one parent; the order fixes index 0 as no cleanup, 1 as weekly and 2 as monthly.
            ComboBoxItem com1 = new ComboBoxItem();
            com1.Content = PublicHelp.GetLanguageString("不清理");
            ComboBoxItem com2 = new ComboBoxItem();
            com2.Content = PublicHelp.GetLanguageString("每周");
            ComboBoxItem com3 = new ComboBoxItem();
            com3.Content = PublicHelp.GetLanguageString("每月");
            ComboBoxItem com11 = new ComboBoxItem();
            com11.Content = PublicHelp.GetLanguageString("不清理");
            ComboBoxItem com12 = new ComboBoxItem();
            com12.Content = PublicHelp.GetLanguageString("每周");
            ComboBoxItem com13 = new ComboBoxItem();
            com13.Content = PublicHelp.GetLanguageString("每月");
            combpic.Items.Add(com1);
            combpic.Items.Add(com2);
            combpic.Items.Add(com3);
            cmblog.Items.Add(com11);
            cmblog.Items.Add(com12);
            cmblog.Items.Add(com13);
            combpic.SelectedIndex = PublicHelp.PIC;
            cmblog.SelectedIndex = PublicHelp.LOG;
            numbimg.Text = PublicHelp.PicNum.ToString();

        }

        /// <summary>
        /// Deletes photo-folder entries until a running count x reaches the number in numbimg,
        /// checking before each entry; a subfolder adds its file count and is deleted whole, so the
        /// total can overshoot.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            try
            {
                QustionForm FQ = new QustionForm();
                FQ.SetMSG("提示", "您确认要清理相册吗");
                FQ.eventhandle += () =>
                {
                    try
                    {
                        if (string.IsNullOrEmpty(numbimg.Text))
                        {
                            QustionForm FQ1 = new QustionForm();
                            FQ1.SetMSG("提示", "参数不能为空");
                            FQ1.Show();

                            return;
                        }
                        // This reads the box as Int32, so a non-numeric value throws
                        // FormatException into the catch below before anything is deleted.
                        int num = Convert.ToInt32(numbimg.Text);
                        int x = 0;
                        DirectoryInfo di = new DirectoryInfo(PublicHelp.CutImgeFile);
                        FileSystemInfo[] fsinfos = di.GetFileSystemInfos();
                        // Example with 5: a folder holding 3 files brings x to 3, files a and b
                        // bring it to 4 and 5, and the next entry stops the loop.
                        foreach (FileSystemInfo fsinfo in fsinfos)
                        {
                            if (x >= num)
                            {
                                break;
                            }
                            if (fsinfo is DirectoryInfo)     //判断是否为文件夹
                            {

                                DirectoryInfo subdir = new DirectoryInfo(fsinfo.FullName);

                                // GetFiles counts only the files directly in the folder; nested
                                // files are deleted too but are not counted.
                                var arr = subdir.GetFiles();
                                x += arr.Length;
                                // Once deleted, the folder path cannot be opened, so the
                                // IsFileInUse check below reports it in use and the folder adds
                                // nothing more to x.
                                subdir.Delete(true);          //删除子目录和文件
                            }
                            // Files locked by another process are skipped and not counted.
                            if (!IsFileInUse(fsinfo.FullName))
                            {
                                x++;
                                File.Delete(fsinfo.FullName);    //删除指定文件
                            }
                        }
                        QustionForm FQ2 = new QustionForm();
                        // The message echoes the requested count from numbimg, not the number
                        // actually counted in x.
                        FQ2.SetMSG("提示", PublicHelp.GetLanguageString("清理相册成功") + "("+numbimg.Text+ ")", false);
                        FQ2.Show();
                  
                    }
                    catch (Exception ee)
                    {
                        PublicHelp.log($"清理相册失败{ee.Message}");
                        QustionForm FQ3 = new QustionForm();
                        FQ3.SetMSG("提示", "清理相册失败");
                        FQ3.Show();
                    }
                };
                FQ.Show();
                
            }
            catch (Exception ee)
            {
                PublicHelp.log($"清理相册失败{ee.Message}");
                QustionForm FQ = new QustionForm();
                FQ.SetMSG("提示", "清理相册失败");
                FQ.Show();
            }
        }
    }
}
