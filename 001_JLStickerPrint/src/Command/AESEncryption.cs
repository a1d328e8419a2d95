/*
 * Exposes two native functions from AES.dll, named by the relative path .\AES.dll, and wraps each
 * one in a string-to-string call. Each wrapper gives the native function a 1024-byte buffer and
 * reads the returned int as the number of bytes written. It then copies exactly that many bytes
 * into a new array and decodes them with the system default code page. The two wrappers share no
 * state and can be called in any order.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace JL_StickerPrint.Command
{
    public static class AESEncryption
    {
        [DllImport(@".\AES.dll", EntryPoint = "Encrypt", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Encrypt(string str, ref byte res);

        [DllImport(@".\AES.dll", EntryPoint = "Decrypt", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Decrypt(string str, ref byte res);

        public static string AesEncrypt(string str)
        {
            byte[] res = new byte[1024];
            // Passing ref res[0] gives the native code the address of the first array element, so
            // it writes straight into res; the native side gets only this address, not the
            // 1024-byte length.
            int rn = Encrypt(str, ref res[0]);
            byte[] output = null;
            // A returned count above 1024 cannot be copied out of res, so an empty string is
            // returned instead; a count of exactly 1024 is still copied in full.
            if (rn > res.Length)
                return "";
            output = new byte[rn];
            System.Buffer.BlockCopy(res, 0, output, 0, rn);
            string d = Encoding.Default.GetString(output, 0, output.Length);
            return d;
        }

        public static string AesDecrypt(string str)
        {
            byte[] res = new byte[1024];
            int rn = Decrypt(str, ref res[0]);
            byte[] output = null;
            if (rn > res.Length)
                return "";
            output = new byte[rn];
            System.Buffer.BlockCopy(res, 0, output, 0, rn);
            string d = Encoding.Default.GetString(output, 0, output.Length);
            return d;
        }
    }
}
