/*
 * Caches what has been worked out for each macro tag. TagInfo holds the result for one Tag: its
 * flags, bracketed text, property descriptor, aggregation mode and type converter. TagInfoStore
 * keeps these entries in a dictionary, together with the macro support object and group-by column
 * type they were computed against; Invalidate clears all three at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Maps.Providers;

using BriveVik.Common;

using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;

using BriveVik.GeocoderService.Models;

namespace BriveVik.Maps.Analysis.Mapbased.Makros
{
	class TagInfo
	{
		public bool IsMapMacro { get; set; }
		public bool IsDefaultMacro { get; set; }
		public string BrackedMacro { get; set; }
		public PropertyDescriptor PropertyDescriptor { get; set; }
		public IAggregationMode AggregationModeObject { get; set; }
		public bool IsInvalidAggregationMode { get; set; }
		public TypeConverter TypeConverter { get; set; }
	}

	class TagInfoStore
   {
      public TagInfoStore()
      {

      }

      /// <summary>
      /// Returns null for an unknown tag rather than throwing, so a caller can read null as "not
      /// yet resolved".
      /// </summary>
      public TagInfo GetTagInfo(Tag t)
      {
         TagInfo ti;
         if (!m_tagInfos.TryGetValue(t, out ti))
            return null;
         return ti;
      }
      /// <summary>
      /// Passing null removes the entry. A non-null value replaces any existing entry for the same
      /// tag, so a tag never has two entries.
      /// </summary>
      public void SetTagInfo(Tag t, TagInfo ti)
      {
         if (ti == null)
         {
            m_tagInfos.Remove(t);
            return;
         }
         m_tagInfos[t] = ti;
      }

      public IAreaBasedMacroSupport MacroSupport { get; set; }
      public Type GroupByColumnType { get; set; }

      readonly Dictionary<Tag, TagInfo> m_tagInfos = new Dictionary<Tag, TagInfo>();

      public void Invalidate()
      {
         this.m_tagInfos.Clear();
         this.MacroSupport = null;
         this.GroupByColumnType = null;
      }
   }
}
