/*
 * Drives the Outlook 2000, Outlook 97 and Lotus Notes translators on small generated notes and
 * inspects the Outlook.Item each call records. Note builds a renderer whose selected pages hold
 * the rest of the note. Create runs one translator call and picks out the single item it added to
 * Item.Created, and AssertPages checks that item's attachments. The tests cover the field mapping
 * for each item kind, page order, unset dates and the advertisement body that the registry
 * switches on or off.
 */
using System;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using Xunit;

using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Utils;
using Calbelia.Pen.ApplicationHandlers.PIMHandler;

namespace Calbelia.Pen.Tests
{
	public class PIMHandlerTests
	{
		// A note whose pages are handed over in the order given: the first page's renderer
		// with the others selected. Each page has a line of ink; etFront is page 1's tags.
		private static LDocumentRenderer Note(out LEmbeddedTags etFront, params int[] anPages)
		{
			LDocumentRenderer docRendFirst = null;
			etFront = null;
			foreach (int nPage in anPages)
			{
				LDocument doc = new LDocument("note-" + nPage + ".pen", nPage, new Size(200, 100));
				doc.Strokes.Add(new Point[] { new Point(10, 10 * nPage), new Point(190, 10 * nPage) });
				if (nPage == 1)
					etFront = doc.EditableEmbeddedTags;
				if (docRendFirst == null)
					docRendFirst = new LDocumentRenderer(doc);
				else
					docRendFirst.SelectedPages.Add(new LDocumentRenderer(doc));
			}
			return docRendFirst;
		}

		// Calls an Outlook translator as the pen program does and returns the item it made
		private static Outlook.Item Create(string sOutlook, string sItem, LDocumentRenderer docRend)
		{
			// Item.Created is static and grows over the whole run, so the count taken before the
			// call marks where the new item will land. The later check demands that exactly one
			// item was added.
			int nCreated = Outlook.Item.Created.Count;
			bool bDone;
			string sError;
			if (sOutlook == "2000")
			{
				LOutlook2000Translator olTranslator = new LOutlook2000Translator();
				bDone = sItem == "mail" ? olTranslator.CreateNewMail(docRend) : sItem == "task" ? olTranslator.CreateNewTask(docRend) : olTranslator.CreateNewAppointment(docRend);
				sError = olTranslator.ErrorMessage;
			}
			else
			{
				LOutlook97Translator olTranslator = new LOutlook97Translator();
				bDone = sItem == "mail" ? olTranslator.CreateNewMail(docRend) : sItem == "task" ? olTranslator.CreateNewTask(docRend) : olTranslator.CreateNewAppointment(docRend);
				sError = olTranslator.ErrorMessage;
			}
			// The translator's error message becomes the failure text.
			Assert.True(bDone, sError);
			Assert.Equal(nCreated + 1, Outlook.Item.Created.Count);
			return (Outlook.Item)Outlook.Item.Created[nCreated];
		}

		// Every page is attached as a JPEG, front page first, named after its document
		private static void AssertPages(Outlook.Item olItem, int nPages)
		{
			Assert.Equal(nPages, olItem.Attachments.Count);
			for (int i = 0; i < nPages; i++)
			{
				Outlook.Attachment olAttachment = (Outlook.Attachment)olItem.Attachments[i];
				Assert.Equal("note-" + (i + 1) + ".jpg", olAttachment.DisplayName);
				Assert.Equal(olAttachment.DisplayName, Path.GetFileName(olAttachment.Source));
				// Positions count down from the page count: with two pages, note-1.jpg gets
				// position 2 and note-2.jpg position 1.
				Assert.Equal(nPages - i, olAttachment.Position);
				// Reads the attached file's first three bytes, so a missing file, or one not
				// written as a JPEG, fails here.
				byte[] abHead = new byte[3];
				using (FileStream fs = File.OpenRead(olAttachment.Source))
					fs.Read(abHead, 0, 3);
				Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, abHead);
			}
		}

