// 替身：SuperSocket.ClientEngine（NuGet 上无法获取）。只含 PublicHelp.client 用到的成员：基于 System.Net.Sockets 的 TCP 客户端，
// 收到的数据按接收过滤器的结束符分包，每个包交给过滤器解析，再交给处理方法（在接收线程上调用）。
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SuperSocket.ProtoBase;

namespace SuperSocket.ClientEngine
{
    public class EasyClient
    {
        private Socket socket;
        private byte[] terminator;
        private Action<byte[]> onPackage;

        public bool IsConnected => socket != null && socket.Connected;

        /// <summary>
        /// 设置接收过滤器和每个包的处理方法
        /// </summary>
        public void Initialize<TPackageInfo>(TerminatorReceiveFilter<TPackageInfo> receiveFilter, Action<TPackageInfo> handler)
        {
            terminator = receiveFilter.Terminator;
            onPackage = bytes => handler(receiveFilter.ResolvePackage(new BufferStream(bytes)));
        }

        /// <summary>
        /// 连接并开始接收
        /// </summary>
        public async Task<bool> ConnectAsync(EndPoint remoteEndPoint)
        {
            Close();
            var s = new Socket(remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                await s.ConnectAsync(remoteEndPoint);
            }
            catch (SocketException)
            {
                s.Dispose();
                return false;
            }
            socket = s;
            _ = Task.Run(() => Receive(s));
            return true;
        }

        public void Send(byte[] data)
        {
            socket?.Send(data);
        }

        public void Close()
        {
            socket?.Close();
            socket = null;
        }

        /// <summary>
        /// Errors end the loop silently and only close the socket. SuperSocket's EasyClient reports
        /// them through its Error and Closed events.
        /// </summary>
        private void Receive(Socket s)
        {
            var buffer = new byte[4096];
            var pending = Array.Empty<byte>();
            try
            {
                int read;
                while ((read = s.Receive(buffer)) > 0)
                {
                    var data = new byte[pending.Length + read];
                    pending.CopyTo(data, 0);
                    Array.Copy(buffer, 0, data, pending.Length, read);
                    int start = 0;
                    int end;
                    while ((end = data.AsSpan(start).IndexOf(terminator)) >= 0)
                    {
                        onPackage?.Invoke(data.AsSpan(start, end).ToArray());
                        start += end + terminator.Length;
                    }
                    pending = data.AsSpan(start).ToArray();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            s.Close();
            if (socket == s)
            {
                socket = null;
            }
        }

        private class BufferStream : IBufferStream
        {
            private readonly byte[] bytes;

            public BufferStream(byte[] bytes)
            {
                this.bytes = bytes;
            }

            public long Length => bytes.Length;

            /// <summary>
            /// This always reads from index 0 and never advances, unlike SuperSocket's buffer
            /// stream, which reads from its current position.
            /// </summary>
            public string ReadString(int length, Encoding encoding) => encoding.GetString(bytes, 0, length);
        }
    }
}
