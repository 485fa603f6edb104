using System;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// The tags embedded in a page. DateTime.MinValue means a date or time is not set;
	/// a time with no date is DateTime.MinValue plus that time.
	/// </summary>
	public class LEmbeddedTags
	{
		private string m_sSubject = string.Empty;
		/// <summary>
		/// [get/set] the subject
		/// </summary>
		public string Subject
		{
			get { return m_sSubject; }
			set { m_sSubject = value; }
		}

		private string m_sTo = string.Empty;
		/// <summary>
		/// [get/set] the recipients
		/// </summary>
		public string To
		{
			get { return m_sTo; }
			set { m_sTo = value; }
		}

		private string m_sCc = string.Empty;
		/// <summary>
		/// [get/set] the copy recipients
		/// </summary>
		public string Cc
		{
			get { return m_sCc; }
			set { m_sCc = value; }
		}

		private string m_sBcc = string.Empty;
		/// <summary>
		/// [get/set] the blind copy recipients
		/// </summary>
		public string Bcc
		{
			get { return m_sBcc; }
			set { m_sBcc = value; }
		}

		private DateTime m_dtToDoDueDate = DateTime.MinValue;
		/// <summary>
		/// [get/set] the due date of a to do
		/// </summary>
		public DateTime ToDoDueDate
		{
			get { return m_dtToDoDueDate; }
			set { m_dtToDoDueDate = value; }
		}

		private DateTime m_dtCalendarStartTime = DateTime.MinValue;
		/// <summary>
		/// [get/set] the start of an appointment
		/// </summary>
		public DateTime CalendarStartTime
		{
			get { return m_dtCalendarStartTime; }
			set { m_dtCalendarStartTime = value; }
		}

		private DateTime m_dtCalendarEndTime = DateTime.MinValue;
		/// <summary>
		/// [get/set] the end of an appointment
		/// </summary>
		public DateTime CalendarEndTime
		{
			get { return m_dtCalendarEndTime; }
			set { m_dtCalendarEndTime = value; }
		}

		private bool m_bReminder;
		/// <summary>
		/// [get/set] whether a reminder is asked for
		/// </summary>
		public bool Reminder
		{
			get { return m_bReminder; }
			set { m_bReminder = value; }
		}
	}
}
