using System.Data.Common;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.GridControl;
/// <summary>
/// Ereignisdaten für die Änderung eines Filterausdrucks.
/// </summary>
public class FilterExpressionChangingEventArgs : CancelEventArgs
	{
	/// <summary>
	/// Gibt den Filterausdruck zurück / legt ihn fest.
	/// </summary>
	public string Expression
		{
		get;
		set;
		} // Property Expression
	} // public class FilterExpressionChangingEventArgs
