/*
 * Three nullable strings, TaskUid, Text and Ver, each null until set.
 */
namespace JL_StickerPrint.Model
{
    public class LogModel
    {
        public string? TaskUid { get; set; }
        public string? Text { get; set; }
        public string? Ver { get; set; }
    }
}
