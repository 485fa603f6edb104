/*
 * Builds a note of tally-marked pages from the command line, tags its lowest-numbered page, and
 * sends the first listed page's renderer, with the rest selected, to the outlook2000, outlook97 or
 * notes translator. Main checks the two positional arguments, builds pages from Pages=, then
 * applies the Name=Value tags; Send picks the translator and item kind and, for outlook, prints
 * the newest Outlook.Item. Exit codes are 0 when sent, 1 when the translator fails, and 2 for
 * usage after bad arguments or a FormatException.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers.PIMHandler;

namespace Calbelia.Pen.Examples
{
	/// <summary>
	/// Does the pen program's part: makes a note's pages, hands the first page given,
	/// with the others selected, to a translator, and prints what came out
	/// </summary>
	class SendNote
	{
		private const string USAGE = "usage: SendNote <outlook2000|outlook97|notes> <mail|task|appointment> [Name=Value ...]\n" +
			"names: Subject, To, Cc, Bcc, DueDate, Start, End (date, date and time, or time), Reminder (true|false), Pages (such as 2,1)";

		static int Main(string[] args)
		{
			// Send relies on this check, since there any kind other than mail or task becomes an
			// appointment.
			if (args.Length < 2 || Array.IndexOf(new string[] { "outlook2000", "outlook97", "notes" }, args[0]) < 0 ||
				Array.IndexOf(new string[] { "mail", "task", "appointment" }, args[1]) < 0)
				return Usage();

			// the pages in selection order, one LDocument a page
			string[] asPages = { "1" };
			// A later Pages= replaces an earlier one, which is why the tag loop below skips Pages.
			foreach (string sArg in args)
				if (sArg.StartsWith("Pages="))
					asPages = sArg.Substring(6).Split(',');
			try
			{
				LDocumentRenderer docRendFirst = null;
				LDocument docFront = null;
				foreach (string sPage in asPages)
				{
					// An empty entry, as from Pages= or Pages=1,,2, throws FormatException and
					// ends in usage.
					int nPage = int.Parse(sPage);
					LDocument doc = new LDocument("note-" + nPage + ".pen", nPage, new Size(400, 300));
					// one tally mark a page number
					for (int n = 0; n < nPage; n++)
						doc.Strokes.Add(new Point[] { new Point(40 + 20 * n, 40), new Point(40 + 20 * n, 120) });
					// Strict less-than keeps the earliest of duplicate numbers; with Pages=2,1 the
					// tags go on page 1 while page 2's renderer is sent.
					if (docFront == null || nPage < docFront.PageNumber)
						docFront = doc;
					// Each later page joins the first page's SelectedPages in the order given.
					if (docRendFirst == null)
						docRendFirst = new LDocumentRenderer(doc);
					else
						docRendFirst.SelectedPages.Add(new LDocumentRenderer(doc));
				}

				// the tags go on the front page
				LEmbeddedTags etTags = docFront.EditableEmbeddedTags;
				for (int i = 2; i < args.Length; i++)
				{
					int nEquals = args[i].IndexOf('=');
					string sName = nEquals < 0 ? args[i] : args[i].Substring(0, nEquals);
					// With no '=', IndexOf gives -1, so name and value are both the whole
					// argument: a bare Reminder reaches bool.Parse("Reminder") and ends in usage.
					string sValue = args[i].Substring(nEquals + 1);
					switch (sName)
					{
						case "Subject": etTags.Subject = sValue; break;
						case "To": etTags.To = sValue; break;
						case "Cc": etTags.Cc = sValue; break;
						case "Bcc": etTags.Bcc = sValue; break;
						case "DueDate": etTags.ToDoDueDate = ParseDate(sValue); break;
						case "Start": etTags.CalendarStartTime = ParseDate(sValue); break;
						case "End": etTags.CalendarEndTime = ParseDate(sValue); break;
						// bool.Parse takes true or false in any case; anything else throws
						// FormatException.
						case "Reminder": etTags.Reminder = bool.Parse(sValue); break;
						case "Pages": break;
						// An unknown name ends in usage before anything is sent.
						default: return Usage();
					}
				}
				return Send(args[0], args[1], docRendFirst);
			}
			catch (FormatException)
			{
				return Usage();
			}
		}

		private static int Send(string sTranslator, string sItem, LDocumentRenderer docRend)
		{
			bool bDone;
			string sError;
			if (sTranslator == "outlook2000")
			{
				LOutlook2000Translator olTranslator = new LOutlook2000Translator();
				// Nested conditional: mail, then task, else appointment.
				bDone = sItem == "mail" ? olTranslator.CreateNewMail(docRend) : sItem == "task" ? olTranslator.CreateNewTask(docRend) : olTranslator.CreateNewAppointment(docRend);
				sError = olTranslator.ErrorMessage;
			}
			else if (sTranslator == "outlook97")
			{
				LOutlook97Translator olTranslator = new LOutlook97Translator();
				bDone = sItem == "mail" ? olTranslator.CreateNewMail(docRend) : sItem == "task" ? olTranslator.CreateNewTask(docRend) : olTranslator.CreateNewAppointment(docRend);
				sError = olTranslator.ErrorMessage;
			}
			else
			{
				// Only the notes translator also takes a per-kind constant, NLS_MAIL, NLS_TODO or
				// NLS_CALENDAR, in its constructor.
				LLotusNotesTranslator lnTranslator = new LLotusNotesTranslator(sItem == "mail" ? LLotusNotesTranslator.NLS_MAIL : sItem == "task" ? LLotusNotesTranslator.NLS_TODO : LLotusNotesTranslator.NLS_CALENDAR);
				bDone = sItem == "mail" ? lnTranslator.CreateNewMail(docRend) : sItem == "task" ? lnTranslator.CreateNewTask(docRend) : lnTranslator.CreateNewAppointment(docRend);
				sError = lnTranslator.ErrorMessage;
			}

			if (!bDone)
			{
				Console.WriteLine("failed: " + sError);
				return 1;
			}
			// Every Outlook.Item adds itself to Created, so the last entry is the newest; for
			// notes, only "done" is printed.
			if (sTranslator != "notes")
				Print((Outlook.Item)Outlook.Item.Created[Outlook.Item.Created.Count - 1]);
			else
				Console.WriteLine("done");
			return 0;
		}

		private static void Print(Outlook.Item olItem)
		{
			Console.WriteLine(olItem.GetType().FullName);
			Console.WriteLine("Subject: " + olItem.Subject);
			Console.WriteLine("To: " + olItem.To);
			Console.WriteLine("CC: " + olItem.CC);
			Console.WriteLine("BCC: " + olItem.BCC);
			Console.WriteLine("Body: \"" + olItem.Body + "\"");
			Console.WriteLine("NoAging: " + olItem.NoAging);
			// Date fields that were never set print as DateTime.MinValue, year 1.
			Console.WriteLine("DueDate: " + olItem.DueDate.ToString("yyyy-MM-dd HH:mm"));
			Console.WriteLine("ReminderSet: " + olItem.ReminderSet);
			Console.WriteLine("Start: " + olItem.Start.ToString("yyyy-MM-dd HH:mm"));
			Console.WriteLine("End: " + olItem.End.ToString("yyyy-MM-dd HH:mm"));
			foreach (Outlook.Attachment olAttachment in olItem.Attachments)
				Console.WriteLine("Attachment: " + olAttachment.Source + " as " + olAttachment.DisplayName + " at " + olAttachment.Position);
			Console.WriteLine("Displayed: " + olItem.Displayed);
			Console.WriteLine("Saved: " + olItem.Saved);
		}

		// a time alone stays a time on no date: DateTime.MinValue plus that time
		private static DateTime ParseDate(string sValue)
		{
			return DateTime.Parse(sValue, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault);
		}

		private static int Usage()
		{
			Console.Error.WriteLine(USAGE);
			return 2;
		}
	}
}
