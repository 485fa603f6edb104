/*
 * Creates Outlook mail, task and appointment items from a pen document through the Outlook 2000
 * object model. The constructor starts Outlook and gets the MAPI namespace, and each CreateNew
 * method needs both. Each one sorts the pages, logs on, creates and displays an item, fills it
 * from the first page's embedded tags and attaches every page as a temporary image. Task and
 * appointment items are saved and logged off, while the mail is left open in its window. On
 * failure the exception's message and source go into ErrorMessage and ErrorSource, and the method
 * returns false.
 */
using System;
using System.IO;
using System.Collections;

using Calbelia.Pen.Document;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers.ExportHandler;

namespace Calbelia.Pen.ApplicationHandlers.PIMHandler
{
	/// <summary>
	/// Handler for Outlook 2000 (typelib)
	/// </summary>
	public class LOutlook2000Translator
    {
        #region Error handling
        /// <summary>
        /// Only failures write this, so a successful call leaves the previous failure's text in
        /// place.
        /// </summary>
        private string m_sErrorMessage = string.Empty;
        /// <summary>
        /// [get/set] this property stores the error message of the last failing operation 
        /// </summary>
        public string ErrorMessage
        {
            get { return m_sErrorMessage; }
            set { m_sErrorMessage = value; }
        }

        private string m_sErrorSource = string.Empty;
        /// <summary>
        /// [get/set] this property stores the error source of the last failing operation 
        /// </summary>
        public string ErrorSource
        {
            get { return m_sErrorSource; }
            set { m_sErrorSource = value; }
        }
        #endregion

		private Outlook2000.Application m_olApplication;
		private Outlook2000.NameSpace m_olNameSpace;
		private Outlook2000.TaskItemClass m_olTaskItem;
		private Outlook2000.AppointmentItemClass m_olAppointment;
		private Outlook2000.MailItem m_olMail;
        // Temporary sorted list used to get PenDocument within the class
        private SortedList m_slPenDocument;

		/// <summary>
		/// This constructor has only one job: Starting Outlook. 
		/// Everything is done in the CreateNew<type> methods
		/// </summary>
		public LOutlook2000Translator()
		{
            try
            {
                // If Outlook can't be started, both fields stay null and the error is recorded.
                // Later CreateNew calls then fail inside their try and return false.
                m_olApplication = new Outlook2000.Application();
                m_olNameSpace = m_olApplication.GetNamespace("MAPI");
            }
            catch (Exception e)
            {
                this.ErrorMessage = e.Message;
                this.ErrorSource = e.Source;
            }
		}

        #region Public methods
        /// <summary>
        /// Creates a new email
        /// </summary>
        /// <param name="aDocRend"></param>
        public bool CreateNewMail(LDocumentRenderer aDocRend)
        {
            int attachCounter = 0;
            // create the pages
            m_slPenDocument = SortHelper.SortByPageNumber(aDocRend);
            // The tags are read from the page at index 0 of the sorted list, not from the renderer
            // passed in. An empty list throws here, before the try, so the exception reaches the
            // caller and the finally never runs.
            aDocRend = (LDocumentRenderer)m_slPenDocument.GetByIndex(0);

            LDocument tempDoc = aDocRend.Document;
            // The Email wrapper supplies the Cc and Bcc strings. To and Subject are read straight
            // from the tags.
            Email email = new Email(ref tempDoc);

            try
            {
                // Missing.Value leaves profile and password unspecified. The two true arguments
                // ask for the profile dialog and a new session.
                m_olNameSpace.Logon(System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value,
                    true,
                    true); 

                m_olMail = (Outlook2000.MailItem)m_olApplication.CreateItem(Outlook2000.OlItemType.olMailItem);
                // The mail is shown here and never saved or logged off, so the user finishes and
                // sends it in Outlook.
                m_olMail.Display(0);
                m_olMail.Subject = aDocRend.Document.EditableEmbeddedTags.Subject;
                m_olMail.To = aDocRend.Document.EditableEmbeddedTags.To;
                
                m_olMail.CC = email.Cc;
                m_olMail.BCC = email.Bcc;
                m_olMail.NoAging = true;

                // The counter is passed as the attachment position and counts down. For 3 pages,
                // indices 0, 1 and 2 get positions 3, 2 and 1.
                attachCounter = m_slPenDocument.Count;

                // process all our pendocs
                for (int i = 0; i < m_slPenDocument.Count; i++ )
                {
                    string attachment = LImageHelper.CreateTemporaryImage((LDocumentRenderer)m_slPenDocument.GetByIndex(i));
                    // The display name is the temporary image's file name, unlike the appointment,
                    // which builds its name from the document's file name.
                    m_olMail.Attachments.Add(attachment, Outlook2000.OlAttachmentType.olByValue, attachCounter, Path.GetFileName(attachment));
                    attachCounter--;
                }

                int ad = 0; // Get whether to include the advertisement or not from registry
                LRegManager.GetValue(LRegManager.RegEnum.ADVERTISEMENT, ref ad, true);
                // A nonzero registry value adds the four advertisement lines after three blank
                // lines. Otherwise the body is set to a single space.
                if (ad != 0)
                {
                    m_olMail.Body = "\n\n\n" + LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine1") +
                        "\n" + LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine2") +
                        "\n" + LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine3") +
                        "\n" + LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine4");
                }
                else
                 m_olMail.Body = " ";
                
                return true;
            }
            catch (Exception e)
            { 
                this.ErrorMessage = e.Message;
                this.ErrorSource = e.Source;
                return false;  
            }
            finally
            {
                // The list is rebuilt on every call, so clearing it here leaves nothing behind
                // between calls.
                m_slPenDocument.Clear();
                m_slPenDocument = null;

                GC.Collect();
            }
        }
		
