/*
 * Collects runtime license entries, each built from a name, company and key supplied by the
 * caller, and gives COM clients Count and Clear; internal code takes a snapshot of the entries
 * through CreateClonedList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;

namespace Easymap.AddIn
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IRuntimeLicenseCollection))]
	public class RuntimeLicenseCollection : BaseObject, IRuntimeLicenseCollection
	{
		List<BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseItem> _List = new List<BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseItem>();

		internal RuntimeLicenseCollection()
		{}

		internal List<BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseItem> CreateClonedList()
		{
			// A new list is returned, so later Add or Clear calls on this collection leave the
			// snapshot's contents unchanged.
			List<BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseItem> result = new List<BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseItem>();
			result.AddRange(_List);
			return(result);
		}

		public void Add(string licenseName, string licenseCompany, string licenseKey)
		{
			// Duplicates are not checked, so adding the same triple twice stores two entries.
			BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseItem item = new BriveVik.Easymap.App.Doc.Licenses.RuntimeLicenseItem(licenseName, licenseCompany, licenseKey);
			_List.Add(item);
		}

		public int Count
		{
			get
			{
				return(_List.Count);
			}
		}

		public void Clear()
		{
			_List.Clear();
		}
	}
}
