/*
 * Exposes one legend entry, a value class, to the legend scripting language as properties and
 * functions. Many members come in German and English pairs: one carries the category, syntax and
 * condition attributes, and its twin forwards to it. Bounds, counts and sums are read from the
 * entry, which may be an interval class, a discrete class or another class entry, and values are
 * formatted through the type converter given at construction. The attribute conditions ask the
 * legend builder, when it acts as a macro-part filter, whether a part applies. The classification
 * context is fetched lazily from a provider set from outside, and the received provider is kept
 * until Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.BostonGrid;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting
{
    [DefaultResourceClass(typeof(Scripting_Resources))]
    public class WerteklasseEntryContext : BaseLegendScriptingContext
    {
        static WerteklasseEntryContext()
        {
            // Runs once for the type before its first use and registers it with the property-spec
            // type description provider.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(WerteklasseEntryContext));
        }

        public WerteklasseEntryContext(ILegendListEntry entry, TypeConverter typeConverter, LegendComponent lc)
            : base(lc)
        {
            // Entry and converter are fixed here; the class-specific views below are just casts of
            // this entry.
            Entry = entry;
            TypeConverter = typeConverter;
        }

        #region IDisposable Members

        public override void Dispose()
        {
            // Only the provider received through Klassifizierung is disposed; the
            // KlassifizierungScriptingContextProvider set from outside is left alone. Clearing the
            // field makes any later Klassifizierung call fetch a fresh one.
            if (_receivedScriptingContextProvider != null)
                _receivedScriptingContextProvider.Dispose();
            _receivedScriptingContextProvider = null;
            base.Dispose();
        }

        #endregion

        public ILegendListEntry Entry { get; private set; }

        /// <summary>
        /// Delegiert die Anwenung des Filters an den das Muster erzeugenden
        /// LegendBuilder
        /// </summary>
        protected bool IsApplicable(WellKnownMacroParts wellKnownMacroParts, bool defaultResult)
        {
            // With no legend component, or a builder that is not a filter, defaultResult decides.
            // Every caller in this class passes true, so parts stay visible unless a filtering
            // builder rejects them.
            var filter = LegendComponent?.LegendBuilder as IWellKnownMacroPartFilter;
            if (filter == null)
                return defaultResult;

            return filter.IsApplicable(wellKnownMacroParts);
        }

        /// <summary>
        /// Each view is null when Entry is not of that type; From, To and Value test the discrete
        /// view before the interval view.
        /// </summary>
        private ClassEntry WerteklasseEntry => Entry as ClassEntry;
        private IntervalClassEntry IntervallWerteklasseEntry => Entry as IntervalClassEntry;
        private DiscreteClassEntry MerkmalWerteklasseEntry => Entry as DiscreteClassEntry;

        public TypeConverter TypeConverter { get; private set; }

        private static string FormatValue(object obj, TypeConverter converter)
        {
            // Null stays null, so an open interval end can still be detected after formatting.
            // With no converter, or one that cannot produce strings, plain ToString is used. A
            // converter that throws gives "#" followed by the error resource text rather than
            // passing the exception on.
            if (null == obj)
                return null;

            string s;
            if ((converter != null) && converter.CanConvertTo(typeof(string)))
            {
                try
                {
                    s = converter.ConvertToString(obj);
                }
                catch (Exception)
                {
                    s = "#" + BriveVik.Common.Resources.TextFehler;
                }
            }
            else
                return obj.ToString();
            return s;
        }

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_FormatAnalysisValue", "P_FormatAnalysisValue_Description")]
        [Syntax(@"FormatierenAnalysewert(«wert»)")]
        [SyntaxEn(@"FormatAnalysisValue(«value»)")]
        public string FormatAnalysisValue(object obj)
        {
            // wenn TypeConverter null sein kann, dann kann hier immer ein einfacher .ToString() not formatting herhalten.
            return FormatValue(obj, TypeConverter);
        }

        //#eprop
        public string FormatierenAnalysewert(object obj)
        {
            return FormatAnalysisValue(obj);
        }


        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_PatchShape", "P_PatchShape_Description")]
        [Syntax(@"Muster")]
        [SyntaxEn(@"Patch")]
        public string Patch { get => "###"; }

        //#eprop
        public string Muster { get => Patch; }

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_Label", "P_Label_Description")]
        [Syntax(@"Bezeichnung")]
        [SyntaxEn(@"Label")]
        public string Label => Entry?.Label;

        //#eprop
        public string Bezeichnung => Label;

        /// <summary>
        /// Chooses the layout of the class-bounds macro: MultiLineLegendBuilder separates the three
        /// parts with "|" as columns, and Default joins them with spaces.
        /// </summary>
        public enum KlassengrenzeModes
        {
            Default = 0,
            MultiLineLegendBuilder = 1
        }

        //#eprop
        public KlassengrenzeModes KlassengrenzeMode
        {
            get
            {
                // The mode is worked out from the current builder type on every read, so changing
                // the builder changes the macro that Klassengrenze returns.
                if (LegendComponent?.LegendBuilder is MultiLineLegendBuilder)
                    return KlassengrenzeModes.MultiLineLegendBuilder;
                return KlassengrenzeModes.Default;
            }
        }

        private static string Get3Cols(string delimiter, string rawName1, string rawName2, string rawName3)
        {
            // Example: Get3Cols("|", "A", "B", "C") gives "{A}|{B}|{C}", with each part wrapped in
            // braces as an embedded script expression.
            return @"{" + rawName1 + @"}" + delimiter + @"{" + rawName2 + @"}" + delimiter + @"{" + rawName3 + @"}";
        }

        private static string GetBetweenTextPWithParams(string betweenTextFuncName)
        {
            // Produces a call such as ZwischenTextP("…","…","…"), passing the three resource texts
            // in the order of BetweenTextP's parameters: full range, missing lower bound, missing
            // upper bound.
            return betweenTextFuncName + @"(""" + LegendBuilders_Resources.BisUnter + @""",""" + LegendBuilders_Resources.Unter + @""",""" +
                LegendBuilders_Resources.UndMehr + @""")";
        }

        /// <summary>
        /// Returns script text, not a value. Example for German with the default mode: "{VonText}
        /// {ZwischenTextP(…)} {BisText}". In multi-line mode it gives
        /// "{VonText}|{ZwischenText}|{BisText}".
        /// </summary>
        internal static string GetKlassengrenzeMacro(KlassengrenzeModes klassengrenzeMode, bool de)
        {
            // Die Beschriftung ist abhängig von Von-Text und Bis-Text: "Von Von-Text ZwischenText Bis-Text"
            if (de)
            {
                // The multi-line form refers to the plain between-text property, which takes its
                // texts from the builder. The default form embeds a parameterised call that
                // carries the resource texts.
                if (klassengrenzeMode == KlassengrenzeModes.MultiLineLegendBuilder)
                    return Get3Cols("|", "VonText", "ZwischenText", "BisText");
                return Get3Cols(" ", "VonText", GetBetweenTextPWithParams("ZwischenTextP"), "BisText");
            }

            if (klassengrenzeMode == KlassengrenzeModes.MultiLineLegendBuilder)
                return Get3Cols("|", "FromText", "BetweenText", "ToText");
            return Get3Cols(" ", "VonText", GetBetweenTextPWithParams("BetweenTextP"), "BisText");
        }

        /// <summary>
        /// Named by the Condition strings of the attributes below rather than called directly.
        /// </summary>
        private bool ShowKlassengrenze => IsApplicable(WellKnownMacroParts.ShowKlassengrenzen, true);

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_Klassengrenze", "P_Klassengrenze_Description", Condition = "ShowKlassengrenze")]
        [ExpressionContent(ExpressionContentTypes.Expression)]
        [Syntax(@"Klassengrenze")]
        [SyntaxEn(@"ClassRangeLimit")]
        public string Klassengrenze => GetKlassengrenzeMacro(KlassengrenzeMode, true);

        //#eprop
        public string ClassRangeLimit => GetKlassengrenzeMacro(KlassengrenzeMode, false);

        private static bool IsEmptyIntervalEndpoint(object obj)
        {
            // Only null counts as an open end; zero or an empty string are real bounds.
            return null == obj;
        }

        //#efunc
        public string BetweenTextP(string textAToB, string textBelowB, string textAboveA)
        {
            // Only interval classes have bounds; for any other entry the between text is null.
            if (IntervallWerteklasseEntry == null)
                return null;

            return GetInternalBetweenText(textAToB, textBelowB, textAboveA, IntervallWerteklasseEntry.From, IntervallWerteklasseEntry.To);
        }

        private static string GetInternalBetweenText(string textAToB, string textBelowB, string textAboveA, object from, object to)
        {
            // Starts with the full-range text and replaces it according to which end is missing.
            // Example: from null and to 10 give textBelowB; from 5 and to null give textAboveA;
            // both null give an empty string; both set keep textAToB.
            var result = textAToB;
            if (IsEmptyIntervalEndpoint(from) && IsEmptyIntervalEndpoint(to))
            {
                result = string.Empty;
            }
            else if (IsEmptyIntervalEndpoint(from)) // untere Bereichsgrenze fehlt
            {
                result = textBelowB;
            }
            else if (IsEmptyIntervalEndpoint(to)) // obere Bereichsgrenze fehlt
            {
                result = textAboveA;
            }

            return result;
        }

        //#efunc
        public string ZwischenTextP(string textABisB, string textUnterB, string textUeberA)
        {
            return BetweenTextP(textABisB, textUnterB, textUeberA);
        }


        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_BetweenText", "P_BetweenText_Description", Condition = "ShowKlassengrenze")]
        [Syntax(@"ZwischenText")]
        [SyntaxEn(@"BetweenText")]
        public string BetweenText
        {
            get
            {
                // A multi-line builder supplies its own configurable texts, mapped in order to the
                // full-range, missing-lower and missing-upper cases. Any other builder gets the
                // same resource texts as the Klassengrenze macro.
                var ml = LegendComponent?.LegendBuilder as MultiLineLegendBuilder;
                if (ml != null)
                    return BetweenTextP(ml.TextZwischen, ml.TextEmptyVon, ml.TextEmptyBis);
                return BetweenTextP(LegendBuilders_Resources.BisUnter, LegendBuilders_Resources.Unter, LegendBuilders_Resources.UndMehr);
            }
        }

        //#eprop
        public string ZwischenText { get => BetweenText; }

        /// <summary>
        /// Discrete classes hide From and To in favour of Value, although From and To still return
        /// the discrete value when read.
        /// </summary>
        private bool ShowFromTo => ShowKlassengrenze && MerkmalWerteklasseEntry == null;

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_From", "P_From_Description", Condition = "ShowFromTo")]
        [Syntax(@"Von")]
        [SyntaxEn(@"From")]
        public object From
        {
            get
            {
                object result = null;

                // For a discrete class From and To both return its single value, so a template
                // written for ranges still produces text. Entries of other kinds give null.
                if (MerkmalWerteklasseEntry != null)
                    result = MerkmalWerteklasseEntry.Value;
                else if (IntervallWerteklasseEntry != null)
                    result = IntervallWerteklasseEntry.From;

                return result;
            }
        }

        //#eprop
        public object Von => From;

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_FromText", "P_FromText_Description", Condition = "ShowFromTo")]
        [Syntax(@"VonText")]
        [SyntaxEn(@"FromText")]
        public string FromText => FormatAnalysisValue(From);

        //#eprop
        public string VonText => FromText;

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_To", "P_To_Description", Condition = "ShowFromTo")]
        [Syntax(@"Bis")]
        [SyntaxEn(@"To")]
        public object To
        {
            get
            {
                object result = null;

                // Mirrors From, but returns the upper bound for interval classes.
                if (MerkmalWerteklasseEntry != null)
                    result = MerkmalWerteklasseEntry.Value;
                else if (IntervallWerteklasseEntry != null)
                    result = IntervallWerteklasseEntry.To;

                return result;
            }
        }

        //#eprop
        public object Bis => To;

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_ToText", "P_ToText_Description", Condition = "ShowFromTo")]
        [Syntax(@"BisText")]
        [SyntaxEn(@"ToText")]
        public string ToText => FormatAnalysisValue(To);

        //#eprop
        public string BisText => ToText;

        private bool ShowValue => ShowKlassengrenze && MerkmalWerteklasseEntry != null;

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_Value", "P_Value_Description", Condition = "ShowValue")]
        [Syntax(@"Wert")]
        [SyntaxEn(@"Value")]
        public object Value
        {
            get
            {
                // Only discrete classes carry a single value; interval and other entries return
                // null here.
                var value = MerkmalWerteklasseEntry;
                if (value != null)
                    return value.Value;
                return null;
            }
        }

        //#eprop
        public object Wert => Value;

        //#eprop
        [CategoryResAttribute("Cat_Werteklasse")]
        [LTPropertyResAttribute("P_ValueText", "P_ValueText_Description", Condition = "ShowValue")]
        [Syntax(@"WertText")]
        [SyntaxEn(@"ValueText")]
        public string ValueText
        {
            get
            {
                var value = MerkmalWerteklasseEntry;
                if (value != null)
                    return FormatAnalysisValue(value.Value);

                // For an interval class the text falls back to the two formatted bounds: 5 and 10
                // give "5-10". A missing bound formats to null and concatenates as empty, so from
                // null and to 10 give "-10".
                if (IntervallWerteklasseEntry != null)
                {
                    // Wenn wir hier sind, wurde beim einfügen der Klassenbezeichnung, die auch Klassengrenzen
                    // auflisten könnte ein Wert abgefragt, welcher in Intervallklassen gar nicht vorhanden ist. Wenn Klassengrenze schon verwendet
                    // wird, ist das ein wenig überflüssig.
                    // Locker ignorieren.
                    return FromText + "-" + ToText;
                }

                return null;
            }
        }

        //#eprop
        public string WertText => ValueText;

        #region Statistik

        /// <summary>
        /// Keyed on ShowBelegung only; the sum members use their own part.
        /// </summary>
        private bool ShowCounts => IsApplicable(WellKnownMacroParts.ShowBelegung, true);

        //#eprop
        [CategoryResAttribute("Cat_Statistik")]
        [LTPropertyResAttribute("P_Count", "P_Count_Description", Condition = "ShowCounts")]
        [Syntax(@"Anzahl")]
        [SyntaxEn(@"Count")]
        public uint? Count => (uint?)WerteklasseEntry?.Statistics?.HitCount;

        //#eprop
        public uint? Anzahl => Count;

        //#eprop
        [CategoryResAttribute("Cat_Statistik")]
        [LTPropertyResAttribute("P_CountProportional", "P_CountProportional_Description", Condition = "ShowCounts")]
        [ExpressionContent(ExpressionContentTypes.Expression)]
        [Syntax(@"AnzahlAnteilig")]
        [SyntaxEn(@"CountProportional")]
        public string CountProportional
        {
            get
            {
                // Returns script text rather than a number: the class count times 100 divided by
                // the classification's total, formatted with the pattern "0.0" and followed by
                // "%". Example: a count of 25 out of 200 evaluates to 12.5 in that pattern.
                var total = "Classification.Count";
                var fs = @"{CFormat(Count*Val(100)/" + total + ",\"0.0\")}%";
                return fs;
            }
        }

        //#eprop
        public string AnzahlAnteilig
        {
            get
            {
                // Builds the same expression from the German member names, so its evaluation
                // relies on Klassifizierung resolving to a context.
                var total = "Klassifizierung.Anzahl";
                var fs = @"{CFormat(Anzahl*Wert(100)/" + total + ",\"0.0\")}%";
                return fs;
            }
        }

        /// <summary>
        /// Sum and SumPercental both use this one condition, keyed on ShowKlassensummeAbsolut.
        /// </summary>
        private bool ShowSum => IsApplicable(WellKnownMacroParts.ShowKlassensummeAbsolut, true);

        //#eprop
        [CategoryResAttribute("Cat_Statistik")]
        [LTPropertyResAttribute("P_Sum", "P_Sum_Description", Condition = "ShowSum")]
        [Syntax(@"Summe")]
        [SyntaxEn(@"Sum")]
        public double? Sum => WerteklasseEntry?.Statistics?.Sum;

        //#eprop
        public double? Summe => Sum;

        //#eprop
        [CategoryResAttribute("Cat_Statistik")]
        [LTPropertyResAttribute("P_SumPercentual", "P_SumPercentual_Description", Condition = "ShowSum")]
        [Syntax(@"SummeProzentual")]
        [SyntaxEn(@"SumPercental")]
        public double? SumPercental => WerteklasseEntry?.Statistics?.PercentualSum;

        //#eprop
        public double? SummeProzentual => SumPercental;

        #endregion

        #region BostonGrid

        /// <summary>
        /// The BostonGrid functions are offered only when the legend provider is a
        /// BostonGridFlaechenfaerbung.
        /// </summary>
        private bool ShowBostonGridFunctions => LegendComponent?.LegendProvider is BostonGridFlaechenfaerbung;

        //#efunc
        [CategoryResAttribute("Cat_SpezialBostonGrid")]
        [LTPropertyResAttribute("F_BostonGridValue", "F_BostonGridValue_Description", Condition = "ShowBostonGridFunctions")]
        [Syntax(@"BostonGridWert(«wert», «dimension»)")]
        [SyntaxEn(@"BostonGridValue(«value», «dimension»)")]
        [SyntaxParam(@"BostonGridWert(Von,2)")]
        [SyntaxParamEn(@"BostonGridValue(From,2)")]
        public object BostonGridValue(object obj, int i)
        {
            // The dimension picks the component: 1 or less gives X, and 2 or more gives Y. For
            // example, BostonGridValue(From, 2) gives the Y part of the lower bound. Values that
            // are not vectors, null included, come back unchanged.
            var result = obj as VectorValue;
            if (result != null)
            {
                if (i > 1)
                    return result.ValueY;
                return result.ValueX;
            }
            return obj;
        }

        //#efunc
        public object BostonGridWert(object obj, int i)
        {
            return BostonGridValue(obj, i);
        }

        //#eprop
        public TypeConverter GetBostonGridTypeConverter(int i)
        {
            // Uses the same split as BostonGridValue, so i = 2 formats Y with ConverterY. A
            // converter that is not a VectorFormatter serves both dimensions.
            var vsc = TypeConverter as VectorFormatter;
            if (vsc == null)
                return TypeConverter;
            if (i >= 2)
                return vsc.ConverterY;
            return vsc.ConverterX;
        }

        //#efunc
        [CategoryResAttribute("Cat_SpezialBostonGrid")]
        [LTPropertyResAttribute("F_BostonGridValueText", "F_BostonGridValueText_Description", Condition = "ShowBostonGridFunctions")]
        [Syntax(@"BostonGridWertText(«wert», «dimension»)")]
        [SyntaxEn(@"BostonGridValueText(«value», «dimension»)")]
        [SyntaxParam(@"BostonGridWertText(Von,2)")]
        [SyntaxParamEn(@"BostonGridValueText(From,2)")]
        public string BostonGridValueText(object obj, int i)
        {
            // The component and the converter are picked with the same i, so a value is always
            // formatted by its own dimension's converter.
            return FormatValue(BostonGridValue(obj, i), GetBostonGridTypeConverter(i));
        }

        //#efunc
        public string BostonGridWertText(object obj, int i)
        {
            return BostonGridValueText(obj, i);
        }

        //#efunc
        [CategoryResAttribute("Cat_SpezialBostonGrid")]
        [LTPropertyResAttribute("F_BostonGridBetweenText", "F_BostonGridBetweenText_Description", Condition = "ShowBostonGridFunctions")]
        [Syntax(@"BostonGridZwischenText(«dimension»)")]
        [SyntaxEn(@"BostonGridBetweenText(«dimension»)")]
        [SyntaxParam(@"BostonGridZwischenText(2)")]
        [SyntaxParamEn(@"BostonGridBetweenText(2)")]
        public string BostonGridBetweenText(int i)
        {
            // Open ends are judged separately for each dimension, since a null bound stays null. A
            // bound present in X but missing in Y can therefore produce different between texts
            // for i = 1 and i = 2.
            var from = BostonGridValue(From, i);
            var to = BostonGridValue(To, i);

            // Text sources are chosen the same way as in BetweenText.
            var lb = LegendComponent?.LegendBuilder as MultiLineLegendBuilder;
            if (lb != null)
                return GetInternalBetweenText(lb.TextZwischen, lb.TextEmptyVon, lb.TextEmptyBis, from, to);
            return GetInternalBetweenText(LegendBuilders_Resources.BisUnter, LegendBuilders_Resources.Unter, LegendBuilders_Resources.UndMehr, from, to);
        }

        //#efunc
        public string BostonGridZwischenText(int i)
        {
            return BostonGridBetweenText(i);
        }

        #endregion

        /// <summary>
        /// Kann von außen gesetzt werden. Stellt den BescheibungsScriptingContext zur angegebenen Aktualität zur Verfügung
        /// </summary>
        public IScriptingContextProvider KlassifizierungScriptingContextProvider { get; set; }

        //#prop
        [CategoryThis]
        [LTPropertyResAttribute("P_Classification", "P_Classification_Description")]
        [Syntax(@"Klassifizierung")]
        [SyntaxEn(@"Classification")]
        public BaseKlassifizierungDescriptionContext Klassifizierung
        {
            get
            {
                // Without a provider set from outside there is no classification context, and
                // scripts that read Klassifizierung or Classification get null.
                if (KlassifizierungScriptingContextProvider == null)
                    return null;

                // A received provider is reused for the life of this context and released only in
                // Dispose. A null result from GetScriptingContext is not cached, so the lookup is
                // tried again on the next read.
                if (_receivedScriptingContextProvider != null)
                    return _receivedScriptingContextProvider.ReceivedContext as BaseKlassifizierungDescriptionContext;

                _receivedScriptingContextProvider = ReceivedScriptingContextProvider.GetScriptingContext(KlassifizierungScriptingContextProvider);

                return _receivedScriptingContextProvider?.ReceivedContext as BaseKlassifizierungDescriptionContext;
            }
        }

        //#prop
        public BaseKlassifizierungDescriptionContext Classification => Klassifizierung;

        /// <summary>
        /// Holds the provider received by Klassifizierung between reads; this context owns it and
        /// disposes it.
        /// </summary>
        private ReceivedScriptingContextProvider _receivedScriptingContextProvider;

        internal static IEnumerable<string> GetStatisticsDependentMacros()
        {
            // Gives the German and English names of the count, sum and percentual-sum members, the
            // ones backed by the entry's Statistics.
            yield return @"Anzahl";
            yield return @"Count";
            yield return @"Summe";
            yield return @"Sum";
            yield return @"SumPercental";
            yield return @"SummeProzentual";
        }
    }
}
