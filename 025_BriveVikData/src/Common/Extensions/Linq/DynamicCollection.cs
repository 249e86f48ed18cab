using System.Collections.Generic;

namespace BriveVik.Data.Common.Extensions.Linq
{
	/// <summary>
	/// IEnumerabe with Non-Generic Access
	/// </summary>
	public class DynamicCollection : List<object>
	{
	}
}
