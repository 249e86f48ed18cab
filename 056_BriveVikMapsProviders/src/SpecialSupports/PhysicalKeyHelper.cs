using BriveVik.Maps.Providers.Properties;
using BriveVik.Common.Logging;
using System;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Provides helper methods for <see cref="IPhysicalKey"/>.
	/// </summary>
	public static class PhysicalKeyHelper
	{
		/// <summary>
		/// Gets the physical key of a <see cref="IGeographicStructure"/> implementation. The implementation will try to delegate the GetPhysicalKey method to the <see cref="IGeographicStructure.PhysicalLayer"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If the parameter gs is <c>null</c></exception>
		/// <param name="gs">The gs.</param>
		/// <returns></returns>
		public static string GetPhysicalKey(IGeographicStructure gs)
		{
			if (gs == null)
				throw new ArgumentNullException("gs");

			// The key comes only from a physical layer that also implements IPhysicalKey. For any
			// other layer the method asserts and then returns null.
			IPhysicalLayer pl = gs.PhysicalLayer as IPhysicalLayer;
			IPhysicalKey key = pl as IPhysicalKey;
			TraceHelper.Assert(key != null,
				"Verwendung von PhysicalKeyHelper.GetPhysicalKey für eine Struktur, die keinen geeigneten PhysicalLayer liefert.");
			if (key == null)
				return null;
			return GetPhysicalKey(gs, key);
		}

		/// <summary>
		/// Gets the physical key of a <see cref="IGeographicStructure"/> implementation. The implementation will try to delegate the GetPhysicalKey method to the <see cref="IGeographicStructure.PhysicalLayer"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If the parameter gs is <c>null</c></exception>
		/// <param name="gs">The gs.</param>
		/// <param name="delegateTo">The object to delegate to.</param>
		/// <returns></returns>
		public static string GetPhysicalKey(IGeographicStructure gs, IPhysicalKey delegateTo)
		{
			// A null gs throws even when delegateTo is usable. A null delegateTo only asserts and
			// yields a null key.
			if (gs == null)
				throw new ArgumentNullException("gs");

			TraceHelper.Assert(delegateTo != null,
				"Verwendung von PhysicalKeyHelper.GetPhysicalKey für eine Struktur, die keinen geeigneten PhysicalLayer liefert.");

			string key = (delegateTo != null ? delegateTo.GetPhysicalKey() : null);
			// A dead-border layer gets a key only when extended editing is allowed. It then gets
			// the "_B" suffix so that it does not share the plain layer's key. Otherwise it gets
			// null.
			if ((gs is ILogicalDeadBorderLayer) && key != null)
			{
				bool b = AssemblyGlobalProperties.AllowExtendedEditing();
				if (!b)
					return null;
				key += "_B";
			}

			return key;
		}

		/// <summary>
		/// Delegates to.
		/// </summary>
		/// <param name="otherObject">The other object.</param>
		/// <param name="assertIfInteraceUnavailable">if set to <c>true</c> [assert if interace unavailable].</param>
		/// <returns></returns>
		public static string DelegateTo(object otherObject, bool assertIfInteraceUnavailable = true)
		{
			IPhysicalKey key = otherObject as IPhysicalKey;
			// The assert can be turned off for callers that expect a missing interface. A missing
			// interface always yields null.
			TraceHelper.Assert(!assertIfInteraceUnavailable || key != null, "Die Ermittlung des PhysicalKey wird an ein anderes Objekt delegiert, das IPhysicalKey nicht implementiert!");
			return key == null ? null : key.GetPhysicalKey();
		}
	}
}
