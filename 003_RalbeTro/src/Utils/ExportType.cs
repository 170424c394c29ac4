/*
 * Pairs an image URI with an export format name, and displays as that format.
 */
using System;

namespace RalbeTro.Utils
{
	public class ExportType
	{
		public Uri ImageSource { get; set; }
		public string ExportFormat { get; set; }

		public override string ToString()
		{
			return ExportFormat;
		}
	}
}
