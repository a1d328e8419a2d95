/*
 * Holds two strings, hash and key, with no behaviour of its own.
 */
namespace JL_StickerPrint.Model
{
    public class LogUrlModel
    {
        public string hash { get; set; }
        public string key { get; set; }
    }
}
