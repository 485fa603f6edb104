/*
 * Turns one or more pen document pages into an Outlook 97 mail, task or appointment. The
 * constructor starts Outlook through COM and gets the MAPI namespace. Each Create method sorts the
 * renderers, takes the first entry's document for the item's fields, logs on, creates and displays
 * the item, and attaches every page as an image. Failures inside the try are recorded in
 * ErrorMessage and ErrorSource and reported by returning false. The sorted list lives in a field
 * only for the length of one call.
 */
using System;
using System.Collections;

using Interop_Outlook97 = Outlook97;

using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Utils;
using Calbelia.Pen.ApplicationHandlers.ExportHandler;

namespace Calbelia.Pen.ApplicationHandlers.PIMHandler
{
	public class LOutlook97Translator
	{
		/// <summary>
		/// Set only in catch blocks and never reset on success, so it is meaningful only after a
		/// method has returned false.
		/// </summary>
		private string m_sErrorMessage = string.Empty;	
		public string ErrorMessage
		{
			get { return m_sErrorMessage; }
			set { m_sErrorMessage = value; }
		}

		private string m_sErrorSource = string.Empty;			
		public string  ErrorSource
		{
			get { return m_sErrorSource; }
			set { m_sErrorSource = value; }
		}

		#region API interface objects

		private Interop_Outlook97.Application  m_olApplication;
		private Interop_Outlook97.NameSpace  m_olNameSpace;
		private Interop_Outlook97.TaskItemClass m_olTaskItem;
		private Interop_Outlook97.AppointmentItemClass  m_olAppointment;
		private Interop_Outlook97.MailItem m_olMail;		

		#endregion
		
		private SortedList m_slPenDocRend;

		/// <summary>
		/// If Outlook can't be started, the namespace stays null, so every later Create call fails
		/// at Logon inside its try and returns false.
		/// </summary>
		public LOutlook97Translator()
		{							
			try
			{					
				m_olApplication = new Interop_Outlook97.ApplicationClass();
				m_olNameSpace = m_olApplication.GetNamespace("MAPI");				

			}
			catch(Exception error)
			{
				ErrorMessage = error.Message;
				ErrorSource = error.Source;
			}
		}			

