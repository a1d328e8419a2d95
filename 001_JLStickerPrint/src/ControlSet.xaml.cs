/*
 * A settings and maintenance window for a photo printer paired with a cutting machine. It reads
 * shared static state from PublicHelp into its controls on load, and on save writes the values to
 * the XML config files and restarts the executable. The test print and the print-and-cut test each
 * call CheckPrint, which deducts a print point, and then run on a background thread: they print a
 * marked test image and, after a 20-second wait, send a JSON command to the cutter through
 * PublicHelp.client. A background task polls the cutter connection every 3 seconds until the
 * window closes. Most buttons attach their action to a QustionForm's eventhandle and show that
 * form; the actions start the cutter service, call backend HTTP endpoints with an auth-token
 * header, and switch the UI language.
 */
using JL_StickerPrint.Command;
using Microsoft.Win32;
using Newtonsoft.Json;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using Path = System.IO.Path;


namespace JL_StickerPrint
{
    /// <summary>
    /// ControlSet.xaml 的交互逻辑
    /// </summary>
    public partial class ControlSet : System.Windows.Window
    {


        /// <summary>
        /// Background task that runs GetCutStatus. Window_Loaded starts it, and Window_Closing
        /// clears GetCUT and then awaits it, so the polling loop has ended before the task is
        /// disposed.
        /// </summary>
        private Task getcutstatus;
        //当前是否在读取cutstatus

        private bool GetCUT = true;
        /// <summary>
        /// Test image shared by PrintTest and PrintAndCut. It is loaded from Img\test.png only
        /// while null, and each test replaces it with the marked bitmap returned by SetBlackElc.
        /// PicturePrintDocument_PrintPage draws whatever it holds when the page prints.
        /// </summary>
        Bitmap img = null;
        /// <summary>
        /// Single shared notice window for busy and help messages. Question_Closed sets it back to
        /// null, so the next message creates a new window rather than reusing a closed one.
        /// </summary>
        QustionForm question = null;
        public ControlSet()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Raised by Button_Click_5 through a null check, so having no subscriber is allowed.
        /// </summary>
        public delegate void Handle();
        public event Handle eventhandle;
        /// <summary>
        /// Save-and-restart: copies the control values into PublicHelp, writes them to the XML
        /// config, then relaunches the program.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要保存并重启吗", true);
            qls.eventhandle += () =>
            {
                try
                {
                    PublicHelp.CutPort = port.Text;
                    PublicHelp.WaitTime = WaitTime.Text;
                    PublicHelp.PrintName = Print.SelectedItem.ToString();
                    // Convert.ToInt16 throws on non-numeric text or on values above 32767. A null
                    // printer selection throws one line earlier. Either way the catch shows the
                    // invalid-parameter message before any SetXML call, although the fields
                    // assigned before the failure already hold their new values.
                    PublicHelp.size = Convert.ToInt16(size.Text);
                    PublicHelp.width = Convert.ToInt16(width.Text);
                    PublicHelp.CutImgeFile = CutImgeFile.Text;
                    PublicHelp.ImgeFile = ImgeFile.Text;
                    // A blank URL box keeps the current EWMURL instead of clearing it.
                    PublicHelp.EWMURL = EWMURL.Text == ""?PublicHelp.EWMURL : EWMURL.Text.Trim();
                    //logo路径不可更改
                    SetXML("打印设置", "PrintName", PublicHelp.PrintName);
                    // SetXML does nothing when the value is empty, so a blank field leaves its old
                    // XML entry unchanged.
                    SetXML("打印设置", "Size", PublicHelp.size.ToString());
                    SetXML("打印设置", "width", PublicHelp.width.ToString());

                    SetXML("切割设置", "CutPort", PublicHelp.CutPort);
                    SetXML("切割设置", "WaitTime", PublicHelp.WaitTime);

                    SetXML("图片路径", "ImgeFile", PublicHelp.ImgeFile);
                    SetXML("图片路径", "CutImgeFile", PublicHelp.CutImgeFile);

                    SetXML("后台地址", "URL", EWMURL.Text.Trim() == "" ? PublicHelp.EWMURL : EWMURL.Text.Trim());
                    // PointPrint is written to disk only here. The checkbox handlers change it in
                    // memory only.
                    SetXML("打印设置", "PointPrint", PublicHelp.PointPrint.ToString());

                    // Order matters: closing the window stops the status poll, the cutter
                    // connection is closed, a fresh copy of the executable is started from the
                    // base directory, and then this process exits.
                    this.Close();
                    PublicHelp.client.Close();
                    Process.Start(AppDomain.CurrentDomain.BaseDirectory + "JL_StickerPrint.exe");
                    Environment.Exit(0);
                }
                catch (Exception ex)
                {

                    HandyControl.Controls.MessageBox.Show(PublicHelp.GetLanguageString("输入参数非法，请检查"));
                }
            };
            qls.Show();
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            // Exit: archives old images in the cut folder, closes the cutter connection and ends
            // the process.
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要退出系统吗", true);
            qls.eventhandle += () =>
            {
                // Every file not created today goes into one folder named after yesterday's date
                // (yyyy-MM-dd). Files several days old therefore land in that same folder.
                string folderPath = PublicHelp.CutImgeFile + @"\" + DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd") + @"\";
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                DirectoryInfo dir = new DirectoryInfo(PublicHelp.CutImgeFile);
                // GetFiles lists only top-level files, so existing date folders are not moved.
                // Locked files and files created today stay where they are.
                foreach (var fi in dir.GetFiles())
                {
                    if (!IsFileInUse(fi.FullName))
                    {
                        if (fi.CreationTime.Date != DateTime.Now.Date)
                        {
                            fi.MoveTo(folderPath + fi.Name);
                        }
                    }
                }

