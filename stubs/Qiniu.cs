// 替身：七牛云存储 SDK Qiniu（NuGet 上无法获取，云存储本身也无法使用）。只含 PublicHelp.HttpLog 用到的成员：
// UploadFile 把文件按 key 复制到程序目录下的 Qiniu 文件夹，答复 200 和 {"hash","key"}；文件不存在时答复错误码。
using System;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Qiniu.Http;
using Qiniu.Storage.Model;

namespace Qiniu.Http
{
    public class HttpResult
    {
        public int Code { get; set; }

        public string Text { get; set; }
    }
}

namespace Qiniu.Storage.Model
{
    /// <summary>
    /// 上传的附加参数（PublicHelp 传 null）
    /// </summary>
    public class PutExtra
    {
    }
}

namespace Qiniu.Storage
{
    public class Zone
    {
        public static Zone ZONE_CN_South { get; } = new Zone();
    }

    public enum ChunkUnit
    {
        U512K
    }

    public class Config
    {
        public Zone Zone { get; set; }

        public bool UseHttps { get; set; }

        public bool UseCdnDomains { get; set; }

        public ChunkUnit ChunkSize { get; set; }
    }

    public class PutPolicy
    {
        public string Scope { get; set; }

        public int? DeleteAfterDays { get; set; }

        /// <summary>
        /// 凭证有效期；本地保存不需要凭证
        /// </summary>
        public void SetExpires(int expireInSeconds)
        {
        }
    }

    public class FormUploader
    {
        /// <summary>
        /// The config is ignored here. Qiniu's uploader uses its zone and HTTPS settings to choose
        /// the upload host.
        /// </summary>
        public FormUploader(Config config)
        {
        }

        /// <summary>
        /// 上传文件：保存到本地 Qiniu 文件夹
        /// </summary>
        public HttpResult UploadFile(string localFile, string key, string token, PutExtra extra)
        {
            // The token and extra are ignored and nothing is sent. Qiniu uploads to the cloud
            // bucket and rejects invalid tokens.
            if (!File.Exists(localFile))
            {
                return new HttpResult { Code = 404, Text = "{\"error\":\"file not found\"}" };
            }
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Qiniu");
            Directory.CreateDirectory(folder);
            byte[] bytes = File.ReadAllBytes(localFile);
            File.WriteAllBytes(Path.Combine(folder, key), bytes);
            string hash = Convert.ToHexString(SHA1.HashData(bytes));
            return new HttpResult { Code = 200, Text = JsonConvert.SerializeObject(new { hash, key }) };
        }
    }
}
