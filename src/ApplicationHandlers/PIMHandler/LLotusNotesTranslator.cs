using System;
using System.Collections;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Calbelia.Pen.Document;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers.ExportHandler;

namespace Calbelia.Pen.ApplicationHandlers.PIMHandler
{
	/// <summary>
	/// Mail creator for Lotus Notes
	/// </summary>
	public class LLotusNotesTranslator
	{
		#region GetWindowLong user32 definition
		/// <summary>
		/// Reads the style bits of a window. The handle is passed as an int, so callers convert
		/// IntPtr with ToInt32 first.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetWindowLong(int hWnd, int nIndex);
		#endregion

		#region Lotus Notes constants
		public const string NLS_MAIL = "Memo";
		public const string NLS_TODO = "To Do";
		public const string NLS_CALENDAR = "Calendar Entry";
		private const string NLS_SUBJECT = "Subject";
		private const string NLS_BODY = "Body";
		private const string NLS_MAILSERVER = "MailServer";
		private const string NLS_MAILFILE = "MailFile";
		private const int GWL_STYLE = -16;
		/// <summary>
		/// The style test requires every bit of this mask to be set. The value is positive, so a
		/// sign-extended int style cannot flip the result.
		/// </summary>
		private long WS_MINIMIZED = 0x20000000;
		#endregion

        #region Error handling
        /// <summary>
        /// Set only in the catch blocks and never cleared on success, so after a successful call it
        /// may still hold an earlier failure.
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

		// Lotus Notes has UI and DB versions. UI has to be used since it manages the window
		// created by the software. It will simplify drag and drop a lot
		private object m_lnSession, m_lnUIwk, m_comlnUIDoc;
		// Temporary sorted list used to get PenDocument within the class
		private SortedList m_slPenDocument;

