/*
 * Tests the api/Print endpoint in-process. xUnit builds a new instance per test, and each one
 * makes a unique temp image folder and writes a Control.xml with local token "abc" that points
 * ImgeFile at that folder. It then builds an HttpServer from WebApiConfig, which HttpClient calls
 * directly with no network. Dispose deletes the folder. The tests cover GET answers by model, one
 * saved file per copy with the settings encoded in the name, and the error strings for a bad
 * token, an empty body and a bad image.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using Xunit;

namespace LoginApi.Tests
{
    /// <summary>
    /// 经 WebApiConfig 注册的内存服务器调用 api/Print
    /// </summary>
    public class PrintControllerTests : IDisposable
    {
        // 2x2 的 PNG 图片
        private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEUlEQVR4nGP4z8AARGDiPwMAHfAD/aAzCYkAAAAASUVORK5CYII=";

        private readonly string imgDir = Path.Combine(Path.GetTempPath(), "LoginApiTests_" + Guid.NewGuid().ToString("N"));
        private readonly HttpServer server;
        private readonly HttpClient client;

        public PrintControllerTests()
        {
            Directory.CreateDirectory(imgDir);
            WriteControl("abc");
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            server = new HttpServer(config);
            client = new HttpClient(server);
        }

        public void Dispose()
        {
            client.Dispose();
            server.Dispose();
            Directory.Delete(imgDir, true);
        }

        /// <summary>
        /// 在 LoginApi 查找的位置（基目录的上一级）写入 Control.xml
        /// </summary>
        private void WriteControl(string localtoken)
        {
            // BaseDirectory ends with a separator, so the first GetParent only strips it and the
            // second gives the parent. For example, C:\x\bin\ becomes C:\x\bin and then C:\x.
            string filepath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            File.WriteAllText(Path.Combine(filepath, "Control.xml"),
                "<configs><config name=\"test\"><localtoken>" + localtoken + "</localtoken><RoleID>R12345</RoleID><T>tokenT</T></config>" +
                "<config name=\"图片路径\"><ImgeFile>" + imgDir + "</ImgeFile></config></configs>", Encoding.UTF8);
        }

        private string Get(string query)
        {
            // Blocks on .Result and reads the response body as a JSON string.
            return client.GetAsync("http://localhost/api/Print?" + query).Result.Content.ReadAsAsync<string>().Result;
        }

        private string Post(string json)
        {
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            return client.PostAsync("http://localhost/api/Print", content).Result.Content.ReadAsAsync<string>().Result;
        }

        private static string Body(string token, string img)
        {
            // Builds the request with size 6x4, 2 copies, cut on and SetWhite noboundary. These
            // are the values the saved file names are expected to carry.
            return "{\"PrintSize\":\"6x4\",\"PrintNum\":2,\"Cut\":true,\"SetWhite\":\"noboundary\",\"ImgStr\":\"" + img + "\",\"Token\":\"" + token + "\"}";
        }

        [Fact]
        public void Get_AnswersRoleIDAndTokenByModel()
        {
            Assert.Equal("R12345", Get("token=abc&model=RoleID"));
            Assert.Equal("tokenT", Get("token=abc&model=Token"));
        }

        [Fact]
        public void Post_SavesOneFilePerCopyInImgeFile()
        {
            Assert.Equal("succes", Post(Body("abc", Png)));

            var files = Directory.GetFiles(imgDir).Select(Path.GetFileName).ToList();
            Assert.Equal(2, files.Count);
            // Each name begins with size code 0 (6x4), count 2, True for cut, the SetWhite value
            // and API. This is the same field order that MainWindow.GetNewImg splits on.
            Assert.All(files, f => Assert.StartsWith("0_2_True_noboundary_API", f));
        }

        [Fact]
        public void Post_SetWhiteWithPathSeparator_SavesInImgeFile()
        {
            // A '/' in SetWhite must not create a subfolder: there are still two files and no
            // directories.
            Assert.Equal("succes", Post(Body("abc", Png).Replace("noboundary", "white/edge")));

            Assert.Equal(2, Directory.GetFiles(imgDir).Length);
            Assert.Empty(Directory.GetDirectories(imgDir));
        }

        [Fact]
        public void ErrorPaths()
        {
            // 错误的 token
            Assert.Equal("验证未通过", Get("token=wrong&model=RoleID"));
            Assert.Equal("验证未通过", Post(Body("wrong", Png)));
            // 空参数
            Assert.Equal("参数为空", Post(""));
            // 非 base64 图片
            Assert.Equal("Error", Post(Body("abc", "not base64!")));
            // None of the failing posts may leave a file behind.
            Assert.Empty(Directory.GetFiles(imgDir));
            // 本地 token 为空时空 token 也不通过
            WriteControl("");
            // With an empty local token, an empty request token must still be rejected.
            Assert.Equal("验证未通过", Post(Body("", Png)));
        }
    }
}
