/*
 * Declares a data-free marker attribute whose German Description concerns the element's drawing
 * order.
 */
using System;


namespace BriveVik.WindowlessComponents {

[System.ComponentModel.Description("Zeichenreihenfolge des Elements kann nicht geändert werden")]
public class PreventReorder : Attribute {
	public PreventReorder () {
	}
}

}
