using System;
using System.Collections;
using System.Drawing;

using Calbelia.Pen.Document;

namespace Calbelia.Pen.DocumentRenderer
{
	/// <summary>
	/// Draws a page of a pen note
	/// </summary>
	public class LDocumentRenderer
	{
		private LDocument m_docDocument;
		/// <summary>
		/// [get] the page drawn by this renderer
		/// </summary>
		public LDocument Document
		{
			get { return m_docDocument; }
		}

		private ArrayList m_alSelectedPages = new ArrayList();
		/// <summary>
		/// [get] the renderers of the other pages selected with this one
		/// </summary>
		public ArrayList SelectedPages
		{
			get { return m_alSelectedPages; }
		}

		public LDocumentRenderer(LDocument aDocument)
		{
			m_docDocument = aDocument;
		}

		/// <summary>
		/// Draws the page's ink, black on a white page of the page's size
		/// </summary>
		public Bitmap Render()
		{
			Bitmap bmpPage = new Bitmap(m_docDocument.PageSize.Width, m_docDocument.PageSize.Height);
			using (Graphics g = Graphics.FromImage(bmpPage))
			using (System.Drawing.Pen penInk = new System.Drawing.Pen(Color.Black, 3))
			{
				g.Clear(Color.White);
				foreach (Point[] aStroke in m_docDocument.Strokes)
					if (aStroke.Length > 1)
						g.DrawLines(penInk, aStroke);
			}
			return bmpPage;
		}
	}
}
