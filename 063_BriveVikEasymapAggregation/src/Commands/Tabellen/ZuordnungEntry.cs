/*
 * Pairs a key tester for source keys with the target strings assigned to them.
 */
using System.Collections.Generic;
using BriveVik.Common.Strings;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen
{
	internal class ZuordnungEntry
	{
		public IKeyCollectionParserTester Von { get; set; }
		public IEnumerable<string> Nach { get; set; }
	}
}
