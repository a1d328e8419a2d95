/*
 * Runs the sticker print station. On load it reads settings into PublicHelp, derives the device
 * ID, connects to the cutter service on a loopback port and puts unfinished jobs back in the
 * queue. A one-second UI timer collects new images into the waiting queue
 * (PublicHelp.MissonOtherlist). When no job is active and both devices answer, the timer moves the
 * head job into PublicHelp.Missonlist with a PrintControl card. A worker task prints and waits,
 * then SendCut passes the job to the cutter on the UI thread. The cutter's matching reply moves
 * the card to PublicHelp.MissonEndlist. The settings and history windows edit the same queues.
 */
using JL_StickerPrint.Command;
using Newtonsoft.Json;
using SuperSocket.ClientEngine;
using SuperSocket.ProtoBase;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace JL_StickerPrint
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：读取配置、注册设备、连接切割机并运行打印队列
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 收图与打印的定时器
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// 当前是否在验证打印点
        /// </summary>
        private bool Checking = false;
        /// <summary>
        /// 已记录过的错误文件名
        /// </summary>
        private List<string> errorfile = new List<string>();

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // GetSetting must run first. Every later step reads what it fills in, for example the
            // token for GetRole, CutPort for the connection and PrintName for InitSDK.
            GetSetting();
            GetRole();
            PublicHelp.ErrorForm = new LockScreen();
            PublicHelp.CutErroForm = new CutErroForm();
            PublicHelp.PForm = new Pass();
            // The password window calls OpenControl once the password is accepted.
            PublicHelp.PForm.eventhandle += OpenControl;
            //连接切割机服务
            PublicHelp.client = new EasyClient();
            // CutResult is called once for each reply the filter splits off. It moves its work
            // onto the UI thread itself.
            PublicHelp.client.Initialize(new MyReceiveFilter(), CutResult);
            // This is not awaited, so loading goes on while the socket connects. CheckDevice
            // checks IsConnected before each job starts.
            PublicHelp.client.ConnectAsync(new IPEndPoint(IPAddress.Loopback, int.Parse(PublicHelp.CutPort)));
            //初始化打印机
            PublicHelp.DS_620Control.InitSDK(PublicHelp.PrintName);
            //未完成任务重新加入队列
            foreach (string line in PublicHelp.ReadMisson() ?? Array.Empty<string>())
            {
                // Each saved line holds one serialized JsonMsg. Lines that deserialize to null,
                // such as empty ones, are skipped.
                JsonMsg msg = JsonConvert.DeserializeObject<JsonMsg>(line);
                if (msg != null)
                {
                    // Reloaded jobs go straight into the waiting queue. AddMisson is not used
                    // here, so they are not written to the file a second time.
                    PublicHelp.MissonOtherlist.Add(msg);
                }
            }
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        private void GetSetting()
        {
            // All keys share one try block. The first missing or non-numeric value stops the
            // reading, later keys keep their previous values, and the error is only logged.
            try
            {
                PublicHelp.PrintName = PublicHelp.GetXMLNode("打印设置", "PrintName");
                PublicHelp.size = Convert.ToInt32(PublicHelp.GetXMLNode("打印设置", "Size"));
                PublicHelp.width = Convert.ToInt32(PublicHelp.GetXMLNode("打印设置", "width"));
                PublicHelp.PointPrint = Convert.ToBoolean(PublicHelp.GetXMLNode("打印设置", "PointPrint"));
                PublicHelp.CutPort = PublicHelp.GetXMLNode("切割设置", "CutPort");
                PublicHelp.WaitTime = PublicHelp.GetXMLNode("切割设置", "WaitTime");
                PublicHelp.CutNum = Convert.ToInt32(PublicHelp.GetXMLNode("切割设置", "CutNumb"));
                PublicHelp.ImgeFile = PublicHelp.GetXMLNode("图片路径", "ImgeFile");
                PublicHelp.CutImgeFile = PublicHelp.GetXMLNode("图片路径", "CutImgeFile");
                // Both image folders are created if they are missing, because GetNewImg lists
                // ImgeFile and moves files into CutImgeFile on every tick.
                Directory.CreateDirectory(PublicHelp.ImgeFile);
                Directory.CreateDirectory(PublicHelp.CutImgeFile);
                PublicHelp.EWMURL = PublicHelp.GetXMLNode("后台地址", "URL");
                PublicHelp.LockPassword = PublicHelp.GetXMLNode("test", "test");
                PublicHelp.LanguageModel = PublicHelp.GetXMLNode("test", "Lan");
                PublicHelp.EwmModel = PublicHelp.GetXMLNode("test", "localdeviceType");
                PublicHelp.PIC = Convert.ToInt32(PublicHelp.GetXMLNode("定时配置", "PIC"));
                PublicHelp.LOG = Convert.ToInt32(PublicHelp.GetXMLNode("定时配置", "LOG"));
                PublicHelp.PicNum = Convert.ToInt32(PublicHelp.GetXMLNode("定时配置", "Num"));
                string updatetime = PublicHelp.GetXMLNode("test", "updatetime");
                if (!string.IsNullOrEmpty(updatetime))
                {
                    // PrintNum and Token are stored encrypted. They are decrypted only when the
                    // node is non-empty, so an empty node leaves the earlier value in place.
                    PublicHelp.PrintNum = Convert.ToInt32(PublicHelp.DecryptString(updatetime));
                }
                string token = PublicHelp.GetXMLNode("test", "T");
                if (!string.IsNullOrEmpty(token))
                {
                    PublicHelp.Token = PublicHelp.DecryptString(token);
                }
            }
            catch (Exception ex)
            {
                PublicHelp.log("读取配置错误" + ex.Message);
            }
        }

        /// <summary>
        /// 计算设备ID，没有Token时注册设备
        /// </summary>
        private void GetRole()
        {
            try
            {
                // The device ID is the configured GID joined with the machine's SMBIOS UUID and
                // passed through ToFixedLength. It is then written back to the RoleID node.
                PublicHelp.Roleid = PublicHelp.ToFixedLength(PublicHelp.GetXMLNode("test", "GID") + GetSmBIOSUUID());
                PublicHelp.SetXML("test", "RoleID", PublicHelp.Roleid);
            }
            catch (Exception ex)
            {
                PublicHelp.log("获取设备ID错误" + ex.Message);
            }
            // With no token, the registration dialog is modal: Window_Loaded does not go on to
            // create the forms or the connection until it closes.
            if (string.IsNullOrEmpty(PublicHelp.Token))
            {
                new RoleCheck().ShowDialog();
            }
        }

        /// <summary>
        /// 获取设备产品UUID
        /// </summary>
        private static string GetSmBIOSUUID()
        {
            string uuid = null;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct"))
            {
                // If the query returns several products, the last one wins. If it returns none,
                // the result stays null.
                foreach (ManagementObject mo in searcher.Get())
                {
                    uuid = mo["UUID"]?.ToString();
                }
            }
            // An all-F UUID is treated the same as having no UUID.
            return uuid == "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF" ? null : uuid;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // New images are collected on every tick, even while the queue is paused or a job
                // is active.
                GetNewImg();
                // A job starts only when four things hold: the queue is not paused, no print-point
                // check is running, no job is active and at least one job is waiting. Checking
                // keeps a tick that arrives during CheckPrint from starting a second job.
                if (PublicHelp.PauseMission || Checking || PublicHelp.Missonlist.Count > 0 || PublicHelp.MissonOtherlist.Count == 0)
                {
                    return;
                }
                if (CheckDevice())
                {
                    StartPrint();
                }
            }
            catch (Exception ex)
            {
                PublicHelp.log("打印队列错误" + ex.Message);
            }
        }

        /// <summary>
        /// 收取图片目录中的新图片：移入切割目录，生成打印文件并加入队列
        /// </summary>
        private void GetNewImg()
        {
            // Names split on '_' as size_count_cut_isProfile_missionId with an optional sixth
            // field for the print code. For example, 1_3_False_a_M42_X7 gives size 6x8 (any first
            // field other than "0"), 3 copies, action print, MissonID M42 and PrintCode X7.
            // Without a sixth field, the print code is the last four characters of field 4.
            foreach (FileInfo file in new DirectoryInfo(PublicHelp.ImgeFile).GetFiles())
            {
                JsonMsg msg = new JsonMsg();
                string[] name = file.Name.Split('_');
                try
                {
                    msg.size = name[0] == "0" ? "6x4" : "6x8";
                    msg.merterialType = "1";
                    msg.isProfile = name[3];
                    msg.MissonID = name[4];
                    // Field 2 must parse as a bool in any letter case; true makes the job a cut
                    // job. Fewer than five fields, a bad bool or a non-number count throws, and
                    // the file is skipped.
                    msg.action = Convert.ToBoolean(name[2].Trim()) ? "cut" : "print";
                    msg.ImageName = file.Name;
                    msg.PrintNum = Convert.ToInt16(name[1]);
                    msg.pic = file.Name;
                    msg.ImgPath = PublicHelp.CutImgeFile + "\\" + file.Name;
                    msg.PrintPath = PublicHelp.CutImgeFile + "\\print" + file.Name;
                    msg.PrintCode = name.Length > 5 ? name[5] : name[4].Substring(name[4].Length - 4, 4);
                }
                catch (Exception ex)
                {
                    // A badly named file stays in the folder and is tried again on every tick, so
                    // its name is logged only the first time.
                    if (!errorfile.Contains(file.Name))
                    {
                        errorfile.Add(file.Name);
                        PublicHelp.log("图片名称错误" + file.Name + ex.Message);
                    }
                    continue;
                }
                try
                {
                    //图片还在写入时移动失败，下次再取
                    file.MoveTo(msg.ImgPath);
                }
                catch (IOException)
                {
                    // MoveTo also throws IOException when a file of that name already exists in
                    // CutImgeFile. That image then stays in ImgeFile and is tried again on each
                    // tick.
                    continue;
                }
                try
                {
                    // SetBlackElc writes the print version to PrintPath, which is "print" plus the
                    // name in CutImgeFile. The job is queued only if that succeeds. By then the
                    // original has already been moved, so a failure is only logged and the file is
                    // not picked up again.
                    Bitmap bitmap = new Bitmap(msg.ImgPath);
                    PublicHelp.SetBlackElc(bitmap, msg.PrintPath, msg);
                    bitmap.Dispose();
                    AddMisson(msg);
                }
                catch (Exception ex)
                {
                    PublicHelp.log("生成打印文件错误" + file.Name + ex.Message);
                }
            }
        }

        /// <summary>
        /// 加入等待队列并记录未完成任务
        /// </summary>
        private void AddMisson(JsonMsg msg)
        {
            // The job is written to the unfinished-job file before it is queued, so Window_Loaded
            // can reload it after a restart. History reprints also come in through this method.
            PublicHelp.WriteTxt(JsonConvert.SerializeObject(msg));
            PublicHelp.MissonOtherlist.Add(msg);
        }

        /// <summary>
        /// 检查打印机与切割机，有故障时显示锁屏
        /// </summary>
        private bool CheckDevice()
        {
            string erro = string.Empty;
            // A printmodel of -1 means no printer. One re-initialization is tried before the job
            // is refused.
            if (PublicHelp.DS_620Control.printmodel == -1)
            {
                PublicHelp.DS_620Control.InitSDK(PublicHelp.PrintName);
            }
            // The printer is checked first. The cutter is checked only when the printer is fine,
            // so the lock screen shows one message at a time.
            if (PublicHelp.DS_620Control.printmodel == -1)
            {
                PublicHelp.PrintError = true;
                PublicHelp.ErrorForm.SetTB(PublicHelp.GetLanguageString("打印机未连接，请检查打印机"), "PrintErro");
                erro = "PrintErro";
            }
            else if (!PublicHelp.client.IsConnected)
            {
                PublicHelp.CutError = true;
                PublicHelp.ErrorForm.SetTB(PublicHelp.GetLanguageString("当前切割机未链接，请运行切割机服务后重试"), "CutErro");
                erro = "CutErro";
            }
            if (erro != string.Empty)
            {
                // ShowForm records whether the lock screen is up, so Show is called once rather
                // than every second.
                if (!PublicHelp.ErrorForm.ShowForm)
                {
                    PublicHelp.ErrorForm.Show();
                    PublicHelp.ErrorForm.ShowForm = true;
                }
                return false;
            }
            // The error flags are reset only here, that is, only when the lock screen had been
            // shown.
            if (PublicHelp.ErrorForm.ShowForm)
            {
                PublicHelp.PrintError = false;
                PublicHelp.CutError = false;
                PublicHelp.ErrorForm.Hide();
                PublicHelp.ErrorForm.ShowForm = false;
            }
            return true;
        }

        /// <summary>
        /// 开始打印队列中的第一个任务
        /// </summary>
        private void StartPrint()
        {
            // Timer_Tick has already checked that the waiting queue is not empty.
            JsonMsg msg = PublicHelp.MissonOtherlist[0];
            //已打印未切割的任务不再验证和打印
            if (msg.CanPrint)
            {
                Checking = true;
                // If the print-point check fails, the queue is paused and the job stays at the
                // head. Nothing more starts until PauseMission is set back to false.
                bool check = ControlSet.CheckPrint();
                Checking = false;
                if (!check)
                {
                    PublicHelp.PauseMission = true;
                    return;
                }
            }
            // From here on the job lives only in Missonlist and on its card.
            PublicHelp.MissonOtherlist.Remove(msg);
            PrintControl printControl = new PrintControl();
            printControl.Width = 300;
            printControl.Height = 450;
            printControl.Margin = new Thickness(10);
            printControl.imgmsg = msg;
            // Status codes used in this window: 1 when printing starts, 3 after sending to the
            // cutter, 2 when the cutter answers.
            printControl.SetStatus(1, msg.PrintCode);
            printControl.ActionPro(true);
            // The card goes in at index 0 of both the list and the panel. CutResult compares
            // replies only against Missonlist[0].
            PublicHelp.Missonlist.Insert(0, printControl);
            sp.Children.Insert(0, printControl);
            // Printing and the wait run off the UI thread so the window keeps responding.
            Task.Run(() => PrintMisson(printControl));
        }

        /// <summary>
        /// 打印，等待后发送给切割机
        /// </summary>
        private void PrintMisson(PrintControl printControl)
        {
            JsonMsg msg = printControl.imgmsg;
            try
            {
                // CanPrint false means the job only needs cutting. It skips printing and goes
                // straight to the wait and the cutter.
                if (msg.CanPrint)
                {
                    // PrintDocument.Print is synchronous, so PrintPage draws while img is still
                    // open, and the using block disposes it only afterwards.
                    using (Bitmap img = new Bitmap(msg.PrintPath))
                    {
                        PrintDocument pr = new PrintDocument();
                        pr.PrintPage += (object sender, PrintPageEventArgs e) =>
                        {
                            //与打印测试相同的边距
                            float x = (413 - 399.11f) / 2;
                            // The margins centre a 399.11 x 597.33 area on a 413 x 618 page: x =
                            // (413 - 399.11) / 2 ≈ 6.94 and y = (618 - 597.33) / 2 ≈ 10.34
                            // hundredths of an inch. The image is stretched to the page minus
                            // twice these, without keeping its aspect ratio.
                            float y = (618 - 597.33f) / 2;
                            e.Graphics.DrawImage(img, x, y, e.PageBounds.Width - 2 * x, e.PageBounds.Height - 2 * y);
                            e.HasMorePages = false;
                        };
                        pr.PrinterSettings.PrinterName = PublicHelp.PrintName;
                        //6x8 的页面长一倍
                        if (msg.size == "6x4")
                        {
                            // The 6x4 paper is 618 x 413, and Landscape is set when the image is
                            // portrait or square. The 6x8 paper is 618 x 826, and Landscape is set
                            // when the image is wider than tall.
                            pr.DefaultPageSettings.Landscape = img.Width <= img.Height;
                            pr.DefaultPageSettings.PaperSize = new PaperSize("Default", 618, 413);
                        }
                        else
                        {
                            pr.DefaultPageSettings.Landscape = img.Width > img.Height;
                            pr.DefaultPageSettings.PaperSize = new PaperSize("Default", 618, 826);
                        }
                        pr.Print();
                    }
                    // UpdateTXT runs only after Print returns. If printing throws, SendCut never
                    // runs and the card stays in Missonlist, which keeps Timer_Tick from starting
                    // another job until EndMisson clears it.
                    PublicHelp.UpdateTXT(msg.pic);
                }
                // WaitTime is in seconds, so "5" sleeps 5000 ms. A non-numeric value throws here
                // and is logged as a print error.
                Thread.Sleep(Convert.ToInt32(PublicHelp.WaitTime) * 1000);
                // SendCut uses the client and the card, so it runs on the UI thread. Invoke blocks
                // this task until SendCut finishes.
                Dispatcher.Invoke(() => SendCut(printControl));
            }
            catch (Exception ex)
            {
                PublicHelp.log("打印错误" + msg.pic + ex.Message);
            }
        }

        /// <summary>
        /// 发送任务给切割机
        /// </summary>
        private void SendCut(PrintControl printControl)
        {
            //任务已结束
            if (!PublicHelp.Missonlist.Contains(printControl))
            {
                // EndMisson may have cleared Missonlist during the wait. In that case nothing is
                // sent.
                return;
            }
            JsonMsg msg = printControl.imgmsg;
            try
            {
                string json = JsonConvert.SerializeObject(msg);
                // The whole JsonMsg goes out as UTF-8 JSON. CutResult matches the cutter's reply
                // back to the job by pic.
                PublicHelp.client.Send(Encoding.UTF8.GetBytes(json));
                PublicHelp.log("发送切割：" + json);
                printControl.SetStatus(3, msg.PrintCode);
                if (msg.action == "cut")
                {
                    // For cut jobs, the cut count is saved on every send, before the cutter has
                    // answered.
                    PublicHelp.CutNum++;
                    PublicHelp.SetXML("切割设置", "CutNumb", PublicHelp.CutNum.ToString());
                }
            }
            catch (Exception ex)
            {
                PublicHelp.log("发送切割错误" + ex.Message);
            }
        }

        /// <summary>
        /// 切割机返回结果
        /// </summary>
        private void CutResult(StringPackageInfo package)
        {
            // The queues and the panel belong to the UI thread, so the whole reply is handled
            // through Dispatcher.Invoke. A reply that is not valid JSON is only logged.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    JsonMsg msg = JsonConvert.DeserializeObject<JsonMsg>(package.Body);
                    // Any non-empty result other than "success" opens the cutter error form, and
                    // an empty result counts as no error. Either way, a matching job is still
                    // finished below.
                    if (!string.IsNullOrEmpty(msg.result) && msg.result != "success")
                    {
                        PublicHelp.CutError = true;
                        PublicHelp.CutErroForm.SetTB(msg.result);
                        PublicHelp.CutErroForm.Show();
                        PublicHelp.CutErroForm.ShowForm = true;
                    }
                    // Only the active job can finish, and only when its pic matches. Other replies
                    // change nothing but the error form.
                    if (PublicHelp.Missonlist.Count > 0 && PublicHelp.Missonlist[0].imgmsg.pic == msg.pic)
                    {
                        PrintControl printControl = PublicHelp.Missonlist[0];
                        printControl.SetStatus(2, msg.PrintCode);
                        printControl.ActionPro(false);
                        sp.Children.Remove(printControl);
                        // Removing the card from Missonlist lets Timer_Tick start the next waiting
                        // job.
                        PublicHelp.Missonlist.Remove(printControl);
                        PublicHelp.MissonEndlist.Add(printControl);
                        PublicHelp.ReadTxt(msg.pic);
                    }
                }
                catch (Exception ex)
                {
                    PublicHelp.log("切割机消息错误" + package.Body + ex.Message);
                }
            });
        }

        /// <summary>
        /// 设置
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PublicHelp.PForm.Show();
        }

        /// <summary>
        /// 密码通过，打开设置
        /// </summary>
        private void OpenControl()
        {
            // A new ControlSet is created each time the password is accepted. Its events send
            // history and end-mission requests back to this window.
            PublicHelp.Control = new ControlSet();
            PublicHelp.Control.eventhandle += () => { Activate(); };
            PublicHelp.Control.Hiseventhandle += OpenHistory;
            PublicHelp.Control.EndMeventhandle += EndMisson;
            PublicHelp.Control.Show();
        }

        /// <summary>
        /// 历史记录
        /// </summary>
        private void OpenHistory()
        {
            // In the history window, reprints go through AddMisson, deletions through DelMisson
            // and priority changes through UpMisson.
            PublicHelp.HistoryPic = new HistoryPic();
            PublicHelp.HistoryPic.eventhandle += AddMisson;
            PublicHelp.HistoryPic.deleventhandle += DelMisson;
            PublicHelp.HistoryPic.UpHandleEvent += UpMisson;
            PublicHelp.HistoryPic.Show();
        }

        /// <summary>
        /// 结束任务：清空队列
        /// </summary>
        private void EndMisson()
        {
            // This clears the waiting jobs, the active jobs and their cards. A print task already
            // running keeps going, but SendCut then finds its card gone and sends nothing.
            PublicHelp.MissonOtherlist.Clear();
            foreach (PrintControl printControl in PublicHelp.Missonlist)
            {
                sp.Children.Remove(printControl);
            }
            PublicHelp.Missonlist.Clear();
            PublicHelp.CleanTxt();
        }

        /// <summary>
        /// 删除任务及其图片
        /// </summary>
        private void DelMisson(JsonMsg msg)
        {
            // Every waiting job with the same pic is removed. An active job in Missonlist is left
            // alone.
            PublicHelp.MissonOtherlist.RemoveAll(t => t.pic == msg.pic);
            PublicHelp.ReadTxt(msg.pic);
            try
            {
                // File.Delete does nothing for a file that does not exist. If deleting the image
                // throws, the error is logged and the print file is not deleted either.
                File.Delete(msg.ImgPath);
                File.Delete(msg.PrintPath);
            }
            catch (Exception ex)
            {
                PublicHelp.log("删除任务图片错误" + ex.Message);
            }
        }

        /// <summary>
        /// 优先任务：移到等待队列最前
        /// </summary>
        private void UpMisson(string MissionID)
        {
            // The mission's jobs keep their order and move ahead of all others. For example, A1,
            // B1, A2 with ID A becomes A1, A2, B1.
            List<JsonMsg> up = PublicHelp.MissonOtherlist.Where(t => t.MissonID == MissionID).ToList();
            PublicHelp.MissonOtherlist.RemoveAll(t => t.MissonID == MissionID);
            PublicHelp.MissonOtherlist.InsertRange(0, up);
        }
    }
}
