/*
 * Assigns one TStyleID to each distinct point symbol appearance, keyed by a comparer that checks
 * scale range and then the symbol's size, brush and image. GetTransformedStyle returns the cached
 * ID. Otherwise it raises CreateNewTransformedStyleRequested with the style's name as caption
 * proposal and the IDs already used. It then stores the ID chosen by the handler.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage.Internal;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.MapCreationSupport
{
	public class PunctiformStyleBag<TStyleID> : BaseStyleBag<TStyleID>
	{
		#region Constructor
		public PunctiformStyleBag()
		{
		}
		#endregion

		#region Style Comparer
		protected override IEqualityComparer<object> GetStyleComparer()
		{
			return s_punktStyleComparer;
		}

		static GenericPunctiformStyleComparer s_punktStyleComparer = new GenericPunctiformStyleComparer();
		private class GenericPunctiformStyleComparer : IEqualityComparer<object>
		{
			#region IEqualityComparer<object> Members
			/// <summary>
			/// After the scale check, two BasicPunctiformStyle instances are compared by size,
			/// brush and transparent image. If neither is basic, two IPunctiformStyle instances are
			/// compared by size alone, and two objects that are neither count as equal. A basic
			/// style never equals a non-basic one.
			/// </summary>
			public bool Equals(object x, object y)
			{
				if (!s_genScaleDepStyleComparer.Equals(x, y))
					return false;

				// Prüfung wollen wir mal spezialisieren...
				var psx = x as BasicPunctiformStyle;
				var psy = y as BasicPunctiformStyle;
				if (psx == null && psy == null)
				{
					var spsx = x as IPunctiformStyle;
					var spsy = y as IPunctiformStyle;
					if (spsx == null && spsy == null)
						return true;
					if (spsx == null || spsy == null)
						return false;
					return spsx.Size == spsy.Size;
				}
				if (psx == null || psy == null)
					return false;
				return psx.Size == psy.Size && CommonBrushComparer.Instance.Compare(psx.Brush, psy.Brush) == 0 && TransparentImageComparer.Instance.Compare(psx.TransparentImage, psy.TransparentImage) == 0;
			}

			/// <summary>
			/// For any IPunctiformStyle the value from the basic branch is replaced by the size
			/// hash; the scale hash is then XORed in. Example: a size hash h and denominators 1000
			/// and 5000 give h ^ 1000 ^ 5000.
			/// </summary>
			public int GetHashCode(object obj)
			{
				int ret = 0;

				var psObj = obj as BriveVik.Maps.Layout.Styles.BasicPunctiformStyle;
				if (psObj != null)
					ret = (psObj.Size.GetHashCode() ^ CommonBrush.BrushToStringRepresentation(psObj.Brush).GetHashCode() ^ (psObj.TransparentImage == null ? 0 : psObj.TransparentImage.GetHashCode()));

				var spsObj = obj as IPunctiformStyle;
				if (spsObj != null)
					ret = spsObj.Size.GetHashCode();

				ret ^= s_genScaleDepStyleComparer.GetHashCode(obj);
				return ret;
			}
			#endregion
		}
		#endregion

		#region GetTransformedStyle
		public class CreateNewTransformedStyleRequestedArgs : EventArgs
		{
			public CreateNewTransformedStyleRequestedArgs(
				IPunctiformStyle ps, IEnumerable<TStyleID> forbiddenIDs)
			{
				Style = ps;
				ForbiddenIDs = forbiddenIDs;
			}

			/// <summary>
			/// Returns Black for styles that are not BasicPunctiformStyle.
			/// </summary>
			public BriveVik.Drawing.Brush Fill
			{
				get
				{
					var ps = Style as BriveVik.Maps.Layout.Styles.BasicPunctiformStyle;
					if (ps != null)
						return ps.Brush;
					return BriveVik.Drawing.Brushes.Black;
				}
			}

			public string CaptionProposal { get; set; }

			public IPunctiformStyle Style { get; private set; }

			public IEnumerable<TStyleID> ForbiddenIDs { get; internal set; }

			public TStyleID NewID { get; set; }
		}

		public event EventHandler<CreateNewTransformedStyleRequestedArgs> CreateNewTransformedStyleRequested;

		/// <summary>
		/// Returns DefaultID for null and for a bag with no handler; in the second case the style
		/// stays uncached.
		/// </summary>
		public TStyleID GetTransformedStyle(IPunctiformStyle ps)
		{
			if (ps == null)
				return DefaultID;
			TStyleID ret;

			if (m_descrToTd.TryGetValue(ps, out ret))
				return ret;

			if (CreateNewTransformedStyleRequested == null)
			{
                BriveVik.Common.Logging.TraceHelper.Assert(false);
				return DefaultID;
			}

			var args = new CreateNewTransformedStyleRequestedArgs(
				ps, m_descrToTd.Values);
			// Unlike the linear bag, the caption is set after construction, from ps.Name.
			args.CaptionProposal = ps.Name;

			CreateNewTransformedStyleRequested(this, args);

			// Rejects an ID already assigned to another style; nothing is stored on this path.
			if (m_descrToTd.ContainsValue(args.NewID))
				throw new Exception("CreateNewTransformedStyleRequested: 'args.NewID' contained in 'ForbiddenKeys'");

			m_descrToTd[ps] = args.NewID;
			return args.NewID;
		}
		#endregion
	}
}
