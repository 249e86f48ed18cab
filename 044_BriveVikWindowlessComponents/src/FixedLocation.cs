/*
 * Declares a data-free marker attribute with only a parameterless constructor.
 */
using System;


namespace BriveVik.WindowlessComponents {

public class FixedLocation : Attribute {

	public FixedLocation () {}

}

}
