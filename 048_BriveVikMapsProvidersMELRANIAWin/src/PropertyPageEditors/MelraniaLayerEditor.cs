using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using EditableTextShadow = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.EditableTextShadow;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors
{
    /// <summary>
    /// Property pages of the MELRANIA layers with texts or symbols: the text styles of the text and
    /// decoration layers, the symbol styles of the symbol and decoration layers; both pages share one
    /// text shadow.
    /// </summary>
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

            var shadow = new EditableTextShadow();
            shadow.Init(layer);
            var pages = new List<Control>();
            if (!(layer is MelraniaAreasymbolLayer))
                pages.Add(new TextdarstellungenEditor(layer, shadow) { Name = Resources.Texte });
            if (layer is MelraniaAreasymbolLayer || layer is MelraniaDecorationLayer)
                pages.Add(new SymboldarstellungenEditor(layer, shadow) { Name = Resources.Symbol });
            return new CreatePropertyPagesResult(pages.ToArray(), true);
        }
    }
}
