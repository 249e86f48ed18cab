/*
 * Base for caches that map styles to IDs of type TStyleID chosen by a caller. Each subclass
 * supplies key equality through GetStyleComparer. The shared scale comparer treats two styles as
 * equal when neither is an IScaleDependentStyle, or when both are and their ScaleDenominatorMin
 * and ScaleDenominatorMax match. Every subclass comparer calls it first.
 */
using BriveVik.Maps.Providers.SpecialSupports;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.MapCreationSupport
{
	public abstract class BaseStyleBag<TStyleID>
	{
		/// <summary>
		/// Keys are styles and values are their IDs; the subclass comparer decides which styles
		/// share one entry.
		/// </summary>
		protected Dictionary<object, TStyleID> m_descrToTd;

		#region Style Comparer
		protected static GenericScaleDependentStyleStyleComparer s_genScaleDepStyleComparer =
			new GenericScaleDependentStyleStyleComparer();
		protected class GenericScaleDependentStyleStyleComparer : IEqualityComparer<object>
		{
			#region IEqualityComparer<object> Members
			public bool Equals(object x, object y)
			{
				var sx = x as IScaleDependentStyle;
				var sy = y as IScaleDependentStyle;
				if (sx == null && sy == null)
					return true;
				if (sx == null || sy == null)
					return false;

				if (sx != null && sy != null)
				{
					if (sx.ScaleDenominatorMin != sy.ScaleDenominatorMin)
						return false;

					if (sx.ScaleDenominatorMax != sy.ScaleDenominatorMax)
						return false;
				}
				return true;


			}

			public int GetHashCode(object obj)
			{
				var sObj = obj as IScaleDependentStyle;
				int ret = 0;
				if (sObj != null)
				{
					// The hash is the XOR of the two denominators; an object that is not
					// scale-dependent hashes to 0.
					ret ^= sObj.ScaleDenominatorMin;
					ret ^= sObj.ScaleDenominatorMax;
				}
				return ret;
			}
			#endregion
		}
		#endregion

		protected abstract IEqualityComparer<object> GetStyleComparer();

		/// <summary>
		/// GetStyleComparer is called from the base constructor before any subclass constructor
		/// body runs; the overrides shown return static fields.
		/// </summary>
		public BaseStyleBag()
		{
			DefaultID = default(TStyleID);
			m_descrToTd = new Dictionary<object, TStyleID>(GetStyleComparer());
		}

		public TStyleID DefaultID
		{
			get;
			set;
		}

		#region GetTransformedStyle
		public void Clear()
		{
			m_descrToTd.Clear();
		}
		#endregion
	}
}
