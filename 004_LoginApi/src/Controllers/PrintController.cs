/*
 * Token-protected print endpoint. GET returns one configured value chosen by model, and POST
 * decodes a base64 image and saves a number of copies into a configured folder, with the print
 * options encoded in each file name. Both actions check the token through PublickClass, read
 * settings from its XML config and log their progress. Exceptions are caught, logged and returned
 * as a value, not as an HTTP error.
 */
using System;
using System.Drawing;
using System.IO;
using System.Web.Http;

namespace LoginApi.Controllers
{
    public class PrintController : ApiController
    {
        /// <summary>
        /// 获取配置项
        /// </summary>
        /// <returns></returns>
        // GET: api/Print
        public string Get(string token,string model)
        {
            // Any exception, including a missing or malformed config file, is logged and produces
            // a null response.
            try
            {
              
                    PublickClass.log("获取RoleID");

                    if (PublickClass.CheckToken(token))
                    {
                        string result = string.Empty;

                        // Only "RoleID" and "Token" are recognized. Any other model, null
                        // included, falls to default and returns an empty string.
                        switch (model)
                        {
                            case "RoleID":
                                result = PublickClass.GetXMLNode("test", "RoleID"); break;
                            case "Token":
                                result = PublickClass.GetXMLNode("test", "T"); break;
                            default:
                                break;
                        }

                        return result;
                    }
                    else
                    {
                        return "验证未通过";
                    }
            }
            catch (Exception e)
            {
                PublickClass.log("处理错误+"+e.Message);
                return null;
            }
        }


        /// <summary>
        /// 接收提交图片编辑任务，并保存本地指定位置
        /// </summary>
        /// <param name="value"></param>
        // POST: api/Print
        public string Post([FromBody] PrintingModel value)
        {
            try
            {
                // A request with no body arrives here as null and gets the empty-parameter
                // message.
                if (value != null)
                {
                    PublickClass.log("收到请求+"+value.PrintNum.ToString());

                    if (PublickClass.CheckToken(value.Token))
                    {
                        //保存路径
                        string saveimgpath = PublickClass.GetXMLNode("图片路径", "ImgeFile");
                        //获取图片字符串
                        byte[] bytes = Convert.FromBase64String(value.ImgStr);
                        MemoryStream stream = new MemoryStream(bytes, 0, bytes.Length);
                        //获取打印大小
                        int size = value.PrintSize == "6x4" ? 0 : 1;

                        //写入内存
                        stream.Write(bytes, 0, bytes.Length);
                        // The Write above leaves the position at the end, so the stream must be
                        // rewound before Image.FromStream can read it.
                        stream.Position = 0;

                        // With PrintSize "8x12", PrintNum 2, Cut true and SetWhite "noboundary",
                        // the base name is "1_2_True_noboundary_API" followed by a new GUID, which
                        // keeps names from different requests apart.
                        string filename = size + "_" + value.PrintNum + "_" + value.Cut + "_" + value.SetWhite + "_API" + Guid.NewGuid().ToString();
                        //读取流获取图片
                        Bitmap img = (Bitmap)Image.FromStream(stream, true);


                        //根据数量复制图片
                        for (var i = 0; i < value.PrintNum; i++)
                        {
                            // Each copy adds the current millisecond and then its index, so copies
                            // from one request differ by index even when the millisecond repeats.
                            var filename2 = filename + "_" + DateTime.Now.ToString("fff");
                            PublickClass.log("SavePath+filename" + saveimgpath + "\\" + filename2 + ".png");
                            // Path.GetFileName keeps only the last segment of the composed name,
                            // and the file is written in the decoded image's own format whatever
                            // its .png extension says.
                            img.Save(Path.Combine(saveimgpath, Path.GetFileName(filename2 + "_" + i + ".png")), img.RawFormat);
                            
                        }

                        img.Dispose();
                        stream.Close();
                        stream.Dispose();


                        PublickClass.log("尺寸" + value.PrintSize + "数量" + value.PrintNum + "切割" + value.Cut + "白边" + value.SetWhite);

                        // A PrintNum of zero or less skips the loop but still reaches this reply.
                        return "succes";
                    }
                    else
                    {
                        return "验证未通过";
                    }
                }
                else
                {
                    return "参数为空";
                }

            }
            catch (Exception e)
            {
                // Invalid base64, undecodable image data, an unreadable config and a failed save
                // all end up here.
                PublickClass.log("处理错误+"+e.Message);
                return "Error";
            }
          
           
        }

        // PUT: api/Print/5
        public void Put(int id, [FromBody] string value)
        {
        }

        // DELETE: api/Print/5
        public void Delete(int id)
        {
        }
    }

   


    /// <summary>
    /// Request body for POST api/Print. PrintSize "6x4" selects size flag 0 and any other value
    /// selects 1, and PrintNum sets how many copies are saved.
    /// </summary>
    public class PrintingModel
    {
        /// <summary>
        /// "6x4"或者"8x12"
        /// </summary>
        public string PrintSize { get; set; }

        /// <summary>
        /// 打印数量
        /// </summary>
        public int PrintNum { get; set; }

        /// <summary>
        /// 是否打印切割
        /// </summary>
        public bool Cut { get; set; }

        /// <summary>
        /// 打印白边类型 ["noboundary”，“ partboundary”，“ fullboundary”]
        /// </summary>
        public string SetWhite { get; set; }

        /// <summary>
        /// 打印图片流
        /// </summary>
        public string ImgStr { get; set; }

        /// <summary>
        /// 授权token
        /// </summary>
        public string Token { get; set; }

    }
    /// <summary>
    /// Holds a requested value type and an authorization token.
    /// </summary>
    public class GetPrintModel
    {
        /// <summary>
        /// 获取类型 hid token
        /// </summary>
        public string GetModel { get; set; }

        

        /// <summary>
        /// 授权token
        /// </summary>
        public string Token { get; set; }
    }

}
