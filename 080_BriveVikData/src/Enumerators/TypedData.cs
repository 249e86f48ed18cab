/*
 * Pairs a sequence of values with the Type those values are declared to have.
 */
using System;
using System.Collections;

namespace BriveVik.Data.Enumerators
{
	public class TypedData
	{
		public IEnumerable Data;
		public Type Type;
		public TypedData() { }
		public TypedData(IEnumerable Data, Type Type)
		{
			this.Data=Data;
			this.Type=Type;
		}
	}
}
