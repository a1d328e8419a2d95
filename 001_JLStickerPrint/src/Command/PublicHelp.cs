/*
 * Holds the print station's process-wide state in static properties and supplies helpers used
 * across it: reading and writing HKCU registry values and the Control.xml settings file, stamping
 * corner dots, a direction arrow and the print code onto a print image, resizing images, and
 * AES-encrypting strings. It also keeps plain-text records under the handleimgs folder:
 * handleimgs.txt holds one unfinished task per line, which callers append to, filter, rewrite and
 * reload, while staticmission.txt and AITaskID.txt are ID lookup lists. Diagnostic text goes to a
 * dated log file, which HttpLog uploads to Qiniu storage and then reports to the server at EWMURL
 * using Token. GetLanguageString resolves UI text from the merged WPF resource dictionaries
 * selected by LanguageModel.
 */
using Newtonsoft.Json;
using Qiniu.Http;
using Qiniu.Storage.Model;
using Qiniu.Storage;
using SuperSocket.ClientEngine;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml;
using JL_StickerPrint.Model;
using QRCoder;
using System.Reflection;

namespace JL_StickerPrint.Command
{
    /// <summary>
    /// All members are static, so every property and list below is one process-wide value shared by
    /// all callers, and the lists do no locking of their own.
    /// </summary>
    public static class PublicHelp
    {

        public static List<PrintControl> Missonlist = new List<PrintControl>();
        public static List<PrintControl> MissonEndlist=new List<PrintControl>();
        public static List<JsonMsg> MissonOtherlist = new List<JsonMsg>();
        public static bool PointPrint { get; set; }
        public static string qrcolor { get; set; }
        public static string qrbgcolor { get; set; }
        public static string LineModel { get; set; } = "0";
        public static string EwmModel { get; set; } = string.Empty;
        /// <summary>
        /// Codes "0" to "7" are read by GetLanguageString; any other value finds no language file
        /// there.
        /// </summary>
        public static string LanguageModel { get; set; }
        //设备Token
        public static string Token { get; set; }
        public static PrintDeviceStatusModel PrintModel { get; set; }
        public static string PrintNo { get; set; }
        public static Dictionary<string, string> DeletePicList { get; set; }
        public static EasyClient client { get; set; }

        public static PrintingModel WebSocketMSG { get; set; }
        public static Pass PForm { get; set; }
        public static bool IscheckRole { get; set; } = true;
        public static ControlSet Control { get; set; }
        public static HistoryPic HistoryPic { get; set; }

        public static Dictionary<string, bool> CodeList = new();
        public static Dictionary<string, string> PrintCodeList = new();
        public static LockScreen ErrorForm { get; set; }
        public static CutErroForm CutErroForm { get; set; }
        public static string CutPort { get; set; }
        /// <summary>
        /// 等待时间
        /// </summary>
        public static string WaitTime { get; set; }
        public static string CutImgeFile { get; set; }
        public static string ImgeFile { get; set; }
        public static string LockPassword { get; set; } = "";
        public static string EWMURL { get; set; }
        public static int PIC { get; set; }
        public static int LOG { get; set; }
        /// <summary>
        /// Reference dot size in pixels for SetBlackElc at its base resolution; SetBlackElc
        /// multiplies it by the scale ratio, and halves it, unscaled, for the arrow pen.
        /// </summary>
        public static int size { get; set; } = 25;
        /// <summary>
        /// Reference inset of the corner dots from each edge for SetBlackElc, scaled the same way;
        /// the portrait arrow uses it unscaled.
        /// </summary>
        public static int width { get; set; } = 80;
        public static int? PrintNum { get; set; }=0;
        public static int? PrintNumMax { get; set; }=0;
        public static int? OpenPrintNum { get; set; }=0;
        public static int? PrintTZNum { get; set; }=0;
        public static int PicNum { get; set; }
        public static string PrintName { get; set; }
        public static string Roleid { get; set; } = string.Empty;
        public static Animation Animation { get; set; }
        public static bool showqusetion { get; set; } = false;
        public static bool showupdatepaper { get; set; } = false;
        public static bool PrintError { get; set; } = false;
        public static bool CutError { get; set; } = false;
        public static bool WebError { get; set; } = false;
        public static bool PauseMission { get; set; } = false;
        public static int CutNum { get; set; }