		/// <summary>
		/// This constructor has only one job: Starting Lotus Notes.
		/// Everything else is done in the CreateNew<type> methods
		/// </summary>
		public LLotusNotesTranslator(string lnAction)
		{
			// Every failure below is swallowed, so construction never throws. If setup fails,
			// m_comlnUIDoc stays null and each CreateNew method then fails inside its try, returns
			// false and records the error.
			try
			{
				// Start Lotus Notes
				m_lnSession = Activator.CreateInstance(Type.GetTypeFromProgID("Notes.NotesSession"));
				// Open a UI Workspace
				m_lnUIwk = Activator.CreateInstance(Type.GetTypeFromProgID("Notes.NotesUIWorkspace"));
                
			  	// Assigned only in the mail branch. For other actions it stays null when the
			  	// closing step at the end of the constructor is reached.
			  	object lnNewDocument = null;
				// Environmental string used by both email and task handlers
				object[] strEnvironment={NLS_MAILSERVER, true};
				// Stores mail server
				object mailServer = null;
				// Stores mail file - file name (8023)
				object mailFile = null;
				// Compose document parameters
				object[] composeParams = new object[5];
                // Set style used to determine if notes window is minimized
                long setStyle = 0;
							
			   			    
                // Fetch useful Environmental Strings first since there are used by both mail and task
                strEnvironment[0] = NLS_MAILSERVER; strEnvironment[1] = true;
                // The same two-slot array is reused for every lookup, which is why both slots are
                // rewritten before each call.
                mailServer = m_lnSession.GetType().InvokeMember("GetEnvironmentString", BindingFlags.InvokeMethod, null,  m_lnSession, strEnvironment );
                strEnvironment[0] = NLS_MAILFILE; strEnvironment[1] = true;
                mailFile = m_lnSession.GetType().InvokeMember("GetEnvironmentString", BindingFlags.InvokeMethod, null,  m_lnSession, strEnvironment );
                // Get current location and reset it (for Lotus Notes)
                object[] setCurLocation = new object[1];
                // The current Location is read back and passed straight to SetCurrentLocation, so
                // the workspace is set to the location it already reports.
                strEnvironment[0] = "Location"; strEnvironment[1] = true;
                setCurLocation[0] = m_lnSession.GetType().InvokeMember("GetEnvironmentString", BindingFlags.InvokeMethod, null,  m_lnSession, strEnvironment  );
                m_lnUIwk.GetType().InvokeMember("SetCurrentLocation", BindingFlags.InvokeMethod, null, m_lnUIwk , setCurLocation );

                // Create a new email if needed
                if(lnAction == NLS_MAIL)
                {
                    try
                    {
                        // Compose document parameters
                        composeParams[0] = mailServer; composeParams[1] = mailFile; composeParams[2] = NLS_TODO;
                        // composeParams is reused: slots 0 and 1 keep the server and file read
                        // above, and the later compose overwrites all five slots.
                        composeParams[3] = string.Empty; composeParams[4] = string.Empty;
                        // Any result here is discarded, because lnNewDocument is reassigned from
                        // CurrentDocument right after the try.
                        lnNewDocument = m_lnUIwk.GetType().InvokeMember("ComposeDocument", BindingFlags.InvokeMethod, null, m_lnUIwk, composeParams );
                    }
                    catch
                    {
                        // If we catch and exception, it could be that Lotus Notes was not properly installed.
                    }

                    // Get the current document
                    lnNewDocument = m_lnUIwk.GetType().InvokeMember("CurrentDocument", BindingFlags.GetProperty , null, m_lnUIwk, null);
                }

               // Temporary part, must be kept there for Lotus Notes to work
                // Failing to do so will result in "timeout" exception in Lotus Notes
                try
                {
                    //Test if there is a Lotus Notes 6 process running
                    Process[] processes = Process.GetProcessesByName("NLNOTES");
                    // Only the first process with this name is examined. If none runs, the window
                    // step is skipped and composing continues.
                    if(processes.Length != 0)
                    {
                        // Test if Lotus Notes is minimized
                        setStyle = GetWindowLong(processes[0].MainWindowHandle.ToInt32(), GWL_STYLE );
                        // Example: style 0x30000000 & 0x20000000 = 0x20000000, equal to the mask,
                        // so the window is restored. Style 0x10000000 gives 0 and nothing happens.
                        if((setStyle & (WS_MINIMIZED)) == WS_MINIMIZED)
                        {
                            // Restore Lotus Notes window if it is minimized
                            Win32.ShowWindow(processes[0].MainWindowHandle, 9);
                        }
                    }
                }
                catch
                {
                }
                
			    
				// Create new object
                try
                {
                    // Compose document parameters
                    composeParams[0] = mailServer; composeParams[1] = mailFile; composeParams[2] = lnAction;
                    // Slots 0 and 1 are set again explicitly, so this call does not depend on the
                    // mail branch having run.
                    composeParams[3] = 500; composeParams[4] = 500;
                    // Case 8021: need to call compose twice
                    m_comlnUIDoc = m_lnUIwk.GetType().InvokeMember("ComposeDocument", BindingFlags.InvokeMethod, null, m_lnUIwk, composeParams ); 
                }
                catch
                {
                    // If we catch and exception, it could be that Lotus Notes was not properly installed.
                } 
     

                // Get the document for the action selected
                m_comlnUIDoc = m_lnUIwk.GetType().InvokeMember("CurrentDocument", BindingFlags.GetProperty , null, m_lnUIwk, null);
                
				// Close the first window created
				lnNewDocument.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null,  lnNewDocument, null);
			}
			catch{}
		}

