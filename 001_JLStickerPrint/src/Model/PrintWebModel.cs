/*
 * A generic holder that carries a single payload value of type T.
 */
namespace JL_StickerPrint.Model
{
    /// <summary>
    /// 后台请求的外层：{"data": …}
    /// </summary>
    public class PrintWebModel<T>
    {
        public PrintWebModel(T data)
        {
            this.data = data;
        }

        public T data { get; set; }
    }
}
