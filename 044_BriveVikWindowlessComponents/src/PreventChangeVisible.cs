/*
 * Declares a data-free marker attribute whose German Description concerns the element's visibility
 * state.
 */
using System;


namespace BriveVik.WindowlessComponents {

[System.ComponentModel.Description("Sichtbarkeitszustand des Elements kann nicht geändert werden")]
public class PreventChangeVisible : Attribute {
	public PreventChangeVisible () {
	}
}

}
