// Stand-in for the Outlook 2000 type library (see Item.cs)
using System;

namespace Outlook2000
{
	/// <summary>
	/// olTaskItem is 1, olAppointmentItem 2 here; in Outlook, 3 and 1.
	/// </summary>
	public enum OlItemType { olMailItem, olTaskItem, olAppointmentItem }

	public enum OlAttachmentType { olByValue }

	public class Application
	{
		public NameSpace GetNamespace(string Type)
		{
			return new NameSpace();
		}

		public object CreateItem(OlItemType ItemType)
		{
			if (ItemType == OlItemType.olMailItem)
				return new MailItem();
			if (ItemType == OlItemType.olTaskItem)
				return new TaskItemClass();
			return new AppointmentItemClass();
		}
	}

	public class NameSpace : Outlook.NameSpace { }

	public class MailItem : Outlook.Item { }

	public class TaskItemClass : Outlook.Item { }

	public class AppointmentItemClass : Outlook.Item { }
}
