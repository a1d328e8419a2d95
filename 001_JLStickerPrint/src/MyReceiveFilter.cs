/*
 * Cuts a SuperSocket byte stream into packages at each UTF-8 newline and decodes each package's
 * bytes into one string, used as both key and body.
 */
using SuperSocket.ProtoBase;
using System.Text;

namespace JL_StickerPrint
{
    class MyReceiveFilter : TerminatorReceiveFilter<StringPackageInfo>
    {
        public MyReceiveFilter() : base(Encoding.UTF8.GetBytes("\n"))
        {
        }

        public override StringPackageInfo ResolvePackage(IBufferStream bufferStream)
        {
            var body = bufferStream.ReadString((int)bufferStream.Length, Encoding.UTF8);
            return new StringPackageInfo(body, body, null);
        }
    }
}