        #region Public methods
		/// <summary>
		/// Creates a new email
		/// </summary>
		/// <param name="aDocRend"></param>
		public bool CreateNewMail(LDocumentRenderer aDocRend)
		{
            // Assigned in both the try and the catch, so it is always set when the method returns.
            bool value;
            // create the pages
            m_slPenDocument = SortHelper.SortByPageNumber(aDocRend);
            // The parameter is replaced by the entry at index 0 of the sorted list. Subject,
            // recipients and the Email helper all come from that page only.
            aDocRend = (LDocumentRenderer)m_slPenDocument.GetByIndex(0);
            
            LDocument tempDoc = aDocRend.Document;
            Email email = new Email(ref tempDoc);

			try
			{
				// Build email
				object[] lnParam = new object[2];
				// A trailing space is appended to the mail subject only. The task and appointment
				// subjects are set as is.
				lnParam[0] = NLS_SUBJECT; lnParam[1] = aDocRend.Document.EditableEmbeddedTags.Subject + " ";
				m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				// 8023 not reproducible send to is too long see case 8022
				// Drag and drop or copy/paste must be used
				lnParam[0] = "EnterSendTo"; lnParam[1] = aDocRend.Document.EditableEmbeddedTags.To;
				m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				// Check for copy to and blind copy to
                if(email.Cc.Length != 0)
				{
					lnParam[0] = "EnterCopyTo"; lnParam[1] = email.Cc;
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
				
                if(email.Bcc.Length != 0)
				{
					lnParam[0] = "EnterBlindCopyTo"; lnParam[1] = email.Bcc;
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}

                // The registry value decides the advertisement: any nonzero value adds it, 0
                // leaves Body untouched.
                int ad = 0; // Get whether to include the advertisement or not from registry
                LRegManager.GetValue(LRegManager.RegEnum.ADVERTISEMENT, ref ad, true);
                if (ad != 0)
                {
                    // Body text is written before the pages are imported, and Attach then moves to
                    // Body for each image. Keep this order so the text is not set after the
                    // images.
                    lnParam[0] = NLS_BODY; // Issue: Dragging and dropping text initializes body 
                    lnParam[1] = "\n\n\n" + LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine1") +
                        "\n" + LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine2") + "\n" +
                        LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine3") + "\n" +
                        LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine4") + " \n\n";
                    m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam);
                }
				
				// Attach the pages
                for (int i = m_slPenDocument.Count; i > 0; i--)
                    Attach(LImageHelper.CreateTemporaryImage((LDocumentRenderer)m_slPenDocument.GetByIndex(i - 1)));
					
                // Reached only if every page imported. Attach rethrows, so a single failing page
                // makes the whole item return false.
                value = true;
			}
            catch (Exception e) 
			{ 
                // Only message and source are kept. The exception type and stack are lost.
                ErrorMessage = e.Message;
                ErrorSource = e.Source;
                value = false;
			}
            finally
            {
                // Release objects
                m_lnUIwk = null;
                // Runs on success and on failure. The COM references are dropped, so the instance
                // serves one Create call; a second call fails on the null document.
                m_comlnUIDoc = null;
                m_lnSession = null;

                // m_slPenDocument is assigned before the try, so it is non-null here whenever the
                // finally runs.
                m_slPenDocument.Clear();
                m_slPenDocument = null;

                // Dropping a reference does not release a COM object until its wrapper is
                // collected. This forces that collection now.
                GC.Collect();
            }
            return value;
		}
		
