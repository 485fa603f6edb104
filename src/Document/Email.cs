using System;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// The email recipients of a document beside its To tag
	/// </summary>
	public class Email
	{
		private string m_sCc;
		/// <summary>
		/// [get] the copy recipients
		/// </summary>
		public string Cc
		{
			get { return m_sCc; }
		}

		private string m_sBcc;
		/// <summary>
		/// [get] the blind copy recipients
		/// </summary>
		public string Bcc
		{
			get { return m_sBcc; }
		}

		public Email(ref LDocument aDocument)
		{
			m_sCc = aDocument.EditableEmbeddedTags.Cc;
			m_sBcc = aDocument.EditableEmbeddedTags.Bcc;
		}
	}
}
