/*
 * Supplies captions, tooltips, category entries, icons and custom painting for link definitions
 * shown in the UI. GetTypeDescription tests the object against each definition type in turn.
 * Derived types are tested after their bases, so a later block overwrites what an earlier one set:
 * a MapBoundGeocoderDefinition first receives the structural caption and then the layer caption.
 * The painters chosen there draw from left to right, and each step returns the bounds that remain.
 * DrawCommonParts draws the shared leading and trailing parts, and then labelled column and
 * component entries follow.
 */
using System;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using DrawingSize = BriveVik.Drawing.Size;
using Point = BriveVik.Drawing.Point;
using SizeF = BriveVik.Drawing.SizeF;
using RectangleF = BriveVik.Drawing.RectangleF;
using GeocoderTypes = BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI.GeocoderTypeIcon.GeocoderTypes;
using BriveVik.Common.Strings;
using BriveVik.Data.Common.Matching.UI;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using BriveVik.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Easymap.Controls.Kopplung
{
    internal class KopplungUITypeDescriptor : UITypeDescriptor
    {
        /// <summary>
        /// Objects that are not link definitions go to the default descriptor. For definitions the
        /// method returns true even after an exception, because the catch writes the message into
        /// the caption.
        /// </summary>
        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, DrawingSize imageSize, bool noImage)
        {
            var sk = obj as IStructuralKopplungDefinition;
            if(sk == null)
            {
                return Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
            }

            try
            {
                // Address definitions never change this value, so their icon provider receives
                // Unknown as the geocoder type.
                var gt = GeocoderTypes.Unknown;


                // This also matches MapBoundGeocoderDefinition, which derives from
                // StructuralKopplungDefinition; the next block then replaces the caption and adds
                // a tooltip.
                var skbg = sk as StructuralKopplungDefinition;
                if(skbg != null)
                {
                    desc.CustomPaint = CustomPaintMapBoundGeocoderDefinition;
                    desc.CustomPaintMeasure = CustomPaintMeasureMapBoundGeocoderDefinition;
                    desc.CustomPaintContext = sk;
                    // The structure's own description supplies the caption when it has one,
                    // otherwise the structure's ToString is used. A null BoundColumn raises an
                    // exception here, which the catch turns into the error caption.
                    var d = Default.GetTypeDescription(skbg.SampleStructure, null, DrawingSize.Empty, false);
                    if(d?.Caption != null)
                    {
                        desc.Caption = string.Format(Kopplung_Resources.LayerMatchColumn, d.Caption, skbg.BoundColumn.Caption);
                    }
                    else
                    {
                        desc.Caption = string.Format(Kopplung_Resources.LayerMatchColumn, skbg.SampleStructure?.ToString(), skbg.BoundColumn.Caption);
                    }

                    gt = GeocoderTypes.GeocodeByArea;
                }

                var mbgd = sk as MapBoundGeocoderDefinition;
                if(mbgd != null)
                {
                    // Here the layer is formatted through its own ToString rather than through a
                    // type description.
                    desc.Caption = string.Format(Kopplung_Resources.LayerMatchColumn, mbgd.Layer, mbgd.BoundColumn.Caption);
                    desc.ToolTipText = string.Format(Kopplung_Resources.PlatzierungGebietsnummerSpalte, mbgd.Layer, mbgd.BoundColumn.Caption);

                    AddCategories(desc, mbgd.Layer, context, imageSize, noImage);
                }

                var sad = sk as StructuralAdressDefinition;
                if(sad != null)
                {
                    // The caption is the converter's text for the settings, wrapped in double
                    // quotes.
                    desc.Caption = string.Format("\"{0}\"", new AdressGeocodeSettingsTypeConverter(sk.DataSource).ConvertToString(sad.GeocodeSettings));

                    desc.CustomPaint = CustomPaintAdressGeocoderDefinition;
                    desc.CustomPaintMeasure = CustomPaintMeasureAdressGeocoderDefinition;
                    desc.CustomPaintContext = sk;
                }

                var ag = sk as AdressGeocoderDefinition;
                if(ag != null)
                {
                    desc.Caption = $"{ag.Map} (\"{new AdressGeocodeSettingsTypeConverter(sk.DataSource).ConvertToString(ag.GeocodeSettings)}\")";
                    desc.ToolTipText = string.Format(Kopplung_Resources.PlatzierungAdresse, new AdressGeocodeSettingsTypeConverter(sk.DataSource).ConvertToString(ag.GeocodeSettings), ag.Map);

                    AddCategories(desc, ag.Map, context, imageSize, noImage);
                }

                // LatLonGeocoderDefinition also matches here, so it gets the lat/lon painter and
                // GeocodeByLocation; the block below then puts the map in front of the caption.
                var sll = sk as StructuralLatLonDefinition;
                if(sll != null)
                {
                    desc.Caption = string.Format(Kopplung_Resources.PlatzierungLatLon, sll.LatColumn?.Caption, sll.LonColumn?.Caption);
                    gt = GeocoderTypes.GeocodeByLocation;
                    desc.CustomPaint = CustomPaintLatLonGeocoderDefinition;
                    desc.CustomPaintMeasure = CustomPaintMeasureLatLonGeocoderDefinition;
                    desc.CustomPaintContext = sk;
                }

                var llg = sk as LatLonGeocoderDefinition;
                if(llg != null)
                {
                    desc.Caption = string.Format("{0} ", llg.Map)
                            + string.Format(Kopplung_Resources.PlatzierungLatLon, llg.LatColumn?.Caption, llg.LonColumn?.Caption);

                    desc.ToolTipText = string.Format(Kopplung_Resources.PlatzierungLatLon2, llg.LatColumn?.Caption, llg.LonColumn?.Caption, llg.Map);
                    AddCategories(desc, llg.Map, context, imageSize, noImage);
                }

                // Used as a fallback when none of the blocks above produced a caption.
                if(string.IsNullOrEmpty(desc.Caption))
                {
                    desc.Caption = sk.ToString();
                }


                // Temporary items wrap both the caption and any non-empty tooltip in the hint
                // format.
                if(sk.State == ItemStates.Temporary)
                {
                    desc.Caption = string.Format(Kopplung_Resources.Hint, desc.Caption);
                    if(!string.IsNullOrEmpty(desc.ToolTipText))
                        desc.ToolTipText = string.Format(Kopplung_Resources.Hint, desc.ToolTipText);
                }

                // An icon is attached only when images are wanted and the match quality is known.
                if(!noImage && sk.GetMatchQuality() != RowValuesMatchQualities.Unknown)
                {
                    var ip = new KopplungDefinitionIconProvider();
                    ip.RowValuesMatchQualityProvider = sk.MatchQualitiesProvider;
                    ip.IsTemporary = sk.State == ItemStates.Temporary;
                    ip.GeocoderType = gt;
                    // The icon mode depends on the aspect ratio. A 64×24 image is wider than 48,
                    // so it is horizontal; a 32×32 image is square.
                    ip.IconMode = imageSize.Width > imageSize.Height * 2 ? IconModes.Horizontal : IconModes.Square;

                    desc.SetIconProvider(ip, imageSize);
                }
            }

            catch(Exception exc)
            {
                // The exception message follows a fixed prefix, and any tooltip or paint settings
                // made before the failure stay in place.
                desc.Caption = "FEHLER: " + exc.Message;
            }
            return true;
        }

        private TypeDescription GetWindowlessComponentDescription(WindowlessComponent wc, object context, DrawingSize imageSize, bool noImage)
        {
            var ret = WindowlessComponentTypeDescriptor.Default.GetTypeDescription(wc, context, imageSize, noImage);
            return ret;
        }

        /// <summary>
        /// Adds one category taken from the component's description. For a GeographicArea the whole
        /// description is used; otherwise its last category is used. Its caption is replaced by its
        /// full caption before it is added. A null component adds nothing.
        /// </summary>
        private void AddCategories(TypeDescription desc, WindowlessComponent wc, object context,
            DrawingSize imageSize, bool noImage)
        {
            if(wc == null)
                return;
            var td = GetWindowlessComponentDescription(wc, context, imageSize, noImage);
            if(td != null)
            {
                var ca = td.Categories.LastOrDefault();
                if(wc is GeographicArea)
                    ca = td;
                if(ca != null)
                {
                    ca.Caption = ca.FullCaption;
                    desc.Categories.Add(ca);
                }
                desc.SkipCategoriesHint = td.SkipCategoriesHint;
                desc.SkipCategoriesHint = 1;
            }
        }

        #region painting
        /// <summary>
        /// Draws the common parts, then the area-id label with the bound column, a small map-object
        /// icon, and finally the layer or, failing that, the sample structure. It returns false
        /// only for objects of the wrong type.
        /// </summary>
        private static bool CustomPaintMapBoundGeocoderDefinition(TypeDescription desc, object item, DrawTypeDescriptionArgs args)
        {
            var sk = item as StructuralKopplungDefinition;
            if(sk == null)
                return false;
            var bounds = args.Bounds;
            var brushNormal = args.Brush;
            // The font size is converted to world units at the vertical DPI. It limits the small
            // icon to 1.3 times this size or the row height, whichever is smaller.
            var small = args.Font.Unit.ChangeUnit(GraphicsUnit.World, args.Graphics.DpiY, args.Font.Size);
            var dpi = args.Graphics.DpiY;
            // The graphics state is restored in finally, so the clip changes made below do not
            // carry over to the next item drawn.
            var save = args.Graphics.Save();
            try
            {
                // Leaves 2 units of padding on each side before clipping to the row.
                bounds.Inflate(-2, 0);
                args.Graphics.SetClip(bounds);
                var szIcon = new DrawingSize((int)bounds.Height, (int)bounds.Height);
                var icp = args.GetIconProviderArgs(szIcon.Width);
                bounds = DrawCommonParts(sk, bounds, args, GeocoderTypeIcon.GeocoderTypes.MapObjectGeocoder);

                bounds = (Kopplung_Resources.AreaId + ":").DrawText(args, bounds, desc.Separator, true);
                bounds = DrawComponent(sk.BoundColumn, bounds, args);
                bounds = InsertSpace(bounds, 3, dpi);

                var iconSize = (int)Math.Min(small * 1.3f, bounds.Height);
                var icon = GeocoderTypeIcon.GetGeocoderIcon(GeocoderTypeIcon.GeocoderTypes.MapObjectGeocoder,
                    new DrawingSize(iconSize, iconSize), args.BackColor);
                bounds = icon.DrawIcon(iconSize, args, bounds);
                bounds = InsertSpace(bounds, 3, dpi);

                var mbgd = sk as MapBoundGeocoderDefinition;
                if(mbgd != null)
                {
                    bounds = DrawComponent(mbgd.Layer, bounds, args);
                }
                else if(sk.SampleStructure != null)
                {
                    bounds = DrawComponent(sk.SampleStructure, bounds, args);
                }
            }
            finally
            {
                args.Graphics.Restore(save);
            }
            return true;
        }

        private static SizeF CustomPaintMeasureMapBoundGeocoderDefinition(TypeDescription desc, object item, DrawTypeDescriptionArgs args)
        {
            // Returns a fixed size that does not depend on the content. A 9-unit font gives 540 ×
            // 13.5.
            return new SizeF(args.Font.Size * 60, args.Font.Size * 1.5f);
        }

        /// <summary>
        /// Draws the common parts, then labelled latitude and longitude columns separated by a
        /// comma, and the map when the definition carries one.
        /// </summary>
        private static bool CustomPaintLatLonGeocoderDefinition(TypeDescription desc, object item, DrawTypeDescriptionArgs args)
        {
            var sk = item as StructuralLatLonDefinition;
            if(sk == null)
                return false;
            var bounds = args.Bounds;

            var brushNormal = args.Brush;

            var save = args.Graphics.Save();
            try
            {
                bounds.Inflate(-2, 0);
                args.Graphics.SetClip(bounds);

                var szIcon = new DrawingSize((int)bounds.Height, (int)bounds.Height);
                var icp = args.GetIconProviderArgs(szIcon.Width);


                bounds = DrawCommonParts(sk, bounds, args, GeocoderTypeIcon.GeocoderTypes.LatLonGeocoder);

                bounds = (Kopplung_Resources.Lat + ":").DrawText(args, bounds, desc.Separator, true);
                bounds = DrawComponent(sk.LatColumn, bounds, args);


                bounds = DrawSeparator(bounds, args);

                bounds = (Kopplung_Resources.Lon + ":").DrawText(args, bounds, desc.Separator, true);
                bounds = DrawComponent(sk.LonColumn, bounds, args);

                var llg = sk as LatLonGeocoderDefinition;
                if(llg != null)
                {
                    bounds = DrawSeparator(bounds, args);
                    bounds = DrawComponent(llg.Map, bounds, args);
                }
            }
            finally
            {
                args.Graphics.Restore(save);
            }
            return true;
        }

        private static SizeF CustomPaintMeasureLatLonGeocoderDefinition(TypeDescription desc, object item, DrawTypeDescriptionArgs args)
        {
            return new SizeF(args.Font.Size * 60, args.Font.Size * 1.5f);
        }

        /// <summary>
        /// Draws a comma and then a 3-pixel gap scaled by the horizontal DPI.
        /// </summary>
        private static RectangleF DrawSeparator(RectangleF bounds, DrawTypeDescriptionArgs args)
        {
            bounds = ",".DrawText(args, bounds, ",", true);
            bounds = InsertSpace(bounds, 3, args.Graphics.DpiX);
            return bounds;
        }

        /// <summary>
        /// Draws an icon and a caption taken from the default descriptor and returns the width left
        /// to the right of them. A description of null leaves the bounds unchanged.
        /// </summary>
        private static RectangleF DrawComponent(object component, RectangleF bounds, DrawTypeDescriptionArgs args)
        {
            // A deleted component is drawn as an error marker 50 units wide instead of its icon
            // and caption.
            if(component is ILTComponent ltcomp && ltcomp.Deleted)
            {
                var z = bounds;
                z.Width = 50;
                EditorServiceHelper.PaintError(args.Graphics, z.Ceiling());
                bounds.Offset(z.Width, 0);
                return bounds;
            }

            var ctd = BriveVik.Common.UIElements.UITypeDescriptor.Default.GetTypeDescription(component, null,
                    DrawingSize.Empty, false);
            if(ctd == null)
                return bounds;
            var small = args.Font.Unit.ChangeUnit(GraphicsUnit.World, args.Graphics.DpiY, args.Font.Size);
            var dpi = args.Graphics.DpiY;
            var szIcon = Math.Min(small * 1.3f, bounds.Height);
            var icp = args.GetIconProviderArgs((int)szIcon);
            var icon = ctd.IconProvider?.GetIcon(icp);
            bounds = icon.DrawIcon(szIcon, args, bounds);
            // A negative space moves the caption one scaled pixel closer to the icon.
            bounds = InsertSpace(bounds, -1, dpi);
            bounds = ctd.Caption.DrawText(args, bounds, ctd.Separator, true);
            return bounds;
        }

        /// <summary>
        /// Converts a gap given in 96-DPI pixels and truncates the result. For example, 3 at 144
        /// DPI gives 4.5, which becomes 4; the left edge then moves right by 4 and the width
        /// shrinks by 4.
        /// </summary>
        private static RectangleF InsertSpace(RectangleF bounds, int space = 10, float dpi = 96)
        {
            int pixels = (int)(space * dpi / 96);
            bounds.Width -= pixels;
            bounds.X += pixels;
            return bounds;
        }


        /// <summary>
        /// Icons are squares as tall as the row. Temporary items get a suggestion image at the
        /// right edge, and that area is cut out of the clip so that later text cannot draw over it.
        /// A traffic-light mark for the match quality follows at the left, then the geocoder type
        /// icon and a 10-pixel gap.
        /// </summary>
        private static RectangleF DrawCommonParts(IStructuralKopplungDefinition def, RectangleF bounds, DrawTypeDescriptionArgs args, GeocoderTypeIcon.GeocoderTypes gt)
        {
            var szIcon = new DrawingSize((int)bounds.Height, (int)bounds.Height);
            var icp = args.GetIconProviderArgs(szIcon.Width);
            var dpi = args.Graphics.DpiY;
            // GetVorschlagImage returns null for items that are not temporary, in which case no
            // width is reserved at the right.
            var icon = GetVorschlagImage(def.State == ItemStates.Temporary, szIcon, args.BackColor);
            var vorschlagBounds = new RectangleF(
                bounds.Right - szIcon.Width - 2, bounds.Top, szIcon.Width, bounds.Height);
            icon.DrawIcon(szIcon.Width, args, vorschlagBounds);
            if(icon != null)
            {
                bounds.Width -= vorschlagBounds.Width;
                vorschlagBounds.Inflate(2, 0);
                args.Graphics.ExcludeClip(vorschlagBounds.Ceiling());
            }

            var iconBounds = bounds;
            iconBounds.Inflate(0, -1);
            // The traffic light is half as wide as it is tall. A 20-unit row shrinks to 18 and so
            // gives a width of 9; the following InsertSpace then skips 9 + 5 = 14 pixels.
            iconBounds.Width = iconBounds.Height / 2f;

            AmpelPainter ap = new AmpelPainter();
            var smooth = args.Graphics.SmoothingMode;
            // Anti-aliasing is switched on only while the traffic light is painted, and the
            // previous mode is restored right after.
            args.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            ap.PaintInto(args.Graphics, iconBounds.Ceiling(), KopplungDefinitionIconProvider.ToAmpelValue(def.GetMatchQuality()));
            args.Graphics.SmoothingMode = smooth;
            bounds = InsertSpace(bounds, (int)iconBounds.Width + 5, dpi);

            icon = GeocoderTypeIcon.GetGeocoderIcon(gt, szIcon, args.BackColor);
            bounds = icon.DrawIcon(szIcon.Width, args, bounds);
            bounds = InsertSpace(bounds, 10, args.Graphics.DpiY);

            return bounds;
        }

        private static IImage GetVorschlagImage(bool isTemporary, BriveVik.Drawing.Size s, Color bkColor)
        {
            if(!isTemporary)
                return null;
            return XamlImageCache.Instance.GetBitmap(BriveVik.Common.Resources.Vorschlag, s, bkColor);
        }

        private static SizeF CustomPaintMeasureAdressGeocoderDefinition(TypeDescription desc, object item, DrawTypeDescriptionArgs args)
        {
            return new SizeF(args.Font.Size * 60, args.Font.Size * 1.5f);
        }

        /// <summary>
        /// Draws the common parts and then the address columns in the order street, house number,
        /// city, postal code and country. A separator follows, and then the map when the definition
        /// is an AdressGeocoderDefinition.
        /// </summary>
        private static bool CustomPaintAdressGeocoderDefinition(TypeDescription desc, object item, DrawTypeDescriptionArgs args)
        {
            var sk = item as StructuralAdressDefinition;
            if(sk == null)
                return false;
            var bounds = args.Bounds;
            var brushNormal = args.Brush;
            var save = args.Graphics.Save();
            try
            {
                bounds.Inflate(-2, 0);
                args.Graphics.SetClip(bounds);
                var szIcon = new DrawingSize((int)bounds.Height, (int)bounds.Height);
                var icp = args.GetIconProviderArgs(szIcon.Width);

                bounds = DrawCommonParts(sk, bounds, args, GeocoderTypeIcon.GeocoderTypes.AdressGeocoder);

                IDataSource ds = sk.DataSource.ToDataSource();
                // Without a data source or settings, only the common parts, the separator and any
                // map are drawn.
                if(ds != null && sk.GeocodeSettings != null)
                {
                    var geoSett = sk.GeocodeSettings.GetExternalRepresenation(ds);
                    var txt = Kopplung_Resources.Street;
                    // With no house-number column the street label becomes the combined street and
                    // house-number label, and the house-number entry below is skipped.
                    if(string.IsNullOrEmpty(geoSett.HNrCol))
                        txt = Kopplung_Resources.StreetHnr;

                    bounds = (txt + ":").DrawText(args, bounds, desc.Separator, true);
                    var col = ds.Columns[geoSett.StreetCol];
                    bounds = DrawComponent(col, bounds, args);
                    bounds = DrawSeparator(bounds, args);
                    if(!string.IsNullOrEmpty(geoSett.HNrCol))
                    {
                        bounds = (Kopplung_Resources.Hnr + ":").DrawText(args, bounds, desc.Separator, true);
                        col = ds.Columns[geoSett.HNrCol];
                        bounds = DrawComponent(col, bounds, args);
                        bounds = DrawSeparator(bounds, args);
                    }

                    bounds = (Kopplung_Resources.City + ":").DrawText(args, bounds, desc.Separator, true);
                    col = ds.Columns[geoSett.OrtCol];
                    bounds = DrawComponent(col, bounds, args);
                    bounds = DrawSeparator(bounds, args);

                    bounds = (Kopplung_Resources.Postal + ":").DrawText(args, bounds, desc.Separator, true);
                    // Unlike the other columns, the postal-code column is looked up by tag or name
                    // instead of through the name indexer.
                    col = ds.Columns?.FromTagOrName(geoSett.PlzCol);
                    bounds = DrawComponent(col, bounds, args);

                    // A country column takes precedence; the default country text is shown only
                    // when no country column is set.
                    if(!string.IsNullOrEmpty(geoSett.CountryCol))
                    {
                        bounds = DrawSeparator(bounds, args);
                        bounds = "Land:".DrawText(args, bounds, desc.Separator, true);
                        col = ds.Columns[geoSett.CountryCol];
                        bounds = DrawComponent(col, bounds, args);
                    }
                    else if(!string.IsNullOrEmpty(geoSett.DefaultCountry))
                    {
                        bounds = DrawSeparator(bounds, args);
                        bounds = ("Land: " + geoSett.DefaultCountry).DrawText(args, bounds, desc.Separator, true);
                    }
                }

                bounds = DrawSeparator(bounds, args);
                var ag = sk as AdressGeocoderDefinition;
                if(ag != null)
                {
                    bounds = DrawComponent(ag.Map, bounds, args);
                }
            }
            finally
            {
                args.Graphics.Restore(save);
            }
            return true;
        }

        #endregion

        /// <summary>
        /// The class keeps no instance fields, so this single shared instance holds no state
        /// between calls.
        /// </summary>
        public static KopplungUITypeDescriptor Instance { get; private set; } = new KopplungUITypeDescriptor();
    }
}
