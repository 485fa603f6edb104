using System;
using System.Collections;

using Calbelia.Pen.DocumentRenderer;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Puts the selected pages of a note in order
	/// </summary>
	public class SortHelper
	{
		/// <summary>
		/// Returns the renderer and the pages selected with it, keyed by page number:
		/// index 0 is the front page
		/// </summary>
		public static SortedList SortByPageNumber(LDocumentRenderer aDocRend)
		{
			SortedList slPages = new SortedList();
			slPages[aDocRend.Document.PageNumber] = aDocRend;
			foreach (LDocumentRenderer docRend in aDocRend.SelectedPages)
				slPages[docRend.Document.PageNumber] = docRend;
			return slPages;
		}
	}
}