		#region Creating each item
		[Theory]
		[InlineData("2000")]
		[InlineData("97")]
		public void MailIsFilledAndDisplayed(string sOutlook)
		{
			LEmbeddedTags etTags;
			// Pages are handed in as 2, 1, so the handler must reorder them; the tags go on page
			// 1, the front page.
			LDocumentRenderer docRend = Note(out etTags, 2, 1);
			etTags.Subject = "Minutes";
			etTags.To = "ann@example.com";
			etTags.Cc = "bob@example.com";
			etTags.Bcc = "cy@example.com";

			Outlook.Item olItem = Create(sOutlook, "mail", docRend);

			Assert.Equal("Outlook" + sOutlook + ".MailItem", olItem.GetType().FullName);
			Assert.Equal("Minutes", olItem.Subject);
			Assert.Equal("ann@example.com", olItem.To);
			Assert.Equal("bob@example.com", olItem.CC);
			Assert.Equal("cy@example.com", olItem.BCC);
			Assert.True(olItem.NoAging);
			Assert.True(olItem.Displayed);
			Assert.False(olItem.Saved);
			AssertPages(olItem, 2);
		}

		[Theory]
		[InlineData("2000")]
		[InlineData("97")]
		public void TaskIsFilledAndSaved(string sOutlook)
		{
			LEmbeddedTags etTags;
			LDocumentRenderer docRend = Note(out etTags, 2, 1);
			etTags.Subject = "Call back";
			etTags.ToDoDueDate = new DateTime(2027, 1, 15);
			etTags.Reminder = true;

			Outlook.Item olItem = Create(sOutlook, "task", docRend);

			Assert.Equal("Outlook" + sOutlook + ".TaskItemClass", olItem.GetType().FullName);
			Assert.Equal("Call back", olItem.Subject);
			Assert.Equal(new DateTime(2027, 1, 15), olItem.DueDate);
			Assert.True(olItem.ReminderSet);
			Assert.True(olItem.NoAging);
			Assert.True(olItem.Saved);
			AssertPages(olItem, 2);
		}

		[Theory]
		[InlineData("2000")]
		[InlineData("97")]
		public void AppointmentIsFilledAndSaved(string sOutlook)
		{
			LEmbeddedTags etTags;
			LDocumentRenderer docRend = Note(out etTags, 2, 1);
			etTags.Subject = "Review";
			etTags.CalendarStartTime = new DateTime(2027, 2, 3, 9, 15, 0);
			etTags.CalendarEndTime = new DateTime(2027, 2, 3, 10, 45, 0);
			etTags.Reminder = true;

			Outlook.Item olItem = Create(sOutlook, "appointment", docRend);

			Assert.Equal("Outlook" + sOutlook + ".AppointmentItemClass", olItem.GetType().FullName);
			Assert.Equal("Review", olItem.Subject);
			Assert.Equal(new DateTime(2027, 2, 3, 9, 15, 0), olItem.Start);
			Assert.Equal(new DateTime(2027, 2, 3, 10, 45, 0), olItem.End);
			Assert.True(olItem.ReminderSet);
			Assert.True(olItem.NoAging);
			Assert.True(olItem.Saved);
			AssertPages(olItem, 2);
		}

		[Theory]
		[InlineData(LLotusNotesTranslator.NLS_MAIL)]
		[InlineData(LLotusNotesTranslator.NLS_TODO)]
		[InlineData(LLotusNotesTranslator.NLS_CALENDAR)]
		public void LotusNotesCantBeReachedWithoutCom(string lnAction)
		{
			LEmbeddedTags etTags;
			LDocumentRenderer docRend = Note(out etTags, 2, 1);
			// Each action is expected to return false and leave a non-empty error message.
			LLotusNotesTranslator lnTranslator = new LLotusNotesTranslator(lnAction);

			bool bDone = lnAction == LLotusNotesTranslator.NLS_MAIL ? lnTranslator.CreateNewMail(docRend) :
				lnAction == LLotusNotesTranslator.NLS_TODO ? lnTranslator.CreateNewTask(docRend) : lnTranslator.CreateNewAppointment(docRend);

			Assert.False(bDone);
			Assert.NotEqual(string.Empty, lnTranslator.ErrorMessage);
		}
		#endregion

