/*
 * Runs an update when the window loads. It reads a download address from Control.xml and fetches a
 * JSON version record. When that record carries a url, it downloads files.txt from there and then
 * each file that list names under /package/, writing each into ClientPath. The downloads start
 * together without being awaited. Each one adds an equal share to the progress bar and counts
 * itself in fileindex, and the one that brings the count to filecount starts JL_StickerPrint.exe
 * and closes the window. Failures go to a dated log file under the same folder.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Xml;

namespace Photo_APP
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Root folder for Control.xml, files.txt, the downloaded files, the logs and the client
        /// executable.
        /// </summary>
        private string ClientPath { get; set; }
        private DownJson downJson { get; set; }
        /// <summary>
        /// Progress-bar share per file, set in Down from the number of lines in files.txt.
        /// </summary>
        private double dbpro { get; set; }
        /// <summary>
        /// Starts at 1 and is compared with filecount before being incremented. With 3 files the
        /// completions see 1, 2 and 3, so only the third one starts the client.
        /// </summary>
        private int fileindex { get; set; } = 1;
        private int filecount { get; set; }

        public MainWindow()
        {
            InitializeComponent();
            // BaseDirectory normally ends with a separator, so the first GetParent only strips it
            // and the result is the folder one level above the updater's own.
            ClientPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            log("目录：" + ClientPath + @"\JL_StickerPrint.exe");
        }
        #region 服务器文件更新
        private async void UpdateHttp()
        {
            string result = string.Empty;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string Geturl = GetXMLNode("test", "DownUrl");
                    // 发送GET请求并获取响应
                    HttpResponseMessage response = await client.GetAsync(Geturl);

                    //读取响应内容
                    result = await response.Content.ReadAsStringAsync();

                    // Json.NET maps the response body onto DownJson by property name.
                    downJson = JsonConvert.DeserializeObject<DownJson>(result);
                    // Downloading starts only when the record has a url; otherwise the update ends
                    // here without launching the client.
                    if (downJson != null && downJson.url != null)
                    {
                        // Not awaited; Down catches and logs its own failures.
                        Down();
                    }
                }
            }
            catch (Exception ex)
            {
                log("检查更新失败：" + ex.Message);
            }
        }
        private async void Down()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // 下载文件
                    HttpResponseMessage response = await client.GetAsync(downJson.url + "/files.txt");
                    response.EnsureSuccessStatusCode();
                    byte[] fileBytes = await response.Content.ReadAsByteArrayAsync();

                    // 保存文件到本地目录
                    File.WriteAllBytes(ClientPath + @"\files.txt", fileBytes);
                    // Each line is a path relative to both the server's package folder and
                    // ClientPath.
                    string[] files = File.ReadAllLines(ClientPath + @"\files.txt");
                    filecount = files.Length;
                    //进度条
                    dbpro = 100.0 / files.Length;
                    foreach (string file in files)
                    {
                        // Each call is async void and not awaited, so all downloads run at once
                        // and finish in any order.
                        actionDown(downJson.url + "/package/" + file, ClientPath + @"\" + file);
                    }
                }
            }
            catch (Exception ex)
            {
                log("下载文件列表失败：" + ex.Message);
            }
        }
        private async void actionDown(string fileUrl, string localFilePath)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // 下载文件
                    HttpResponseMessage response = await client.GetAsync(fileUrl);
                    //出错的应答不覆盖本地文件
                    response.EnsureSuccessStatusCode();
                    byte[] fileBytes = await response.Content.ReadAsByteArrayAsync();
                    // 保存文件到本地目录
                    Directory.CreateDirectory(Path.GetDirectoryName(localFilePath));
                    // The CreateDirectory call above lets list entries name subfolders that do not
                    // exist yet locally.
                    File.WriteAllBytes(localFilePath, fileBytes);
                    // The continuation resumes on the UI thread that started the download, which
                    // allows touching pro here; a failed download throws before this line and does
                    // not advance the bar.
                    pro.Value = pro.Value + dbpro;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("请求错误: " + ex.Message);
            }
            //下载失败的文件也计数，全部结束后启动客户端
            if (fileindex == filecount)
            {
                // The client is started with ClientPath as its working directory rather than the
                // updater's folder.
                Process.Start(new ProcessStartInfo(ClientPath + @"\JL_StickerPrint.exe") { WorkingDirectory = ClientPath });
                Close();
            }
            fileindex++;

        }
        #endregion
        /// <summary>
        /// Returns the text of the first child element named PretyName inside the first child of
        /// Control.xml's root whose name attribute equals NodeName, or an empty string when either
        /// is not found.
        /// </summary>
        public string GetXMLNode(string NodeName, string PretyName)
        {
            XmlDocument xmldoc = new XmlDocument();
            string Res = string.Empty;
            XmlReaderSettings rs = new XmlReaderSettings
            {
                IgnoreComments = true
            };
            // Comments are skipped because the loops below cast every child to XmlElement, and a
            // comment node would fail that cast.
            using (XmlReader rd = XmlReader.Create(ClientPath + @"\Control.xml", rs))
            {
                xmldoc.Load(rd);
            }
            XmlElement xml = xmldoc.DocumentElement;
            foreach (XmlElement node in xml.ChildNodes)
            {
                if (node.GetAttribute("name") == NodeName)
                {
                    foreach (XmlElement propertyNode in node.ChildNodes)
                    {
                        if (propertyNode.Name == PretyName)
                        {
                            Res = propertyNode.InnerText;
                            break;
                        }
                    }

                    // Only the first group with a matching name is searched, whether or not the
                    // property was found in it.
                    break;
                }
            }
            return Res;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateHttp();
        }


        /// <summary>
        /// Appends a timestamp line and the message to ClientPath\Updatelogs\MM-dd\log.txt,
        /// creating the day's folder on first use.
        /// </summary>
        public void log(string logMessage)
        {
            // Any logging error is swallowed so that writing the log cannot interrupt the update.
            try
            {
                string filepath = ClientPath;
                filepath += @"\Updatelogs\" + DateTime.Now.Date.ToString("MM-dd") + @"\";
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
                filepath = filepath + "log.txt";
                StreamWriter streamWriter = new StreamWriter(filepath, true, Encoding.UTF8);
                streamWriter.WriteLine(DateTime.Now);
                streamWriter.WriteLine(logMessage);
                streamWriter.Close();
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Shape of the JSON version record returned by DownUrl; only url is read in this file.
    /// </summary>
    public class DownJson
    {
        public int id { get; set; }
        public Object versionCode { get; set; }
        public string versionName { get; set; }
        public string versionInfo { get; set; }
        public Object clientVersionCode { get; set; }
        public Object clientId { get; set; }
        public DateTime dtime { get; set; }
        public DateTime upTime { get; set; }
        public int force { get; set; }
        public string url { get; set; }
        public string upTimeStr { get; set; }
        public int deviceType { get; set; }
        public int publish { get; set; }
    }
}
