/*
 * Returns the current builder's legend description, with a createCopy flag passed through to the
 * implementer.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

interface IBuilderDescriptionSupport
{
	ILegendDescription GetCurrentBuilderDescription(bool createCopy);
 }
