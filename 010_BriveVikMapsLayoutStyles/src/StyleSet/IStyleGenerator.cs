/*
 * Produces a sequence of IStyle objects from the given StyleSelectorArgs.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.StyleSet {
    public interface IStyleGenerator {
        IEnumerable<IStyle> GetStyles(StyleSelectorArgs args);
    }
}