        /// <summary>
        /// Built once when the class is first touched and shared by every caller.
        /// </summary>
        public static PrintCotroller_ds DS_620Control = new PrintCotroller_ds();
        /// <summary>
        /// 读取当前用户的注册表信息
        /// </summary>
        /// <param name="path">注册表路径</param>
        /// <param name="Value">项名</param>
        /// <returns></returns>
        public static string ReadRegist(string path, string Value)
        {
            //  当前用户的注册表信息
            string Value_return = string.Empty;
            using (var key = Microsoft.Win32.Registry.CurrentUser)
            {
                // Opened with write access; a missing path yields null, and the null-conditional
                // chain then returns null rather than throwing, as it does for a missing value
                // name.
                using var serviceKey = key.OpenSubKey(path, true);
                Value_return = serviceKey?.GetValue(Value)?.ToString();
            }
            return Value_return;
        }

        /// <summary>
        /// 记录软件状态
        /// </summary>
        /// <param name="Setting"></param>
        /// <param name="Value"></param>
        public static void WriteRegist(string path, string Setting, string Value)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser)
            {
                // CreateSubKey opens the path if it exists or creates every missing level, so
                // writing does not fail on a missing key; the value is stored as a string
                // (REG_SZ).
                using var serviceKey = key.CreateSubKey(path);
                serviceKey.SetValue(Setting, Value);
            }
        }

        /// <summary>
        /// 编辑打印画布
        /// </summary>
        /// <param name="bit">源图片</param>
        /// <param name="SavePath">保存路径</param>
        /// <param name="json">打印任务信息</param>
        public static void SetBlackElc(Bitmap bit, string SavePath, JsonMsg json)
        {
            // The caller's bitmap is drawn on in place and disposed by this method in both
            // branches, so the caller must not use bit afterwards.
            Graphics g = Graphics.FromImage(bit);
            // Only the exact string "6x4" takes this branch, with a 1200x1800 base; every other
            // size, including null, uses the 1800x2400 base below.
            if (json.size == "6x4")
            {
                // Scale ratios against the base size, rounded to three decimals; e.g. a 2400x3600
                // image gives 2.0 and 2.0, so with the default size 25 and width 80 the dots are
                // 50 px and inset 160 px.
                double Wbr = (double)Math.Round((decimal)(bit.Width / 1200.0), 3);
                double Hbr = (double)Math.Round((decimal)(bit.Height / 1800.0), 3);

                // The larger ratio is kept so the marks follow the proportionally bigger side; a
                // 1200x2400 image gives Wbr 1.0 and Hbr 1.333, so br is 1.333.
                double br = Wbr > Hbr ? Wbr : Hbr;

                float thickness = (float)(size * br);
                float d = (float)(width * br);
                // A circle of diameter thickness stroked with a pen of the same width fills solid
                // and reaches thickness/2 beyond its box, so each corner dot is about twice
                // thickness across.
                Pen blackPen = new Pen(Color.Black, thickness);
                //左上
                g.DrawEllipse(blackPen, d, d, thickness, thickness);
                //右上
                g.DrawEllipse(blackPen, (float)(bit.Width - width * br - thickness), d, thickness, thickness);
                //左下
                g.DrawEllipse(blackPen, d, (float)(bit.Height - width * br - thickness), thickness, thickness);
                //右下
                g.DrawEllipse(blackPen, (float)(bit.Width - width * br - thickness), (float)(bit.Height - width * br - thickness), thickness, thickness);

                // size / 2 is integer division, so with the default size of 25 the arrow pen is 12
                // px wide; the arrow lengths below are fixed pixels that do not scale with br.
                using (var pen = new Pen(Color.Black, (float)(size / 2)))
                {
                    // Landscape images get a short downward arrow at the bottom centre; portrait
                    // ones get a rightward arrow at mid-height near the right edge.
                    if (bit.Width > bit.Height)
                    {
                        int centerX = bit.Width / 2;
                        int bottomY = bit.Height;
                        int length = 60;
                        int arrowSize = 20;
                        int border = 10;
                        //画竖线
                        g.DrawLine(pen, centerX, bottomY - border, centerX, bottomY - length);
                        // Open V whose tip sits at bottomY - border, the lower end of the shaft;
                        // on an 1800 px tall image the shaft spans y 1790 to 1740 and the arms
                        // start at y 1780.
                        System.Drawing.Point[] arrowHeadPoints = new System.Drawing.Point[]
                        {
                            new System.Drawing.Point(centerX - arrowSize, bottomY - arrowSize),
                            new System.Drawing.Point(centerX, bottomY - border),
                            new System.Drawing.Point(centerX + arrowSize, bottomY - arrowSize)
                        };
                        g.DrawPolygon(pen, arrowHeadPoints);
                    }
                    else
                    {
                        // Uses width unscaled: on a 1200 px wide image the shaft runs from x 1070
                        // to 1110 and the tip reaches 1120.
                        int startX = bit.Width - width - 50;
                        int centerY = bit.Height / 2;
                        int length = 40;
                        int arrowSize = 20;
                        int halfWidth = 10;
                        g.DrawLine(pen, startX, centerY, startX + length, centerY);
                        System.Drawing.Point[] arrowHeadPoints = new System.Drawing.Point[]
                        {
                            new System.Drawing.Point(startX + length, centerY - halfWidth),
                            new System.Drawing.Point(startX + length + arrowSize / 2, centerY),
                            new System.Drawing.Point(startX + length, centerY + halfWidth)
                        };
                        g.DrawPolygon(pen, arrowHeadPoints);
                    }
                }
                // Fixed 32 pt text whatever the image size; MeasureString gives its box, so x
                // centres it and y lifts it 30 px above the bottom edge.
                Font font = new Font("Arial", 32, System.Drawing.FontStyle.Bold);
                Brush BlackBrush = new SolidBrush(Color.Black);
                string txt = json.PrintCode;
                SizeF txtSize = g.MeasureString(txt, font);
                float x = (bit.Width - txtSize.Width) / 2;
                float y = bit.Height - txtSize.Height - 30;
                g.DrawString(txt, font, BlackBrush, x, y);
                blackPen.Dispose();
                font.Dispose();
                BlackBrush.Dispose();

                // In this branch an existing file at SavePath is left untouched and the drawing is
                // discarded; the other branch always overwrites.
                if (!File.Exists(SavePath))
                {
                    bit.Save(SavePath, bit.RawFormat);
                }
                bit.Dispose();
            }
            else
            {
                // Base 1800x2400 here; e.g. an 1800x2400 image gives br 1.0, so the dots are 25 px
                // and inset 80 px.
                double Wbr = (double)Math.Round((decimal)(bit.Width / 1800.0), 3);
                double Hbr = (double)Math.Round((decimal)(bit.Height / 2400.0), 3);

                double br = Wbr > Hbr ? Wbr : Hbr;

                float thickness = (float)(size * br);
                float d = (float)(width * br);
                Pen blackPen = new Pen(Color.Black, thickness);
                //左上
                g.DrawEllipse(blackPen, d, d, thickness, thickness);
                //右上
                g.DrawEllipse(blackPen, (float)(bit.Width - width * br - thickness), d, thickness, thickness);
                //左下
                g.DrawEllipse(blackPen, d, (float)(bit.Height - width * br - thickness), thickness, thickness);
                //右下
                g.DrawEllipse(blackPen, (float)(bit.Width - width * br - thickness), (float)(bit.Height - width * br - thickness), thickness, thickness);

                // Here the arrow is always the downward one at the bottom centre, whatever the
                // orientation.
                using (var pen = new Pen(Color.Black, (float)(size / 2)))
                {
                    int centerX = bit.Width / 2;
                    int bottomY = bit.Height;
                    int length = 60;
                    int arrowSize = 20;
                    int border = 10;
                    //画竖线
                    g.DrawLine(pen, centerX, bottomY - border, centerX, bottomY - length);
                    System.Drawing.Point[] arrowHeadPoints = new System.Drawing.Point[]
                    {
                            new System.Drawing.Point(centerX - arrowSize, bottomY - arrowSize),
                            new System.Drawing.Point(centerX, bottomY - border),
                            new System.Drawing.Point(centerX + arrowSize, bottomY - arrowSize)
                    };
                    g.DrawPolygon(pen, arrowHeadPoints);

                }
                Font font = new Font("Arial", 32, System.Drawing.FontStyle.Bold);
                Brush BlackBrush = new SolidBrush(Color.Black);
                string txt = json.PrintCode;
                SizeF txtSize = g.MeasureString(txt, font);
                float x = (bit.Width - txtSize.Width) / 2;
                // No bottom margin in this branch, so the text box touches the bottom edge.
                float y = bit.Height - txtSize.Height;
                g.DrawString(txt, font, BlackBrush, x, y);
                blackPen.Dispose();
                font.Dispose();
                BlackBrush.Dispose();
                // Save overwrites any existing file; RawFormat picks the format the bitmap was
                // loaded from.
                bit.Save(SavePath, bit.RawFormat);
                bit.Dispose();
            }
            g.Dispose();
        }
        /// <summary>
        /// 图像等比例缩放
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="newW"></param>
        /// <param name="newH"></param>
        /// <returns></returns>
        public static Bitmap KiResizeImage(Bitmap bmp, int newW, int newH)
        {
            try
            {
                // The whole source is stretched into exactly newW x newH, so proportions are kept
                // only when the caller passes sizes in the source's ratio; the new bitmap belongs
                // to the caller and bmp is not disposed.
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);
                // 插值算法的质量
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, newW, newH), new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return b;
            }
            catch
            {
                // Any failure, such as a zero or negative size rejected by the Bitmap constructor,
                // yields null, so callers must check the result.
                return null;
            }
        }
        /// <summary>
        /// 读取XML文档
        /// </summary>
        /// <param name="NodeName">父节点名称</param>
        /// <returns></returns>
        public static string GetXMLNode(string NodeName, string PretyName, string filename = "Control.xml")
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                string Value = string.Empty;
                var setting = new XmlReaderSettings();
                setting.IgnoreComments = true;  //忽略文档里面的注释
                // Reads from the process's current directory, not the executable's folder, so a
                // changed working directory points at a different file.
                using (XmlReader reader = XmlReader.Create(Environment.CurrentDirectory + "\\" + filename, setting))
                {
                    xmlDoc.Load(reader);
                }
                XmlElement root = xmlDoc.DocumentElement;
                // Expects the root's children to be elements with a name attribute, each holding
                // child elements; a non-element child fails the XmlElement cast and lands in the
                // catch. Only the first group with a matching name is searched.
                foreach (XmlElement xe in root.ChildNodes)
                {
                    if (xe.GetAttribute("name") == NodeName)
                    {
                        foreach (XmlElement x in xe.ChildNodes)
                        {
                            if (x.Name == PretyName)
                            {
                                Value = x.InnerText;
                                break;
                            }
                        }
                        break;
                    }
                }
                // Empty string when no group or child matches, so callers cannot tell a missing
                // setting from an empty one.
                return Value;
            }
            catch (Exception ex)
            {
                // On any read or parse failure Control.xml is overwritten by the ControlBF.xml
                // backup, a new instance of the program is started from its base directory, and
                // this process exits.
                File.Copy(Environment.CurrentDirectory + "\\ControlBF.xml", Environment.CurrentDirectory + "\\" + filename, true);
                System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "JL_StickerPrint.exe");
                Environment.Exit(0);
                return GetXMLNode(NodeName, PretyName, "ControlBF.xml");
            }
        }
        /// <summary>
        /// 修改XML值
        /// </summary>
        /// <param name="NodeName"></param>
        /// <param name="PretyName"></param>
        public static void SetXML(string NodeName, string PretyName, string Value)
        {
            // Skips the write when any argument is null or empty, except for the 广告页图片 group,
            // whose value may be set to empty.
            if ((!string.IsNullOrEmpty(NodeName) && !string.IsNullOrEmpty(PretyName) && !string.IsNullOrEmpty(Value)) || NodeName == "广告页图片")
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    var setting = new XmlReaderSettings();
                    setting.IgnoreComments = true;  //忽略文档里面的注释
                    using (XmlReader reader = XmlReader.Create(Environment.CurrentDirectory + "\\Control.xml", setting))
                    {
                        xmlDoc.Load(reader);
                    }
                    XmlElement root = xmlDoc.DocumentElement;
                    // Same layout rules as GetXMLNode; with no matching group or child the file is
                    // saved back unchanged.
                    foreach (XmlElement xe in root.ChildNodes)
                    {
                        if (xe.GetAttribute("name") == NodeName)
                        {
                            foreach (XmlElement x in xe.ChildNodes)
                            {
                                if (x.Name == PretyName)
                                {
                                    x.InnerText = Value;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // Each call loads and saves the whole document, so one value is changed per
                    // full rewrite.
                    xmlDoc.Save(Environment.CurrentDirectory + "\\Control.xml");
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed; callers get no signal that the value was
                    // not stored.
                    log("修改配置错误" + ex.Message);
                }
            }
        }
        #region 日志记录
        /// <summary>
        /// log日志上传
        /// </summary>
        public static async void HttpLog()
        {
            // Declared async void, so callers cannot await it or see its failures; every exception
            // is caught below and only logged.
            try
            {
                using (HttpClient client = new())
                {
                    client.DefaultRequestHeaders.Add("auth-token", Token);
                    // Step one: the server returns a Qiniu upload token, authorised by the device
                    // Token header.
                    HttpResponseMessage response = await client.GetAsync("https://" + EWMURL + "/api/cam/QiniuUploadToken");
                    string responseBody = await response.Content.ReadAsStringAsync();

                    var QNModel = JsonConvert.DeserializeObject<UpLoadQNModel>(responseBody);
                    if (QNModel != null)
                    {
                        // Uploads today's file, the same logs\MM-dd\log.txt that log appends to,
                        // under a key of month, day and time to the second followed by log.txt.
                        string logPath = AppDomain.CurrentDomain.BaseDirectory + @"logs\" + DateTime.Now.Date.ToString("MM-dd") + "\\log.txt";
                        string key = DateTime.Now.ToString("MM-dd-HHmmss") + "log.txt";
                        string Bucket = "YOUR_BUCKET";
                        PutPolicy putPolicy = new PutPolicy();
                        putPolicy.Scope = Bucket + ":" + key;
                        // 上传策略有效期(对应于生成的凭证的有效期)          
                        putPolicy.SetExpires(3600);
                        //文件将被删除的持续时间(存储文件类型有效)        
                        putPolicy.DeleteAfterDays = 7;
                        // Uploads go to the South China zone over HTTPS through CDN domains.
                        Config config = new Config();
                        config.Zone = Zone.ZONE_CN_South;
                        // 是否使用https域名
                        config.UseHttps = true;
                        // 上传是否使用cdn加速
                        config.UseCdnDomains = true;
                        // 设置断点续传块大小
                        config.ChunkSize = ChunkUnit.U512K;
                        FormUploader target = new FormUploader(config);
                        // Uses the server-issued token; the upload call is made synchronously
                        // inside this async method.
                        HttpResult result = target.UploadFile(logPath, key, QNModel.token, null);
                        // Only a 200 result goes on to report the log; otherwise the method ends
                        // without logging anything.
                        if (result.Code == 200)
                        {
                            using (HttpClient client1 = new())
                            {
                                // The object key returned by the upload forms the file URL sent to
                                // the server.
                                string logtxt = "https://files.example/" + JsonConvert.DeserializeObject<LogUrlModel>(result.Text)?.key;
                                client1.DefaultRequestHeaders.Add("auth-token", Token);
                                // Each report carries a fresh GUID and the running assembly's
                                // version; the server's reply is read but not checked.
                                string temp = JsonConvert.SerializeObject(new PrintWebModel<LogModel>(new LogModel
                                {
                                    TaskUid = Guid.NewGuid().ToString(),
                                    Text = logtxt,
                                    Ver = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                                }));
                                HttpContent content = new StringContent(temp, Encoding.UTF8, "application/json");
                                HttpResponseMessage response1 = await client1.PostAsync("https://" + EWMURL + "/api/cam/DeviceLog", content);
                                string responseBody1 = await response1.Content.ReadAsStringAsync();
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                log("日志上传失败" + ex.Message);
            }
        }

        /// <summary>
        /// log日志输出
        /// </summary>
        /// <param name="logMessage"></param>
        public static void log(string logMessage)
        {
            // Every failure is swallowed so that logging never throws into its caller, which lets
            // catch blocks elsewhere call it freely.
            try
            {
                string filePath = AppDomain.CurrentDomain.BaseDirectory;
                // Each day's entries go into logs\MM-dd\log.txt under the executable's folder; the
                // folder is created on first use.
                filePath = filePath + @"\logs\" + DateTime.Now.Date.ToString("MM-dd") + "\\";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                filePath += "log.txt";
                StreamWriter sw = new StreamWriter(filePath, true, Encoding.UTF8);
                // Every entry is two lines: the current local time, then the message.
                sw.WriteLine(DateTime.Now);
                sw.WriteLine(logMessage);
                sw.Close();
            }
            catch (Exception ex)
            { }
        }
        #endregion
        #region txt日志
        /// <summary>
        /// 记录正常非AI打印的任务
        /// </summary>
        /// <param name="logMessage"></param>
        public static void WriteTxt(string logMessage)
        {
            // Appends one line per call and creates the folder if missing; unlike the readers
            // below it has no catch, so IO errors reach the caller.
            string filePath = AppDomain.CurrentDomain.BaseDirectory;
            filePath += "\\handleimgs\\";
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            filePath += @"handleimgs.txt";
            StreamWriter sw = new StreamWriter(filePath, true, Encoding.UTF8);
            sw.WriteLine(logMessage);
            sw.Close();
        }
        /// <summary>
        /// Adds an ID that ReadStaticMission later matches; a repeated ID is appended again, not
        /// merged.
        /// </summary>
        public static void WriteStaticMission(string MissonID)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory;
            filePath += "\\handleimgs\\";
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            filePath += @"staticmission.txt";
            StreamWriter sw = new StreamWriter(filePath, true, Encoding.UTF8);
            sw.WriteLine(MissonID);
            sw.Close();
        }
        /// <summary>
        /// Matches whole lines of the file, one stored ID per line. Returns false on error.
        /// </summary>
        public static bool ReadStaticMission(string MissonID)
        {
            try
            {
                string filePath = AppDomain.CurrentDomain.BaseDirectory;
                filePath += "\\handleimgs\\" + "staticmission.txt";
                if (!File.Exists(filePath))
                {
                    // A missing file is created empty so the read below finds no IDs instead of
                    // failing.
                    File.CreateText(filePath).Dispose();
                }
                StreamReader sw = new StreamReader(filePath);
                string log = sw.ReadToEnd();
                sw.Close();
                // The comparison is ordinal and case-sensitive; empty lines are dropped, so an
                // empty MissonID never matches.
                if (log.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Contains(MissonID))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                log("记录任务出错" + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Same whole-line check as ReadStaticMission, against AITaskID.txt. Nothing in this class
        /// writes that file.
        /// </summary>
        public static bool ReadAITaskID(string MissonID)
        {
            try
            {
                string filePath = AppDomain.CurrentDomain.BaseDirectory;
                filePath += "\\handleimgs\\" + "AITaskID.txt";
                if (!File.Exists(filePath))
                {
                    File.CreateText(filePath).Dispose();
                }
                StreamReader sw = new StreamReader(filePath);
                string log = sw.ReadToEnd();
                sw.Close();
                // Same rule here: a null or empty MissonID returns false.
                if (log.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Contains(MissonID))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                log("查询AI任务ID出错" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 清空未完成任务
        /// </summary>
        public static bool CleanTxt()
        {
            try
            {
                string filePath = AppDomain.CurrentDomain.BaseDirectory;
                filePath += "\\handleimgs\\handleimgs.txt";
                if (!File.Exists(filePath))
                {
                    File.CreateText(filePath).Dispose();
                }
                // Clears every unfinished task at once; the file remains, empty.
                File.WriteAllText(filePath, string.Empty);// 清空内容
                return true;
            }
            catch (Exception ex)
            {
                log("记录任务出错" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 删除包含指定图片的任务
        /// </summary>
        /// <param name="pic"></param>
        public static bool ReadTxt(string pic)
        {
            try
            {
                string filePath = AppDomain.CurrentDomain.BaseDirectory;
                filePath += "\\handleimgs\\handleimgs.txt";
                if (!File.Exists(filePath))
                {
                    File.CreateText(filePath).Dispose();
                }
                string[] lines = File.ReadAllLines(filePath);
                // Drops every line that contains pic anywhere as a substring, so a short value can
                // remove other tasks too and an empty pic removes them all.
                lines = lines.Where(line => !line.Contains(pic)).ToArray();
                // The file is rewritten in full even when nothing was removed.
                File.WriteAllLines(filePath, lines);
                return true;
            }
            catch (Exception ex)
            {
                log("记录任务出错" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 更新日志
        /// </summary>
        /// <param name="pic"></param>
        public static bool UpdateTXT(string pic)
        {
            try
            {
                string filePath = AppDomain.CurrentDomain.BaseDirectory;
                filePath += "\\handleimgs\\handleimgs.txt";
                if (!File.Exists(filePath))
                {
                    File.CreateText(filePath).Dispose();
                }
                // 读取文件的所有行
                List<string> lines = new List<string>(File.ReadAllLines(filePath));
                // 查找并替换行
                for (int i = 0; i < lines.Count; i++)
                {
                    // Only the first line containing pic is changed, and only if it holds the
                    // exact text "CanPrint":true with no space after the colon; otherwise the line
                    // stays as it is.
                    if (lines[i].Contains(pic))
                    {
                        lines[i] = lines[i].Replace(@"""CanPrint"":true", @"""CanPrint"":false");
                        break;
                    }
                }

                // 将修改后的内容写回文件
                File.WriteAllLines(filePath, lines);
                return true;
            }
            catch (Exception ex)
            {
                // Failures return false without writing to the log, unlike the neighbouring
                // helpers.
                return false;
            }
        }




        /// <summary>
        /// 读取未完成任务
        /// </summary>
        public static string[] ReadMisson()
        {
            try
            {
                string filePath = AppDomain.CurrentDomain.BaseDirectory;
                filePath += "\\handleimgs\\handleimgs.txt";
                if (!File.Exists(filePath))
                {
                    File.CreateText(filePath).Dispose();
                }
                // One task per line as appended by WriteTxt; a freshly created file gives an empty
                // array, while a read error gives null, so callers must handle both.
                string[] log = File.ReadAllLines(filePath);
                return log;
            }
            catch (Exception ex)
            {
                log("读取未完成任务出错" + ex.Message);
                return null;
            }
        }

        #endregion

        #region AES加密解密

        // 定义加密密钥和向量（必须是16, 24 或者32字节）
        private static readonly byte[] aesKey = Encoding.UTF8.GetBytes(@"YOUR_AES_KEY_16B");
        /// <summary>
        /// The IV must be exactly 16 bytes, the AES block size, whatever the key length.
        /// </summary>
        private static readonly byte[] aesIV = Encoding.UTF8.GetBytes(@"YOUR_AES_IV_16B!");

        // 加密方法
        public static string EncryptString(string plainText)
        {
            // Aes.Create defaults to CBC mode with PKCS7 padding, so the ciphertext is the UTF-8
            // byte count rounded up to the next 16-byte block; e.g. 5 bytes become 16, which
            // Base64 turns into 24 characters.
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                aes.IV = aesIV;

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using MemoryStream ms = new MemoryStream();
                // The CryptoStream must be closed before ms.ToArray, since closing it writes the
                // final padded block; reading earlier would lose the last block.
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    using StreamWriter sw = new StreamWriter(cs);
                    // StreamWriter encodes as UTF-8 without a byte order mark, which the
                    // StreamReader in DecryptString reads back.
                    sw.Write(plainText);
                }

                return Convert.ToBase64String(ms.ToArray());
            }
        }

        // 解密方法
        public static string DecryptString(string cipherText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = aesKey;
                aes.IV = aesIV;

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                // Input that is not valid Base64 throws FormatException, and a wrong key or
                // damaged data usually throws CryptographicException on the padding; neither is
                // caught here.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);

                using MemoryStream ms = new MemoryStream(cipherBytes);
                using CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
                using StreamReader sr = new StreamReader(cs);

                // Reading through the decrypting stream to its end is what checks and strips the
                // padding.
                return sr.ReadToEnd();
            }
        }

        #endregion

        /// <summary>
        /// 从想起高位开始截取固定长度
        /// </summary>
        /// <param name="input">字符串</param>
        /// <param name="fixedLength">长度</param>
        /// <returns></returns>
        public static string ToFixedLength(string input, int fixedLength = 6)
        {
            // Null gives an empty string.
            if (input == null)
            {
                return string.Empty;
            }
            else
            {
                // An odd fixedLength appends "-" before the length test; e.g. with fixedLength 5,
                // "abcd" becomes "abcd-", which is not shorter than 5, so it goes on to the
                // padding step.
                if (fixedLength % 2 != 0)
                {
                    input = input + "-";
                }
                // Inputs shorter than fixedLength come back unchanged, with the "-" if one was
                // added, so the result is not always six characters.
                if (input.Length < fixedLength)
                {
                    return input;
                }
                else
                {
                    // Pads to the next multiple of six with the digits 0, 1, 2 and so on; a length
                    // already divisible by six still gains six digits. E.g. "abcd-" gains "0" to
                    // make "abcd-0", which is not longer than 6 and is returned as it is.
                    var msm = 6 - (input.Length) % 6;
                    for (int i = 0; i < msm; i++) input = input + i.ToString();
                    string newtxt = string.Empty;
                    // Each pass folds pairs of characters into one hex digit, the low nibble of
                    // their summed hash codes, halving the length; an odd length drops its last
                    // character. A 12-character input takes one pass to 6; 18 goes to 9, then to
                    // 4.
                    while (input.Length > 6)
                    {
                        newtxt = "";
                        for (int i = 0; i < input.Length - 1; i += 2)
                        {
                            var b = (input[i].GetHashCode() + input[i + 1].GetHashCode()) & 0xFF;
                            newtxt += ((byte)b).ToString("X2").Last();
                        }
                        input = newtxt;
                    }
                    // Results shorter than six, such as the 4 above, are left-padded with '0';
                    // exactly six are returned as they are.
                    if (input.Length < 6)
                        input = input.PadLeft(6, '0');
                    else
                        input = input.Substring(0, 6).PadLeft(6, '0');
                    return input;
                }
            }
        }
        /// <summary>
        /// 根据key获取语言
        /// </summary>
        /// <param name="key"></param>
        public static string GetLanguageString(string key)
        {
            try
            {
                string filename = string.Empty;
                // Codes "0" and "7" both select Chinese.xaml; any other value, including null,
                // leaves filename empty and so matches no language file.
                switch (LanguageModel)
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
                }
                // Matches a merged dictionary whose Source string equals the relative path
                // exactly, so the dictionary must have been added with that same path; a missing
                // dictionary or key returns null, and so does any exception.
                return Application.Current.Resources.MergedDictionaries
                    .FirstOrDefault(d => d.Source.OriginalString.Equals(filename))?[key]?.ToString();
            }
            catch (Exception ex) { return null; }
        }

    }



}