		public bool CreateNewMail(LDocumentRenderer aDocRend)
		{		
			
			int nAttachmentPosition  = 0;
			//choose the front page doc renderer
			m_slPenDocRend = SortHelper.SortByPageNumber(aDocRend);
			
			// The first entry of the sorted list supplies the subject, recipients and other tags;
			// the later entries only add attachments.
			aDocRend = (LDocumentRenderer) m_slPenDocRend.GetByIndex(0);

			try
			{							
				//email doc rendered object
				Calbelia.Pen.Document.LDocument tempDoc = aDocRend.Document;
				// Cc and Bcc come from this Email wrapper, while Subject and To are read straight
				// from the document's editable tags.
				Calbelia.Pen.Document.Email email = new Calbelia.Pen.Document.Email(ref tempDoc);
				
				// Logon with the dialog allowed and a new session requested.
				m_olNameSpace.Logon(null, null, true, true);

				m_olMail = (Interop_Outlook97.MailItem) m_olApplication.CreateItem(Interop_Outlook97.OlItems.olMailItem);
				// The mail is shown before its fields are filled and is neither saved nor logged
				// off, unlike the task and the appointment.
				m_olMail.Display(0);
				m_olMail.Subject = aDocRend.Document.EditableEmbeddedTags.Subject;
				m_olMail.To = aDocRend.Document.EditableEmbeddedTags.To;
				m_olMail.CC = email.Cc;
				m_olMail.BCC = email.Bcc;			
				m_olMail.NoAging = true;
				
				// Positions count down from the page count: with 3 pages, index 0 goes to position
				// 3, index 1 to 2 and index 2 to 1.
				nAttachmentPosition = m_slPenDocRend.Count;
				//get all the selected pages from top to bottom
				for (int i = 0; i < m_slPenDocRend.Count; ++i)
				{
					// Each page is rendered to a temporary image and attached by value; the
					// display name swaps every ".pen" in the file name for ".jpg", so "note1.pen"
					// becomes "note1.jpg".
					m_olMail.Attachments.Add(LImageHelper.CreateTemporaryImage((LDocumentRenderer) m_slPenDocRend.GetByIndex(i)), Interop_Outlook97.OlAttachmentType.olByValue, nAttachmentPosition, ((LDocumentRenderer) m_slPenDocRend.GetByIndex(i)).Document.FileName.Replace(".pen", ".jpg"));
					--nAttachmentPosition;
				}			

				int nShowAds = 0;
				// A nonzero ShowAds registry value appends three newlines and four resource lines
				// to the body.
				LRegManager.GetValue(LRegManager.RegEnum.ShowAds, ref nShowAds, true);
				if(nShowAds != 0)
					//advertisement
					m_olMail.Body += "\n\n\n" +
						LResManager.GetString(UIPackage.PenNotes, "EmailAdvertisementLine1") + "\n" +
						LResManager.GetString(UIPackage.PenNotes, "EmailAdvertisementLine2") + "\n" +
						LResManager.GetString(UIPackage.PenNotes, "EmailAdvertisementLine3") + "\n" +
						LResManager.GetString(UIPackage.PenNotes, "EmailAdvertisementLine4");

				return true;
			}
			catch(Exception error)
			{			
				ErrorMessage = error.Message;
				ErrorSource = error.Source;			
				return false;
			}
			finally
			{
				// Runs on success and on failure, so the next call starts with a freshly sorted
				// list; it then forces a garbage collection.
				m_slPenDocRend.Clear();
				m_slPenDocRend = null;
				GC.Collect();
			}
		
		}

		public bool CreateNewTask(LDocumentRenderer aDocRend)
		{		
			int nAttachmentPosition  = 0;
			//choose the front page doc renderer
			m_slPenDocRend = SortHelper.SortByPageNumber(aDocRend);
			
			aDocRend = (LDocumentRenderer) m_slPenDocRend.GetByIndex(0);

			try
			{							
				m_olNameSpace.Logon(null, null, true, true);

				m_olTaskItem = (Interop_Outlook97.TaskItemClass) m_olApplication.CreateItem(Interop_Outlook97.OlItems.olTaskItem);
				m_olTaskItem.Display(0);
				
				//subject
				m_olTaskItem.Subject = aDocRend.Document.EditableEmbeddedTags.Subject;

				//due date
				if(aDocRend.Document.EditableEmbeddedTags.ToDoDueDate != DateTime.MinValue)
					m_olTaskItem.DueDate = aDocRend.Document.EditableEmbeddedTags.ToDoDueDate;
						
				// The reminder flag is copied unconditionally, while the due date above is set
				// only when the tag isn't DateTime.MinValue, leaving Outlook's default otherwise.
				m_olTaskItem.ReminderSet = aDocRend.Document.EditableEmbeddedTags.Reminder;
				m_olTaskItem.NoAging = true;
				
				nAttachmentPosition = m_slPenDocRend.Count;
				//get all the selected pages from top to bottom
				for (int i = 0; i < m_slPenDocRend.Count; ++i)
				{
					m_olTaskItem.Attachments.Add(
						LImageHelper.CreateTemporaryImage(
						(LDocumentRenderer) m_slPenDocRend.GetByIndex(i)), 
						Interop_Outlook97.OlAttachmentType.olByValue, 
						nAttachmentPosition, 
						((LDocumentRenderer) m_slPenDocRend.GetByIndex(i)).Document.FileName.Replace(
						".pen", ".jpg"));
					--nAttachmentPosition;
				}			

				// Saving stores the task before the session is logged off.
				m_olTaskItem.Save();
				m_olNameSpace.Logoff();

				return true;
			}
			catch(Exception error)
			{			
				ErrorMessage = error.Message;
				ErrorSource = error.Source;			
				return false;
			}
			finally
			{
				m_slPenDocRend.Clear();
				m_slPenDocRend = null;
				GC.Collect();
			}
		}