		/// <summary>
		/// Creates a To Do (Task)
		/// </summary>
		/// <param name="aDocRend"></param>
		public bool CreateNewTask(LDocumentRenderer aDocRend)
		{
            bool value;
            // create the pages
            m_slPenDocument = SortHelper.SortByPageNumber(aDocRend);
            // As in CreateNewMail, all fields come from the first page of the sorted list.
            aDocRend = (LDocumentRenderer)m_slPenDocument.GetByIndex(0);

			try
			{
				// Fill in task subject
				object[] lnParam = new object[2];
                lnParam[0] = NLS_SUBJECT; lnParam[1] = aDocRend.Document.EditableEmbeddedTags.Subject;
				m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
			
				// Check for a due date before setting it for the task
                if (aDocRend.Document.EditableEmbeddedTags.ToDoDueDate != DateTime.MinValue)
				{
  					// DateTime.MinValue marks "no due date". The date is written as a long date
  					// string formatted in the current culture.
  					lnParam[0] = "DueDate"; lnParam[1] = aDocRend.Document.EditableEmbeddedTags.ToDoDueDate.ToLongDateString();
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
				
				// Check for reminder flag (Must be set since Lotus Notes isn't already set to 0)
				if (aDocRend.Document.EditableEmbeddedTags.Reminder == true)	
				{
					// Written only when Reminder is true. Otherwise the form's own Alarms value is
					// left as it is.
					lnParam[0] = "Alarms"; lnParam[1] = "1";
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
				
				// Process pages
                for (int i = m_slPenDocument.Count; i > 0; i--)
                    Attach(LImageHelper.CreateTemporaryImage((LDocumentRenderer)m_slPenDocument.GetByIndex(i - 1)));

                value = true;
			}
            catch (Exception e)
			{ 
				ErrorMessage = e.Message;
                ErrorSource = e.Source;
				value = false;
			}
			finally
			{
                // Release objects
                m_lnUIwk = null;
                m_comlnUIDoc = null;
                m_lnSession = null;

                m_slPenDocument.Clear();
                m_slPenDocument = null;

                GC.Collect();
			}
			return value;
		}
		
		/// <summary>
		/// Creates a calendar appointment
		/// </summary>
		/// <param name="aDocRend"></param>
		public bool CreateNewAppointment(LDocumentRenderer aDocRend)
		{
            bool value;
            // create the pages
            m_slPenDocument = SortHelper.SortByPageNumber(aDocRend);
            aDocRend = (LDocumentRenderer)m_slPenDocument.GetByIndex(0);

			try
			{							
				// Add subject to form
				object[] lnParam = new object[2];
				// Date and time are written as separate fields. A date of MinValue counts as unset
				// for the date part.
				lnParam[0] = NLS_SUBJECT;
                lnParam[1] = aDocRend.Document.EditableEmbeddedTags.Subject;
				m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );

                // Start-End Dates
                if (aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Date != DateTime.MinValue.Date)
				{
					lnParam[0] = "StartDate"; 
                    lnParam[1] = aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.ToLongDateString();
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
			    // Start-End Dates
                if (aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Hour != 0 || aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.Minute!= 0)
				{
					// The time is written only when hour or minute is nonzero, so 00:00 counts as
					// "no time". For example, 09:30 is written via ToShortTimeString and seconds
					// are dropped.
					lnParam[0] = "StartTime";
                    lnParam[1] = aDocRend.Document.EditableEmbeddedTags.CalendarStartTime.ToShortTimeString();
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
				
				// Start-End Dates
                if (aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Date != DateTime.MinValue.Date)
				{
					lnParam[0] = "EndDate"; 
                    lnParam[1] = aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.ToLongDateString();
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
			    // Start-End Dates
                if (aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Hour != 0 || aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.Minute != 0 )
				{
					lnParam[0] = "EndTime";
                    lnParam[1] = aDocRend.Document.EditableEmbeddedTags.CalendarEndTime.ToShortTimeString();
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
				
				// Check for the Alarm (Must be set since Lotus Notes isn't already set to 0)
                if (aDocRend.Document.EditableEmbeddedTags.Reminder == true)	
				{
					lnParam[0] = "Alarms";
					lnParam[1] = "1"; 
					m_comlnUIDoc.GetType().InvokeMember("FieldSetText", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam );
				}
				
				// Pages are imported from the last index down. With Count = 3, the indexes run 2,
				// 1, 0.
				for (int i = m_slPenDocument.Count; i > 0; i--)
					Attach(LImageHelper.CreateTemporaryImage((LDocumentRenderer)m_slPenDocument.GetByIndex(i - 1)));
					
                value = true;
			}
            catch (Exception e) 
			{ 
				ErrorMessage = e.Message;
                ErrorSource = e.Source;
				value = false;
			}
            finally
            {
                // Release objects
                m_lnUIwk = null;
                m_comlnUIDoc = null;
                m_lnSession = null;

                m_slPenDocument.Clear();
                m_slPenDocument = null;

                GC.Collect();
            }
            return value;
		}
        #endregion

		#region Utility methods
		/// <summary>
		/// Attachments button is not there, so let's
		/// add an attachment by importing it into the body
		/// </summary>
		/// <param name="Attachment"></param>
		void Attach(string Attachment)
		{
			try
			{
				// An empty path is skipped silently. A null path throws here and is rethrown to
				// the caller.
				if(Attachment.Length != 0)
				{
					object[] lnParam = new object[1];			
					lnParam[0] = NLS_BODY;
					// The cursor is moved to Body before every import so each image is placed in
					// that field.
					m_comlnUIDoc.GetType().InvokeMember("GotoField", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParam);
								
					object[] lnParamFile = new object[2];
					lnParamFile[0] = "JPEG IMAGE";
					lnParamFile[1] = Attachment;
					m_comlnUIDoc.GetType().InvokeMember("Import", BindingFlags.InvokeMethod, null, m_comlnUIDoc, lnParamFile);
				}
			}
			catch
			{
				// A page that can't be imported fails the item: the caller reports it
				throw;
			}
		}
		#endregion
	}
}
