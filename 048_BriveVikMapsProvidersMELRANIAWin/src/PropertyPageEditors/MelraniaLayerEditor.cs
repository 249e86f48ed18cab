using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.Internal;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors
{
    /// <summary>
    /// Property pages of the MELRANIA layers: the text styles of the text and decoration layers, the
    /// symbol styles of the symbol and decoration layers, the border styles of the border layers and
    /// the area fill of the area layers. The pages write each edit to the layer (StyleEditorHelper).
    /// </summary>
    [EditorFor(typeof(MelraniaAreaLayer), typeof(WinformsPropertyPageEditor))]
    [EditorFor(typeof(MelraniaAreaBorderLayer), typeof(WinformsPropertyPageEditor))]
    [EditorFor(typeof(MelraniaAreatextLayer), typeof(WinformsPropertyPageEditor))]
    [EditorFor(typeof(MelraniaBordertextLayer), typeof(WinformsPropertyPageEditor))]
    [EditorFor(typeof(MelraniaAreasymbolLayer), typeof(WinformsPropertyPageEditor))]
    [EditorFor(typeof(MelraniaDecorationLayer), typeof(WinformsPropertyPageEditor))]
    public class MelraniaLayerEditor : BaseLayerEditor
    {
        protected override Type GetLayerType()
        {
            return typeof(MelraniaLogicalLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var layer = args.Instances.FirstOrDefault() as MelraniaLogicalLayer;
            if (layer == null)
                return CreatePropertyPagesResult.Empty;

            var pages = new List<Control>();
            if (layer is MelraniaAreaLayer)
                pages.Add(StyleEditorHelper.CreateStylesEditor(layer, StyleTypes.AreaFillPseudoDarstellungen, Resources.Flaechen));
            if (layer is MelraniaAreaBorderLayer)
                pages.Add(StyleEditorHelper.CreateStylesEditor(layer, StyleTypes.Grenzdarstellungen, Resources.Grenzen));
            if (layer is MelraniaAreatextLayer || layer is MelraniaBordertextLayer || layer is MelraniaDecorationLayer)
                pages.Add(StyleEditorHelper.CreateStylesEditor(layer, StyleTypes.Textdarstellungen, Resources.Texte));
            if (layer is MelraniaAreasymbolLayer || layer is MelraniaDecorationLayer)
                pages.Add(StyleEditorHelper.CreateStylesEditor(layer, StyleTypes.Symboldarstellungen, Resources.Symbol));
            return new CreatePropertyPagesResult(pages.ToArray(), true);
        }
    }
}