		public bool CreateNewAppointment(LDocumentRenderer aDocRend)
		{
			int nAttachmentPosition  = 0;
			//choose the front page doc renderer
			m_slPenDocRend = SortHelper.SortByPageNumber(aDocRend);			
			aDocRend = (LDocumentRenderer) m_slPenDocRend.GetByIndex(0);

			// Shared by the start and end branches; only used when a tag carries a time without a
			// real date.
			DateTime currTime;

			try
			{							
				m_olNameSpace.Logon(null, null, true, true);

				m_olAppointment = (Interop_Outlook97.AppointmentItemClass) m_olApplication.CreateItem(Interop_Outlook97.OlItems.olAppointmentItem);
				m_olAppointment.Display(0);
				
				//subject
				m_olAppointment.Subject = aDocRend.Document.EditableEmbeddedTags.Subject;
				
				//Start time
				if(aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Date != DateTime.MinValue.Date)
				{
					m_olAppointment.Start = aDocRend.Document.EditableEmbeddedTags.CalendarStartTime;					
				}
				else
				{
					// A date equal to DateTime.MinValue's date with a nonzero time means a time
					// for today: a tag of 0001-01-01 14:30 gives today at 14:30:00. With hour and
					// minute both zero, Start keeps Outlook's default.
					if((aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Hour != 0) || (aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Minute != 0))
					{
						currTime = new DateTime(DateTime.Now.Year,
							DateTime.Now.Month, DateTime.Now.Day, 
							aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Hour, 
							aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Minute, 
							0);

						m_olAppointment.Start = currTime;						
					}
				}

				//End time
				if(aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Date != DateTime.MinValue.Date)
				{
					// End follows the same rule as Start: a real date is used as is.
					m_olAppointment.End = aDocRend.Document.EditableEmbeddedTags.CalendarEndTime;					
				}
				else
				{
					// A time-only tag is applied to today; an all-zero time leaves End at
					// Outlook's default.
					if((aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Hour != 0) || (aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Minute != 0))
					{
						currTime = new DateTime(DateTime.Now.Year,
							DateTime.Now.Month, DateTime.Now.Day, 
							aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Hour, 
							aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Minute, 
							0);

						m_olAppointment.End = currTime;						
					}
				}
				
				//reminder
				m_olAppointment.ReminderSet = aDocRend.Document.EditableEmbeddedTags.Reminder;				

				m_olAppointment.NoAging = true;
				
				// Same countdown of attachment positions as for mail and tasks.
				nAttachmentPosition = m_slPenDocRend.Count;
				//get all the selected pages from top to bottom
				for (int i = 0; i < m_slPenDocRend.Count; ++i)
				{
					m_olAppointment.Attachments.Add(
						LImageHelper.CreateTemporaryImage(
						(LDocumentRenderer) m_slPenDocRend.GetByIndex(i)), 
						Interop_Outlook97.OlAttachmentType.olByValue, 
						nAttachmentPosition, 
						((LDocumentRenderer) m_slPenDocRend.GetByIndex(i)).Document.FileName.Replace(
						".pen", ".jpg"));
					--nAttachmentPosition;
				}			

				// The appointment is saved and the session logged off before reporting success.
				m_olAppointment.Save();
				m_olNameSpace.Logoff();

				return true;
			}
			catch(Exception error)
			{			
				ErrorMessage = error.Message;
				ErrorSource = error.Source;			
				return false;
			}
			finally
			{
				m_slPenDocRend.Clear();
				m_slPenDocRend = null;
				GC.Collect();
			}
		}
	}
}
