/*
 * Collects log entries in insertion order under a title and description. Log wraps a private list
 * and enumerates it directly, so adding or clearing during a foreach makes the list enumerator
 * throw. LogItem is a plain data holder for an icon provider, action text, description, entry type
 * and an optional FurtherProcessing handler.
 */
using BriveVik.Common.Graphics;
using System;
using System.Collections.Generic;

namespace BriveVik.Common.Logging.CommandLog
{
    public class Log : IEnumerable<LogItem>
    {
        private List<LogItem> m_items = new List<LogItem>();

        public string Titel { get; set; }
        public string Description { get; set; }

        public int Count
        {
            get { return m_items.Count; }
        }

        public void Add(LogItem item)
        {
            m_items.Add(item);
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public IEnumerator<LogItem> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class LogItem
    {
        public LogItem()
        {

        }

        public LogItem(IIconProvider iconProvider, string action, string description, LogItemTypes type)
        {
            IconProvider = iconProvider;
            Action = action;
            Description = description;
            LogItemType = type;
        }

        public IIconProvider IconProvider { get; set; }
        public string Action { get; set; }
        public string Description { get; set; }
        public LogItemTypes LogItemType { get; set; }

        public EventHandler FurtherProcessing { get; set; }
    }
}
