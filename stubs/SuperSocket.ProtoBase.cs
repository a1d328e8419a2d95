// 替身：SuperSocket.ProtoBase（NuGet 上无法获取）。只含 MyReceiveFilter 用到的成员：按结束符分包的过滤器、数据流与字符串包。
using System.Text;

namespace SuperSocket.ProtoBase
{
    /// <summary>
    /// 一个包的数据（结束符之前的字节）
    /// </summary>
    public interface IBufferStream
    {
        long Length { get; }

        string ReadString(int length, Encoding encoding);
    }

    /// <summary>
    /// 按结束符分包：结束符之前的字节交给 ResolvePackage
    /// </summary>
    public abstract class TerminatorReceiveFilter<TPackageInfo>
    {
        protected TerminatorReceiveFilter(byte[] terminator)
        {
            Terminator = terminator;
        }

        /// <summary>
        /// Here the filter only holds the terminator and EasyClient does the splitting. In
        /// SuperSocket the filter splits the data itself.
        /// </summary>
        public byte[] Terminator { get; }

        public abstract TPackageInfo ResolvePackage(IBufferStream bufferStream);
    }

    /// <summary>
    /// 字符串包
    /// </summary>
    public class StringPackageInfo
    {
        public StringPackageInfo(string key, string body, string[] parameters)
        {
            Key = key;
            Body = body;
            Parameters = parameters;
        }

        public string Key { get; }

        public string Body { get; }

        public string[] Parameters { get; }
    }
}
