/*
 * Gives a display name for a layer element: its Name when it implements INameProperty, and
 * otherwise the result of ToString.
 */
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    public static class ElementExtensions
    {
        public static string GetElementName(this ILayerElement lel)
        {
            INameProperty nameProperty = lel as INameProperty;
            if (nameProperty != null)
            {
                return nameProperty.Name;
            }

            return lel.ToString();
        }
    }
}