		#region Page order, unset tags and the advertisement
		[Fact]
		public void PagesFollowPageNumbersAndFrontPageFillsItem()
		{
			LEmbeddedTags etTags;
			// Pages are given as 3, 1, 2: the first renderer is page 3, whose tags say Back, while
			// page 1 says Front. The subject therefore shows that the item is filled from the
			// lowest page number, not from the renderer passed in.
			LDocumentRenderer docRend = Note(out etTags, 3, 1, 2);
			etTags.Subject = "Front";
			docRend.Document.EditableEmbeddedTags.Subject = "Back";

			Outlook.Item olItem = Create("2000", "mail", docRend);

			Assert.Equal("Front", olItem.Subject);
			AssertPages(olItem, 3);
		}

		[Theory]
		[InlineData("2000")]
		[InlineData("97")]
		public void AppointmentTimeWithNoDateFallsOnTodayAndUnsetIsUntouched(string sOutlook)
		{
			LEmbeddedTags etTags;
			LDocumentRenderer docRend = Note(out etTags, 1);
			// A time with no date is MinValue plus that time. The item should get today's date at
			// 14:30, and the untouched end should stay MinValue.
			etTags.CalendarStartTime = DateTime.MinValue + new TimeSpan(14, 30, 0);
			Outlook.Item olItem = Create(sOutlook, "appointment", docRend);
			Assert.Equal(DateTime.Today + new TimeSpan(14, 30, 0), olItem.Start);
			Assert.Equal(DateTime.MinValue, olItem.End);

			docRend = Note(out etTags, 1);
			// The mirror case: only the end is set, so the start must stay MinValue.
			etTags.CalendarEndTime = DateTime.MinValue + new TimeSpan(16, 5, 0);
			olItem = Create(sOutlook, "appointment", docRend);
			Assert.Equal(DateTime.MinValue, olItem.Start);
			Assert.Equal(DateTime.Today + new TimeSpan(16, 5, 0), olItem.End);
		}

		[Theory]
		[InlineData("2000")]
		[InlineData("97")]
		public void TaskWithNoDueDateLeavesItAndCarriesNoReminder(string sOutlook)
		{
			LEmbeddedTags etTags;
			LDocumentRenderer docRend = Note(out etTags, 1);

			Outlook.Item olItem = Create(sOutlook, "task", docRend);

			// With no due date tag, DueDate keeps MinValue, and with Reminder left false no
			// reminder is set.
			Assert.Equal(DateTime.MinValue, olItem.DueDate);
			Assert.False(olItem.ReminderSet);
		}

		[Fact]
		public void AdvertisementFollowsTheRegistrySetting()
		{
			// Expected body: three newlines, then the four resource lines joined by newlines. Each
			// of the four lines must exist in the resources.
			string sAdvertisement = "\n\n\n";
			for (int i = 1; i <= 4; i++)
			{
				string sLine = LResManager.GetString(UIPackage.DEFAULT, "EmailAdvertisementLine" + i);
				Assert.False(string.IsNullOrEmpty(sLine));
				sAdvertisement += (i > 1 ? "\n" : "") + sLine;
			}
			LEmbeddedTags etTags;
			// Writes ShowAds under the current user's copy of the key LRegManager reads; the old
			// value is captured first so it can be restored.
			using (RegistryKey rkKey = Registry.CurrentUser.CreateSubKey(@"Software\Calbelia\PenNotes"))
			{
				object oWas = rkKey.GetValue("ShowAds");
				try
				{
					rkKey.SetValue("ShowAds", 1);
					Assert.Equal(sAdvertisement, Create("2000", "mail", Note(out etTags, 1)).Body);
					Assert.Equal(sAdvertisement, Create("97", "mail", Note(out etTags, 1)).Body);

					rkKey.SetValue("ShowAds", 0);
					// With ads off the two versions differ: Outlook 2000's body is a single space,
					// while Outlook 97's is empty.
					Assert.Equal(" ", Create("2000", "mail", Note(out etTags, 1)).Body);
					Assert.Equal(string.Empty, Create("97", "mail", Note(out etTags, 1)).Body);
				}
				finally
				{
					// Restores the user's registry: a value that was absent before is deleted,
					// otherwise the old value is written back.
					if (oWas == null)
						rkKey.DeleteValue("ShowAds", false);
					else
						rkKey.SetValue("ShowAds", oWas);
				}
			}
		}
		#endregion
	}
}
