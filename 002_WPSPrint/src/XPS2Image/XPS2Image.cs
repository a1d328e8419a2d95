/*
 * Enums naming image output formats and quality levels, numbered from zero in declared order.
 */
using System.IO.Packaging;
using System.Windows;
using System.Windows.Xps.Packaging;

namespace XPS2Image
{
	public enum OutputFormat
	{
		Jpeg,
		Png,
		Gif,
	}

	public enum OutputQuality
	{
		Low,
		Normal,
		Good,
		Super,
	}
}
