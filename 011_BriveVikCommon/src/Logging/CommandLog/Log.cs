/*
 * Holds a titled command log: an ordered list of entries, each with an icon provider, action text,
 * description, type and an optional event handler. Entries are only appended one at a time or
 * cleared all at once, and enumeration yields them in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriveVik.Common.Logging.CommandLog
{
    public class Log : IEnumerable<LogItem>
    {
        public string Titel { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// A List, so duplicates and null entries are accepted and Count counts them.
        /// </summary>
        private List<LogItem> m_items = new List<LogItem>();

        public int Count { get { return m_items.Count; } }

        public void Add(LogItem item)
        {
            m_items.Add(item);
        }

        public void Clear()
        {
            m_items.Clear();
        }

        #region IEnumerable<LogItem> Member

        public IEnumerator<LogItem> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Member

        /// <summary>
        /// The non-generic enumerator forwards to the generic one, so both walk the same list.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

    }

    public class LogItem
    {
        /// <summary>
        /// Leaves every property null or default, for callers that set them one by one.
        /// </summary>
        public LogItem()
        {

        }

        public LogItem(Graphics.IIconProvider iconProvider,
                       string action,
                       string description,
                       LogItemTypes type)
        {
            IconProvider = iconProvider;
            Action = action;
            Description = description;
            LogItemType = type;
        }

        public Graphics.IIconProvider IconProvider { get; set; }
        public string Action { get; set; }
        public string Description { get; set; }

        public LogItemTypes LogItemType { get; set; }

        public EventHandler FurtherProcessing { get; set; }
    }
}
