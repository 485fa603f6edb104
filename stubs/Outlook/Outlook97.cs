// Stand-in for the Outlook 97 type library (see Item.cs)
using System;

namespace Outlook97
{
	/// <summary>
	/// olTaskItem is 1, olAppointmentItem 2 here; in Outlook, 3 and 1.
	/// </summary>
	public enum OlItems { olMailItem, olTaskItem, olAppointmentItem }

	public enum OlAttachmentType { olByValue }

	public class Application
	{
		public NameSpace GetNamespace(string Type)
		{
			return new NameSpace();
		}

		public object CreateItem(OlItems ItemType)
		{
			if (ItemType == OlItems.olMailItem)
				return new MailItem();
			if (ItemType == OlItems.olTaskItem)
				return new TaskItemClass();
			return new AppointmentItemClass();
		}
	}

	public class ApplicationClass : Application { }

	public class NameSpace : Outlook.NameSpace { }

	public class MailItem : Outlook.Item { }

	public class TaskItemClass : Outlook.Item { }

	public class AppointmentItemClass : Outlook.Item { }
}
