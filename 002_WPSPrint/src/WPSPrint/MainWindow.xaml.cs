/*
 * Runs a print station window that takes print jobs over a raw TCP port, converts each received
 * XPS document to a PNG, and then either makes the near-white background transparent locally or
 * uploads the image to a backend style task. Images announced over a WebSocket connection are
 * downloaded into the same image folder. On load it builds a device code from a config GID and the
 * SMBIOS UUID and exchanges it for a device token. That token then authorizes the style list, the
 * hub login and every upload. Settings come from Control.xml, read through GetXMLNode, one folder
 * above the application directory. A one-second timer moves the day's cut images into a dated
 * folder, and closing the window only hides it.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;
using System.Xml;
using XPS2Image;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Net.WebSockets;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Media;
using System.Timers;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Button = System.Windows.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.Forms.MessageBox;
using Path = System.IO.Path;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;

namespace WPSPrint
{
   
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// 打印机对象
        /// </summary>
        PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
        /// <summary>
        /// 打印服务
        /// </summary>
        TcpListener listener;
        /// <summary>
        /// Created in Window_Loaded and shared by every print job. StartPrintServer sets
        /// XpsFileName, format and quality, calls GenerateThumbnail, then reads OutputStream into a
        /// Bitmap, so jobs must be handled one after another, as the accept loop does.
        /// </summary>
        XpsImage converter = null;
        /// <summary>
        /// 图片路径
        /// </summary>
        string Path { get; set; }
        /// <summary>
        /// 存储角色ID
        /// </summary>
        string Roleid { get; set; }
        /// <summary>
        /// Set by GetRole from the Device API reply for Roleid. It goes out as the auth-token
        /// header on style-list, upload and task requests, and as the only argument of the Login
        /// and DevOnline hub messages. An empty token makes GetRole launch CheckRoleID.exe and
        /// exit.
        /// </summary>
        string DeviceToken { get; set; }
        /// <summary>
        /// 监听TCP连接启停
        /// </summary>
        bool ListenTCP { get; set; }
        /// <summary>
        /// 后台地址
        /// </summary>
        string EWMURL { get; set; }
        /// <summary>
        /// 用户选择的AI模型
        /// </summary>
        bool UserAIModel { get; set; }
        /// <summary>
        /// Client程序路径
        /// </summary>
        string ClientPath { get; set; }

        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here. ClientPath must be set before GetRole because GetXMLNode reads
        /// Control.xml from it, and GetRole must fill EWMURL, Roleid and DeviceToken before
        /// LinkWebSocket and GetAIModel build their requests from them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string basedir = AppDomain.CurrentDomain.BaseDirectory;
            string Parentdir = System.IO.Directory.GetParent(basedir).FullName;
            // BaseDirectory ends with a separator, so the first GetParent only drops that
            // separator and the second goes up one folder. For D:\Client\Print\ this gives
            // Parentdir D:\Client\Print and ClientPath D:\Client, where Control.xml,
            // CheckRoleID.exe and handleimgs are looked for.
            ClientPath = System.IO.Directory.GetParent(Parentdir).FullName;
            GetRole();
            LinkWebSocket();
            GetAIModel();
            converter = new XpsImage();
            // Setting IsChecked raises Checked if the toggle was not already checked, which runs
            // ToggleButton_Checked and starts the TCP print server at load. Setting UserAI works
            // the same way and turns AI mode on.
            open.IsChecked = true;
            UserAI.IsChecked = true;
            // Item must exist before DataContext is set so that bindings to Item find the
            // collection; StartPrintServer appends one MyItem per print job.
            Item = new ObservableCollection<MyItem>();
            DataContext = this;
            //定个timer 定时去检查图片目录
            //时分秒等于 23：59：59的时候开始移动图片清理
            DispatcherTimer DclearTimer = new DispatcherTimer();
            // The one-second interval lets SetClient see the single second 23:59:59 on which it
            // moves the day's files.
            DclearTimer.Interval = new TimeSpan(0, 0, 1);
            DclearTimer.Tick += timer_Tick;
            DclearTimer.IsEnabled = true;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            SetClient();
        }
        /// <summary>
        /// 获取角色ID
        /// </summary>
        private void GetRole()
        {
            // Any exception while reading config, running wmic, calling the API or parsing the
            // reply lands in the catch below, which launches CheckRoleID.exe from ClientPath and
            // ends the process.
            try
            {
                string systemid = GetXMLNode("test", "GID");
                string MACAddressHex = systemid + GetSmBIOSUUID();
                // The device code is the GID from Control.xml plus the SMBIOS UUID, folded by
                // ToFixedLength to six characters. If GetSmBIOSUUID returns null, concatenation
                // adds nothing and the code comes from the GID alone.
                Roleid = ToFixedLength(MACAddressHex);
                EWMURL = GetXMLNode("后台地址", "URL");
                // The request body is {"data":{"deviceCode":Roleid}}, and the reply's data member
                // is re-parsed from its string form to read token. If GetAPIData failed it returns
                // an empty string, so JObject.Parse throws and the catch handles it.
                DeviceToken = JObject.Parse(JObject.Parse(GetAPIData("https://" + EWMURL + "/api/cam/Device", "{\r\n    \"data\":{\"deviceCode\": \"" + Roleid + "\"}\r\n    }"))["data"].ToString())["token"].ToString();
                // Window_Loaded runs on the UI thread, so this Invoke runs the launch and exit
                // synchronously before GetRole returns.
                if (DeviceToken == "")
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        Process.Start(ClientPath + "\\CheckRoleID.exe");
                        Environment.Exit(0);
                    }));

                }
            }
            catch (Exception)
            {

                Process.Start(ClientPath + "\\CheckRoleID.exe");
                Environment.Exit(0);
            }

        }

        

        /// <summary>
        /// 获取设备产品UUID
        /// </summary>
        /// <returns>设备产品UUID</returns>
        public static string GetSmBIOSUUID()
        {
            // wmic prints a UUID header followed by the value, so the filter keeps the text after
            // the last occurrence of UUID.
            string cmd = "wmic csproduct get UUID";
            return ExecuteCMD(cmd, output =>
            {
                string uuid = GetTextAfterSpecialText(output, "UUID");
                // An all-F UUID is treated as no UUID and returned as null.
                if (uuid == "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF")
                {
                    uuid = null;
                }
                return uuid;
            });
        }
        /// <summary>
        /// 获取指定文本后的文本内容
        /// </summary>
        /// <param name="fullText">全文本信息</param>
        /// <param name="specialText">指定文本信息</param>
        /// <returns>指定文本后的文本</returns>
        private static string GetTextAfterSpecialText(string fullText, string specialText)
        {
            // Null, empty or whitespace text on either side gives null.
            if (string.IsNullOrWhiteSpace(fullText)
                || string.IsNullOrWhiteSpace(specialText))
            {
                return null;
            }
            string valueText = null;
            int specialTextIndex = fullText.LastIndexOf(specialText);
            // The test is > 0, so a match at the very start of fullText counts as not found. For
            // output ending in "UUID  \r\nABCD-1234\r\n", the trimmed remainder is "ABCD-1234".
            if (specialTextIndex > 0)
            {
                valueText = fullText.Substring(
                    specialTextIndex + specialText.Length).Trim();
            }
            return valueText;
        }
        /// <summary>
        /// 执行给定的cmd命令
        /// </summary>
        /// <param name="cmd">cmd命令</param>
        /// <param name="filterFunc">过滤输出方法</param>
        /// <returns>需要的信息</returns>
        private static string ExecuteCMD(string cmd, Func<string, string> filterFunc)
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // The " &exit" suffix makes cmd.exe quit after the command, so the output stream
                // reaches its end and ReadToEnd can return instead of waiting on an open shell.
                p.StandardInput.WriteLine(cmd + " &exit");
                p.StandardInput.AutoFlush = true;
                // All output is read before WaitForExit, so the child cannot stall on a full
                // output pipe while this side waits for it. Standard error is redirected but not
                // read.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Close();
                return filterFunc(output);
            }
        }
        /// <summary>
        /// Folds a string to fixedLength characters. Input shorter than fixedLength comes back
        /// unchanged apart from the "-" added when fixedLength is odd, so the result is not always
        /// fixedLength long. Otherwise digits are appended, adjacent pairs are merged into single
        /// hex digits until the string is no longer than fixedLength, and it is left-padded with
        /// '0'. Null gives an empty string.
        /// </summary>
        public string ToFixedLength(string input, int fixedLength = 6)
        {
            if (input == null)
            {
                return string.Empty;
            }

            if (fixedLength % 2 != 0)  // 表示字符串的长度最好是个双数，这样后面两两运算简单点。
            {
                input += "-";
            }

            if (input.Length < fixedLength) // 输入长度已经小于指定长度，不用运算了。
            {
                return input;
            }

            // This is always between 1 and fixedLength, never 0; a length already divisible by
            // fixedLength still gets fixedLength more characters. Example with fixedLength 6: a
            // 40-character input has 40 % 6 = 4, so two characters "01" are appended, giving 42.
            int needAppendLength = fixedLength - (input.Length % fixedLength);

            // 先整出个4或者6的倍数的字符串出来。
            for (int i = 0; i < needAppendLength; i++)
            {
                input += i.ToString();
            }

            // 循环把它搞定长。
            while (input.Length > fixedLength)
            {
                // Each pass turns every pair into one character, and an odd trailing character is
                // dropped because the loop stops at Length - 1. Continuing the example, 42 → 21 →
                // 10 → 5, and then the 5 hex digits are padded with one leading '0'.
                var output = "";
                for (int i = 0; i < input.Length - 1; i += 2) // 每次把字符串缩短一半或者2/3。
                {
                    int resultHashCode = input[i].GetHashCode() + input[i + 1].GetHashCode(); // 把相邻两位的字符进行哈希。
                    byte resultInt = (byte)(resultHashCode & 0xff); // 为了减少碰撞率，当然，产生个100进制的数也是可以的。
                    output += resultInt.ToString("X2").Last(); // 转成hex形态（这样每个数都是1位或者2位的），然后取最后一位。
                }
                input = output;
            }

            // 收尾，全部调整成指定长度哈。
            if (input.Length < fixedLength)
                input = input.PadLeft(fixedLength, '0');
            else
                input = input.Substring(0, fixedLength).PadLeft(fixedLength, '0');
            // After the loop the length is at most fixedLength, so the Substring branch only ever
            // gets exactly fixedLength characters and leaves them as they are. Every merged
            // character is an uppercase hex digit.
            return input;
        }
        /// <summary>
        /// 调取API接口
        /// </summary>
        /// <param name="APIPath">api链接</param>
        /// <param name="Poststring">传入参数</param>
        /// <returns></returns>
        private string GetAPIData(string APIPath, string Poststring)
        {
            // POSTs Poststring as JSON and returns the body as text. Any failure, including a
            // connection error, an HTTP error status or an encoding name that GetEncoding rejects,
            // yields an empty string, which callers then fail to parse as JSON.
            try
            {
                string retString = string.Empty;
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(APIPath);
                httpWebRequest.Method = "Post";
                httpWebRequest.ContentType = "application/json";
                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(Poststring);
                    streamWriter.Close();
                }
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string contentEncoding = httpResponse.ContentEncoding;
                // The response's Content-Encoding header value is used as the text encoding name;
                // when the header is absent, the body is decoded as UTF-8.
                if (contentEncoding == null || contentEncoding.Length < 1)
                {
                    contentEncoding = "UTF-8";
                }
                var streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding));
                retString = streamReader.ReadToEnd();
                return retString;
            }
            catch (Exception)
            {

                return string.Empty;
            }
        }
        /// <summary>
        /// 切换UIStyle
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

            // Re-fetches the style list, replacing ModelList's items and reselecting the first
            // entry, which in turn resets the thumbnail list.
            GetAIModel();
        }
        /// <summary>
        /// UIStyle选择切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs on every ModelList selection change, including when GetAIModel sets
            // SelectedIndex to 0. Selecting thumbnail index 0 then chains into
            // thumbnailComboBox_SelectionChanged, so the preview follows. A null selection leaves
            // the thumbnail list as it was.
            UiStyleModel style = ModelList.SelectedItem as UiStyleModel;
            if (style != null)
            {
                thumbnailComboBox.ItemsSource = style.lst_style;
                thumbnailComboBox.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 缩略图选择切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void thumbnailComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListSytle style = thumbnailComboBox.SelectedItem as ListSytle;
            if (style != null)
            {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // img_preview may be an absolute URL or a relative path, hence RelativeOrAbsolute.
                bitmapImage.UriSource = new Uri(style.img_preview, UriKind.RelativeOrAbsolute);
                bitmapImage.EndInit();
                imgpre.Source = bitmapImage;
            }
        }

        /// <summary>
        /// 获取模型列表
        /// </summary>
        private void GetAIModel()
        {
            // Uses the same body as the Device call, plus the auth-token header. Any failure is
            // swallowed and ModelList keeps its previous items, so the style list can stay empty
            // until Button_Click_1 retries.
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://" + EWMURL + "/api/cam/DeviceConfig");
                httpWebRequest.Method = "Post";
                httpWebRequest.Headers.Add("auth-token", DeviceToken);
                httpWebRequest.ContentType = "application/json";
                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    string Poststring = "{\r\n    \"data\":{\"deviceCode\": \"" + Roleid + "\"}\r\n    }";
                    streamWriter.Write(Poststring);
                    streamWriter.Close();
                }
                HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string contentEncoding = httpResponse.ContentEncoding;
                if (contentEncoding == null || contentEncoding.Length < 1)
                {
                    contentEncoding = "UTF-8";
                }
                var streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding));
                string retString = streamReader.ReadToEnd();
                // Contains("data") is a plain substring test on the raw body. The reply's data
                // member is re-parsed and its uistyle array is deserialized into UiStyleModel
                // entries.
                if (retString.Contains("data"))
                {
                    string Uilist = JObject.Parse(JObject.Parse(retString)["data"].ToString())["uistyle"].ToString();
                    List<UiStyleModel> list = JsonConvert.DeserializeObject<List<UiStyleModel>>(Uilist);
                    ModelList.ItemsSource = list;
                    // Setting SelectedIndex raises ModelList_SelectionChanged, which fills
                    // thumbnailComboBox with the first category's lst_style.
                    ModelList.SelectedIndex = 0;
                    ModelList.DisplayMemberPath = "cat_name";
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 上传AI处理
        /// </summary>
        /// <param name="path">处理的图片路径</param>
        private void HandleIMG(string path)
        {
            // Uploads the saved PNG first, and only a reply containing "data" goes on to read
            // data.url and data.name. Error text from UploadImg without "data" ends the method
            // with no task sent.
            string result = UploadImg("https://" + EWMURL + "/api/FileUpload/UploadImageFromTool", path);
            if (result.Contains("data"))
            {

                string url = (JObject.Parse(JObject.Parse(result)["data"].ToString())["url"]).ToString();
                string name = JObject.Parse(JObject.Parse(result)["data"].ToString())["name"].ToString();
                // Two fresh GUIDs are made here. TaskUID is sent both as the group-uid header and
                // as the body's taskUid, and is later appended to AITaskID.txt; PayTicketCode is
                // sent only as payTicketCode.
                string TaskUID = Guid.NewGuid().ToString();
                string PayTicketCode = Guid.NewGuid().ToString();
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://" + EWMURL + "/api/cam/StyleTask");
                httpWebRequest.Method = "Post";
                httpWebRequest.Headers.Add("auth-token", DeviceToken);
                httpWebRequest.Headers.Add("group-uid", TaskUID);
                httpWebRequest.ContentType = "application/json";

                // The single uploaded url is paired with height 1800 and width 1200 through
                // one-element lists.
                List<int> imgheight = new List<int>() { 1800 };
                List<int> imgwidth = new List<int>() { 1200 };
                List<string> imgurl = new List<string>() { url };

                // aiStyle comes from the selected thumbnail. With none selected the cast yields
                // null and reading id throws, which propagates to the per-job catch in
                // StartPrintServer.
                GcTasksItem gcTasks = new GcTasksItem()
                {
                    aiStyle = (thumbnailComboBox.SelectedValue as ListSytle).id,
                    imgHeight = imgheight,
                    imgWidth = imgwidth,
                    imgInitName = name,
                    imgUrl = imgurl
                };
                List<GcTasksItem> item = new List<GcTasksItem>()
                {
                    gcTasks
                };
                Root root = new Root()
                {
                    msgType = 41,
                    taskUid = TaskUID,
                    data = new Data()
                    {
                        payTicketCode = PayTicketCode,
                        gcTasks = item
                    }
                };
                string Poststring = JsonConvert.SerializeObject(root);
                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(Poststring);
                    streamWriter.Close();
                }
                using HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                string contentEncoding = httpResponse.ContentEncoding;
                if (contentEncoding == null || contentEncoding.Length < 1)
                {
                    contentEncoding = "UTF-8";
                }
                using var streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding(contentEncoding));
                string retString = streamReader.ReadToEnd();
                // The task id is written only after the task request returned a response; a
                // failing request throws before this point and nothing is recorded. The reply text
                // only goes to the console.
                WriteStaticMission(TaskUID);
                Console.WriteLine(retString);
            }
        }
        /// <summary>
        /// Sends the file as a multipart POST with the auth-token header. Server error responses
        /// come back as their body text and transport errors as "Error: " plus the message, so
        /// callers always get a string from a WebException. Other exceptions propagate.
        /// </summary>
        public string UploadImg(string Url, string ImgPath)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers.Add("auth-token", DeviceToken);
                try
                {
                    var bytes = client.UploadFile(Url, "POST", ImgPath);
                    Console.WriteLine(Encoding.UTF8.GetString(bytes));
                    return Encoding.UTF8.GetString(bytes);
                }
                catch (WebException ex)
                {
                    if (ex.Response != null)
                    {
                        return new StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    }
                    else
                    {
                        return "Error: " + ex.Message;
                    }
                }
            }

        }
        /// <summary>
        /// 记录图片任务ID
        /// </summary>
        /// <param name="MissonID">任务ID</param>
        public void WriteStaticMission(string MissonID)
        {
            // Appends one line per task to ClientPath\handleimgs\AITaskID.txt, creating the folder
            // on first use. This local Path hides the Path property inside this method.
            string Path = ClientPath + "\\handleimgs\\";
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
            Path += "AITaskID.txt";
            StreamWriter sw = new StreamWriter(Path, true, Encoding.UTF8);
            sw.WriteLine(MissonID);
            sw.Close();

        }
        /// <summary>
        /// 连接websocket
        /// </summary>
        private async void LinkWebSocket()
        {
            // An HTTP negotiate returns a connectionToken, which becomes the id query parameter of
            // the wss connection. Every message is JSON text terminated by character 30, the
            // record separator, sent in this order: protocol handshake, Login with DeviceToken,
            // then a DevStatus report.
            try
            {
                string serviceAddress = "https://" + EWMURL + "/deviceHub/negotiate?negotiateVersion=1";
                string result = GetAPIData(serviceAddress, string.Empty);
                // If negotiation failed, GetAPIData returned an empty string and Parse throws,
                // ending in the catch below with ws set to null.
                string connectionToken = JObject.Parse(result)["connectionToken"].ToString();
                JObject jObject = new JObject();
                jObject.Add("protocol", "json");
                jObject.Add("version", 1);
                var Login = JsonConvert.SerializeObject(new
                {

                    arguments = new string[] { DeviceToken },
                    invocationId = "0",
                    target = "Login",
                    type = 1
                });
                Uri uri = new Uri("wss://" + EWMURL + "/deviceHub?id=" + connectionToken);
                //url为webscoket的连接url地址   
                ws?.Dispose();
                ws = new ClientWebSocket();
                // The earlier socket in the shared ws field was disposed just above, so a
                // reconnect replaces it. This connect call blocks until the socket is open.
                ws.ConnectAsync(uri, CancellationToken.None).Wait();


                //发送消息   
                var buffer = Encoding.UTF8.GetBytes(jObject.ToString() + "$" + char.ConvertFromUtf32(30));
                await ws.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, CancellationToken.None);
                buffer = Encoding.UTF8.GetBytes(Login + char.ConvertFromUtf32(30));
                await ws.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, CancellationToken.None);
                Debug.WriteLine("发送登录消息");
                /*发送打印机状态*/
                PrintingModel WebSocketMSG = new PrintingModel()
                {
                    DeviceStatus = 1,
                    CameraStatus = 0,
                    PrintStatus = 0,
                    PrintPageLeftOver = 0,
                    PrintPageTotal = 400,
                };

                // The status object is serialized to a string first, and that string is sent as
                // the single argument, so the server receives JSON nested inside a JSON string.
                // items 8 and the PrintingModel values are fixed.
                string statusArgument = JsonConvert.SerializeObject(new
                {
                    items = 8,
                    value = WebSocketMSG
                });
                string status = JsonConvert.SerializeObject(new
                {

                    arguments = new string[] { statusArgument },
                    invocationId = "0",
                    target = "DevStatus",
                    type = 1
                });
                buffer = Encoding.UTF8.GetBytes(status + char.ConvertFromUtf32(30));
                await ws.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, CancellationToken.None);

                //处理消息
                new Task(() =>
                {
                    // The receive loop runs on its own task and keeps reading until the socket
                    // leaves the Open state, then starts the next reconnect.
                    GetWebSocketMSG();
                }).Start();
                //定个心跳

                //心跳在窗口的线程上运行，重连时本方法在线程池上执行
                DispatcherTimer heart = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
                // Every 5 seconds Heart_Tick sends DevOnline. Each successful run of this method
                // creates another timer, and each timer stops itself once it finds the socket not
                // open.
                heart.Interval = new TimeSpan(0, 0, 5);
                heart.Tick += Heart_Tick;
                heart.IsEnabled = false;
                heart.Start();
            }
            catch (Exception)
            {
                // Setting ws to null makes the heartbeat timers stop on their next tick.
                ws?.Dispose();
                ws = null;
                GC.Collect();
            }
        }
        private void Heart_Tick(object sender, EventArgs e)
        {
            var heartbeat = JsonConvert.SerializeObject(new
            {

                arguments = new string[] { DeviceToken },
                invocationId = "0",
                target = "DevOnline",
                type = 1
            });
            var buffer = Encoding.UTF8.GetBytes(heartbeat + char.ConvertFromUtf32(30));
            // SendAsync is started without being awaited, so a send failure is not observed here.
            // A closed or missing socket stops only the timer that raised this tick.
            if (ws != null && ws.State == WebSocketState.Open)
            {
                ws.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            else
            {
                ((DispatcherTimer)sender).Stop();
            }


        }
        /// <summary>
        /// 获取websocket消息
        /// </summary>
        private async void GetWebSocketMSG()
        {
            // Runs on a thread-pool task and touches no UI. Each pass reads one complete message.
            // When the socket is no longer Open, it starts LinkWebSocket on a new task and exits,
            // so each successful connection has one receive loop.
            try
            {
                while (true)
                {
                    if (ws != null && ws.State == WebSocketState.Open)
                    {
                        try
                        {
                            //一条消息可能分多次收到，收到结尾再处理
                            var buffer = new byte[1024];
                            // Fragments are collected until EndOfMessage, so messages longer than
                            // the 1024-byte buffer are handled whole.
                            var received = new MemoryStream();
                            WebSocketReceiveResult result;
                            do
                            {
                                result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                                received.Write(buffer, 0, result.Count);
                            } while (!result.EndOfMessage);
                            // Trim removes record separators only at the ends. A frame carrying
                            // several records still has separators in between, which the msgType
                            // 42 branch splits on.
                            string msg = Encoding.UTF8.GetString(received.ToArray()).Trim('\u001e');
                            // Both tests are substring checks on the raw text, and a message
                            // containing "commandType":2 is matched first and ignored.
                            if (msg.Contains("\"commandType\":2"))
                            {
                            }
                            else if (msg.Contains("\"msgType\":42"))
                            {
                                //下载图片
                                //去除为分割线
                                string[] msglist = msg.Split(new string[] { "\u001e" }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string item in msglist)
                                {
                                    // Each record's arguments[0] is itself a JSON string: it is
                                    // parsed, its data member is parsed again, and ImgUrl is read.
                                    // A record that fails throws out to the catch below, skipping
                                    // any records after it in the same message.
                                    string url = JObject.Parse(JObject.Parse(JObject.Parse(item)["arguments"][0] + "")["data"] + "")["ImgUrl"].ToString();
                                    string taskUid = JObject.Parse(JObject.Parse(item)["arguments"][0] + "")["taskUid"].ToString();
                                    using WebClient webclient = new WebClient();
                                    using Stream imgstream = webclient.OpenRead(url);
                                    using Bitmap bitmap = new Bitmap(imgstream);
                                    // The downloaded image goes into Path, the ImgeFile folder
                                    // assigned in StartPrintServer, in the image's own format.
                                    bitmap.Save(Path + "\\0_1_True_False_" + Guid.NewGuid().ToString() + ".png", bitmap.RawFormat);

                                }
                            }
                            // Logs only the bytes of the last fragment still in buffer, not the
                            // whole message.
                            Debug.WriteLine("收到消息：" + Encoding.UTF8.GetString(buffer, 0, result.Count));
                        }
                        catch (Exception)
                        {
                            //单条消息出错不结束接收，连接断开时下一轮重连
                        }
                    }
                    else
                    {
                        // A closed, aborted or null socket lands here. A receive that throws is
                        // caught above, and the next pass sees the socket's state and reconnects
                        // from this branch.
                        new Task(() =>
                        {
                            LinkWebSocket();
                        }).Start();
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }



        }
        /// <summary>
        /// 设置client
        /// </summary>
        private void SetClient()
        {
            try
            {
                // Acts only in the single second 23:59:59, so the 1-second timer must tick within
                // that second.
                if (DateTime.Now.Hour == 23 && DateTime.Now.Minute == 59 && DateTime.Now.Second == 59)
                {
                    //用今日日期去创建文件夹
                    string CurrentDateDirPath = GetXMLNode("图片路径", "CutImgeFile");
                    // Target is a subfolder of the CutImgeFile folder named with today's date as
                    // yyyy-MM-dd.
                    string Moveto = CurrentDateDirPath + "\\" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "\\";
                    if (!Directory.Exists(Moveto))
                    {
                        Directory.CreateDirectory(Moveto);
                    }
                    DirectoryInfo dirInfo = new DirectoryInfo(CurrentDateDirPath);
                    // Only files directly in the folder are moved, and locked files stay where
                    // they are. Any exception, such as a file of the same name already in the
                    // target, ends the loop for the remaining files until the next run.
                    foreach (FileInfo _file in dirInfo.GetFiles())
                    {
                        if (!IsFileInUse(_file.FullName))
                        {
                            _file.MoveTo(Moveto + _file.Name);
                        }
                    }
                }

            }
            catch (Exception)
            {

            }

        }
        public bool IsFileInUse(string filePath)
        {
            try
            {
                // Opening with FileShare.None fails while another handle is open, which counts as
                // in use. A missing file also raises an IOException and so also counts as in use,
                // while an access-denied error is not caught here.
                using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
        /// <summary>
        /// 打印服务
        /// </summary>
        private async void StartPrintServer()
        {
            // Started as async void from the Checked handler, so each await resumes on the
            // window's dispatcher. Job handling, including the blocking HTTP calls in HandleIMG,
            // therefore runs on the UI thread, which lets it add to Item and read
            // thumbnailComboBox.
            try
            {
                int port = 0;
                if (!int.TryParse(this.port.Text, out port))
                {
                    MessageBox.Show("请输入正确的端口号");
                    // Unchecking the toggle raises ToggleButton_Unchecked, which sets ListenTCP to
                    // false and updates the label.
                    open.IsChecked = false;
                    return;
                }

                // Listens on every local interface. A port already in use throws into the outer
                // catch and leaves the toggle checked.
                listener = new TcpListener(IPAddress.Any, port);
                listener.Start();
                lb.Content = "无线打印服务器已启动，端口:" + this.port.Text;
                // Path is assigned only here, and both GetImg output and the images downloaded
                // over the WebSocket are saved into this folder.
                Path = GetXMLNode("图片路径", "ImgeFile");

                // ListenTCP is only checked between jobs. ToggleButton_Unchecked also stops the
                // listener, which makes the pending accept throw into the outer catch and ends the
                // method.
                while (ListenTCP)
                {
                    // Connections are handled one at a time: the next client is accepted only
                    // after the current job has been converted and dispatched.
                    using (var client = await listener.AcceptTcpClientAsync())
                    {
                        //单个任务出错不停止打印服务
                        try
                        {
                            // SaveToTempFile reads until the sender closes the connection, so a
                            // job starts processing only once the client has finished sending.
                            using (var stream = client.GetStream())
                            {
                                // 将流保存为临时文件
                                string tempFile = SaveToTempFile(stream);

                                // 将临时文件转换为图片
                                converter.XpsFileName = tempFile;
                                converter.OutputFormat = OutputFormat.Png;
                                converter.OutputQuality = OutputQuality.Good;
                                // After this call, OutputStream holds the converted page that the
                                // Bitmap below is read from.
                                converter.GenerateThumbnail();
                                string GUID = Guid.NewGuid().ToString();
                                // The PNG goes into the IMG folder under the application
                                // directory, which is not created here. If that folder is missing,
                                // Save throws and the job is dropped by the catch.
                                String handlepath = AppDomain.CurrentDomain.BaseDirectory + "IMG//" + "0_1_True_False_" + GUID + ".png";
                                Bitmap bit = new Bitmap(converter.OutputStream);
                                bit.Save(handlepath, ImageFormat.Png);
                                // No is the 1-based row number taken from the current count.
                                Item.Add(new MyItem
                                {
                                    No = (Item.Count + 1).ToString(),
                                    TaskID = "taskUidstring",
                                    FileName = ("0_1_True_False_" + GUID + ".png"),
                                    ImgPath = handlepath,
                                    Status = "合成中",
                                    Model = UserAIModel ? "AI处理" : "原图打印",
                                    CreatTime = DateTime.Now.ToString(),
                                    EndTime = ""
                                });

                                // UserAIModel follows the UserAI toggle. AI mode uploads the saved
                                // PNG and starts a style task; otherwise GetImg writes a copy with
                                // its near-white background made transparent into Path.
                                if (UserAIModel)
                                {
                                    HandleIMG(handlepath);
                                }
                                else
                                {
                                    // GetImg copies bit first, so bit can be disposed once it
                                    // returns.
                                    GetImg(bit, Path + "\\0_1_True_False_" + Guid.NewGuid().ToString() + ".png");
                                }
                                bit.Dispose();

                                stream.Close();

                                // 删除临时文件
                                File.Delete(tempFile);

                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception)
            {

            }



        }
        private void GetImg(Bitmap bit, string savepath)
        {
            // The copy is edited while it is scanned, so neighbours already set to
            // Color.Transparent are read back with RGB 255,255,255 and still count as white.
            Bitmap source = new Bitmap(bit);
            for (int x = 0; x < source.Width; ++x)
            {
                for (int y = 0; y < source.Height; ++y)
                {
                    Color color = source.GetPixel(x, y);
                    // Only pixels with every channel at 240 or above are candidates; all other
                    // pixels are kept.
                    if (color.R >= 240 && color.G >= 240 && color.B >= 240)
                    {

                        // Interior pixels need x and y from 11 up to size minus 11; for a
                        // 1200-pixel width, that is x from 11 to 1189. Inside that range a pixel
                        // turns transparent only if all eight samples at distance 10 are also
                        // near-white, so thin white details inside the picture survive.
                        if (x + 10 < source.Width && y + 10 < source.Height && x - 10 > 0 && y - 10 > 0)
                        {
                            //左上角
                            Color color1 = source.GetPixel(x + 10, y + 10);
                            //右上角
                            Color color2 = source.GetPixel(x - 10, y + 10);
                            //左下角
                            Color color3 = source.GetPixel(x + 10, y - 10);
                            //右下角
                            Color color4 = source.GetPixel(x - 10, y - 10);
                            //上间隔
                            Color color5 = source.GetPixel(x, y + 10);
                            //下间隔
                            Color color6 = source.GetPixel(x, y - 10);
                            //左间隔
                            Color color7 = source.GetPixel(x - 10, y);
                            //右间隔
                            Color color8 = source.GetPixel(x + 10, y);
                            if (Iswhite(color1) && Iswhite(color2) && Iswhite(color3) && Iswhite(color4) && Iswhite(color5) && Iswhite(color6) && Iswhite(color7) && Iswhite(color8))
                            {
                                source.SetPixel(x, y, Color.Transparent);

                            }
                        }
                        else
                        {
                            // In the outer band (11 pixels at the left and top, 10 at the right
                            // and bottom), near-white pixels are cleared without checking
                            // neighbours.
                            source.SetPixel(x, y, Color.Transparent);
                        }



                    }
                }
            }
            // The result is written to savepath, and the bitmap passed in is left unchanged.
            source.Save(savepath, source.RawFormat);
        }
        /// <summary>
        /// Uses the same 240-per-channel threshold as GetImg's candidate test and is applied to the
        /// eight samples.
        /// </summary>
        private bool Iswhite(Color color)
        {
            if (color.R >= 240 && color.G >= 240 && color.B >= 240)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 算法处理扣照片
        /// </summary>
        /// <returns></returns>
        public Bitmap KnockOutGzf(Stream stream)
        {
            // The pixels are drawn into a new Bitmap so the decoded image can be disposed at once;
            // the caller owns the returned bitmap.
            Image image = Image.FromStream(stream);
            Bitmap bitmap = new Bitmap(image);
            image.Dispose();//回收密结
            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    //获取该点的像素的RGB的颜色
                    //备注：当RGB值都不小于240时，换成透明的
                    Color color = bitmap.GetPixel(i, j);
                    // Unlike GetImg there is no neighbour test: every pixel with all channels at
                    // 240 or above becomes transparent, and every pixel, changed or not, is
                    // written back.
                    if (color.R >= 240 && color.G >= 240 && color.B >= 240)
                    {
                        color = Color.Transparent;
                    }

                    //将新的Color值，赋值给图片
                    bitmap.SetPixel(i, j, color);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// 获取XML节点的值
        /// </summary>
        /// <param name="NodeName">节点值</param>
        /// <param name="PretyName">属性值</param>
        /// <returns>属性值对应的值</returns>
        public string GetXMLNode(string NodeName, string PretyName)
        {
            // Re-reads ClientPath\Control.xml on every call, so edits to the file apply to the
            // next lookup. A missing file or malformed XML throws to the caller.
            XmlDocument doc = new XmlDocument();

            //创建类的对象
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            string retString = string.Empty;
            //设置忽略文档里面的注释
            readerSettings.IgnoreComments = true;
            // Comments must be skipped because both loops cast every child node to XmlElement, and
            // a comment node would fail that cast.
            using (XmlReader reader = XmlReader.Create(ClientPath + "\\Control.xml", readerSettings))
            {
                doc.Load(reader);
            }
            XmlElement rootelement = doc.DocumentElement;
            foreach (XmlElement e in rootelement.ChildNodes)
            {
                // The lookup has two levels: first the root child whose name attribute equals
                // NodeName, then that child's first element named PretyName. For a root child <any
                // name="图片路径"><ImgeFile>value</ImgeFile></any>, GetXMLNode("图片路径", "ImgeFile")
                // returns "value".
                if (e.GetAttribute("name") == NodeName)
                {
                    foreach (XmlElement n in e.ChildNodes)
                    {
                        if (n.Name == PretyName)
                        {
                            retString = n.InnerText;
                            break;
                        }
                    }
                    // The search stops at the first group with a matching name even if it lacks
                    // PretyName; the result is then an empty string, as it is when no group
                    // matches.
                    break;
                }
            }
            return retString;
        }

        /// <summary>
        /// 保存到临时文件
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private string SaveToTempFile(NetworkStream stream)
        {
            // Each job gets its own GUID-named .xps file in the temp folder, and the caller
            // deletes it after conversion.
            string tempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + ".xps");
            using (FileStream fileStream = File.Create(tempFile))
            {
                // CopyTo returns only when the client closes the connection, so the whole job is
                // on disk before conversion begins.
                stream.CopyTo(fileStream);
            }
            return tempFile;
        }
        /// <summary>
        /// webscoket
        /// </summary>
        ClientWebSocket ws = null;
        /// <summary>
        /// Rows shown for print jobs. Because it is an ObservableCollection, each Add updates the
        /// bound view; StartPrintServer fills it on the UI thread.
        /// </summary>
        public ObservableCollection<MyItem> Item { get; set; }

        /// <summary>
        /// Closing is cancelled and the window is hidden, so the print server, the WebSocket and
        /// the timers keep running.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // ListenTCP is set before StartPrintServer because its accept loop reads it as the
            // loop condition.
            ListenTCP = open.IsChecked.Value;
            StartPrintServer();
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            ListenTCP = open.IsChecked.Value;
            // Stopping the listener makes a pending AcceptTcpClientAsync fail, which ends the
            // running StartPrintServer. listener is null if no server has yet reached the point of
            // creating it.
            if (listener != null)
            {
                listener.Stop();
            }
            lb.Content = "无线打印服务器已关闭";
        }

        private void Button_Click_19(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Hides the window while the application keeps running.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void ToggleButton_Checked_1(object sender, RoutedEventArgs e)
        {
            // UserAIModel is read by each new print job. The AI label gets TrueColor and the other
            // label FalseColor; ToggleButton_Unchecked_1 swaps them.
            UserAIModel = UserAI.IsChecked.Value;
            System.Windows.Media.Color TrueColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#13BA74");
            System.Windows.Media.Color FalseColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#5E5E5E");
            unailb.Foreground = new SolidColorBrush(FalseColor);
            ailb.Foreground = new SolidColorBrush(TrueColor);
        }

        private void ToggleButton_Unchecked_1(object sender, RoutedEventArgs e)
        {
            UserAIModel = UserAI.IsChecked.Value;
            System.Windows.Media.Color TrueColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#13BA74");
            System.Windows.Media.Color FalseColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#5E5E5E");
            unailb.Foreground = new SolidColorBrush(TrueColor);
            ailb.Foreground = new SolidColorBrush(FalseColor);
        }

        /// <summary>
        /// Row model for the Item list. Every setter raises PropertyChanged with its own property
        /// name, so bound cells refresh when a value changes.
        /// </summary>
        public class MyItem : INotifyPropertyChanged
        {
            private string _no;
            public string No
            {
                get { return _no; }
                set
                {
                    _no = value;
                    OnPropertyChanged("No");
                }
            }

            private string _FileName;
            public string FileName
            {
                get { return _FileName; }
                set
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                }
            }
            private string _Status;
            public string Status
            {
                get { return _Status; }
                set
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
            private string _ImgPath;
            public string ImgPath
            {
                get { return _ImgPath; }
                set
                {
                    _ImgPath = value;
                    OnPropertyChanged("ImgPath");
                }
            }
            private string _HandelImgPath;
            public string HandelImgPath
            {
                get { return _HandelImgPath; }
                set
                {
                    _HandelImgPath = value;
                    OnPropertyChanged("HandelImgPath");
                }
            }
            private string _model;
            public string Model
            {
                get { return _model; }
                set
                {
                    _model = value;
                    OnPropertyChanged("Model");
                }
            }
            private string _creattime;
            public string CreatTime
            {
                get { return _creattime; }
                set
                {
                    _creattime = value;
                    OnPropertyChanged("CreatTime");
                }
            }

            private string _endtime;
            public string EndTime
            {
                get { return _endtime; }
                set
                {
                    _endtime = value;
                    OnPropertyChanged("EndTime");
                }
            }
            private string _taskid;
            public string TaskID
            {
                get { return _taskid; }
                set
                {
                    _taskid = value;
                    OnPropertyChanged("TaskID");
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                // With no subscribers, nothing is raised.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
