/*
 * Static helpers shared by the controllers. They cover lookups in Control.xml, registry reads,
 * token checks, appending lines to text files, a six-character machine identifier and a daily log.
 * GetXMLNode is the hub: CheckToken and GetRoleID read their settings through it, and it reloads
 * the file on every call. GetRoleID joins a configured GID with the SMBIOS UUID, which
 * GetSmBIOSUUID gets by running wmic through ExecuteCMD and parsing the output with
 * GetTextAfterSpecialText. ToFixedLength then compresses the joined text.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace LoginApi
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class PublickClass
    {

        /// <summary>
        /// 验证请求Token
        /// </summary>
        /// <param name="Token"></param>
        /// <returns></returns>
        public static bool CheckToken(string Token)
        {
            // The expected token is reread on every call. An empty or missing localtoken rejects
            // every request, even one that sends an empty token.
            string localToken = GetXMLNode("test", "localtoken");
            if (Token == localToken && !string.IsNullOrEmpty(localToken))
            {
                return true;
            }
            else
                return false;
          
        }

       


        #region 获取注册表
        /// <summary> 
        /// 读取当前用户 Software 下指定项的注册表值
        /// </summary> 
        /// <param name="path">Software 下的项名称</param> 
        /// <param name="Value">指定键值对的名称</param> 
        /// <returns> 
        /// 与名称关联的值；出错时为异常信息
        /// </returns>
        public static string ReadRegist(string path, string Value)
        {
            string value = string.Empty;
            //RegistryKey 表示注册表中的一个项级节点
            try
            {
                // Opens HKEY_CURRENT_USER\Software\path with write access. A missing key or value
                // makes the following call throw, and the catch handles it.
                using (RegistryKey rsg = Registry.CurrentUser)
                using (RegistryKey software = rsg.OpenSubKey("Software", true))
                using (RegistryKey key = software.OpenSubKey(path, true))
                {
                    value = key.GetValue(Value).ToString();//获取相对于root指定项的子项
                }
            }
            catch (Exception ex)
            {
                // The exception message comes back in place of a value, so callers cannot tell the
                // two apart by type.
                return ex.Message;

            }
            return value;
        }
        #endregion

        /// <summary>
        /// 获取节点数据
        /// </summary>
        /// <param name="PretyName"></param>
        /// <returns></returns>
        public static string GetXMLNode(string NodeName, string PretyName)
        {
            XmlDocument xdoc = new XmlDocument();
            string result = string.Empty;
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // Skipping comments at load time matters because the loops below cast each child
            // straight to XmlElement.
            readerSettings.IgnoreComments = true;
            // Control.xml is found by taking the parent of the application base directory twice,
            // and it is read afresh on each call, so edits take effect at once.
            string filepath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName +
                                    $"\\Control.xml";
            using (var reader = XmlReader.Create(filepath, readerSettings))
            {
                xdoc.Load(reader);
            }

            // 选择所有配置节点
            var productNodes = xdoc.DocumentElement.ChildNodes;

            // 找到第一个指定名称的节点并获取特定值
            foreach(XmlElement Node in productNodes)
             {
                // Only the first root child with a matching name attribute is searched. If it
                // lacks the property, or no child matches, the result stays empty.
                if(Node.GetAttribute("name")== NodeName)
                {
                    foreach (XmlElement propertyNode in Node.ChildNodes)
                    {
                        if (propertyNode.Name == PretyName)
                        {
                            result = propertyNode.InnerText;
                            break;
                        }
                    }
                    break;
                }
             }
            return result;
        }

        
        /// <summary>
        /// 向本地txt写入值
        /// </summary>
        public static void WriteStaticMission(string MissonID)
        {
            var saveimgpath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName +
                                $"\\handleimgs\\";
            // The ID is appended as a new line to AITaskID.txt in a handleimgs folder, which is
            // created first if needed.
            if (!Directory.Exists(saveimgpath))
            {
                Directory.CreateDirectory(saveimgpath);
            }
            saveimgpath += "AITaskID.txt";
            StreamWriter sw = new StreamWriter(saveimgpath, true, Encoding.UTF8);
           
            sw.WriteLine(MissonID);
            sw.Close();
        }

        /// <summary>
        /// 获取GID
        /// </summary>
        /// <returns></returns>
        public static string GetRoleID()
        {
            // If the UUID lookup yields null, the concatenation uses only the GID value.
            return ToFixedLength(GetXMLNode("test", "GID") + GetSmBIOSUUID(), 6);
        }

        public static string GetSmBIOSUUID()
        {
            return ExecuteCMD("wmic csproduct get UUID", (output) =>
            {
                string retvalue = GetTextAfterSpecialText(output, "UUID");
                // A UUID made entirely of F digits is treated as no UUID.
                if (retvalue == "FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF")
                {
                    retvalue = null;
                }
                return retvalue;
            });
        }

        private static string GetTextAfterSpecialText(string fullText, string specialText)
        {
            if (string.IsNullOrWhiteSpace(fullText) || string.IsNullOrWhiteSpace(specialText))
            {
                return null;
            }
            string result = null;
            // The value after the last occurrence is taken, for example what follows the wmic
            // column header. A match at index 0, or no match, yields null.
            int index = fullText.LastIndexOf(specialText);
            if (index > 0)
            {
                result = fullText.Substring(index + specialText.Length).Trim();
            }
            return result;
        }

        private static string ExecuteCMD(string cmd, Func<string, string> filterFunc)
        {
            using (Process p = new Process())
            {

                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;    //是否使用操作系统shell启动
                p.StartInfo.RedirectStandardInput = true;//接受来自调用程序的输入信息
                p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息
                p.StartInfo.RedirectStandardError = true;//重定向标准错误输出
                p.StartInfo.CreateNoWindow = true;//不显示程序窗口
                p.Start();//启动程序

                // Appending &exit makes cmd quit after the command, so ReadToEnd reaches end of
                // output instead of waiting.
                p.StandardInput.WriteLine(cmd + " &exit");
                p.StandardInput.AutoFlush = true;

                string output = p.StandardOutput.ReadToEnd();//获取cmd窗口的输出信息
                p.WaitForExit();
                p.Close();
                return filterFunc(output);
            }
        }

        /// <summary>
        /// Produces exactly fixedLength characters. With fixedLength 6, a 20-character input gets 6
        /// - 20 % 6 = 4 digits "0123" appended, which makes 24. Each round then turns every
        /// character pair into one hex digit, so 24 becomes 12 and then 6.
        /// </summary>
        public static string ToFixedLength(string input, int fixedLength = 6)
        {
            if (input == null)
            {
                return string.Empty;
            }
            if (fixedLength % 2 != 0)
            {
                input += "-";
            }
            // Shorter inputs come back unchanged, without padding, so "abc" stays "abc".
            if (input.Length < fixedLength)
            {
                return input;
            }
            int hashCodeStringLengthMax = fixedLength - input.Length % fixedLength;
            for (int i = 0; i < hashCodeStringLengthMax; i++)
            {
                input += i.ToString();
            }
            while (input.Length > fixedLength)
            {
                string cipher = "";
                for (int i = 0; i < input.Length - 1; i += 2)
                {
                    // The two chars' hash codes are summed and masked to one byte, and only the
                    // last hex digit of that byte is kept. An odd trailing character is dropped.
                    byte unitCipher = Convert.ToByte((input[i].GetHashCode() + input[i + 1].GetHashCode()) & 0xFF);
                    cipher += unitCipher.ToString("X2").Last().ToString();
                }
                input = cipher;
            }


            // Halving can undershoot the target: 18 characters become 9, then 4, and zeros are
            // padded on the left to make 6.
            if (input.Length < fixedLength)
            {
                input = input.PadLeft(fixedLength, '0');
            }
            else
            {
                input = input.Substring(0, fixedLength).PadLeft(fixedLength, '0');
            }
            return input;
        }
        /// <summary>
        /// 日志函数
        /// </summary>
        /// <param name="logMessage"></param>
        public static void log(string logMessage)
        {
            lock (logLock)
            {
                String applog = AppDomain.CurrentDomain.BaseDirectory;
                // Each calendar day gets its own logs\MM-dd folder under the base directory. Every
                // entry is a timestamp line followed by the message.
                string logFile = applog + "\\logs\\" + DateTime.Now.Date.ToString("MM-dd") + "\\";

                if (!Directory.Exists(logFile))
                {
                    Directory.CreateDirectory(logFile);
                }
                logFile += "log.txt";
                StreamWriter sw = new StreamWriter(logFile, true, Encoding.UTF8);
                sw.WriteLine(DateTime.Now);
                sw.WriteLine(logMessage);
                sw.Close();
            }
        }
        /// <summary>
        /// 日志文件写入锁，同时到达的请求依次写入
        /// </summary>
        private static readonly object logLock = new object();
    }
}