                PublicHelp.client.Close();
                Environment.Exit(0);
            };
            qls.Show();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The WMI query on Win32_Printer lists the names of all installed printers for the
            // selection box.
            string sql = String.Format("SELECT * from Win32_Printer ");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(sql);
            ManagementObjectCollection oCollection = oSearcher.Get();
            foreach (ManagementObject srvObjItem in oCollection)
            {
                Print.Items.Add((string)srvObjItem.Properties["Name"].Value);
            }
            // If the saved name is among the listed printers, this selection change runs
            // Print_SelectionChanged. That handler initialises the printer SDK and fills the
            // status and paper labels.
            Print.SelectedItem = PublicHelp.PrintName;

            port.Text = PublicHelp.CutPort;
            WaitTime.Text = PublicHelp.WaitTime;
            size.Text = PublicHelp.size.ToString();
            width.Text = PublicHelp.width.ToString();
            CutImgeFile.Text = PublicHelp.CutImgeFile;
            ImgeFile.Text = PublicHelp.ImgeFile;
            EWMURL.Text = PublicHelp.GetXMLNode("后台地址", "URL");
            APIURL.Text = "http://" + GetLocalIPv4Address()?.ToString() + ":5566/api/Print";
            tbbtn.IsChecked = PublicHelp.PauseMission;
            // Starts the 3-second cutter status poll on the thread pool.
            getcutstatus = Task.Run(() => { GetCutStatus(); });

            // Setting SelectedIndex here can fire Model_SelectionChanged and the language handler.
            // The language handler then rewrites the Lan setting and calls the backend during
            // load. Convert.ToInt32 throws if the stored node is not numeric.
            Model.SelectedIndex = Convert.ToInt32(PublicHelp.GetXMLNode("test", "localdeviceType"));
            language.SelectedIndex = Convert.ToInt32(PublicHelp.LanguageModel);
            localtoken.Password= PublicHelp.GetXMLNode("test", "localtoken");
            textlocal.Password = PublicHelp.LockPassword;

