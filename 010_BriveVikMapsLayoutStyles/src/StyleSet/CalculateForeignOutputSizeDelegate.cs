/*
 * Turns a size value in the given Units into a float output size, using an IStylingContext.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet {
    public delegate float CalculateForeignOutputSizeDelegate(float sizeValue, Units unit, IStylingContext displayContext);
}
