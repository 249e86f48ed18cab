/*
 * Represents a bracketed tag of the form [name;caption;mode], parsing such tags out of text and
 * formatting them back. ParseTags splits each bracketed part found by BracketParser on semicolons,
 * and ToString drops empty trailing fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.MakroSupport;

namespace BriveVik.Data.Common.Linq {
	/// <summary>
	/// Tag für DisplayMember
	/// </summary>
	public class Tag {

		public Tag() {
		}

		public Tag(string name, string caption, string mode) {
			this.Name=name;
			this.Caption=caption;
			this.Mode=mode;
		}

		public string TagText {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}

		public string Caption {
			get;
			set;
		}

		public string Mode {
			get;
			set;
		}

		public override string ToString() {
			string format="[{0};{1};{2}]";
			// Empty caption and mode give "[Name]"; an empty mode alone gives "[Name;Caption]"; an
			// empty caption with a mode keeps all three fields, e.g. "[a;;m]".
			if (string.IsNullOrEmpty(this.Caption)&&string.IsNullOrEmpty(this.Mode))
				format="[{0}]";
			else if (string.IsNullOrEmpty(this.Mode))
				format="[{0};{1}]";
			return string.Format(format, this.Name, this.Caption, this.Mode);
		}

		public string ToStringCaptionOnly() {
			return string.Format("[{0}]", this.Caption);
		}

		public static List<Tag> ParseTags(string text) {
			List<Tag> ret=new List<Tag>();
			if (string.IsNullOrEmpty(text))
				return ret;
			BracketParser parser=new BracketParser('[', ']');
			parser.IgnoreQuotesVBStyle=true; // z.B. ' ist ja nach VB enthalten
			List<Bracket> brackets=parser.FindBrackedStrings(text);
			for (int n=0; n<brackets.Count; n++) {
				string name=null, caption=null, mode=null;
				Bracket bracket=brackets[n];
				string str=bracket.Text;
				// Fields fill name, caption and mode in order, so "a;b" leaves mode null, and
				// fields beyond the third are ignored.
				if (str.Contains(";")) {
					string[] fields=str.Split(new[] { ';' });
					if (fields.Length>=1)
						name=fields[0];
					if (fields.Length>=2)
						caption=fields[1];
					if (fields.Length>=3)
						mode=fields[2];
				}
				else {
					// A tag without semicolons uses its text as both name and caption.
					name=str;
					caption=str;
				}
				Tag tag=new Tag();
				tag.TagText=bracket.TextWithBrackets;
				tag.Name=name;
				tag.Caption=caption;
				tag.Mode=mode;
				ret.Add(tag);
			}
			return ret;
		}




	}
}
