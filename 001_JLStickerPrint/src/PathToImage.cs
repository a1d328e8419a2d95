/*
 * WPF value converter that turns a path or URL string into an image source for binding; it works
 * one way only, since ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace JL_StickerPrint
{
    public class PathToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapSource image = null;
            try
            {
                // A null value fails here at ToString, and the exception reaches the caller
                // through the catch below.
                string _path = value.ToString();
                if (_path.StartsWith("http://"))
                {
                    //url就那样直接加载
                    image = new BitmapImage(new Uri(_path));
                }
                else
                {
                    BitmapFrame bitmapFrame = BitmapFrame.Create(new Uri(_path, UriKind.RelativeOrAbsolute), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
                    // An embedded thumbnail is used when the file has one, so a large photo can be
                    // shown from its smaller preview image.
                    image = bitmapFrame.Thumbnail != null ? bitmapFrame.Thumbnail : bitmapFrame;
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return image;//BitmapSource
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
