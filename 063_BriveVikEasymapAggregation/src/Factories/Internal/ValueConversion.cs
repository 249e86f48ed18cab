/*
 * Delegate for a function that converts one value into another, with both the input and the result
 * typed as object.
 */
namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
	public delegate object ValueConversion( object o );
}
