/*
 * Assigns one TStyleID to each distinct line appearance. Two linear styles share an ID when their
 * scale range matches and so do their pen's width, color and dash style. GetTransformedStyle
 * returns the cached ID, or raises CreateNewTransformedStyleRequested so a handler picks a new ID,
 * which is then recorded.
 */
using BriveVik.Drawing;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.MapCreationSupport
{
	public class LinearStyleBag<TStyleID> : BaseStyleBag<TStyleID>
	{
		#region Constructor
		public LinearStyleBag()
		{
		}
		#endregion

		#region Style Comparer
		protected override IEqualityComparer<object> GetStyleComparer()
		{
			return s_getLinStyleComparer;
		}

		static GenericLinearStyleComparer s_getLinStyleComparer = new GenericLinearStyleComparer();
		private class GenericLinearStyleComparer : IEqualityComparer<object>
		{
			#region IEqualityComparer<object> Members
			/// <summary>
			/// Casts to ILinearStyle after the scale check, so a key that is not linear throws
			/// InvalidCastException.
			/// </summary>
			public bool Equals(object x, object y)
			{
				if (!s_genScaleDepStyleComparer.Equals(x, y))
					return false;

				ILinearStyle ls1 = (ILinearStyle)x;
				ILinearStyle ls2 = (ILinearStyle)y;

				Pen pen1 = ls1.Pen;
				Pen pen2 = ls2.Pen;
				return pen1.Width == pen2.Width && pen1.Color == pen2.Color && pen1.DashStyle == pen2.DashStyle;
			}

			public int GetHashCode(object obj)
			{
				ILinearStyle ls = (ILinearStyle)obj;

				Pen pen = ls.Pen;
				int ret = (pen.Width.GetHashCode() ^ pen.Color.GetHashCode() ^ pen.DashStyle.GetHashCode());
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
				ILinearStyle linearStyle, IEnumerable<TStyleID> forbiddenIDs)
			{
				Style = linearStyle;
				// ForbiddenIDs is the bag's live value collection, so the handler sees every ID
				// already assigned.
				CaptionProposal = linearStyle.Name;
				ForbiddenIDs = forbiddenIDs;
			}

			public string CaptionProposal { get; set; }

			public ILinearStyle Style { get; private set; }

			public IEnumerable<TStyleID> ForbiddenIDs { get; internal set; }

			public TStyleID NewID { get; set; }
		}

		public event EventHandler<CreateNewTransformedStyleRequestedArgs> CreateNewTransformedStyleRequested;

		/// <summary>
		/// Returns DefaultID for null. With no handler attached it asserts and returns DefaultID
		/// without caching, so a later call for the same style asks again.
		/// </summary>
		public TStyleID GetTransformedStyle(ILinearStyle ls)
		{
			if (ls == null)
				return DefaultID;
			TStyleID ret;

			if (m_descrToTd.TryGetValue(ls, out ret))
				return ret;

			if (CreateNewTransformedStyleRequested == null)
			{
				BriveVik.Common.Logging.TraceHelper.Assert(false);
				return DefaultID;
			}

			CreateNewTransformedStyleRequestedArgs args
				= new CreateNewTransformedStyleRequestedArgs(ls, m_descrToTd.Values);
			CreateNewTransformedStyleRequested(this, args);

			// A NewID already held by another style throws here and nothing is stored. An unset
			// NewID is default(TStyleID), which is accepted until some style already holds it.
			if (m_descrToTd.ContainsValue(args.NewID))
				throw new Exception("CreateNewTransformedStyleRequested: 'args.NewID' contained in 'ForbiddenKeys'");

			m_descrToTd[ls] = args.NewID;
			return args.NewID;
		}
		#endregion
	}
}
