// Stand-in for the Outlook type library: Outlook can't run here. The items that
// Outlook2000 and Outlook97 create keep what they are given, in Item.Created.
using System;
using System.Collections;

namespace Outlook
{
	/// <summary>
	/// A mail, task or appointment, as Outlook would keep it
	/// </summary>
	public class Item
	{
		/// <summary>
		/// Every item created, oldest first
		/// </summary>
		public static ArrayList Created = new ArrayList();

		public string Subject = string.Empty;
		public string To = string.Empty;
		public string CC = string.Empty;
		public string BCC = string.Empty;
		public string Body = string.Empty;
		public bool NoAging;
		public DateTime DueDate;
		public bool ReminderSet;
		public DateTime Start;
		public DateTime End;
		public Attachments Attachments = new Attachments();
		public bool Displayed;
		public bool Saved;

		public Item()
		{
			Created.Add(this);
		}

		public void Display(object Modal)
		{
			Displayed = true;
		}

		public void Save()
		{
			Saved = true;
		}
	}

	public class NameSpace
	{
		public void Logon(object Profile, object Password, object ShowDialog, object NewSession) { }

		public void Logoff() { }
	}

	/// <summary>
	/// The attachments of an item, in the order added
	/// </summary>
	public class Attachments : ArrayList
	{
		public Attachment Add(object Source, object Type, object Position, object DisplayName)
		{
			Attachment attachment = new Attachment();
			attachment.Source = (string)Source;
			attachment.Position = (int)Position;
			attachment.DisplayName = (string)DisplayName;
			Add(attachment);
			return attachment;
		}
	}

	public class Attachment
	{
		public string Source;
		public int Position;
		public string DisplayName;
	}
}
