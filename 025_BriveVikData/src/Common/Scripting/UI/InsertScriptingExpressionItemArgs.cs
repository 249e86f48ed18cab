/*
 * Event data carrying the selected expression item.
 */
using System;

namespace BriveVik.Data.Common.Scripting.UI;

public class InsertScriptingExpressionItemArgs : EventArgs
{
    public InsertScriptingExpressionItem Item { get; set; }
}
