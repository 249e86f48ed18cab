/*
 * Lists the names of the source fields as a sequence of strings.
 */
using BriveVik.Common.ComponentModel;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
	public interface IGeocoderSourceInfos
	{
		IEnumerable<string> GetSourceFieldNames();
	}
}
