using System;
using System.Collections;
using System.Drawing;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// One page of a pen note: its file, its page number, its ink and its tags
	/// </summary>
	public class LDocument
	{
		private string m_sFileName;
		/// <summary>
		/// [get] the page's .pen file name
		/// </summary>
		public string FileName
		{
			get { return m_sFileName; }
		}

		private int m_nPageNumber;
		/// <summary>
		/// [get] the page's number within the note
		/// </summary>
		public int PageNumber
		{
			get { return m_nPageNumber; }
		}

		private Size m_szPageSize;
		/// <summary>
		/// [get] the size of the page, in the ink's units
		/// </summary>
		public Size PageSize
		{
			get { return m_szPageSize; }
		}

		private ArrayList m_alStrokes = new ArrayList();
		/// <summary>
		/// [get] the page's ink: one Point[] a stroke
		/// </summary>
		public ArrayList Strokes
		{
			get { return m_alStrokes; }
		}

		private LEmbeddedTags m_etEditableEmbeddedTags = new LEmbeddedTags();
		/// <summary>
		/// [get] the tags written on the page (subject, recipients, dates, reminder)
		/// </summary>
		public LEmbeddedTags EditableEmbeddedTags
		{
			get { return m_etEditableEmbeddedTags; }
		}

		public LDocument(string sFileName, int nPageNumber, Size szPageSize)
		{
			m_sFileName = sFileName;
			m_nPageNumber = nPageNumber;
			m_szPageSize = szPageSize;
		}
	}
}
