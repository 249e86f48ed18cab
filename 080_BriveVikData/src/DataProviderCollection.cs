/*
 * Exposes the registry section of data provider types as a name-to-Type dictionary, looked up anew
 * on every read.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.Registry;

namespace BriveVik.Data
{
	public class DataProviderCollection
	{
		public static Dictionary<string, Type> ProviderCollection
		{
			get
			{
				return Registry.GetSectionTypeList("BriveVik.Data.DataProviderCollection");
			}
		}

	}
}
