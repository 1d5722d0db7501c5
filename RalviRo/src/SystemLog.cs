/*
 * Keeps a log inside the node tree: SystemLog holds a registered collection of SystemLogItem
 * entries, each tagged with a LogItemType kept in an enum container. Exceptions are logged as
 * Error using only their message.
 */
using System;
using MelbeNix;

namespace RalviRo
{
	[ElementType]
	public class SystemLog : NodeTree
	{
		public SystemLog()
		{
			Register("Items", m_items, typeof (SystemLog));
		}

		private readonly NodeCollection<SystemLogItem> m_items = new NodeCollection<SystemLogItem>();

		public void Add(Exception error)
		{
			Add(LogItemType.Error, error.Message);
		}

		public void Add(LogItemType type, String text)
		{
			// Null or empty text is dropped, so an exception with an empty message adds no entry.
			if(String.IsNullOrEmpty(text))
				return;
			Items.Add(new SystemLogItem {ItemType = type, Text = text});
		}

		public NodeCollection<SystemLogItem> Items
		{
			get { return m_items; }
		}
	}

	[ElementType]
	public class SystemLogItem : Item
	{
		public SystemLogItem()
		{
			Register("ItemType", m_type, typeof (SystemLogItem));
		}

		private readonly LogItemTypeContainer m_type = new LogItemTypeContainer();

		public LogItemType ItemType
		{
			get { return m_type.Value; }
			set { m_type.Value = value; }
		}
	}

	public class LogItemTypeContainer : EnumContainer<LogItemType>
	{
	}

	public enum LogItemType
	{
		UnhandledException,
		Error,
		Information,
		SystemError
	}
}
