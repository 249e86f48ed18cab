/*
 * Returns the editor's edited styles lazily filtered to those of type TStyle, skipping items of
 * any other type.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI
{
    public static class StylesEditorExtensions
    {
        public static IEnumerable<TStyle> GetTypedEditedStyles<TStyle>(this StylesEditor editor) where TStyle:IStyle
        {
           return editor.EditedStyles.OfType<TStyle>();
        }
    }
}
