using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Matching.Tags
{
	/// <summary>
	/// Converts any string with Tags in it into a Formatted String.
	/// Tags are): [columnname], [columnname;caption], [columnname;caption;aggmode].
	/// These Tags are put into a template string
	/// and used as OutputString in readers.
	/// </summary>
	public class TaggedStringBuilder
	{
		private ITagExpander m_tagExpander;
		private string m_textTemplate;
		private string m_defaultText;
		private List<Tag> m_tags;
		private string m_preProcessedText;
		private bool m_bUsesDisaggregation;

		/// <summary>
		/// Initializes an new instance of this class
		/// </summary>
        public TaggedStringBuilder()
        {
        }

		/// <summary>
		/// Initializes an new instance of this class
		/// </summary>
        public TaggedStringBuilder(ITagExpander tagExpander)
        {
			TagExpander = tagExpander;
        }

		/// <summary>
		/// Gets/sets the ITagExpander that contains the data for the tags
		/// </summary>
		public ITagExpander TagExpander
		{
			get { return m_tagExpander; }
            set { m_tagExpander = value; }
		}

		/// <summary>
		/// The TextTemplate with the template tags.
		/// </summary>
		public string TextTemplate
		{
			get { return m_textTemplate; }

            set 
            {
                m_textTemplate = value;
                InvalidatePreProcessTextTemplate(); //Löst das Reparsen im nächsten Aufruf von GetText() aus.
            }
		}

		/// <summary>
		/// Gets/sets the string that should be returned if a value is null
		/// </summary>
		public string DefaultText {
			get { return m_defaultText; }
            set { m_defaultText = value; }
		}


		private string CnvNull(string input)
		{
			if (input == null)
				return DefaultText;
			else
				return input;
		}

		/// <summary>
		/// Returns a string with all template tags replaces with the corresponding data
		/// </summary>
		public string GetText(object key)
		{
            if (TagExpander == null)
                throw new InvalidOperationException("239648796: TagExpander not set.");

            if (string.IsNullOrWhiteSpace(TextTemplate))
                return TextTemplate;

            // The parsed tags are cached and are rebuilt only after TextTemplate is set again.
            if (m_tags == null)
                PreProcessTextTemplate(); //Reparsen falls notwendig

            //Replace tag with column value
            string[] colTexts = TagExpander.ExpandTags(key, m_tags).Select(TagValuePair.ToString).Select(CnvNull).ToArray();
            string format=m_preProcessedText;
            object[] pars=colTexts;
            // Braces in the template outside the tags are escaped during preprocessing, so a literal
            // '{' or '}' is kept as text.
            string ret = string.Format(format, pars);

            // Line expansion runs after formatting because only then do the loop markers from list
            // values appear in the text.
            if (m_bUsesDisaggregation)
                ret = TaggedStringArrayDisaggregatorConverter.ExpandDisaggregatedString(ret);

            return ret;
		}

        /// <summary>
        /// Gibt an, ob diese Business-Operation die columnName benötigt.
        /// </summary>
        /// <remarks>Diese Info wird benötigt, um im VdnEditor zu wissen, welche Columns von Interesse sind</remarks>
		public bool UsesColumn(string columnName)
		{
			if (TagExpander == null)
			{
				TraceHelper.Assert(false,"TagExpander not set. Muss eigentlich eine Exception geben!",false);
				return false;
			}

			if (string.IsNullOrWhiteSpace(TextTemplate))
				return false;

            if (m_tags == null)
                PreProcessTextTemplate(); //Parsen falls notwendig

            // ParseTags never returns null, so this is a fallback only.
            if (m_tags == null)
                return false; //Keine Tags definiert -> Sicher, dass diese Spalte nicht verwendet wird.

			Tag _tag = m_tags.Where(_tag1 => _tag1.ColumnName == columnName).FirstOrDefault();
            return (_tag!=null); // wenn nicht null->Spalte wird in den Tags verwendet
        }

        /// <summary>
        /// Löst ein PreProcessing im nächsten Aufruf von GetText().
        /// </summary>
        private void InvalidatePreProcessTextTemplate()
        {
            m_tags = null;
            m_preProcessedText= null;
        }

        /// <summary>
        /// Nimmt alle Tags aus dem TextTemplate und bildet ein vorbereitetes TextTemplate, welches
        /// verwendet wird, um aus Tags dann gleich gerenderte Stings zu machen.
        /// Ausserdem wird geprüft, welche Tags benutzt werden - für die Property UsesColumn
        /// </summary>
        private void PreProcessTextTemplate()
        {
            // Tags are kept even when the same text repeats; the first Replace then changes every
            // occurrence, so later duplicates leave their index unused.
            m_tags = Tag.ParseTags(m_textTemplate, "");
            m_preProcessedText = m_textTemplate.Replace("{", "{{").Replace("}", "}}");
            
            m_bUsesDisaggregation = false;

            int cnt = 0;
            foreach (Tag t in m_tags)
			{
                string tag = t.TagText.Replace("{", "{{").Replace("}", "}}"); //Complete text with brackets
                // Example: the third tag becomes "{2}".
                string rep = "{" + cnt.ToString() + "}";
                m_preProcessedText = m_preProcessedText.Replace(tag, rep);

                // Any ObjectList tag switches on line expansion for the whole output.
                m_bUsesDisaggregation |= t.AggregationMode==Aggregation.AggregationMode.ObjectList;

                cnt++;
            }
        }
    }
}