            // Shows points left before the overdraft allowance is reached, so the value goes
            // negative in overdraft. For example, PrintNum 5 with PrintTZNum 10 shows -5.
            PrintPoint.Content = PublicHelp.PrintNum - PublicHelp.PrintTZNum;
            cutnumb.Content = PublicHelp.CutNum.ToString() + "/2000";
            cb.IsChecked = PublicHelp.PointPrint;
        }

        /// <summary>
        /// Polling loop that runs until GetCUT is cleared. Each pass uses Dispatcher.Invoke to
        /// update the connection tag and the knife-use count on the UI thread, because this runs on
        /// a pool thread.
        /// </summary>
        private void GetCutStatus()
        {
            while (GetCUT)
            {
                if (PublicHelp.client.IsConnected)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (CutStatus.Tag != "已连接")
                        {
                            CutStatus.Tag = "已连接";
                        }
                    }));
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (CutStatus.Tag != "未连接")
                        {
                            CutStatus.Tag = "未连接";
                        }
                    }));
                }
                // The count is refreshed on every pass because the print-and-cut test and other
                // code can change PublicHelp.CutNum while the window is open.
                Dispatcher.Invoke(new Action(() =>
                {
                    cutnumb.Content = PublicHelp.CutNum.ToString() + "/2000";
                }));
                // This sleep sets the refresh interval and also how long the loop can run on after
                // Window_Closing clears GetCUT.
                Thread.Sleep(3000);
            }
        }
        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        /// <returns></returns>
        public IPAddress GetLocalIPv4Address()
        {
            // Returns the first InterNetwork address in the order Dns returns the host's
            // addresses, or null if the host has none. On a machine with several adapters, the
            // order of that list decides which address is chosen.
            IPAddress localIpv4 = null;
            IPAddress[] ipAddressList = Dns.GetHostAddresses(Dns.GetHostName());

            foreach (var ipAddress in ipAddressList)
            {
                if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIpv4 = ipAddress;
                    break;
                }
            }

            return localIpv4;
        }
        /// <summary>
        /// Updates one setting, identified by a group's name attribute and a child tag name, then
        /// saves the document. If reading the given file fails, it retries once using the backup
        /// file as the source.
        /// </summary>
        private static void SetXML(string NodeName, string PretyName, string Value, string filename = "Control.xml")
        {
            try
            {
                // All three arguments must be non-empty; otherwise the call does nothing and
                // writes no file.
                if (!string.IsNullOrEmpty(NodeName) && !string.IsNullOrEmpty(PretyName) && !string.IsNullOrEmpty(Value))
                {
                    XmlDocument doc = new XmlDocument();
                    XmlReaderSettings xsettings = new XmlReaderSettings();
                    xsettings.IgnoreComments = true;
                    // The file is read from the current directory, not the executable's base
                    // directory, and XML comments are skipped while loading.
                    using (XmlReader reader = XmlReader.Create(Environment.CurrentDirectory + @"\" + filename, xsettings))
                    {
                        doc.Load(reader);
                    }
                    XmlElement root = doc.DocumentElement;
                    // Only the first group whose name attribute matches is searched, and within it
                    // only the first child with the matching tag is changed. An unknown key
                    // changes nothing, but the file is still saved.
                    foreach (XmlElement xn in root.ChildNodes)
                    {
                        if (xn.GetAttribute("name") == NodeName)//查找节点
                        {
                            foreach (XmlElement node in xn.ChildNodes) //遍历节点儿子
                            {
                                if (node.Name == PretyName)//判断是不是该节点
                                {
                                    node.InnerText = Value;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // Both saves are always made, so after any successful update ControlBF.xml
                    // mirrors Control.xml.
                    doc.Save(Environment.CurrentDirectory + @"\Control.xml"); //修改后文件直接保存
                    doc.Save(Environment.CurrentDirectory + @"\ControlBF.xml"); //修改后文件直接保存
                }
            }
            catch (Exception e)
            {
                // The first failure retries with ControlBF.xml as the source, and a failure on the
                // backup is logged. For example, if Control.xml is unreadable, the change is
                // applied to the backup's content and that result overwrites Control.xml.
                if (filename != "ControlBF.xml")
                {
                    SetXML(NodeName, PretyName, Value, "ControlBF.xml");
                }
                else
                {
                    PublicHelp.log("保存配置错误" + e.Message);
                }
            }

        }

        /// <summary>
        /// Picker for the image folder. It only fills the text box; the path is stored when
        /// settings are saved.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFolderDialog();
            dialog.Multiselect = false;
            dialog.Title = "Select a folder";
            var result = dialog.ShowDialog();
            if (result == true)
            {
                ImgeFile.Text = dialog.FolderName;
            }
        }
        /// <summary>
        /// Picker for the cut-image folder. As above, the path is stored only on save.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFolderDialog();
            dialog.Multiselect = false;
            dialog.Title = "Select a folder";
            var result = dialog.ShowDialog();
            if (result == true)
            {
                CutImgeFile.Text = dialog.FolderName;
            }

        }

        /// <summary>
        /// 判断该路径文件  是否被打开
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IsFileInUse(string filePath)
        {
            // Tries an exclusive read open. Any IOException, including FileNotFoundException,
            // returns true, so a missing file also counts as in use. Other exception types, such
            // as access denied, propagate to the caller.
            try
            {
                using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    return false;
            }
            catch (IOException ioEx)
            {
                return true;
            }
        }

        /// <summary>
        /// 测试打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Click_10(object sender, RoutedEventArgs e)
        {

            // Test print: once accepted, CheckPrint runs first, and the test starts only when no
            // mission is queued and the printer does not report that it is printing.
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要打印测试吗", true);
            qls.eventhandle += () =>
        {
            // CheckPrint runs before the busy check and deducts a print point when it passes, even
            // if the test is then refused as busy.
            if (!CheckPrint())
            {
                return;
            }
            if (PublicHelp.Missonlist.Count == 0 && PublicHelp.DS_620Control.GetPrintStatus() != "打印中")
            {
                // Task.Run keeps printing and the 20-second wait in PrintTest off the UI thread.
                Task.Run(
                 PrintTest
                );
            }
            else
            {
                // Reuses the shared notice window, so repeated busy clicks update one window
                // instead of opening several.
                if (question == null)
                {
                    question = new QustionForm();
                    question.Closed += Question_Closed;
                }
                question.SetMSG("提示", "当前有打印任务在进行，请等待任务完成后重新发起测试", true);
                if (question.Visibility != Visibility.Visible)
                {
                    question.Show();
                }
            }
        };
            qls.Show();

        }
        /// <summary>
        /// 打印测试图片
        /// </summary>
        void PrintTest()
        {
            //生成图片进行打印
            #region 生成图片打印
            string path = AppDomain.CurrentDomain.BaseDirectory + @"Img\" + "test" + ".png";
            // The name is built from fixed fields, a GUID, the localised reprint word and the
            // current milliseconds. The GUID makes each name unique, and the cutter receives this
            // name as pic.
            string filename = "0_1_" + "True" + "_" + "False" + "_" + Guid.NewGuid().ToString() + "_" + PublicHelp.GetLanguageString("重打") + "-" + DateTime.Now.ToString("fff") + ".png";

            string printpath = PublicHelp.CutImgeFile + @"\" + filename;
        

            // Copies the unmarked test image into the cut folder under the new name. Because of
            // the GUID, the existence check is not expected to find an earlier file.
            if (File.Exists(path) && !File.Exists(printpath))
            {
                File.Copy(path, printpath);
            }
            if (img == null)
            {
                img = new Bitmap(path);
            }
            // Adds the four corner marks. The result replaces the shared img that the print
            // handler draws.
            img = SetBlackElc(img, PublicHelp.width, PublicHelp.size);
            // Saves the marked copy with a "print" prefix beside the unmarked copy.
            img.Save(PublicHelp.CutImgeFile + @"\print" + filename);
            PrintDocument pr = new PrintDocument();
            pr.PrintPage += PicturePrintDocument_PrintPage;
            pr.PrinterSettings.PrinterName = PublicHelp.PrintName;
            // Landscape is chosen when the bitmap is not wider than it is tall. The paper size
            // below is 618×413 in hundredths of an inch.
            pr.DefaultPageSettings.Landscape = img.Width <= img.Height;
            //设置打印尺寸 默认的实际尺寸                                
            pr.DefaultPageSettings.PaperSize = new PaperSize("Default", 618, 413);
            //打印
            pr.Print();
           
            // Reports the reprint to the backend with num 1. KcPoint is async void, so this call
            // returns immediately and its errors are only logged.
            JsonMsg msg1 = new JsonMsg() { action = "print", pic = filename,ImageName="打印测试", MissonID = "打印测试", size = "6x4", merterialType = "1" };
            KcPoint(msg1, "1");

            // Blocks this background thread for 20 seconds before notifying the cutter.
            Thread.Sleep(20000);
            // When the cutter is not connected, nothing is sent and nothing is logged.
            if (PublicHelp.client.IsConnected)
            {
                JsonMsg msg = new JsonMsg() { action = "print", pic = filename, MissonID = "打印测试", size = "6x4", merterialType = "1" };
                string json = JsonConvert.SerializeObject(msg);
                byte[] data = Encoding.UTF8.GetBytes(json);
                PublicHelp.client.Send(data);
                PublicHelp.log("打印测试：" + json);
            }
            #endregion

        }
        /// <summary>
        /// Resizes the bitmap through PublicHelp.KiResizeImage, then draws four black circles inset
        /// from the corners. Each circle has diameter `size` and sits `width` from the nearest
        /// edges, and the pen is also `size` thick.
        /// </summary>
        public Bitmap SetBlackElc(Bitmap bit, int width, int size)
        {
            bit = PublicHelp.KiResizeImage(bit, 1200, 1800);
            Graphics gs = Graphics.FromImage(bit);
            float multiple = 1f;
            float size1 = size * multiple;
            Pen p = new Pen(Color.Black, size1);
            gs.DrawEllipse(p, width * multiple, width * multiple, size1, size1);
            // Worked example: width 20, size 30 on a 1200-pixel-wide bitmap places the right-hand
            // circles at x = 1200 − 20 − 30 = 1150.
            gs.DrawEllipse(p, bit.Width - width * multiple - size1, width * multiple, size1, size1);
            gs.DrawEllipse(p, width * multiple, bit.Height - width * multiple - size1, size1, size1);
            gs.DrawEllipse(p, bit.Width - width * multiple - size1, bit.Height - width * multiple - size1, size1, size1);
            // The Graphics is disposed before the bitmap is returned, so the drawing is finished
            // when callers save or print it.
            gs.Dispose();



            return bit;
        }

        /// <summary>
        /// 打印接口调用
        /// </summary>
        /// <param name="msg"></param>
        private async void KcPoint(JsonMsg msg,string num)
        {
            try
            {
                using (var client = new HttpClient())
                { 
                    client.DefaultRequestHeaders.Add("auth-token", PublicHelp.Token);
                    // GET request that reports the printed count, the mission ID and the image
                    // name, with ok fixed to the reprint word. The response body is read and the
                    // call is logged without checking the status.
                    var reponse = await client.GetAsync($@"https://{PublicHelp.EWMURL}/api/cam/PrintApiPrintPointUpdate?num={num}&printcode={msg.MissonID}&imgname={msg.ImageName}&ok=重打");
                    var responseBody = await reponse.Content.ReadAsStringAsync();
                    PublicHelp.log("PrintApiPrintPointUpdate_重打");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a non-https or unreachable EWMURL, is only logged, and
                // the caller never sees it.
                PublicHelp.log("打印点扣除错误" + ex.Message);
            }
        }
        /// <summary>
        /// 打印切割测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Click_14(object sender, RoutedEventArgs e)
        {
            // Print-and-cut test: same gate as the print test (CheckPrint, then the idle check),
            // then PrintAndCut runs on the thread pool.
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要测试切割吗", true);
            qls.eventhandle += () =>
        {
            if (!CheckPrint())
            {
                return;
            }
            if (PublicHelp.Missonlist.Count == 0 && PublicHelp.DS_620Control.GetPrintStatus() != "打印中")
            {
                Task.Run(
                 PrintAndCut
                );
            }
            else
            {
                if (question == null)
                {
                    question = new QustionForm();
                    question.Closed += Question_Closed;
                }
                question.SetMSG("提示", "当前有打印任务在进行，请等待任务完成后重新发起测试", true);
                if (question.Visibility != Visibility.Visible)
                {
                    question.Show();
                }
            }
        };
            qls.Show();
        }
        /// <summary>
        /// Same image preparation and printing as PrintTest, but it sends a "cut" command and
        /// updates the knife-use count. The whole body is wrapped so any failure is logged instead
        /// of ending the pool thread.
        /// </summary>
        private void PrintAndCut()
        {
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + @"Img\" + "test" + ".png";
                string filename = "0_1_" + "True" + "_" + "False" + "_" + Guid.NewGuid().ToString() + "_" + PublicHelp.GetLanguageString("重打") + "-" + DateTime.Now.ToString("fff") + ".png";

                string printpath = PublicHelp.CutImgeFile + @"\" + filename;


                if (File.Exists(path) && !File.Exists(printpath))
                {
                    File.Copy(path, printpath);
                }
                if (img == null)
                {
                    img = new Bitmap(path);
                }
                img = SetBlackElc(img, PublicHelp.width, PublicHelp.size);
                img.Save(PublicHelp.CutImgeFile + @"\print" + filename);
                PrintDocument pr = new PrintDocument();
                pr.PrintPage += PicturePrintDocument_PrintPage;
                pr.PrinterSettings.PrinterName = PublicHelp.PrintName;
                pr.DefaultPageSettings.Landscape = img.Width <= img.Height;
                //设置打印尺寸 默认的实际尺寸                                
                pr.DefaultPageSettings.PaperSize = new PaperSize("Default", 618, 413);
                //打印
                pr.Print();
                
                // The backend report uses the cut mission ID and the test image name, with num 1.
                JsonMsg msg2 = new JsonMsg() { action = "cut", pic = filename, MissonID = "打印切割测试", ImageName = "打印测试", size = "6x4", merterialType = "1" };
                KcPoint(msg2, "1");

                Thread.Sleep(20000);
                if (PublicHelp.client.IsConnected)
                {
                    JsonMsg msg = new JsonMsg() { action = "cut", pic = filename, MissonID = "打印切割测试", size = "6x4", merterialType = "1" };
                    // The knife count goes up only when the cut command is actually sent. It is
                    // persisted through PublicHelp.SetXML under 切割设置/CutNumb.
                    PublicHelp.CutNum++;
                    PublicHelp.SetXML("切割设置", "CutNumb", PublicHelp.CutNum.ToString());
                    string json = JsonConvert.SerializeObject(msg);
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    PublicHelp.client.Send(data);
                    PublicHelp.log("打印并切割测试：" + json);
                }
            }
            catch (Exception ex) { PublicHelp.log("打印并切割测试失败" + ex.Message); }
        }
        /// <summary>
        /// Centres a 399.11×597.33 image in a 413×618 area. For example, x = (413 − 399.11) / 2 ≈
        /// 6.95 and y = (618 − 597.33) / 2 ≈ 10.34, in hundredths of an inch.
        /// </summary>
        private void PicturePrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (img == null)
            {
                return;
            }
            float pWidth = 399.11f;
            float pHeight = 597.33f;
            float x = (413 - pWidth) / 2;
            float y = (618 - pHeight) / 2;

            e.Graphics.DrawImage(img, x, y, pWidth, pHeight);
            e.HasMorePages = false;

        }
        /// <summary>
        /// Returns the printer serial number from the SDK, or the literal "ERROR" when the SDK call
        /// throws. CheckPrint relies on that literal.
        /// </summary>
        private static string GetPrintNO()
        {
            try
            {
                string paperno = PublicHelp.DS_620Control.GetSerialNmuber();
                PublicHelp.log("获取打印机序列号+" + paperno);
                return paperno;
            }
            catch (Exception ex)
            {
                PublicHelp.log("获取打印机序列号错误+" + ex.Message);
                return "ERROR";
            }
        }

        /// <summary>
        /// Reads the encrypted counter from the registry and decrypts it to an int. A missing value
        /// gives 0, and text that does not decrypt to a number throws to the caller.
        /// </summary>
        private static int GetLinePaper()
        {
            int Number = 0;
            string skey = PublicHelp.ReadRegist("StickerPrint", "updatetime");
            if (!string.IsNullOrEmpty(skey))
            {
                Number = Convert.ToInt32(PublicHelp.DecryptString(skey));
            }
            return Number;
        }
        /// <summary>
        /// Gate run before every test print. With no debugger attached, it checks that the
        /// connected printer's serial matches PublicHelp.PrintNo and that points remain, then
        /// deducts one point. Any exception returns false.
        /// </summary>
        public static bool CheckPrint()
        {
            try
            {
                // While a debugger is attached, every check and deduction is skipped and the
                // method returns true.
                if (!Debugger.IsAttached)
                {
                    #region 验证打印机序列号与打印点是否足够
                    PublicHelp.log("PrintNum" + PublicHelp.PrintNum);
                    PublicHelp.log("PrintTZNum" + PublicHelp.PrintTZNum);
                    string paperno = GetPrintNO();


                    // A serial mismatch always blocks. A dialog is shown only when a serial was
                    // read and a stored serial or OpenPrintNum exists.
                    if (paperno != PublicHelp.PrintNo)
                    {
                        QustionForm qk = new QustionForm();
                        if (paperno == "ERROR")
                        {
                            return false;
                        }
                        if (string.IsNullOrEmpty(PublicHelp.PrintNo) && PublicHelp.OpenPrintNum == 0)
                        {
                            return false;
                        }

                        qk.SetMSG("提示", PublicHelp.GetLanguageString("打印机序列号不一致，请连接") + PublicHelp.PrintNo + PublicHelp.GetLanguageString("打印机（剩余打印点数") + PublicHelp.PrintNum + ")");
                        qk.ShowDialog();
                        return false;
                    }

                    // With no points left, including overdraft, printing is refused.
                    if (PublicHelp.PrintNum <= 0)
                    {
                        QustionForm qk = new QustionForm();
                        qk.SetMSG("提示", "打印机耗材已达到设置数量(透支额度已使用完)，请联系官方人员", true);
                        qk.ShowDialog();
                        return false;
                    }
                    else
                    {
                        //判断如果打印点已用完，打印点再用10次  提示打印点不足  ，第11次报可用打印点不足不允许打印
                        if (PublicHelp.PrintNum <= PublicHelp.PrintTZNum)
                        {
                            //每10次后提示一次
                            if (PublicHelp.PrintTZNum % 10 == 0 && (PublicHelp.PrintNum - PublicHelp.PrintTZNum / 10) % (PublicHelp.PrintTZNum / 10) == 0)
                            {
                                // Reminder shown only when PrintTZNum is a multiple of 10 and the
                                // modulus test passes. With PrintTZNum 20 the step is 2, so it
                                // appears when PrintNum is even. With PrintTZNum 10 the step is 1,
                                // so it appears on every print.
                                QustionForm qk = new QustionForm();
                                qk.SetMSG("提示", PublicHelp.GetLanguageString("打印机耗材已达到设置数量，当前剩余透支额度:") + (PublicHelp.PrintTZNum - PublicHelp.PrintNum));
                                qk.Show();
                            }
                            // Deducts one point and writes it encrypted under test/updatetime
                            // through this class's SetXML.
                            PublicHelp.PrintNum -= 1;
                            SetXML("test", "updatetime", PublicHelp.EncryptString(PublicHelp.PrintNum.ToString()));
                            // When LineModel is "1", the registry counter is also incremented, so
                            // that counter moves up while PrintNum moves down.
                            if (PublicHelp.LineModel == "1")
                            {
                                //一体机修改注册表
                                int number = GetLinePaper();
                                number++;
                                PublicHelp.WriteRegist("StickerPrint", "updatetime", PublicHelp.EncryptString(number.ToString()));
                            }
                        }
                        else
                        {
                            // Same deduction and registry update outside the overdraft range,
                            // without the reminder.
                            PublicHelp.PrintNum -= 1;
                            SetXML("test", "updatetime", PublicHelp.EncryptString(PublicHelp.PrintNum.ToString()));
                            if (PublicHelp.LineModel == "1")
                            {
                                //一体机修改注册表
                                int number = GetLinePaper();
                                number++;
                                PublicHelp.WriteRegist("StickerPrint", "updatetime", PublicHelp.EncryptString(number.ToString()));
                            }
                        }
                    }
                    #endregion
                }


                return true;
            }
            catch (Exception ex)
            {
                // An exception from any step blocks printing. Deductions already written stay
                // written.
                PublicHelp.log("验证打印条件错误" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Initialises the SDK for the chosen printer and shows its connection state and remaining
        /// paper against a capacity of 400 or 700.
        /// </summary>
        private void Print_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            PublicHelp.PrintName = Print.SelectedItem.ToString();
            PublicHelp.DS_620Control.InitSDK(PublicHelp.PrintName);
            if (PublicHelp.DS_620Control.printmodel != -1)
            {
                PrintStatus.Tag = "已连接";
                // Carriage returns, newlines and NUL characters are removed so the SDK string
                // compares exactly to the codes below.
                string MediaStr = PublicHelp.DS_620Control.GetMediaStr().Replace("\r", "").Replace("\n", "").Replace("\0", "");
                // A printmodel of 1 selects the 400 capacity; every other connected model uses
                // 700.
                string yu = PublicHelp.DS_620Control.printmodel == 1 ? "/400" : "/700";

                // The first media code doubles the SDK picture count, the second uses it
                // unchanged, and any other code shows 0.
                if (MediaStr == "00310")
                {
                    PrintPaperNum.Content = (PublicHelp.DS_620Control.GetPICNmuber() * 2).ToString() + yu;
                }
                else if (MediaStr == "00301")
                {
                    PrintPaperNum.Content = (PublicHelp.DS_620Control.GetPICNmuber()).ToString() + yu;
                }
                else
                {
                    PrintPaperNum.Content = ("0" + yu);
                }
            }
            else
            {
                PrintStatus.Tag = "未连接";
                // Language "0" gets the Chinese failure text; every other language gets English.
                if (PublicHelp.LanguageModel == "0")
                {
                    PrintPaperNum.Content = "获取失败"; 
                }
                else
                {
                    PrintPaperNum.Content = "Acquisition failed";
                }
               
                
            }
        }

        private void Button_Click_13(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Title = "Select a folder";
            var result = dialog.ShowDialog();
            if (result == true)
            {
            }
        }


        /// <summary>
        /// Copies the same local API URL shown in APIURL. A clipboard failure is logged instead of
        /// raised.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            try
            {
                string webUri = "http://" + GetLocalIPv4Address()?.ToString() + ":5566/api/Print";

                Clipboard.SetText(webUri);
            }
            catch (Exception ex)
            {
                PublicHelp.log("复制本地API地址出错:" + ex.Message);
            }
        }
        /// <summary>
        /// Raised by Button_Click_6.
        /// </summary>
        public delegate void HisHandle();

        public event HisHandle Hiseventhandle;

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            eventhandle?.Invoke();
            this.Close();
        }

        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            // Unlike eventhandle, this event is invoked without a null check, so a subscriber must
            // be attached before the button is used.
            Hiseventhandle();
            this.Close();
        }
        public delegate void EndMHandle();
        public event EndMHandle EndMeventhandle;

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            // Also invoked without a null check, so a subscriber must be attached before the
            // button is used.
            EndMeventhandle();
            this.Close();
        }

        /// <summary>
        /// 打开切割机服务 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_21(object sender, RoutedEventArgs e)
        {
            // Starts the cutter service executable from the user's local application data folder
            // and then connects PublicHelp.client to it on loopback at CutPort.
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要打开切割机服务吗", true);
            qls.eventhandle += async () =>
            {
                // A failure in Process.Start, a non-numeric CutPort in int.Parse, or a connect
                // error is logged. After ten refused attempts the client simply stays
                // disconnected.
                try
                {
                    string localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string filePath = localPath + @"\Programs\project-quaneza\打印切割一体机.exe";
                    Process.Start(filePath);
                    //切割机服务启动后才开始监听，连接被拒时每秒重试，最多10次
                    for (int i = 0; i < 10 && !await PublicHelp.client.ConnectAsync(new IPEndPoint(IPAddress.Loopback, int.Parse(PublicHelp.CutPort))); i++)
                    {
                        await Task.Delay(1000);
                    }

                }
                catch (Exception ex)
                {
                    PublicHelp.log("打开切割机服务失败" + ex.Message);
                }
            };
            qls.Show();

        }
        /// <summary>
        /// 重启切割机服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            // Restart runs only while the cutter is connected: it sends "quit", starts the service
            // again, and then reconnects with the same ten-attempt, one-second retry loop.
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要重启切割机服务吗", true);
            qls.eventhandle += async () =>
            {
                if (PublicHelp.client.IsConnected)
                {
                    JsonMsg msg = new JsonMsg() { action = "quit" };
                    string json = JsonConvert.SerializeObject(msg);
                    byte[] data = Encoding.UTF8.GetBytes(json);
                    PublicHelp.client.Send(data);
                    string localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string filePath = localPath + @"\Programs\project-quaneza\打印切割一体机.exe";
                    Process.Start(filePath);
                    //切割机服务启动后才开始监听，连接被拒时每秒重试，最多10次
                    for (int i = 0; i < 10 && !await PublicHelp.client.ConnectAsync(new IPEndPoint(IPAddress.Loopback, int.Parse(PublicHelp.CutPort))); i++)
                    {
                        await Task.Delay(1000);
                    }
                }
                else
                {
                    // When the cutter is not connected, no quit is sent and no process is started.
                    HandyControl.Controls.MessageBox.Show(PublicHelp.GetLanguageString("当前切割机未链接，请运行切割机服务后重试"));
                }

            };
            qls.Show();
        }
        /// <summary>
        /// 关闭计算机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            // Runs "shutdown /s /t 0", which powers the machine off with no delay once accepted.
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要关机吗", true);
            qls.eventhandle += () =>
            {
                Process.Start("shutdown", "/s /t 0");
            };
            qls.Show();
        }
        /// <summary>
        /// 清除图片缓存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_15(object sender, RoutedEventArgs e)
        {
            // Deletes everything in the cut-image folder, then the unlocked files in the cutter's
            // log folder under the user's roaming profile, and shows a success notice at the end.
            QustionForm qls = new QustionForm();
            qls.SetMSG("提示", "您确定要清除切割机数据吗", true);
            qls.eventhandle += () =>
            {
                try
                {
                    //删除图片目录下的文件
                    DirectoryInfo dir = new DirectoryInfo(PublicHelp.CutImgeFile);
                    FileSystemInfo[] fsinfos = dir.GetFileSystemInfos();
                    foreach (FileSystemInfo fsinfo in fsinfos)
                    {
                        // Subfolders are deleted recursively, including any yesterday-date archive
                        // folders created on exit.
                        if (fsinfo is DirectoryInfo)     //判断是否文件夹
                        {
                            DirectoryInfo subdir = new DirectoryInfo(fsinfo.FullName);
                            subdir.Delete(true);          //删除子目录和文件
                        }
                        // Locked files are skipped silently rather than failing the whole clear.
                        if (!IsFileInUse(fsinfo.FullName))
                            File.Delete(fsinfo.FullName);    //删除指定文件
                    }



                    //清除日志文件
                    //获取windows用户名
                    string logurl = "C:/Users/" + Environment.UserName + "/AppData/Roaming/project-quaneza/logs";
                    // A missing log folder makes GetFiles throw. The catch then logs the error and
                    // the success notice is not shown.
                    DirectoryInfo info = new DirectoryInfo(logurl);
                    FileInfo[] files = info.GetFiles();
                    foreach (FileInfo file in files)
                    {
                        if (!IsFileInUse(file.FullName))
                        {
                            File.Delete(file.FullName);
                        }
                    }

                    //清除完成，提示
                    QustionForm q1 = new QustionForm();
                    q1.SetMSG("提示", "清除切割机数据成功", true);
                    q1.Show();
                    PublicHelp.log("清理切割机数据完成");
                }
                catch (Exception ex)
                {
                    PublicHelp.log("清理切割机数据错误：" + ex.Message);
                }

            };
            qls.Show();
        }

        /// <summary>
        /// Stops the poll loop. Because the handler is async void, the window closes at the first
        /// await without waiting; the task ends within one 3-second sleep and is then disposed.
        /// </summary>
        private async void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //停止线程
            GetCUT = false;
            await getcutstatus;
            getcutstatus.Dispose();
        }
        private void Button_Click_16(object sender, RoutedEventArgs e)
        {
            // Closes without saving; only Button_Click writes settings.
            this.Close();
        }

      
        /// <summary>
        /// 弹出切割机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
            // Sends the "paperout" command with time 5 when the cutter is connected; otherwise it
            // shows the not-connected message.
            if (PublicHelp.client.IsConnected)
            {
                JsonMsg msg = new JsonMsg() { action = "paperout", time = 5 };
                string json = JsonConvert.SerializeObject(msg);
                byte[] data = Encoding.UTF8.GetBytes(json);
                PublicHelp.client.Send(data);
            }
            else
            {
                HandyControl.Controls.MessageBox.Show(PublicHelp.GetLanguageString("当前切割机未链接，请运行切割机服务后重试"));
            }

        }

     
        /// <summary>
        /// Help text for the print test, shown in the shared notice window.
        /// </summary>
        private void Button_Click_18(object sender, RoutedEventArgs e)
        {
            if (question == null)
            {
                question = new QustionForm();
                question.Closed += Question_Closed;
            }
            question.SetMSG("提示", "打印测试会打印一张4*6照片，不切割直接推出，用于确认打印机正常", true);
            if (question.Visibility != Visibility.Visible)
            {
                question.Show();
            }
        }
        private void Question_Closed(object sender, EventArgs e)
        {
            // Clearing the field makes the next notice create a new window.
            question = null;
        }
        /// <summary>
        /// Help text for the print-and-cut test, shown in the shared notice window.
        /// </summary>
        private void Button_Click_19(object sender, RoutedEventArgs e)
        {
            if (question == null)
            {
                question = new QustionForm();
                question.Closed += Question_Closed;
            }
            question.SetMSG("提示", "打印测试会打印一张4*6照片，并且进行切割，用于确认打印机/切割机正常", true);
            if (question.Visibility != Visibility.Visible)
            {
                question.Show();
            }
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Sets the shared pause flag, which Window_Loaded reads back into the toggle.
            PublicHelp.PauseMission = true;

        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            PublicHelp.PauseMission = false;
        }
        /// <summary>
        /// 二维码模式转换
        /// </summary>
        public delegate void ModelHandel();
        /// <summary>
        /// Raised after EwmModel changes, so subscribers can switch QR mode.
        /// </summary>
        public event ModelHandel ModelHandelEvent;
        private void Model_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Empty text means nothing is selected yet, and the change is ignored.
                if (Model.Text == "")
                {
                    return;
                }
                // Stores the index as a string in memory only. Window_Loaded reads its starting
                // value from test/localdeviceType.
                PublicHelp.EwmModel = Model.SelectedIndex.ToString();

                ModelHandelEvent?.Invoke();
            }
            catch (Exception ex)
            {
                PublicHelp.log("切换二维码模式错误" + ex.Message);
            }
        }
        /// <summary>
        /// 更新锁屏密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Click_11(object sender, RoutedEventArgs e)
        {
            // Reads whichever of the masked and plain password boxes is visible; Button_Click_12
            // keeps the two in sync.
            string text = textlocal.Visibility == Visibility.Visible?textlocal.Password.Trim(): textlocalmw.Text.Trim();
            if (string.IsNullOrEmpty(text))
            {
                QustionForm qf = new QustionForm();
                qf.SetMSG("提示", "密码不能为空，请重新输入", true);
                qf.Show();
                return;
            }
            PublicHelp.LockPassword = text;
            // The password is saved locally before the backend call, so a failed upload still
            // leaves the new local password in effect.
            SetXML("test", "test", PublicHelp.LockPassword);
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("auth-token", PublicHelp.Token);
                    // The password is sent as a query parameter. A non-success status throws and
                    // is logged.
                    var response = await client.GetAsync("https://" + PublicHelp.EWMURL + "/api/cam/DeviceLockScreenPwd?password=" + PublicHelp.LockPassword);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();
                    // The success notice appears only if the body contains "success"; otherwise
                    // nothing is shown.
                    if (responseBody.Contains("success"))
                    {
                        QustionForm qf = new QustionForm();
                        qf.SetMSG("修改密码", "修改密码成功", true);
                        qf.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                PublicHelp.log("更新后台锁屏密码错误" + ex.Message);
            }
        }
        /// <summary>
        /// 开启无线打印服务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_22(object sender, RoutedEventArgs e)
        {
            // Once accepted, ends the first process with the matching name and starts a fresh copy
            // from the WPSPrint folder under the base directory.
            try
            {
                QustionForm qls = new QustionForm();
                qls.SetMSG("提示", "您确定要运行无线打印服务", true);
                qls.eventhandle += () =>
                {
                    // Only the first matching process is killed because of the break.
                    var processes = Process.GetProcesses();
                    foreach (var item in processes)
                    {
                        if (item.ProcessName == "WPSPrint")
                        {
                            item.Kill();
                            break;
                        }
                    }

                    string filePath = AppDomain.CurrentDomain.BaseDirectory + @"\WPSPrint\WPSPrint.exe";
                    Process.Start(filePath);
                };
                qls.Show();
            }
            catch (Exception ex) { }
        }




        /// <summary>
        /// 更新界面语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Model_SelectionChanged_1(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // An empty selection is ignored.
            if (language.Text == "") return;
            PublicHelp.LanguageModel = language.SelectedIndex.ToString();
            string filename = String.Empty;
            // Maps the combo index to a language resource file. Index 7 uses the same Chinese file
            // as index 0, and an unknown index leaves the name empty.
            switch (PublicHelp.LanguageModel)
            {
                case "0":
                    filename = @"Language\Chinese.xaml";
                    break;
                case "1":
                    filename = @"Language\FTChinese.xaml";
                    break;
                case "2":
                    filename = @"Language\English.xaml";
                    break;
                case "3":
                    filename = @"Language\Korean.xaml";
                    break;
                case "4":
                    filename = @"Language\Japanese.xaml";
                    break;
                case "5":
                    filename = @"Language\Arabic.xaml";
                    break;
                case "6":
                    filename = @"Language\Thai.xaml";
                    break;
                case "7":
                    filename = @"Language\Chinese.xaml";
                    break;
                default:
                    break;
            }

            // The merged dictionaries are copied into a list before searching, so the later Remove
            // and Add do not change a collection while it is enumerated.
            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }
            // Matches on the dictionary's original Source string, so the file names above must
            // match the XAML source paths exactly.
            ResourceDictionary resourceDictionary = dictionaryList.
                FirstOrDefault(d => d.Source.OriginalString.Equals(filename));

            //remove the match and re-add to make sure it's always the last one checked first
            Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
            // Moving the match to the end of MergedDictionaries makes its keys win, because WPF
            // resolves keys from the last merged dictionary first.
            Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            // Saves the index as test/Lan before the backend call, so a failed request still keeps
            // the local language.
            SetXML("test", "Lan", PublicHelp.LanguageModel);
            //更新后台的语言
            try
            {
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add("auth-token", PublicHelp.Token);
                    // Sends the language index as LangId. Failures are logged without undoing the
                    // local switch.
                    var response = await client.GetAsync("https://" + PublicHelp.EWMURL + "/api/cam/PrintDeviceUpdate?LangId=" + PublicHelp.LanguageModel);
                    response.EnsureSuccessStatusCode();
                    var responseBody = await response.Content.ReadAsStringAsync();
                    if (responseBody.Contains("success"))
                    {
                        PublicHelp.log("更新后台语言成功");
                    }
                }
            }
            catch (Exception ex)
            {
                PublicHelp.log("更新后台锁屏密码错误" + ex.Message);
            }
        }

        private void Button_Click_23(object sender, RoutedEventArgs e)
        {
            // Reads whichever token box is visible, trimmed.
            string Token = localtoken.Visibility==Visibility.Visible? localtoken.Password.Trim():localtokenmw.Text.Trim();
            // Exactly six characters are required; the content itself is not checked.
            if (Token.Length != 6)
            {
                QustionForm qf = new QustionForm();
                qf.SetMSG("提示", "请输入长度为6位的字符", true);
                qf.Show();
                return;
            }
            else
            {
                SetXML("test", "localtoken", Token);
                QustionForm qf = new QustionForm();
                qf.SetMSG("提示", "保存成功", true);
                qf.Show();
            }
            
            
        }

        private void Button_Click_24(object sender, RoutedEventArgs e)
        {
            try
            {
                // The success notice appears only if HttpLog returns without throwing.
                PublicHelp.HttpLog();
                QustionForm qf = new QustionForm();
                qf.SetMSG("提示", "上传日志成功", true);
                qf.Show();
            }
            catch (Exception ex)
            {
                QustionForm qf = new QustionForm();
                qf.SetMSG("提示", "上传日志失败", true);
                qf.Show();
                PublicHelp.log("日志上传失败"+ex.Message);
            }
        }

        /// <summary>
        /// 打开清空图片缓存
        /// </summary>
        private void Button_Click_25(object sender, RoutedEventArgs e)
        {
            // Opens the image-cache cleaner as a separate window without waiting for it.
            ControlSetForm.CleanPic cleanPic = new ControlSetForm.CleanPic();
            cleanPic.Show();
        }

        private void Button_Click_12(object sender, RoutedEventArgs e)
        {
            // Switches between the masked and plain password boxes and copies the value across, so
            // both hold the same text.
            if (textlocalmw.Visibility == Visibility.Visible)
            {
                textlocalmw.Visibility = Visibility.Collapsed;
                textlocal.Visibility = Visibility.Visible;
                textlocal.Password = textlocalmw.Text;
            }
            else
            {
                textlocalmw.Visibility = Visibility.Visible;
                textlocal.Visibility = Visibility.Collapsed;
                textlocalmw.Text = textlocal.Password;
            }
        }

        private void Button_Click_20(object sender, RoutedEventArgs e)
        {
            // Same switch for the local token boxes.
            if (localtokenmw.Visibility == Visibility.Visible)
            {
                localtokenmw.Visibility = Visibility.Collapsed;
                localtoken.Visibility = Visibility.Visible;
                localtoken.Password = localtokenmw.Text;
            }
            else
            {
                localtokenmw.Visibility = Visibility.Visible;
                localtoken.Visibility = Visibility.Collapsed;
                localtokenmw.Text = localtoken.Password;
            }
        }
        /// <summary>
        /// 打开刀片修改窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_26(object sender, RoutedEventArgs e)
        {
            // When the knife window closes, CutNum is read again so the label shows any value that
            // window stored.
            ControlSetForm.UpdateKnife updateKnife = new ControlSetForm.UpdateKnife();
            updateKnife.Closed += (object sender, EventArgs e) =>
            {
                cutnumb.Content = PublicHelp.CutNum.ToString() + "/2000";
            };
            updateKnife.Show();
        }
        /// <summary>
        /// 是否扣点试用打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            // Changes PointPrint in memory only; it is written to XML when settings are saved.
            PublicHelp.PointPrint = cb.IsChecked.Value;
        }

        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            PublicHelp.PointPrint = cb.IsChecked.Value;
        }
    }
}
