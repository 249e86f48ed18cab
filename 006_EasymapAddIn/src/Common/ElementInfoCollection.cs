/*
 * Presents an element info provider's entries as a COM collection indexed by key or by position.
 * Every lookup and enumeration step loads the entry into one shared ElementInfo and returns it, so
 * a reference kept from an earlier access shows whichever entry was loaded last. Null entries come
 * back as null from the indexers and are skipped during enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(Easymap.AddIn.COM.IElementInfoCollection))]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class ElementInfoCollection : BaseObject, Easymap.AddIn.COM.IElementInfoCollection, IEnumerable<ElementInfo>
	{
		private BriveVik.WindowlessComponents.Special.Predefined.ElementInfo.IElementInfoProvider _Provider;
		private ElementInfo _Info;

		internal ElementInfoCollection(BriveVik.WindowlessComponents.Special.Predefined.ElementInfo.IElementInfoProvider provider)
		{
			_Provider = provider;
			_Info = new ElementInfo();
		}

		public ElementInfo this[object key]
		{
			get
			{
				var info = _Provider.ElementInfos[key];
				if (info == null) return null;
				return _Info.SetInfo(info);
			}
		}
		public ElementInfo this[int index]
		{
			get
			{
				var info = _Provider.ElementInfos[index];
				if (info == null) return null;
				return _Info.SetInfo(info);
			}
		}

		public ElementInfo GetByKey(object key)
		{
			return this[key];
		}
		/// <summary>
		/// Count enumerates ElementInfos with LINQ, so it includes null entries that GetEnumerator
		/// skips.
		/// </summary>
		public int Count
		{
			get { return _Provider.ElementInfos.Count(); }
		}

		public IEnumerator<ElementInfo> GetEnumerator()
		{
			foreach (var v in _Provider.ElementInfos)
			{
				if (v != null) yield return _Info.SetInfo(v);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public override void Dispose()
		{
			_Provider = null;
			base.Dispose();
		}


	}
}
