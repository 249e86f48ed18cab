using System;

namespace BriveVik.Common.Collections
{
	/// <summary>
	/// Generic over the key type, so handlers receive value-type keys without boxing.
	/// </summary>
	public delegate void DictionaryItemEventHandler<TKey> ( object sender, TKey key );
	public delegate void ItemEventHandler(object sender, int nItem);
	public enum StubMode {Contains, ContainsStart, ContainsStartThenEnd };

	/// <summary>
	/// The Enum specifies where in a range the values are contained
	/// If Mode is set to Contains, the constraints has no effect
	/// If Mode is ContainsStart, the constraint may specify if the range contains the Start-Value
	/// If Mode is ContainsStartThenEnd, the Constraint sets ContainsStart and ContainsEnd
	/// </summary>
	public enum ContainConstrains { None, IncludeStart, IncludeEnd, IncludeStartAndEnd };
}
