/*
 * Pairs an enumerable sequence with a type; both fields are public and may stay null.
 */
using System;
using System.Collections;

namespace BriveVik.Data.Enumerators
{
	public class TypedData
	{
        public IEnumerable Data;
        public System.Type Type;

        public TypedData()
		{			
		}

        public TypedData(IEnumerable Data, System.Type Type)
		{			
            this.Data = Data;
            this.Type = Type;
		}
	}
}
