/*
 * Renders the first page of an XPS file to an image. The file is opened read-only, and the page is
 * drawn over a white rectangle into a bitmap sized by the chosen quality. The result is encoded as
 * JPEG, GIF or PNG into a new OutputStream. XpsFileName, OutputFormat and OutputQuality must be
 * set first; each call replaces OutputStream.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;

namespace XPS2Image
{
	/// <summary>
	/// 把 XPS 文档的第一页转换为图片
	/// </summary>
	public class XpsImage
	{
		/// <summary>
		/// XPS 文件路径
		/// </summary>
		public string XpsFileName { get; set; }

		public OutputFormat OutputFormat { get; set; }

		public OutputQuality OutputQuality { get; set; }

		/// <summary>
		/// 转换结果，位置在 0
		/// </summary>
		public MemoryStream OutputStream { get; private set; }

		/// <summary>
		/// 各质量对应的分辨率（DPI），从 Low 到 Super
		/// </summary>
		private static readonly double[] Dpis = { 96, 150, 300, 600 };

		/// <summary>
		/// 渲染第一页（白色底）并按输出格式编码到 OutputStream
		/// </summary>
		public void GenerateThumbnail()
		{
			using (XpsDocument xps = new XpsDocument(XpsFileName, FileAccess.Read))
			{
				DocumentPage page = xps.GetFixedDocumentSequence().DocumentPaginator.GetPage(0);
				// The numeric value of OutputQuality indexes Dpis, so only values 0 to 3 are
				// valid.
				double dpi = Dpis[(int)OutputQuality];
				// WPF page sizes are in 1/96 inch, so pixels = size × dpi / 96. For example, an A4
				// width of 793.7 at 300 dpi gives 2480 px.
				RenderTargetBitmap bitmap = new RenderTargetBitmap((int)(page.Size.Width * dpi / 96), (int)(page.Size.Height * dpi / 96), dpi, dpi, PixelFormats.Pbgra32);
				DrawingVisual background = new DrawingVisual();
				using (DrawingContext dc = background.RenderOpen())
				{
					// Without the white rectangle, parts the page leaves empty would stay
					// transparent in the bitmap.
					dc.DrawRectangle(Brushes.White, null, new Rect(page.Size));
				}
				bitmap.Render(background);
				bitmap.Render(page.Visual);

				BitmapEncoder encoder;
				switch (OutputFormat)
				{
					case OutputFormat.Jpeg:
						encoder = new JpegBitmapEncoder();
						break;
					case OutputFormat.Gif:
						encoder = new GifBitmapEncoder();
						break;
					// Any format other than Jpeg or Gif falls back to PNG.
					default:
						encoder = new PngBitmapEncoder();
						break;
				}
				encoder.Frames.Add(BitmapFrame.Create(bitmap));
				OutputStream = new MemoryStream();
				encoder.Save(OutputStream);
				OutputStream.Position = 0;
			}
		}
	}
}
