/*
 * Assigns one TStyleID to each distinct text appearance. Two textual styles share an ID when scale
 * range, font family name, size, font style and the brush's representative color all match.
 * Callers may pass a caption; otherwise one is built from the style name or a numbered default.
 * New IDs come from the CreateNewTransformedStyleRequested handler.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.MapCreationSupport
{
	public class TextStyleBag<TStyleID> : BaseStyleBag<TStyleID>
	{
		#region Constructor
		public TextStyleBag()
		{
		}
		#endregion

		#region Style Comparer
		protected override IEqualityComparer<object> GetStyleComparer()
		{
			return s_genStyleComparer;
		}

		static GenericTextStyleComparer s_genStyleComparer = new GenericTextStyleComparer();
		private class GenericTextStyleComparer : IEqualityComparer<object>
		{
			#region IEqualityComparer<object> Members
			/// <summary>
			/// The casts to ITextualStyle follow the scale check, so a key that is not textual
			/// throws InvalidCastException.
			/// </summary>
			public bool Equals(object x, object y)
			{
				if (!s_genScaleDepStyleComparer.Equals(x, y))
					return false;

				ITextualStyle ts1 = (ITextualStyle)x;
				ITextualStyle ts2 = (ITextualStyle)y;

				if (ts1.Font.FontFamily.Name != ts2.Font.FontFamily.Name)
					return false;
				if (ts1.Font.Size != ts2.Font.Size)
					return false;
				if (ts1.Font.Style != ts2.Font.Style)
					return false;
				if (ts1.Brush.GetRepresentativeColor() != ts2.Brush.GetRepresentativeColor())
					return false;

				return true;
			}

			public int GetHashCode(object obj)
			{
				ITextualStyle ts = (ITextualStyle)obj;

				// Combines family, size, style and color by XOR, then XORs in the scale hash.
				int ret = (ts.Font.FontFamily.GetHashCode() ^ ts.Font.Size.GetHashCode() ^ ts.Font.Style.GetHashCode() ^ ts.Brush.GetRepresentativeColor().GetHashCode());
				ret ^= s_genScaleDepStyleComparer.GetHashCode(obj);
				return ret;
			}
			#endregion
		}
		#endregion

		#region GetTransformedStyle
		public class CreateNewTransformedStyleRequestedArgs : EventArgs
		{
			/// <summary>
			/// NewID is a public field here, preset to DefaultID before the handler runs.
			/// </summary>
			public TStyleID NewID;

			public CreateNewTransformedStyleRequestedArgs(
				ITextualStyle textualStyle, IEnumerable<TStyleID> forbiddenIDs)
			{
				Style = textualStyle;
				CaptionProposal = textualStyle.Name;
				ForbiddenIDs = forbiddenIDs;
			}

			public string CaptionProposal { get; set; }

			public ITextualStyle Style { get; internal set; }

			public IEnumerable<TStyleID> ForbiddenIDs { get; internal set; }
		}

		public event EventHandler<CreateNewTransformedStyleRequestedArgs> CreateNewTransformedStyleRequested;

		public TStyleID GetTransformedStyle(ITextualStyle ts)
		{
			if (ts == null)
				return DefaultID;
			// An unnamed style gets the resource text plus Count + 1. Example: with two styles
			// cached, the suffix is 3.
			string name = ts.Name != null ? ts.Name : string.Format("{0} {1}", Styles_Resources.Darstellungsklasse, m_descrToTd.Count + 1);
			return GetTransformedStyle(ts, name);
		}

		/// <summary>
		/// Uses name only as the caption proposal; a style already cached returns its ID and the
		/// name is ignored.
		/// </summary>
		public TStyleID GetTransformedStyle(ITextualStyle ts, string name)
		{
			if (ts == null)
				return DefaultID;

			TStyleID ret;
			if (m_descrToTd.TryGetValue(ts, out ret))
				return ret;

			if (CreateNewTransformedStyleRequested == null)
			{
                BriveVik.Common.Logging.TraceHelper.Assert(false);
				return DefaultID;
			}

			CreateNewTransformedStyleRequestedArgs args = new CreateNewTransformedStyleRequestedArgs(ts, m_descrToTd.Values);
			args.CaptionProposal = name;
			// If the handler leaves NewID alone, DefaultID is stored, unless some style already
			// holds DefaultID, in which case the check below throws.
			args.NewID = DefaultID;

			CreateNewTransformedStyleRequested(this, args);

			// Rejects an ID already assigned to another style; nothing is stored on this path.
			if (m_descrToTd.ContainsValue(args.NewID))
				throw new Exception("CreateNewTransformedStyleRequested: 'args.NewID' contained in 'ForbiddenKeys'");

			m_descrToTd[ts] = args.NewID;
			return args.NewID;
		}
		#endregion
	}
}
