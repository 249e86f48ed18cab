/*
 * Builds the style wrapper for each kind of display object in one logical layer, wiring each style
 * to that layer as its service provider and applying layer-dependent settings. Text and point
 * styles all receive one EditableTextShadow, created lazily per factory and initialised with the
 * layer, so shadow edits on any of them reach all of them.
 */
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.UI;
using BriveVik.Maps.Providers.MELRANIA.Element;
using MapsLayoutStyles_Resources = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.MapsLayoutStyles_Resources;



namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    class CategorySymbolEffectAttribute : CategoryTextEffectAttribute
    {
        public CategorySymbolEffectAttribute() : base() { }
    }

    class PropertySymbolEffectAttribute : PropertyTextEffectAttribute
    {
        /// <summary>
        /// Keeps the text-effect attribute's behaviour but replaces its display name with the
        /// resource text Art.
        /// </summary>
        public PropertySymbolEffectAttribute() : base() 
        {
            // überschreiben Art statt Schatten
            UserDisplayName = MapsLayoutStyles_Resources.Art;
        }
    }

    class StyleFactory
    {

        public StyleFactory(MelraniaLogicalLayer layer)
        {
            this.Layer = layer;
        }

        public MelraniaLogicalLayer Layer { get; private set; }


        /// <summary>
        /// Only styles implementing IServiceProviderSite receive the layer; any other style is left
        /// unchanged.
        /// </summary>
        private void SetServiceProvider(IStyle style)
        {
            BriveVik.Common.ComponentModel.IServiceProviderSite site = style as BriveVik.Common.ComponentModel.IServiceProviderSite;
            if (site != null) site.ServiceProvider = Layer;
        }

        EditableTextShadow _etd;
        private EditableTextShadow GetSharedEditableTextShadow()
        {
            // Created on first request only, so every style from this factory gets the same
            // instance.
            if (_etd == null)
            {
                _etd = new EditableTextShadow();
                _etd.Init(this.Layer);
            }
            return _etd;
        }

        public IStyle CreateStyle(MTextdarstellung td)
        {
            TextualStyle ts = new TextualStyle(td);
            ts.EditableTextShadow = GetSharedEditableTextShadow();
            this.SetServiceProvider(ts);
            MelraniaAreatextLayer albl = this.Layer as MelraniaAreatextLayer;
            if (albl != null)
            {
                ts.AllowEditAusrichtung = true;
                // The alignment is the common one of the layer's area texts using this display ID,
                // or Undefined when they differ or none use it.
                ts.HAlign = MultiStringAlignments.GetForTextdarstellungByAreatexts(albl, td.ID);
            }
            return ts;
        }

        public IStyle CreateStyle(MSymboldarstellung sd)
        {
            PunctiformStyle ps = new PunctiformStyle(sd);
            ps.EditableTextShadow = GetSharedEditableTextShadow();
            // True only when the layer is a MelraniaBordertextLayer.
            ps.DisplayTextInsideSymbol = this.Layer is MelraniaBordertextLayer;
            this.SetServiceProvider(ps);
            // Edit commands come from the layer for this specific style, after the service
            // provider is set.
            ps.SetEditCommands(new BriveVik.Common.CommandSupport.CommandCollection(this.Layer.GetEditCommandsForStyle(ps)));
            return ps;
        }
        public IStyle CreateStyle(MGrenzdarstellung gd)
        {
            LinearStyle ls = new LinearStyle(gd);
            this.SetServiceProvider(ls);
            MGeoEbene ebene = this.Layer.Ebene;
            // A layer type other than 2 disables the second colour. For type 2, an areal layer
            // uses it as fill, otherwise as a secondary line colour.
            if (ebene.GetEbenentyp() != 2)
            {
                ls.ZweitfarbeMode = LinearStyle.ZweitfarbeModes.NotUsed;
            }
            else if (ebene.IsEbeneFlaechig())
            {
                ls.ZweitfarbeMode = LinearStyle.ZweitfarbeModes.Fill;
            }
            else
            {
                ls.ZweitfarbeMode = LinearStyle.ZweitfarbeModes.SecondaryLineColor;
            }
            // Legend visibility is looked up on the layer by the display object's m_wID.
            ls.VisibleInLegends = Layer.GetGrenzdarstellungLegendVisibility(gd.m_wID);
            return ls;
        }
    }
}
