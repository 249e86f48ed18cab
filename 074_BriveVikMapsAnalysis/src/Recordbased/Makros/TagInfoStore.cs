/*
 * Keeps one TagInfo per Tag, holding BrackedMacro, a property descriptor and a type converter.
 * GetTagInfo returns null for an unknown tag, SetTagInfo with null removes the entry and otherwise
 * replaces it, and Invalidate empties the whole store.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Maps.Analysis.Recordbased.Makros
{
    internal class TagInfo
    {
        public string BrackedMacro { get; set; }
        public PropertyDescriptor PropertyDescriptor { get; set; }
        public TypeConverter TypeConverter { get; set; }
    }

    internal class TagInfoStore
    {
        private Dictionary<Tag, TagInfo> m_tagInfos = new Dictionary<Tag, TagInfo>();

        public TagInfo GetTagInfo(Tag t)
        {
            TagInfo ti;
            if (!m_tagInfos.TryGetValue(t, out ti))
            {
                return null;
            }
            return ti;
        }

        public void SetTagInfo(Tag t, TagInfo ti)
        {
            if (ti == null)
            {
                m_tagInfos.Remove(t);
            }
            else
            {
                m_tagInfos[t] = ti;
            }
        }

        public void Invalidate()
        {
            m_tagInfos.Clear();
        }
    }
}
