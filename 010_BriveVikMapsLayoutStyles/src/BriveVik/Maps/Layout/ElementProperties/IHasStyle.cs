/*
 * Lets an element give access to the style it is drawn with.
 */
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Layout.ElementProperties
{
    public interface IHasStyle
    {
        IStyle GetStyle();
    }
}