		/// <summary>
		/// Creates a To Do (Task)
		/// </summary>
		/// <param name="aDocRend"></param>
		public bool CreateNewTask(LDocumentRenderer aDocRend)
		{
            int attachCounter = 0;
            // create the pages
            m_slPenDocument = SortHelper.SortByPageNumber(aDocRend);
            aDocRend = (LDocumentRenderer)m_slPenDocument.GetByIndex(0);

			try
			{
				// Unlike the mail path, null is passed for profile and password here.
				m_olNameSpace.Logon(null,
                    null,
                    true,
                    true); 

                // Create a task
                m_olTaskItem = (Outlook2000.TaskItemClass)m_olApplication.CreateItem(Outlook2000.OlItemType.olTaskItem);
                m_olTaskItem.Display(0);
				m_olTaskItem.Subject = aDocRend.Document.EditableEmbeddedTags.Subject;

                // Is there a due date specified?
                if (aDocRend.Document.EditableEmbeddedTags.ToDoDueDate != DateTime.MinValue)
                    m_olTaskItem.DueDate = aDocRend.Document.EditableEmbeddedTags.ToDoDueDate;
                
				// The reminder flag is copied either way, so false clears any reminder on the new
				// task.
				m_olTaskItem.ReminderSet = aDocRend.Document.EditableEmbeddedTags.Reminder;

                m_olTaskItem.NoAging = true;
                attachCounter = m_slPenDocument.Count;

                // process all our pendocs
                for (int i = 0; i < m_slPenDocument.Count; i++)
                {
                    string attachment = LImageHelper.CreateTemporaryImage((LDocumentRenderer)m_slPenDocument.GetByIndex(i));
                    m_olTaskItem.Attachments.Add(attachment, Outlook2000.OlAttachmentType.olByValue, attachCounter, Path.GetFileName(attachment));
                    attachCounter--;
                }

                // The task is saved before logoff, so it persists even if the user closes the
                // displayed window.
                m_olTaskItem.Save();
				m_olNameSpace.Logoff(); 
				
				return true;
			}
			catch (Exception e) 
			{ 
				this.ErrorMessage = e.Message;
                this.ErrorSource = e.Source;
				return false; 
			}
            finally
            {
                m_slPenDocument.Clear();
                m_slPenDocument = null;

                GC.Collect();
            }
		}
		
		/// <summary>
		/// Creates a calendar appointment
		/// </summary>
		/// <param name="aDocRend"></param>
		public bool CreateNewAppointment(LDocumentRenderer aDocRend)
		{
            int attachCounter = 0;
            // create the pages
            m_slPenDocument = SortHelper.SortByPageNumber(aDocRend);
            aDocRend = (LDocumentRenderer)m_slPenDocument.GetByIndex(0);
            
			try
			{
				m_olNameSpace.Logon(null, 
                    null,
                    true,
                    true); 
				m_olAppointment = (Outlook2000.AppointmentItemClass)m_olApplication.CreateItem(Outlook2000.OlItemType.olAppointmentItem);
				m_olAppointment.Display(0);
				m_olAppointment.Subject = aDocRend.Document.EditableEmbeddedTags.Subject;
				
				// Only the date part is compared with MinValue's date, so a tag holding just a
				// time of day falls through to the branch below.
				if (aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Date != DateTime.MinValue.Date)
                    m_olAppointment.Start = aDocRend.Document.EditableEmbeddedTags.CalendarStartTime;
                else if (aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Hour != 0 || aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Minute != 0)
                {
                    // A time-only start is placed on today's date with seconds set to zero. For
                    // example, 0001-01-01 14:30 becomes today at 14:30. When hour and minute are
                    // both zero, Start is not set at all.
                    DateTime temp = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Hour, aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Minute, 0);
					m_olAppointment.Start= temp;
                } 

				if (aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Date!= DateTime.MinValue.Date)
                    m_olAppointment.End = aDocRend.Document.EditableEmbeddedTags.CalendarEndTime;
                else if (aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Hour != 0 || aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Minute != 0)
                {
                    // The end time follows the same rule as the start: a time-only value is placed
                    // on today's date, and midnight with an unset date leaves End untouched.
                    DateTime temp = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Hour, aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Minute, 0);
					m_olAppointment.End = temp;
                }

                m_olAppointment.ReminderSet = aDocRend.Document.EditableEmbeddedTags.Reminder;

                m_olAppointment.NoAging = true;
                attachCounter = m_slPenDocument.Count;

                // process all our pendocs
                for (int i = 0; i < m_slPenDocument.Count; i++)
                {
                    // The display name comes from the document's file name with ".pen" replaced by
                    // ".jpg". A name without ".pen" is passed through unchanged.
                    m_olAppointment.Attachments.Add(LImageHelper.CreateTemporaryImage((LDocumentRenderer)m_slPenDocument.GetByIndex(i)),
                        Outlook2000.OlAttachmentType.olByValue, attachCounter, ((LDocumentRenderer)m_slPenDocument.GetByIndex(i)).Document.FileName.Replace(".pen", ".jpg"));
                    attachCounter--;
                }

                // As with tasks, the item is saved and the session logged off before the method
                // returns true.
                m_olAppointment.Save();
                m_olNameSpace.Logoff(); 
				
				return true;
			}
			catch (Exception e) 
			{ 
				this.ErrorMessage = e.Message;
                this.ErrorSource = e.Source;
                return false; 
			}
            finally
            {
                m_slPenDocument.Clear();
                m_slPenDocument = null;

                GC.Collect();
            }
		}
        #endregion
	}
}
