/*
 * Supplies the type converters and button editors that a settings grid uses to show and edit
 * GlobalSettings values. Most converters derive from KlartextTypeConverter and only pass it a
 * value array and a German name array of equal length. SizeMBTypeConverter and
 * PredefinedPaperMarginPenConverter parse and format values themselves. ProviderNameConverter
 * suggests values but still accepts free text. The UITypeEditor classes run an action behind a
 * modal button, such as clearing geocoding caches or remembered layers, and return the value they
 * were given unchanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Net.Cache;
using System.Windows.Forms;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using DrawingColor = BriveVik.Drawing.Color;
using DrawingPen = BriveVik.Drawing.Pen;

namespace BriveVik.Easymap
{
    /// <summary>
    /// Type converters and editors used only by the settings grid of GlobalSettings.
    /// </summary>
    public partial class GlobalSettings
    {
        /// <summary>
        /// Trace levels with their German names.
        /// </summary>
        public class TraceLevelTypeConverter : KlartextTypeConverter
        {
            /// <summary>
            /// Five levels from off to most verbose; each name sits at the same position as its
            /// level.
            /// </summary>
            public TraceLevelTypeConverter()
                : base(new object[] { TraceLevel.Off, TraceLevel.Error, TraceLevel.Warning, TraceLevel.Info, TraceLevel.Verbose },
                    new string[] { "Aus", "Fehler", "Warnungen", "Informationen", "Ausführlich" })
            {
            }
        }

        /// <summary>
        /// A size in bytes shown and entered as whole megabytes ("200 MB").
        /// </summary>
        public class SizeMBTypeConverter : TypeConverter
        {
            /// <summary>
            /// One megabyte here is 1,048,576 bytes.
            /// </summary>
            private const int BytesPerMB = 1024 * 1024;

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string s)
                {
                    // Whitespace and a trailing "MB" in any case are removed first. For example, "
                    // 200 mb " becomes "200", which gives 209,715,200 bytes.
                    s = s.Trim();
                    if (s.EndsWith("MB", StringComparison.OrdinalIgnoreCase))
                    {
                        s = s.Substring(0, s.Length - 2).Trim();
                    }
                    // With NumberStyles.Integer, surrounding whitespace and a leading sign are
                    // allowed, but thousands separators and decimals are not. So "1,5" or "abc"
                    // throws FormatException. A null culture falls back to the current culture.
                    int mb = int.Parse(s, NumberStyles.Integer, culture ?? CultureInfo.CurrentCulture);
                    // The upper bound is int.MaxValue / 1,048,576 = 2047 in integer division. 2047
                    // MB gives 2,146,435,072 bytes and fits in an int, while 2048 would overflow.
                    // Negative sizes are rejected as well.
                    if (mb < 0 || mb > int.MaxValue / BytesPerMB)
                    {
                        throw new ArgumentOutOfRangeException(nameof(value));
                    }
                    return mb * BytesPerMB;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // Only int values are formatted here. The division truncates, so 1,572,864 bytes
                // (1.5 MB) shows as "1 MB", and any value under 1 MB shows as "0 MB".
                if (destinationType == typeof(string) && value is int bytes)
                {
                    return string.Format(culture ?? CultureInfo.CurrentCulture, "{0} MB", bytes / BytesPerMB);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        /// <summary>
        /// The window layouts by the names of their Fenster commands.
        /// </summary>
        public class StandardAnordnungConverter : KlartextTypeConverter
        {
            /// <summary>
            /// The display names are taken from the main form's command resources, so each layout
            /// reads like its window command.
            /// </summary>
            public StandardAnordnungConverter()
                : base(new object[] { GlobalSettingsClasses.EMStandardAnordnung.Std1, GlobalSettingsClasses.EMStandardAnordnung.Std2, GlobalSettingsClasses.EMStandardAnordnung.KarteUndDaten, GlobalSettingsClasses.EMStandardAnordnung.KarteUndSteuerung, GlobalSettingsClasses.EMStandardAnordnung.KarteMaximiert },
                    new string[] { App.MainFormCommands.MainFormCommands_Resources.StandardAnordnung1, App.MainFormCommands.MainFormCommands_Resources.StandardAnordnung2, App.MainFormCommands.MainFormCommands_Resources.KarteUndDaten, App.MainFormCommands.MainFormCommands_Resources.KarteUndSteuerung, App.MainFormCommands.MainFormCommands_Resources.KarteMaximiert })
            {
            }
        }

        /// <summary>
        /// How the properties window is shown.
        /// </summary>
        public class PropertiesWindowModeConverter : KlartextTypeConverter
        {
            public PropertiesWindowModeConverter()
                : base(new object[] { PropertiesWindowMode.None, PropertiesWindowMode.Tiny, PropertiesWindowMode.All, PropertiesWindowMode.Autohide },
                    new string[] { "Nicht anzeigen", "Klein", "Vollständig", "Automatisch ausblenden" })
            {
            }
        }

        /// <summary>
        /// How many backup copies are kept.
        /// </summary>
        public class CreateBackupsConverter : KlartextTypeConverter
        {
            public CreateBackupsConverter()
                : base(new object[] { GlobalSettingsClasses.CreateBackupsEnum.No, GlobalSettingsClasses.CreateBackupsEnum.One, GlobalSettingsClasses.CreateBackupsEnum.All },
                    new string[] { "Keine", "Eine", "Alle" })
            {
            }
        }

        /// <summary>
        /// The autosave interval.
        /// </summary>
        public class AutosaveConverter : KlartextTypeConverter
        {
            /// <summary>
            /// Six choices, from "Nie" to every 60 minutes.
            /// </summary>
            public AutosaveConverter()
                : base(new object[] { GlobalSettingsClasses.AutosaveEnum.No, GlobalSettingsClasses.AutosaveEnum.Min5, GlobalSettingsClasses.AutosaveEnum.Min10, GlobalSettingsClasses.AutosaveEnum.Min15, GlobalSettingsClasses.AutosaveEnum.Min30, GlobalSettingsClasses.AutosaveEnum.Min60 },
                    new string[] { "Nie", "Alle 5 Minuten", "Alle 10 Minuten", "Alle 15 Minuten", "Alle 30 Minuten", "Alle 60 Minuten" })
            {
            }
        }

        /// <summary>
        /// The size of an inserted picture (Mixed: symbols keep their size, other pictures get the optimal one).
        /// </summary>
        public class InitialImageSizeConverter : KlartextTypeConverter
        {
            /// <summary>
            /// Mixed, listed last, keeps the defined size for symbols and gives other pictures the
            /// optimal size.
            /// </summary>
            public InitialImageSizeConverter()
                : base(new object[] { InitialImageSizeOptions.AlwaysUseEmDefinedSize, InitialImageSizeOptions.AlwaysUseOptimalSize, InitialImageSizeOptions.Mixed },
                    new string[] { "Immer festgelegte Größe", "Immer optimale Größe", "Symbole festgelegt, sonst optimal" })
            {
            }
        }

        /// <summary>
        /// The drawing quality of the maps.
        /// </summary>
        public class DrawingQualityConverter : KlartextTypeConverter
        {
            public DrawingQualityConverter()
                : base(new object[] { BriveVik.Maps.Providers.AssemblyGlobalProperties.DrawingQuality.GDI, BriveVik.Maps.Providers.AssemblyGlobalProperties.DrawingQuality.GdiPlus },
                    new string[] { "GDI", "GDI+" })
            {
            }
        }

        /// <summary>
        /// PDF export formats with their names.
        /// </summary>
        public class PdfExportFormatsConverter : KlartextTypeConverter
        {
            public PdfExportFormatsConverter()
                : base(new object[] { PdfExportFormats.MsPrintPdf, PdfExportFormats.Skia },
                    new string[] { "Microsoft Print to PDF", "Skia (eingebaut)" })
            {
            }
        }

        /// <summary>
        /// The tile cache level as yes/no: use the cache (CacheIfAvailable) or not (BypassCache).
        /// </summary>
        public class RequestCacheLevelUseCacheYesNoConverter : KlartextTypeConverter
        {
            /// <summary>
            /// "Ja" maps to CacheIfAvailable and "Nein" to BypassCache. No other RequestCacheLevel
            /// value has a name here.
            /// </summary>
            public RequestCacheLevelUseCacheYesNoConverter()
                : base(new object[] { RequestCacheLevel.CacheIfAvailable, RequestCacheLevel.BypassCache },
                    new string[] { "Ja", "Nein" })
            {
            }
        }

        /// <summary>
        /// Which scale the zoom automatic uses.
        /// </summary>
        public class ScaleCalculationModesUseZoomautomatikConverter : KlartextTypeConverter
        {
            public ScaleCalculationModesUseZoomautomatikConverter()
                : base(new object[] { ScaleCalculationModes.MeasurementTarget, ScaleCalculationModes.Root },
                    new string[] { "Maßstab des Messziels", "Maßstab der Gesamtkarte" })
            {
            }
        }

        /// <summary>
        /// Provider names for the geocoding, isoline and routing services. The names come from
        /// the service; besides the current one, an empty entry (the service's default) is
        /// offered, and any other name may be typed.
        /// </summary>
        public class ProviderNameConverter : StringConverter
        {
            /// <summary>
            /// Returning true makes the grid show a drop-down list of suggestions.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Returning false lets the user type a name that is not in the list.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The current value is read through the property descriptor. Without a context,
                // instance or descriptor, or when the value is not a string, current stays null.
                string current = context?.PropertyDescriptor != null && context.Instance != null
                    ? context.PropertyDescriptor.GetValue(context.Instance) as string
                    : null;
                // Example: a current value "x" gives the list {"", "x"}. A null or empty value
                // gives only {""}, so the empty entry is never listed twice.
                return string.IsNullOrEmpty(current)
                    ? new StandardValuesCollection(new[] { string.Empty })
                    : new StandardValuesCollection(new[] { string.Empty, current });
            }
        }

        /// <summary>
        /// Unit sets for displayed lengths.
        /// </summary>
        public class EMDisplayUnitSetsConverter : KlartextTypeConverter
        {
            public EMDisplayUnitSetsConverter()
                : base(new object[] { GlobalSettingsClasses.EMDisplayUnitSets.Metric, GlobalSettingsClasses.EMDisplayUnitSets.AngloAmerican },
                    new string[] { "Metrisch", "Angloamerikanisch" })
            {
            }
        }

        /// <summary>
        /// How texts bound to borders are drawn.
        /// </summary>
        public class BoundTextDrawModesConverter : KlartextTypeConverter
        {
            public BoundTextDrawModesConverter()
                : base(new object[] { BriveVik.BrinoVik.BoundTextDrawModes.Horizontal, BriveVik.BrinoVik.BoundTextDrawModes.Flip90 },
                    new string[] { "Waagerecht", "Um 90° gedreht" })
            {
            }
        }

        /// <summary>
        /// The default import interface of Access data sources.
        /// </summary>
        public class ConnectionTypeTypeConverter : KlartextTypeConverter
        {
            public ConnectionTypeTypeConverter()
                : base(new object[] { BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider.ConnectionTypeEnum.ODBC, BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider.ConnectionTypeEnum.OLEDB },
                    new string[] { "ODBC", "OLE DB" })
            {
            }
        }

        /// <summary>
        /// Yes/no for the three-state visibility switch of the content window.
        /// </summary>
        public class ContentWindowVisiblityTriStateTypeConverter : KlartextTypeConverter
        {
            /// <summary>
            /// Only true and false are listed, so the third state has no name in this list.
            /// </summary>
            public ContentWindowVisiblityTriStateTypeConverter()
                : base(new object[] { true, false }, new string[] { "Ja", "Nein" })
            {
            }
        }

        /// <summary>
        /// Free text (URL of the map service); the current value is offered.
        /// </summary>
        public class MapApiBaseUrlConverter : ProviderNameConverter
        {
        }

        /// <summary>
        /// Free text (additional map categories); the current value is offered.
        /// </summary>
        public class AdditionalCategoriesConverter : ProviderNameConverter
        {
        }

        /// <summary>
        /// Has no members of its own and behaves exactly like ProviderNameConverter; the same holds
        /// for the next two classes.
        /// </summary>
        public class GeocoderProviderConverter : ProviderNameConverter
        {
        }

        public class IsolineProviderConverter : ProviderNameConverter
        {
        }

        public class RoutingProviderConverter : ProviderNameConverter
        {
        }

        /// <summary>
        /// Visibility levels of the page margin, as stored in the registry (PageMarginDisplay).
        /// </summary>
        public enum VisibilenessOld
        {
            /// <summary>
            /// These numbers are the stored registry codes. ConvertFrom casts an int code and a
            /// name's array index straight to this enum.
            /// </summary>
            Invisible = 0,
            Normal = 1,
            HighVis = 2
        }

        /// <summary>
        /// The page margin pen as one of three visibility levels; converts between the pen, its
        /// registry code (int) and its name.
        /// </summary>
        public class PredefinedPaperMarginPenConverter : TypeConverter
        {
            /// <summary>
            /// One shared instance, usable outside the grid.
            /// </summary>
            public static readonly PredefinedPaperMarginPenConverter Instance = new PredefinedPaperMarginPenConverter();

            /// <summary>
            /// The order must match the VisibilenessOld values, because a name's index is cast to
            /// the level.
            /// </summary>
            private static readonly string[] s_Names = { "Unsichtbar", "Normal", "Gut sichtbar" };

            /// <summary>
            /// Each call returns a new pen. The default branch returns null, but ConvertFrom checks
            /// the value before every call.
            /// </summary>
            private static DrawingPen CreatePen(VisibilenessOld v)
            {
                switch (v)
                {
                    case VisibilenessOld.Invisible:
                        return new DrawingPen(DrawingColor.Transparent, 1);
                    case VisibilenessOld.Normal:
                        return new DrawingPen(DrawingColor.Gray, 1);
                    case VisibilenessOld.HighVis:
                        return new DrawingPen(DrawingColor.DimGray, 2);
                    default:
                        return null;
                }
            }

            /// <summary>
            /// The level is inferred from the pen, not matched exactly. A null pen or alpha 0
            /// counts as invisible, a width above 1 as high visibility, and anything else as
            /// normal. For example, any visible pen of width 3 becomes HighVis.
            /// </summary>
            private static VisibilenessOld GetLevel(DrawingPen pen)
            {
                if (pen == null || pen.Color.A == 0)
                {
                    return VisibilenessOld.Invisible;
                }
                return pen.Width > 1 ? VisibilenessOld.HighVis : VisibilenessOld.Normal;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || sourceType == typeof(int) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || destinationType == typeof(int) || base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// An unknown code gives null.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Example: code 2 gives a DimGray pen of width 2, and code 5 is undefined and
                // gives null.
                if (value is int code)
                {
                    return Enum.IsDefined(typeof(VisibilenessOld), code) ? CreatePen((VisibilenessOld)code) : null;
                }
                if (value is string s)
                {
                    // The trimmed text must match a name exactly, case included. "normal" gives -1
                    // and therefore null.
                    int index = Array.IndexOf(s_Names, s.Trim());
                    return index >= 0 ? CreatePen((VisibilenessOld)index) : null;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // A null value is treated like an invisible pen, so it converts to 0 or
                // "Unsichtbar".
                if (value is DrawingPen || value == null)
                {
                    VisibilenessOld level = GetLevel(value as DrawingPen);
                    if (destinationType == typeof(int))
                    {
                        return (int)level;
                    }
                    if (destinationType == typeof(string))
                    {
                        return s_Names[(int)level];
                    }
                }
                // Other values or target types go to the base converter.
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // True limits the drop-down to the three levels; typed text is still parsed by
                // ConvertFrom.
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // New pens are built on every call, in code order 0, 1, 2.
                return new StandardValuesCollection(new object[]
                {
                    CreatePen(VisibilenessOld.Invisible), CreatePen(VisibilenessOld.Normal), CreatePen(VisibilenessOld.HighVis)
                });
            }
        }

        /// <summary>
        /// Button editor for the geocoder cache entry: after asking, deletes the cached geocoding
        /// results (global and of the open documents).
        /// </summary>
        public class DeleteLocationDbEditor : UITypeEditor
        {
            /// <summary>
            /// Modal makes the grid show a button that calls EditValue.
            /// </summary>
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (MessageBox.Show(EMApplication.CurrentForm, "Sollen alle zwischengespeicherten Geokodierungsergebnisse gelöscht werden?",
                        Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    // If the user declines, nothing is cleared and the value is returned as it
                    // came in.
                    return value;
                }
                // The global cache is cleared only once, through the first document that has a
                // GeocodeManager. If no open document has one, the global cache is not touched.
                bool globalCleared = false;
                // With no current application, the empty collection makes the loop run zero times.
                foreach (EMDocument doc in EMApplication.Current?.Documents ?? new EMDocumentCollection())
                {
                    var manager = doc.GeocodeManager;
                    if (manager == null)
                    {
                        continue;
                    }
                    if (!globalCleared)
                    {
                        manager.ClearGlobalCache();
                        globalCleared = true;
                    }
                    // Every document that has a manager loses its own cached results and its
                    // in-memory cache.
                    manager.ClearDocumentCache();
                    manager.ClearMemoryCache();
                }
                return value;
            }
        }

        /// <summary>
        /// Button editor of the additional-layers entry: after asking, forgets the remembered
        /// additional layers (the cache of "Topo-Ebenen einfügen").
        /// </summary>
        public class DeleteTopoEbenenEinfuegenCacheEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (MessageBox.Show(EMApplication.CurrentForm, "Sollen alle gemerkten zusätzlichen Ebenen gelöscht werden?",
                        Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Clears a static registry, so this works even when no document is open.
                    BriveVik.Easymap.App.Factories.Dialogs.AdditionalLayerRegistry.Clear();
                }
                return value;
            }
        }

        /// <summary>
        /// The algorithms that remove topo lines over area backgrounds, with their German names.
        /// </summary>
        public class MelraniaTopoBorderMaskAlgorithmsConverter : KlartextTypeConverter
        {
            /// <summary>
            /// Only Disabled is offered, so the grid lists a single choice.
            /// </summary>
            public MelraniaTopoBorderMaskAlgorithmsConverter()
                : base(new object[] { BriveVik.Maps.Providers.MELRANIA.Layer.MelraniaTopoBorderLayer.MaskAlgorithms.Disabled },
                    new string[] { "Deaktiviert" })
            {
            }
        }

        /// <summary>
        /// Button editor that removes the cached empty geocoding results, so those addresses are
        /// looked up again.
        /// </summary>
        public class LocationDbResetEmptyResultsEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                // Unlike the other two editors, this one asks no confirmation. Documents without a
                // GeocodeManager are skipped through the null-conditional call.
                foreach (EMDocument doc in EMApplication.Current?.Documents ?? new EMDocumentCollection())
                {
                    doc.GeocodeManager?.ClearEmptyResults();
                }
                return value;
            }
        }
    }
}
