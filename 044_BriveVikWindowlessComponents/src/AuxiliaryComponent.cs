/*
 * Declares a custom attribute, with a German Description, that holds one Boolean Recursive flag
 * set by its constructor.
 */
using System;


namespace BriveVik.WindowlessComponents {

[
System.ComponentModel.Description(
	"Element, das nur für Spezialzwecke exisitiert, " +
	"aber normalerweise nicht gedruckt oder exportiert wird usw."
)]
public class AuxiliaryComponent : Attribute {
	public AuxiliaryComponent (bool recursive) {
		Recursive = recursive;
	}

	public bool Recursive { get; set; }
}

}
