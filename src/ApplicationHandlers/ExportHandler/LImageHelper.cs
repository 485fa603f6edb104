using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using Calbelia.Pen.DocumentRenderer;

namespace Calbelia.Pen.ApplicationHandlers.ExportHandler
{
	/// <summary>
	/// Makes images of pages
	/// </summary>
	public class LImageHelper
	{
		/// <summary>
		/// Saves the page as a JPEG in the temp folder, named after the document's file name,
		/// and returns its path
		/// </summary>
		public static string CreateTemporaryImage(LDocumentRenderer aDocRend)
		{
			string sPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(aDocRend.Document.FileName).Replace(".pen", ".jpg"));
			using (Bitmap bmpPage = aDocRend.Render())
				bmpPage.Save(sPath, ImageFormat.Jpeg);
			return sPath;
		}
	}
}
