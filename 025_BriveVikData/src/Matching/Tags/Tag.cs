/*
 * Represents a bracketed placeholder in a text, holding a column name, a caption, an optional
 * aggregation mode, a default text and an opaque Extra value. ParseTags splits a text into
 * bracketed parts and turns each into a Tag. The factory methods build tags from DataColumns or
 * PropertyDescriptors. FindTagByDisplayName and FindTagByColumnName then look tags up, where
 * TriBool.DontKnow acts as a wildcard for whether an aggregation mode is required.
 * ToStringColumnCaption and ToStringColumnName write a tag back in bracket form, and ParseTags can
 * read that form again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Diagnostics;
using BriveVik.Common;
using BriveVik.Common.MakroSupport;
using BriveVik.Data.Interfaces;
using BriveVik.Data.Aggregation;

namespace BriveVik.Data.Matching.Tags
{
	/// <summary>
	/// Represents a tag in a text (e.g. a makro)
	/// </summary>
	[DebuggerDisplay("ColumnName={ColumnName}, AggregationModeRequired={AggregationModeRequired}, Type={GetType()}")]
	public class Tag : ICloneable
	{
		/// <summary>
		/// Three-valued flag; DontKnow matches any requirement in TagFitsAggModeRequired, while
		/// True and False must match exactly.
		/// </summary>
		public enum TriBool
		{
			True=1,
			False=0,
			DontKnow=2
		}

        #region Members
        /// <summary>
        /// Starts as DontKnow, so a tag built by a constructor or TagFromX matches any requested
        /// requirement until ParseTags or a TagsFromX method sets it.
        /// </summary>
        protected TriBool m_AggregationModeRequired = TriBool.DontKnow;
		protected string m_TagText;
		protected string m_ColumnName;
		protected string m_ColumnCaption;
		protected AggregationMode? m_AggregationMode;
		protected string m_DefaultText;
		protected object m_Extra;
		#endregion

        #region Construction
        public Tag()
		{
		}

		public Tag(string columnName, string ColumnCaption, AggregationMode? mode = null)
		{
			m_ColumnName=columnName;
			m_ColumnCaption=ColumnCaption;
			m_AggregationMode=mode;
		}
        #endregion

        #region Props
        public string TagText
		{
			get { return m_TagText; }
			set { m_TagText=value; }
		}

		/// <summary>
		/// Gets/sets the ColumnName which contains the value to be inserted at this position
		/// </summary>
		public string ColumnName
		{
			get { return m_ColumnName; }
			set { m_ColumnName=value; }
		}

		
		/// <summary>
		/// Gets/sets the ColumnCaption which contains the value to be inserted at this position
		/// </summary>
		public string ColumnCaption
		{
			get { return m_ColumnCaption; }
			set { m_ColumnCaption=value; }
		}

        
        /// <summary>
		/// Gets/sets the AggregationMode which contains the value to be inserted at this position
		/// </summary>
		public AggregationMode? AggregationMode
		{
			get { return m_AggregationMode; }
			set { m_AggregationMode=value; }
		}

		/// <summary>
		/// Gibt an, ob dieser Tag einen Aggregationsmode benötigt.
		/// </summary>
		public TriBool AggregationModeRequired
		{
			get { return m_AggregationModeRequired; }
			set { m_AggregationModeRequired = value; }
		}

        /// <summary>
        /// Gets/sets the text that should be inserted if the underlying value is null (empty)
        /// </summary>
        public string DefaultText
        {
            // Never returns null: a null stored value reads as "", so Clone copies "" rather than
            // null.
            get 
            {
                if (m_DefaultText == null) return "";
                else return m_DefaultText;
            }
            set { m_DefaultText = value; }
        }

        /// <summary>
        /// Gets/sets the extra property. This value is not used in normal operation. Can be used by derrived classes
        /// to store extra information. Will be cloned by the default implementation of Clone()
        /// </summary>
        public object Extra 
		{
			get { return m_Extra; } 
			set { m_Extra = value; }
		}
        #endregion

        #region Methods
        /// <summary>
		/// Used for serialization
		/// </summary>
		public string ToStringColumnCaption()
		{
			// With a mode whose description is D this gives "[Caption;D]", otherwise "[Caption]".
			if (AggregationMode.HasValue)
				return string.Format("[{0};{1}]",this.ColumnCaption,AggregationModeProvider.GetAggregationModeObject(AggregationMode.Value).Description);
			else
				return string.Format("[{0}]",this.ColumnCaption);
		}

		/// <summary>
		/// Used for serialization
		/// </summary>
		public string ToStringColumnName()
		{
			// Always writes three parts, with an empty third part when no mode is set, e.g.
			// "[Col;Cap;]". ParseTags reads that back as ColumnName Col, ColumnCaption Cap and
			// AggregationModeRequired False.
			return string.Format("[{0};{1};{2}]",this.ColumnName,this.ColumnCaption,(this.AggregationMode.HasValue?AggregationModeProvider.GetAggregationModeObject(AggregationMode.Value).Description:string.Empty));
		}

		public override string ToString()
		{
			return TagText;
		}


		public static List<Tag> ParseTags(string text, string defaultText)
		{
			List<Tag> ret = new List<Tag>();
			// Null or empty text yields an empty list, not null.
			if (string.IsNullOrEmpty(text))
				return ret;

			BracketParser bParser=new BracketParser('[',']');

			List<Bracket> brackets = bParser.FindBrackedStrings(text);

			int i=0;

			for (int iBracket=0; iBracket<brackets.Count; iBracket++)
			{
				string columnName=string.Empty;
				string columnCaption=string.Empty;
                string sAggregationMode = string.Empty;

				Bracket b=brackets[iBracket];
				
				// One part sets name and caption to the same text; two parts are name and mode,
				// e.g. "Amount;Sum" gives name and caption "Amount" with mode text "Sum"; three
				// parts are name, caption and mode. Four or more parts match no branch, so the tag
				// is still added with empty name and caption.
				string[] arr=b.Text.Split(';');
				if (arr.Length==1)
				{
					columnName=arr[0];
					columnCaption=columnName;
				}

				if (arr.Length==2)
				{
					columnName=arr[0];
					columnCaption=columnName;
					sAggregationMode=arr[1];
				}

                if (arr.Length == 3)
                {
                    columnName = arr[0];
                    columnCaption = arr[1];
                    sAggregationMode = arr[2];
                }

				Tag tag = new Tag();
				// The full text with brackets is kept so callers such as TaggedStringBuilder can
				// find and replace the exact occurrence.
				tag.TagText = b.TextWithBrackets;
				tag.ColumnName = columnName;
				tag.ColumnCaption = columnCaption;

				// An empty mode part means no aggregation is required; otherwise the mode is
				// looked up by its description and marked as required.
				if (string.IsNullOrEmpty(sAggregationMode))
				{
					tag.AggregationModeRequired = TriBool.False;
				}
				else
				{
					tag.AggregationMode = AggregationModeProvider.GetAggModeByDescription(sAggregationMode);
					tag.AggregationModeRequired = TriBool.True;
				}

				tag.DefaultText = defaultText;
				ret.Add(tag);
				i++;
			}
			return ret;
		}

		public static List<Tag> TagsFromDataColumnCollection(IEnumerable<DataColumn> cols)
		{
			return TagsFromDataColumnCollection(cols,Tag.TriBool.False);
		}
		/// <summary>
		/// Each tag gets the given requirement flag; a null collection yields an empty list.
		/// </summary>
		public static List<Tag> TagsFromDataColumnCollection(IEnumerable<DataColumn> cols,TriBool aggModeRequired)
		{
			List<Tag> ret = new List<Tag>();
			if (cols == null) 
				return ret;

			foreach (DataColumn col in cols)
			{
				Tag t = TagFromDataColumn(col);
				t.AggregationModeRequired = aggModeRequired;
                ret.Add(t);
			}
			return ret;
		}

		public static List<Tag> TagsFromPropertyDescriptorCollection(PropertyDescriptorCollection cols)
		{
			return TagsFromPropertyDescriptorCollection(cols,Tag.TriBool.False);
		}
		public static List<Tag> TagsFromPropertyDescriptorCollection(PropertyDescriptorCollection cols,TriBool aggModeRequired)
		{
			if (cols == null)
				return new List<Tag>(); 

			List<Tag> ret = new List<Tag>();
			
			foreach (PropertyDescriptor pd in cols)
			{
				// Descriptors that implement IHidable and report Hidden produce no tag.
				if (pd is IHidable && ((IHidable)pd).Hidden) //Ausblenden wenn nicht sichtbar.
					continue;

				Tag t = TagFromPropertyDescriptor(pd);
				t.AggregationModeRequired = aggModeRequired;
                ret.Add(t);
			}
			return ret;
		}

		public static Tag TagFromPropertyDescriptor(PropertyDescriptor pd)
		{
			if (pd == null)
				return null;
			
			Tag t = new Tag();
			t.ColumnName = pd.Name;
			t.ColumnCaption = pd.DisplayName;
			return t;
		}

		public static Tag TagFromDataColumn(DataColumn pd)
		{
			if (pd == null)
				return null;

			Tag t = new Tag();
			t.ColumnName = pd.ColumnName;
			t.ColumnCaption = pd.Caption;
			return t;		
		}

		/// <summary>
		/// Either side being DontKnow matches; otherwise the values must be equal, so a request for
		/// True skips a tag marked False.
		/// </summary>
		private static bool TagFitsAggModeRequired(Tag t1,Tag.TriBool aggModeRequired)
		{
			if ( (aggModeRequired==TriBool.DontKnow) || (t1.AggregationModeRequired==TriBool.DontKnow) )
				return true;

			return aggModeRequired==t1.AggregationModeRequired; 
		}

		/// <summary>
		/// Returns the first tag in list order whose caption matches exactly, or null if none
		/// matches or the list is null.
		/// </summary>
		public static Tag FindTagByDisplayName(List<Tag> tags, string displayName, Tag.TriBool aggModeRequired)
		{
			if (tags == null)
				return null;

			foreach (Tag t1 in tags)
			{
				if (t1.ColumnCaption == displayName && TagFitsAggModeRequired(t1,aggModeRequired))
					return t1;
			}
			return null;
		}

		public static Tag FindTagByColumnName(List<Tag> tags, string columnName, Tag.TriBool aggModeRequired)
		{
			if (tags == null)
				return null;

			foreach (Tag t1 in tags)
			{
				if (t1.ColumnName == columnName && TagFitsAggModeRequired(t1,aggModeRequired))
					return t1;
			}
			return null;
		}

        #region ICloneable Members

		public object Clone()
		{
			// The constructor copies name, caption and mode; the rest is set afterwards. Extra is
			// assigned by reference, so clone and original share the same object.
			Tag clone = new Tag(this.ColumnName,this.ColumnCaption,this.AggregationMode);
			clone.AggregationModeRequired=this.AggregationModeRequired;
			clone.DefaultText=this.DefaultText;
			clone.Extra=this.Extra;
			clone.TagText=this.TagText;
			return clone;
		}

        #endregion
        #endregion



	}

}
