/*
 * Window that shows a role code and polls a server once a second until it returns a device token.
 * Each tick posts the whole PublicHelp.Roleid, the registry GID and the assembly version. A reply
 * with a token is stored encrypted in the registry and in Control.xml, the plain token goes to
 * PublicHelp.Token, and IscheckRole is set before the window closes. The constructor clears
 * IscheckRole, so it becomes true again only after a successful tick of this window.
 */
using JL_StickerPrint.Command;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml;

namespace JL_StickerPrint
{
    /// <summary>
    /// rolecheck.xaml 的交互逻辑
    /// </summary>
    public partial class RoleCheck : Window
    {
        /// <summary>
        /// Created only inside the storyboard branch, so if the "spread" resource is not a
        /// Storyboard, no polling ever starts.
        /// </summary>
        System.Windows.Threading.DispatcherTimer dispatcherTimer;
        public RoleCheck()
        {
            InitializeComponent();
            PublicHelp.IscheckRole = false;
            Storyboard storyBoard = this.FindResource("spread") as Storyboard;
            if (storyBoard != null)
            {

                storyBoard.Completed += StoryBoard_Completed;
                storyBoard.Begin();

                // The constructor already runs on the UI thread, so Invoke runs this block right
                // away.
                this.Dispatcher.Invoke(new Action(() => {

                    // Roleid must hold at least six items, or this indexing throws out of the
                    // constructor.
                    t1.Text = PublicHelp.Roleid[0].ToString();
                    t2.Text = PublicHelp.Roleid[1].ToString();
                    t3.Text = PublicHelp.Roleid[2].ToString();
                    t4.Text = PublicHelp.Roleid[3].ToString();
                    t5.Text = PublicHelp.Roleid[4].ToString();
                    t6.Text = PublicHelp.Roleid[5].ToString();
                    dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                    dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                    dispatcherTimer.Tick += DispatcherTimer_Tick;
                    dispatcherTimer.IsEnabled = true;
                    dispatcherTimer.Start();
                }));
            }
        }

       

        /// <summary>
        /// Runs on the UI thread and waits for the HTTP reply through .Result; every failure path
        /// returns or logs without stopping the timer, so the next tick tries again.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {

                string json = JsonConvert.SerializeObject(new
                {
                    role = PublicHelp.Roleid,
                    gid = PublicHelp.ReadRegist("StickerPrint", "GID"),
                    dv = Assembly.GetExecutingAssembly().GetName().Version
                });

                string msg = string.Empty;
                using (var client = new HttpClient())
                {
                    // The serialized object becomes the value of a top-level data field, for
                    // example {"data":{"role":...,"gid":...,"dv":...}}.
                    var jsonContent = new StringContent("{\r\n    \"data\":" + json + "\r\n    }", Encoding.UTF8, "application/json");
                    var response = client.PostAsync("https://" + PublicHelp.EWMURL + "/api/cam/DeviceV2", jsonContent).Result;
                    msg = response.Content.ReadAsStringAsync().Result;
                }
                if (string.IsNullOrEmpty(msg))
                {
                    PublicHelp.log("获取DeviceToken失败 结果空" + msg + "devicever" + json);
                    return;
                }
                // A 501 reply is caught by a substring match on the raw text, before any parsing.
                if (msg.Contains("\"code\":501"))
                {
                    PublicHelp.log("获取DeviceToken失败 code 501" + msg + "devicever" + json);
                    return;
                }
                JObject jo = JObject.Parse(msg);
                // Turning data into a string and reparsing it accepts either a nested object or a
                // JSON-encoded string; a missing data or token field throws into the catch.
                string datastring = jo["data"].ToString();
                JObject dao = JObject.Parse(datastring);
                string str = dao["token"].ToString();

                if (string.IsNullOrEmpty(str))
                {
                    PublicHelp.log("获取DeviceToken失败" + msg + "devicever" + json);
                    return;
                }
                
                // Only the encrypted form is written to storage; the plain token is kept in
                // memory.
                var encry = PublicHelp.EncryptString(str);
                PublicHelp.WriteRegist("StickerPrint", "DeviceToken", encry);
                SetXML("test", "T", encry);
                PublicHelp.Token = str;
                // The timer is stopped before Close so that no further tick posts again.
                dispatcherTimer.Stop();
                PublicHelp.IscheckRole = true;
               this.Close();
            }
            catch (Exception ex)
            {
                // Network errors and replies without data or token all end here, and polling goes
                // on.
                PublicHelp.log("获取DeviceToken失败,解析结果错误");
            }
        }


        /// <summary>
        /// 根据节点名称设置XML
        /// </summary>
        /// <param name="NodeName"></param>
        /// <param name="PretyName"></param>
        /// <param name="Value"></param>
        private void SetXML(string NodeName, string PretyName, string Value)
        {
            // Any empty argument makes this a no-op with no file access.
            if (string.IsNullOrEmpty(NodeName) || string.IsNullOrEmpty(PretyName) || string.IsNullOrEmpty(Value))
                return;

            XmlDocument xml = new XmlDocument();
            string str = string.Empty;
            XmlReaderSettings settions = new XmlReaderSettings();//用于设置XmlReader读取XML文件时的一些特性

            settions.IgnoreComments = true;//忽略comments
            // The path depends on the working directory, not on where the executable lives, and
            // because comments are dropped on read, the save writes the file back without them.
            using (XmlReader reader = XmlReader.Create(Environment.CurrentDirectory + "\\Control.xml", settions))
            {
                xml.Load(reader);
            }
            XmlElement xe = xml.DocumentElement;//获取根节点
            foreach (XmlElement School in xe.ChildNodes)
            {
                if (School.GetAttribute("name") == NodeName)
                {
                    foreach (XmlElement Class in School.ChildNodes)
                    {
                        if (Class.Name == PretyName)
                        {
                            Class.InnerText = Value;
                            break;
                        }
                    }
                    break;
                }
            }
            xml.Save(Environment.CurrentDirectory + "\\Control.xml");
        }

        private void StoryBoard_Completed(object sender, EventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
