/*
 * Renders a one-stroke page through LImageHelper, then reopens the saved file to check its path,
 * format and size, and that both the ink and the white background survive JPEG compression.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers.ExportHandler;

namespace Calbelia.Pen.Tests
{
	public class LImageHelperTests
	{
		[Fact]
		public void PageImageIsAJpegOfThePageInkNamedAfterTheDocument()
		{
			LDocument doc = new LDocument("page-image.pen", 1, new Size(240, 120));
			doc.Strokes.Add(new Point[] { new Point(20, 60), new Point(220, 60) });

			string sPath = LImageHelper.CreateTemporaryImage(new LDocumentRenderer(doc));

			Assert.Equal(Path.Combine(Path.GetTempPath(), "page-image.jpg"), sPath);
			using (Bitmap bmpPage = new Bitmap(sPath))
			{
				Assert.Equal(ImageFormat.Jpeg, bmpPage.RawFormat);
				Assert.Equal(new Size(240, 120), bmpPage.Size);
				// The stroke runs along y = 60 with a 3-pixel pen, so (120, 60) lies on it and
				// (120, 20) does not. The loose brightness thresholds allow for JPEG artefacts.
				Assert.True(bmpPage.GetPixel(120, 60).GetBrightness() < 0.3f);
				Assert.True(bmpPage.GetPixel(120, 20).GetBrightness() > 0.9f);
			}
		}
	}
}
