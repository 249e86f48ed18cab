/*
 * Searches the attribute values of map objects below a root component and lets the user step
 * through the hits one at a time. Initialize creates a non-modal SearchDlg. The dialog's Changed
 * event copies the pattern and options into this instance and calls ManualStartSearch, which walks
 * the component tree with RecursiveCall and CollectSearchResults to fill m_results. Each step to
 * the next hit advances nCurrentSearchResult and scrolls the map if the hit lies outside the host
 * area. It then either repaints a crosshair or zooms to the hit, and the marking itself is drawn
 * from the host's CustomPaint event, which SearchedRoot attaches and detaches. Autocomplete
 * suggestions come from a second tree walk over the Name and Text properties of layer elements.
 */
#define TRACE
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BriveVik.Common;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.Dialogs;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.Easymap.Controls.Suche
{
    using WindowlessComponents = global::BriveVik.WindowlessComponents;
    /// <summary>
    /// Such-Werkzeug für Obkjektattribute der aktuell dargestellten Kartendarstellungsobjekte.
    /// Der Such-Dialog wird öffentlich verwendet über seine Schnittstelle IIteratingSerch.
    /// </summary>
    /// <postcondition><c>m_searchedRoot</c> ist der Wurzelcontainer des zu suchenden Baumes.</postcondition>
    /// <postcondition><c>LazyComparison</c> ist <c>false</c> falls <c>WholeWordMatch</c> true ist.</postcondition>
    /// <invariant><c>LazyComparition</c> and <c>WholeWordMatch</c> sind reziprok</invariant>
    /// <invariant><c>m_resultSort</c> definiert die Reihenfolge der Suchresultate.</invariant>
    /// <invariant><c>m_strSearchNorm</c> ist die normalisierte Variante von <c>m_strSearch</c>.</invariant>
    public class StdSearch : IIteratingSerch, IDisposable
    {
        /// <summary>
        /// Decides which layers CollectSearchResults scans. Null lets every virtual-child-providing
        /// layer be scanned. A false result skips that layer but still returns true, so the tree
        /// walk goes on.
        /// </summary>
        public System.Predicate<IVirtualChildProvidingLayer> IncludeLayer { get; set; } = DefaultIncludeLayer;
        /// <summary>
        /// Hits of the last search, in the order the user steps through them. Null until Initialize
        /// or ManualStartSearch creates it. ManualWeitersuchen, ManualAbbrechen and
        /// ExternalAddResults read it without a null check.
        /// </summary>
        private List<WindowlessComponent> m_results;
        private WindowlessComponent m_searchedRoot;
        /// <summary>
        /// Host whose CustomPaint event currently carries mapObjectContainer1_PaintMark. It is kept
        /// so the handler can be removed from that same host when the root changes.
        /// </summary>
        private IInteractiveWindowlessHost m_boundWindowlessHost;
        private SearchDlg m_dlg;
        private SearchResultSort m_resultSort;
        public event SearchResultsHandler SearchResultsCollected;
        private string m_strSearch;
        /// <summary>
        /// Recomputed by the SearchPattern setter. Match uses it instead of m_strSearch whenever
        /// LazyComparison is on.
        /// </summary>
        private string m_strSearchNorm; // Normalisierte Variante des Suchmuster
        /// <summary>
        /// Soll die Suche das Muster als LIKE-Muster "abfragen"?
        /// </summary>
        private bool m_bUseLikeSyntax;
        /// <summary>
        /// Soll die Suche das Muster als ganzes Wort behandeln?
        /// </summary>
        private bool m_bWholeWord;
        /// <summary>
        /// Soll die Suche unabhängig von Groß- und Kleinschreibung sein?
        /// </summary>
        private bool m_bIgnoreCase;
        /// <summary>
        /// <c>true</c> wenn (1.) Umlaute normalisiert werden sollen; (2.) unnötige Sonderzeichen wie
        /// '.', '-' usw., aus Suchanfragen und Suchattributen entfernt werden sollen.
        /// </summary>
        private bool m_bLazyComparison;
        /// <summary>
        /// Crosslines draws a full-width and a full-height line through the current hit. Any other
        /// value zooms to the hit and draws it highlighted.
        /// </summary>
        private SearchIndications m_searchIndication = SearchIndications.Crosslines;
        /// <summary>
        /// Prefix of the autocomplete request being served. It is set only while
        /// dlg_AutoCompleteRequested runs and is reset to null afterwards.
        /// </summary>
        private string m_currAutoCompletePrefix;
        /// <summary>
        /// -1, like any value up to zero, leaves the number of hits unlimited.
        /// </summary>
        private int m_maxResults = -1; // MaxResults

        /// <summary>
        /// Removes the crosshair of the current hit and detaches the paint handler, while the
        /// results and the current index are kept. Only the host reference is cleared, not
        /// m_searchedRoot, so marks are drawn again only after SearchedRoot is assigned anew.
        /// </summary>
        public void ForceHideMark()
        {
            if (m_boundWindowlessHost != null)
            {
                // Queues a repaint of the crosshair strips. Because the handler is removed next,
                // that repaint draws the map without the lines.
                InvalidateCurrentMark();
                m_boundWindowlessHost.CustomPaint -= mapObjectContainer1_PaintMark;
            }
            m_boundWindowlessHost = null;
        }

        private Pen m_penMark = Pens.Black;
        /// <summary>
        /// Index into m_results of the hit being shown; -1 means no hit is current. Every reader
        /// checks the range before indexing.
        /// </summary>
        private int nCurrentSearchResult = -1;

        public StdSearch()
        {
        }

        /// <summary>
        /// Clearing the subscriber lists and setting SearchedRoot to null also removes the paint
        /// handler from the host. After that the host no longer reaches this instance through
        /// CustomPaint.
        /// </summary>
        public void Dispose()
        {
            CancelSearch = null;
            SearchResultsCollected = null;
            SearchedRoot = null;
            if (m_dlg != null)
            {
                m_dlg.Dispose();
            }
        }

        /// <summary>
        /// MapObjectContainer der durchsucht wird
        /// </summary>
        public WindowlessComponent SearchedRoot
        {
            get { return m_searchedRoot; }
            // Moves the paint handler from the old host to the new one. A null root, or a root
            // whose Control is not an IInteractiveWindowlessHost, leaves no handler attached and
            // m_boundWindowlessHost null.
            set
            {
                if (m_boundWindowlessHost != null)
                {
                    m_boundWindowlessHost.CustomPaint -= mapObjectContainer1_PaintMark;
                }
                m_searchedRoot = value;
                m_boundWindowlessHost = m_searchedRoot?.Control as IInteractiveWindowlessHost;
                if (m_boundWindowlessHost != null)
                {
                    m_boundWindowlessHost.CustomPaint += mapObjectContainer1_PaintMark;
                }
            }
        }

        /// <summary>
        /// Steuert die Reihenfolge der Suchresultate.
        /// </summary>
        public SearchResultSort SearchResultSort
        {
            get { return m_resultSort; }
            set { m_resultSort = value; }
        }

        /// <summary>
        /// Anzahl der Suchresultate nach denen die Suche abgebrochen wird. Ist der Wert nicht positiv,
        /// wird die Suche nicht abgebrochen.
        /// </summary>
        public int MaxResults
        {
            get { return m_maxResults; }
            set { m_maxResults = value; }
        }

        /// <summary>
        /// Der Wert wird aus dem Suchdialog geholt.
        /// </summary>
        public string SearchPattern
        {
            get { return m_strSearch; }
            // Keeps m_strSearchNorm in step with the pattern; a null pattern gives a null
            // normalized form.
            set
            {
                m_strSearch = value;
                m_strSearchNorm = Normalize(m_strSearch);
            }
        }

        /// <summary>
        /// When true, Match hands the pattern to the Visual Basic Like operator with text
        /// comparison. That check comes before whole-word and substring matching and ignores the
        /// IgnoreCase setting.
        /// </summary>
        public bool UseLikeSyntax
        {
            get { return m_bUseLikeSyntax; }
            set
            {
                m_bUseLikeSyntax = value;
            }
        }

        /// <summary>
        /// Der Wert wird aus dem Suchdialog geholt.
        /// </summary>
        public bool WholeWordMatch
        {
            get { return m_bWholeWord; }
            set
            {
                m_bWholeWord = value;
            }
        }

        /// <summary>
        /// Der Wert wird aus dem Suchdialog geholt.
        /// </summary>
        public bool IgnoreCase
        {
            get { return m_bIgnoreCase; }
            set
            {
                m_bIgnoreCase = value;
            }
        }

        /// <summary>
        /// Der Wert wird aus dem Suchdialog geholt.
        /// </summary>
        public bool LazyComparison
        {
            get { return m_bLazyComparison; }
            set
            {
                m_bLazyComparison = value;
            }
        }

        public SearchIndications SearchIndication
        {
            get { return m_searchIndication; }
            set { m_searchIndication = value; }
        }

        /// <summary>
        /// Standardmäßig alle geographischen Schichten, ausgenommen Grenzschichten ohne Topologie.
        /// </summary>
        public static bool DefaultIncludeLayer(IVirtualChildProvidingLayer vcpl)
        {
            // Only geographic layers qualify. A dead border layer is skipped unless its logical
            // layer is also a topological border layer.
            GeographicLayer gl = vcpl as GeographicLayer;
            if (gl == null)
            {
                return false;
            }
            if ((gl.LogicalLayer is ILogicalDeadBorderLayer) && !(gl.LogicalLayer is ILogicalTopoBorderLayer))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Normalisiert die gegebene Zeichenkette auf eine nicht kultur-/sprachspezifische Form;
        /// dadurch reduziert sich sich die Anforderung an Sonderformen der und Einschränkungen in der
        /// Suche, indem u.a. kultur-/sprachspezifische Zeichen wie â,å,ä,ö,ü auf ASCII-Zeichen
        /// reduziert werden.
        /// </summary>
        /// <param name="s">Die zu normalisierende Zeichenkette.</param>
        /// <returns>Eine dedizierte Zeichenkette.</returns>
        private static string Normalize(string s)
        {
            // Removes every non-word character (\W keeps letters, digits and underscore, and drops
            // spaces), replaces diacritics and lower-cases with the invariant culture. Example:
            // "St. Gallen-Ost" loses the dot, the space and the hyphen to become "StGallenOst",
            // then "stgallenost".
            if (s == null)
            {
                return null;
            }

            // Sonderzeichen entfernen
            String result = Regex.Replace(s, @"\W", string.Empty);

            /* Sehr grosse Effizientsteigerung */
            if (result.CouldContainDiacritics())
            {
                // The replacement runs only for strings that the CouldContainDiacritics pre-check
                // does not rule out.
                result = result.ReplaceDiacritics(true);
            }

            result = result.ToLowerInvariant();

            return result;
        }

        /// <summary>
        /// Tests one attribute text against the pattern. With LazyComparison both sides are
        /// normalized, so the pattern "st gallen" (normalized "stgallen") finds "St.Gallen" (also
        /// "stgallen"). Otherwise the raw pattern is compared against the raw text. Like syntax is
        /// checked first, then whole word, then substring containment.
        /// </summary>
        private bool Match(String s)
        {
            string sSearch = LazyComparison ? m_strSearchNorm : m_strSearch;

            // An empty pattern matches nothing, and so does one that normalizes to empty, such as
            // "--" under lazy comparison.
            if (string.IsNullOrEmpty(sSearch))
            {
                return false;
            }

            if (LazyComparison)
            {
                s = Normalize(s);
            }
            if (UseLikeSyntax)
            {
                return LikeOperator.LikeString(s, sSearch, CompareMethod.Text);
            }
            // Whole word here means the entire attribute value, compared with the current culture:
            // "Bern" matches "Bern" but not "Bern Nord". Case is ignored only when IgnoreCase is
            // set.
            if (m_bWholeWord)
                return s.Equals(sSearch, this.m_bIgnoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
            else if (m_bIgnoreCase)
                return s.ToLower().Contains(sSearch.ToLower());
            else
                return s.Contains(sSearch);
        }

        /// <summary>
        /// Gibt <c>true</c> zurück, wenn irgendein Eigenschaftswert dem Suchmuster entspricht.
        /// </summary>
        /// <param name="properties">Die zu prüfenden Eigenschaftswerte.</param>
        /// <returns><c>true</c> bei einem Treffer.</returns>
        private bool Match(object[] properties)
        {
            // Returns at the first property whose text matches. Null entries are skipped, so a row
            // of only nulls never matches.
            for (int i = 0; i < properties.Length; i++)
            {
                // skip Null-values
                if (properties[i] == null)
                {
                    continue;
                }
                String s = properties[i].ToString();
                if (Match(s))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A column descriptor carries its own Hidden flag. Any other descriptor is judged by
        /// LogicalLayerDataSource.HideColumn.
        /// </summary>
        private static bool IsHidden(PropertyDescriptor pd)
        {
            ColumnPropertyDescriptor cpd = pd as ColumnPropertyDescriptor;
            if (cpd != null)
            {
                return cpd.Hidden;
            }
            return LogicalLayerDataSource.HideColumn(pd);
        }

        /// <summary>
        /// Decides whether a column takes part in the search. Search hints come from the analysis
        /// of an analysis layer or from the logical layer of a geographic layer; the latter wins
        /// when a layer is both. Without hints, Boolean, Double and float columns and hidden
        /// columns are left out.
        /// </summary>
        private bool FilterProperty(IVirtualChildProvidingLayer vcpl, PropertyDescriptor pd)
        {
            ILayerSearchHints ss = null;
            IAnalysisLayer an = vcpl as IAnalysisLayer;
            if (an != null)
            {
                ss = an.Analysis as ILayerSearchHints;
            }
            GeographicLayer gl = vcpl as GeographicLayer;
            if (gl != null)
            {
                ss = gl.LogicalLayer as ILayerSearchHints;
            }
            if (ss != null)
            {
                return ss.IncludeInSearch(pd);
            }
            else
            {
                return pd.PropertyType != typeof(Boolean)
                    && pd.PropertyType != typeof(Double)
                    && pd.PropertyType != typeof(float) && !IsHidden(pd);
            }
        }

        /// <summary>
        /// Builds the set of searched columns once per layer from the data source's item
        /// properties, filtered by FilterProperty. The cast requires the data source to implement
        /// ITypedList.
        /// </summary>
        private PropertyDescriptorCollection GetSearchedProperties(IVirtualChildProvidingLayer gl, IDataSource ds)
        {
            return new PropertyDescriptorCollection(
                ((ITypedList)ds)
                .GetItemProperties(null)
                .Cast<PropertyDescriptor>()
                .Where(
                    (_pd) =>
                         FilterProperty(gl, _pd)
                )
                .ToArray()
            );
        }

        /// <summary>
        /// Returns the descriptor whose name equals the key column name exactly, or null if there
        /// is none. In that case CollectSearchResults falls back to ILayerElement.Key.
        /// </summary>
        private PropertyDescriptor GetKeyProperty(IDataSource ds, string keyColumnName)
        {
            return ((ITypedList)ds)
            .GetItemProperties(null)
            .Cast<PropertyDescriptor>()
            .Where(
                (_pd) =>
                     _pd.Name == keyColumnName
            )
            .FirstOrDefault();
        }

        /// <summary>
        /// Callback for RecursiveCall, run for each component below the root; its return value
        /// steers the walk. Deleted components and reaching MaxResults return false. For every
        /// scanned layer it reads the rows, matches them on the searched columns and maps them by
        /// key to their virtual child. A child is kept only if it is located, visible and reachable
        /// by CanZoomTo.
        /// </summary>
        protected bool CollectSearchResults(IWindowlessComponent wc, object info)
        {
            if (wc.Deleted)
            {
                return false;
            }

            // Components that are not layers are not searched themselves but return true, so
            // RecursiveCall carries on.
            IVirtualChildProvidingLayer gl = wc as IVirtualChildProvidingLayer;
            if (gl == null)
            {
                // recursive call
                return true;
            }
            if (IncludeLayer != null && !IncludeLayer(gl))
            {
                // recursive call
                return true;
            }
            // The data source must have a key column, because the key is how a matching row is
            // mapped back to its map object. A layer without one throws.
            IDataSource ds_Gl = gl.ToDataSource();
            string keyColumnName = ds_Gl.GetKeyColumnName();
            if (ds_Gl == null || string.IsNullOrEmpty(keyColumnName))
            {
                throw new Exception("130620131258: StdSearch.CollectSearchResults: GeographicLayer returned list which isn't a keylist.");
            }

            PropertyDescriptorCollection pdsc = GetSearchedProperties(gl, ds_Gl);
            PropertyDescriptor pdKey = GetKeyProperty(ds_Gl, keyColumnName);
            // With LayerReversed the rows are read from last to first, and ManualStartSearch then
            // reverses the whole list. Example: layer L1 with rows a, b and layer L2 with rows c,
            // d are collected as b, a, d, c. After the reversal this becomes c, d, a, b: layers
            // come out reversed while rows keep their order.
            bool reversed = (this.SearchResultSort == SearchResultSort.LayerReversed);
            for (uint i = 0; i < ds_Gl.Count; i++)
            {
                // Checked before each row, and each row adds at most one hit, so a positive
                // MaxResults is never exceeded during a search.
                if (MaxResults > 0 && m_results.Count >= MaxResults)
                {
                    break;
                }
                // For Count 5, i = 0 gives j = 4 and i = 4 gives j = 0.
                uint j = reversed?(uint) ds_Gl.Count - i - 1:i;
                // get data object
                Object o = ds_Gl[(int)j];
                // Values of all searched columns for this row. A layer without searched columns
                // gives an empty list, and none of its rows can match.
                ArrayList arProperties = new ArrayList();
                for (int l = 0; l < pdsc.Count; l++)
                {
                    arProperties.Add(pdsc[l].GetValue(o));
                }
                if (arProperties.Count == 0)
                {
                    continue;
                }
                // SearchResult preemption (Text or Sachdaten)
                if (!Match(arProperties.ToArray()))
                {
                    continue;
                }
                // The key comes from the key column if it was found, otherwise from the row itself
                // when the row is a layer element.
                object key = null;
                if (pdKey != null)
                {
                    key = pdKey.GetValue(o);
                }
                else if (o is ILayerElement)
                {
                    key = ((ILayerElement)o).Key;
                }
                else
                {
                    // ? geht das überhaupt?
                    Debug.Fail("130620131256: StdSearch.CollectSearchResults()");
                }
                if (key != null)
                {
                    // A row counts as a hit only if its map object exists and has a non-empty
                    // location. For a map object wrapper it also needs an element that is at least
                    // partly visible and has a representative point, which CurrentMark uses to
                    // place the crosshair.
                    IVirtualChild wo = gl.GetVChild(key);
                    if (wo != null)
                    {
                        if (wo.Location.IsEmpty())
                        {
                            continue;
                        }
                        MapObjectWrapper mow = wo as MapObjectWrapper;
                        if (mow != null)
                        {
                            if (mow.Element == null)
                            {
                                continue;
                            }
                            if (!mow.Element.PartiallyVisible)
                            {
                                continue;
                            }
                            if (mow.Element.RepresentativePoint.IsEmpty)
                            {
                                continue;
                            }
                        }
                        WindowlessComponent wcs = wo as WindowlessComponent;
                        // Hits whose location lies outside the visible part of an enclosing
                        // container are dropped; see CanZoomTo.
                        if (wcs != null && CanZoomTo(wcs))
                        {
                            m_results.Add(wcs);
                        }
                    }
                }
            }

            // recursive call - bis Ende der Selektionsliste (Anzahl Suchtreffer) erreicht ist
            bool result = true;
            // Returning false tells RecursiveCall that no more results are wanted once the limit
            // is reached.
            if (MaxResults > 0 && m_results.Count >= MaxResults)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Tells whether the element's style shows it at the current scale. Without a
        /// scale-dependent style or an enclosing GeographicArea the element counts as visible. The
        /// scale factor f becomes a denominator as 1/f truncated to int; for example f = 1/2048
        /// gives 2048, which must lie within ScaleDenominatorMin to ScaleDenominatorMax inclusive.
        /// </summary>
        private static bool IsZoomabhängigSichtbar(MapObjectWrapper mow)
        {
            IHasStyle shs = mow.Element as IHasStyle;
            if (shs == null)
            {
                return true;
            }
            IScaleDependentStyle sd = shs.GetStyle() as IScaleDependentStyle;
            if (sd == null)
            {
                return true;
            }
            GeographicArea ga = mow.FindTypedParent<GeographicArea>();
            if (ga == null)
            {
                return true;
            }
            double f = ga.GetScaleForVisibilityIntervalCheck(null);
            int dist = (int)(1 / f);
            if (sd.ScaleDenominatorMin <= dist && dist <= sd.ScaleDenominatorMax)
            {
                // sichtbar
                return true;
            }
            else
            {
                // unsichtbar
                return false;
            }
        }

        /// <summary>
        /// Ermittelt die betrachteten Eigenschaften eines Layer-Element.
        /// </summary>
        /// <param name="someElem">Element der aktuellen Schicht.</param>
        /// <returns>Eine Menge an Eigenschaftbeschreibungen.</returns>
        private static PropertyDescriptor[] GetCheckedAutoCompleteProps(ILayerElement someElem)
        {
            // Takes from the element's type descriptor only the properties named in
            // s_checkedAutoCompleteProps.
            return TypeDescriptor.GetProperties(someElem)
                .Cast<PropertyDescriptor>()
                .Where((_pd) => s_checkedAutoCompleteProps.Contains(_pd.Name))
                .ToArray();
        }

        /// <summary>
        /// Carries the prefix, the target list and the limit through RecursiveCall's info argument
        /// to CollectAutoComplete.
        /// </summary>
        private class CollectAutoCompleteArgs
        {
            /// <summary>
            /// Der Suchstring.
            /// </summary>
            public string Pattern { get; set; }

            /// <summary>
            /// Die Ergebnisliste.
            /// </summary>
            public List<string> Result { get; set; }

            /// <summary>
            /// Die maximal zuläsige Anzahl an Vorschlägen.
            /// </summary>
            public int MaxResults { get; set; }

            public CollectAutoCompleteArgs()
            {

            }
        }

        /// <summary>
        /// Adds every Name or Text value of a geographic layer's elements that starts with the
        /// prefix, ignoring case in the current culture; duplicates are kept. The descriptors of
        /// the first element are reused for all elements of the layer. The limit is checked once
        /// per layer before its elements are scanned, so one layer can add past it. With MaxResults
        /// 20, a list of 21 entries stops the walk at the next layer, while 20 entries do not.
        /// </summary>
        private static bool CollectAutoComplete(IWindowlessComponent wc, object info)
        {
            // nichts zu tun
            if (!(wc is GeographicLayer) || info == null)
            {
                return true;
            }
            CollectAutoCompleteArgs acInfo = (CollectAutoCompleteArgs)info;
            if (acInfo.Result.Count > acInfo.MaxResults)
            {
                return false;
            }
            GeographicLayer gl = (GeographicLayer)wc;

            // Jetzt nicht mehr rot-schwarze Grenzen durchsuchen
            // => die Suche wird langsamer
            if (gl.LogicalLayer is ILogicalDeadBorderLayer && !(gl.LogicalLayer is ILogicalTopoBorderLayer))
            {
                return true;
            }
            if (gl.LogicalLayer.Elements.Count == 0)
            {
                return true;
            }
            // A null first element makes the whole layer be skipped.
            ILayerElement le = gl.LogicalLayer.Elements[0];
            if (le == null)
            {
                return true;
            }
            PropertyDescriptor[] checkedProps = GetCheckedAutoCompleteProps(le);
            for (uint idx = 0; idx < gl.LogicalLayer.Elements.Count; idx++)
            {
                ILayerElement layEl = gl.LogicalLayer.Elements[idx];
                foreach (PropertyDescriptor pdInNeed in checkedProps)
                {
                    object oObj = pdInNeed.GetValue(layEl);
                    if (oObj.IsNullOrDBNull())
                    {
                        continue;
                    }
                    string s;
                    // A type converter's text form is preferred when one exists; otherwise
                    // Convert.ToString is used.
                    if (pdInNeed.Converter != null && pdInNeed.Converter.CanConvertTo(typeof(string)))
                    {
                        s = (string)pdInNeed.Converter.ConvertToString(oObj);
                    }
                    else
                    {
                        s = Convert.ToString(oObj);
                    }
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    // Newlines are removed before the prefix test, so each suggestion is a single
                    // line.
                    s = s.RemoveNewlinesSpecial();
                    if (s.StartsWith(acInfo.Pattern, StringComparison.CurrentCultureIgnoreCase))
                    {
                        acInfo.Result.Add(s);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sammelt Vorschläge für die Autovervollständigung des Suchdialogs.
        /// </summary>
        /// <remarks>
        /// Der hier abgelegte Suchprozess muss synchron ausgeführt werden da es darauf ankommt,
        /// die Event-Argumente <paramref name="e"/> im Laufe der Methodenausführung vollständig
        /// auszuwerten.
        /// </remarks>
        /// <param name="sender">Referenz auf die ereugende Instanz.</param>
        /// <param name="e">Eventzustand mit Präfix und Liste der Vorschläge.</param>
        private void dlg_AutoCompleteRequested(object sender, SearchDlg.AutoCompleteEventArgs e)
        {
            // With handling switched off, e.Handled stays false and the list is left unchanged.
            if (!HandleAutoComplete)
            {
                return;
            }
            this.m_currAutoCompletePrefix = e.Prefix;
            CollectAutoCompleteArgs acArgs = new CollectAutoCompleteArgs();
            acArgs.Pattern = e.Prefix;
            // The event's list is filled in place, so the suggestions reach the dialog through e
            // itself.
            acArgs.Result = e.AvailableItems;
            // Fixed limit; see CollectAutoComplete for how far a single layer can exceed it.
            acArgs.MaxResults = 20;
            m_searchedRoot.RecursiveCall(new BriveVik.WindowlessComponents.WindowlessComponentExtensionMethods.ElementOperation(CollectAutoComplete)
                , acArgs);
            m_currAutoCompletePrefix = null;
            e.Handled = true;
        }

        /// <summary>
        /// Dialog callback: advances to the next hit and, past the last one, asks the user whether
        /// to start over. The sender is the message box owner when it is a window.
        /// </summary>
        protected void OnWeitersuchen(object sender, EventArgs ea)
        {
            this.ManualWeitersuchen(() => this.AskWeitersuchen(sender as System.Windows.Forms.IWin32Window));
        }

        /// <summary>
        /// With no hits the user is asked whether to start a new search, otherwise whether to begin
        /// again from the first hit. No ends the whole search through ManualAbbrechen. Yes sets the
        /// index to the first hit, or to -1 when there are none.
        /// </summary>
        private void AskWeitersuchen(System.Windows.Forms.IWin32Window owner)
        {
            string msg = null;
            if (m_results.Count == 0)
            {
                msg = StdSearch_Resources.DerSuchvorgangIstAbgeschlossenEsKonnteKeinElementGefundenWerdenDasDenSuchkriterienEntsprichtNeueSucheStarten;
            }
            else
            {
                msg = StdSearch_Resources.SuchendeErreichtSucheVonVorneBeginnen;
            }
            if (System.Windows.Forms.MessageBox.Show(owner, msg, StdSearch_Resources.Suche, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
            {
                this.ManualAbbrechen();
            }
            else
            {
                nCurrentSearchResult = m_results.Count == 0 ? -1 : 0;
            }
        }


        /// <summary>
        /// Sets the next search result to a given component.
        /// </summary>
        /// <param name="wc">Current search result.</param>
        /// <returns>True wenn die Suche dieses Element als nächstes Suchresultat liefern wird.</returns>
        public bool SetNextResult(WindowlessComponent wc)
        {
            // Sets the index one before wc, because ManualWeitersuchen increments first: wc at
            // position 3 sets the index to 2, and the next step shows 3. A component not in the
            // results leaves the index unchanged and returns false.
            int idxOf = this.m_results.IndexOf(wc);
            if (idxOf < 0)
            {
                return false;
            }
            this.nCurrentSearchResult = idxOf - 1;
            return true;
        }


        /// <summary>
        /// Synchrones Weitersuchen
        /// </summary>
        /// <param name="handleLastResult">Muss synchron abgearbeitet werden wenn nicht <c>null</c>.</param>
        /// <precondition><c>m_searchedRoot</c> ist nicht <c>null</c>.</precondition>
        /// <postcondition><c>nCurrentSearchResult</c> wurde inkrementiert.</postcondition>
        public void ManualWeitersuchen(Action handleLastResult)
        {
            // Advances to the next hit and handles the end either by wrapping or through
            // handleLastResult, then brings the hit into view.
            if (m_searchedRoot == null)
            {
                return;
            }

            // The old crosshair is invalidated while the index still points at it.
            if (SearchIndication == SearchIndications.Crosslines)
            {
                InvalidateCurrentMark();
            }

            // With 3 hits and index 2, the index becomes 3, past the end. Without a callback it
            // wraps to 0, or to -1 when there are no hits.
            nCurrentSearchResult++;
            if (nCurrentSearchResult >= m_results.Count)
            {
                if (handleLastResult != null)
                {
                    handleLastResult();
                }
                else
                {
                    nCurrentSearchResult = m_results.Count == 0 ? -1 : 0;
                }
            }
            // Also ends the step when handleLastResult cancelled the search, since ManualAbbrechen
            // clears SearchedRoot.
            if (m_searchedRoot?.Control == null || m_searchedRoot?.Root == null)
            {
                return;
            }

            var currMark = CurrentMark;
            IWindowlessHost whc = m_searchedRoot.Control;
            // When the mark lies outside the host area, the map is scrolled. The mark is mapped
            // from root units through the root's InverseTransform and passed to ScrollRect.
            RectangleF maxRect = new RectangleF(0, 0, whc.Bounds.Width, whc.Bounds.Height);
            if (!maxRect.Contains(currMark))
            {
                WindowlessZoomableContainer wrm = whc.Root;
                var ptNewCenter = wrm.InverseTransform.TransformPoint(currMark);
                wrm.ScrollRect(ptNewCenter);
            }
            // In crosshair mode the new position is invalidated so the paint handler draws it;
            // otherwise the map zooms to the hit.
            if (SearchIndication == SearchIndications.Crosslines)
            {
                InvalidateCurrentMark();
            }
            else
            {
                ZoomToCurrent();
            }
        }

        /// <summary>
        /// Uses the dialog as owner of the end-of-results question.
        /// </summary>
        public void Weitersuchen()
        {
            this.OnWeitersuchen(m_dlg, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the dialog only while it has no result yet, then ends the search.
        /// </summary>
        protected void OnAbbrechen(object sender, EventArgs ea)
        {
            if (m_dlg.DialogResult == DialogResult.None)
            {
                m_dlg.Close();
            }
            ManualAbbrechen();
        }

        /// <summary>
        /// Ends the search: erases the crosshair, detaches the paint handler by clearing
        /// SearchedRoot, empties the results and raises CancelSearch. The dialog itself stays open;
        /// OnAbbrechen is the path that closes it.
        /// </summary>
        public void ManualAbbrechen()
        {
            // Must run before SearchedRoot is cleared, since InvalidateCurrentMark needs the
            // root's host.
            if (SearchIndication == SearchIndications.Crosslines)
            {
                InvalidateCurrentMark();
            }
            this.SearchedRoot = null;
            this.m_results.Clear();
            if (CancelSearch != null)
            {
                CancelSearch(this, EventArgs.Empty);
            }
        }

        public event EventHandler CancelSearch;

        /// <summary>
        /// Creates and shows the non-modal dialog, binds the root and wires the dialog events. The
        /// root's path, with backslashes turned into slashes, is passed to the dialog as
        /// SearchInText. The results list is created before the first dlg_Changed call, which
        /// starts a search at once only if the dialog already holds a pattern.
        /// </summary>
        public void Initialize(WindowlessComponent searchedRoot, System.Windows.Forms.IWin32Window parentWindow)
        {
            SearchDlg dlg = new SearchDlg();
            dlg.SearchInText = searchedRoot.Path?.Replace("\\", "/");
            SearchedRoot = searchedRoot;
            dlg.AutoCompleteRequested += dlg_AutoCompleteRequested;

            dlg.Show(parentWindow);
            dlg.SearchFurtherEventHandler = new EventHandler(this.OnWeitersuchen);
            dlg.CancelEventHandler = new EventHandler(this.OnAbbrechen);
            this.m_dlg = dlg;
            dlg.Changed += new EventHandler(this.dlg_Changed);
            m_results = new List<WindowlessComponent>();
            this.dlg_Changed(null, EventArgs.Empty); // Erstinitialialisierung
            nCurrentSearchResult = -1;
        }

        /// <summary>
        /// Does nothing before Initialize has created a dialog.
        /// </summary>
        public void CloseSearch()
        {
            if (m_dlg != null)
            {
                OnAbbrechen(m_dlg, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies the dialog options and runs the search again; an empty pattern leaves the
        /// previous results untouched. Lazy comparison is tied to the whole-word option: whole word
        /// compares raw strings, otherwise both sides are normalized. UseLikeSyntax is not taken
        /// from the dialog.
        /// </summary>
        private void dlg_Changed(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_dlg.SearchPattern))
            {
                return;
            }
            SearchPattern = m_dlg.SearchPattern;
            WholeWordMatch = m_dlg.WholeWord;
            IgnoreCase = m_dlg.IgnoreCase;
            LazyComparison = !WholeWordMatch;
            ManualStartSearch();
        }

        /// <summary>
        /// Replaces the result list with a fresh tree walk and applies the layer-reversed order. It
        /// then lets SearchResultsCollected subscribers adjust the list, resets the index and
        /// repaints the root. SearchedRoot must be set.
        /// </summary>
        public void ManualStartSearch()
        {
            // Erases the old crosshair before the list is replaced, while CurrentMark can still
            // find it.
            if (SearchIndication == SearchIndications.Crosslines)
            {
                InvalidateCurrentMark();
            }
            m_results = new List<WindowlessComponent>();
            // No info object is passed; CollectSearchResults reads its settings from this
            // instance.
            m_searchedRoot.RecursiveCall(new BriveVik.WindowlessComponents.WindowlessComponentExtensionMethods.ElementOperation(CollectSearchResults), null);
            if (this.SearchResultSort == SearchResultSort.LayerReversed)
            {
                // Reversing the list after rows were read backwards restores the row order within
                // each layer; see CollectSearchResults.
                m_results.Reverse();
            }
            if (SearchResultsCollected != null)
            {
                SearchResultsArgs sa = new SearchResultsArgs();
                sa.CollectedResults = m_results;
                SearchResultsCollected(this, sa);
                // A subscriber may assign a different list to CollectedResults, and that list
                // becomes the result list.
                m_results = sa.CollectedResults;
            }
            nCurrentSearchResult = -1;
            m_searchedRoot.Invalidate();
        }

        /// <summary>
        /// Enumeration der Suchresultate.
        /// </summary>
        public IEnumerable<WindowlessComponent> Results
        {
            // Returns the list itself, not a copy. A caller holding it sees Clear and
            // ExternalAddResults, but not a new search, which swaps in a new list.
            get { return m_results; }
        }

        /// <summary>
        /// Position der Markierung des aktuellen Suchtreffers
        /// </summary>
        private PointF CurrentMark
        {
            // Gives the current hit's mark in root graphics units. This is the element's
            // representative point for a map object wrapper with an element, otherwise the pivot
            // of its viewport, mapped through CompositeTransform. PointF.Empty means no mark: an
            // index out of range, a null entry, a missing transform or an empty pivot.
            get
            {
                if (nCurrentSearchResult < 0 || nCurrentSearchResult >= m_results.Count)
                {
                    return PointF.Empty;
                }
                WindowlessComponent searchResult = m_results[nCurrentSearchResult];
                if (searchResult == null)
                {
                    return PointF.Empty;
                }

                if (searchResult.CompositeTransform == null)
                {
                    string errorMsg = string.Format("StdSearch.CurrentMark: m_results enthält WindowlessComponent (Typ:{0}, Caption:{1}) mit leerer CompositeTransform", searchResult.GetType().FullName, searchResult.Caption);
                    System.Diagnostics.Trace.TraceError(errorMsg);
                    return PointF.Empty;
                }
                PointF pivot;

                if ((searchResult is MapObjectWrapper) && ((MapObjectWrapper)searchResult).Element != null)
                {
                    pivot = ((MapObjectWrapper)searchResult).Element.RepresentativePoint;
                }
                else
                {
                    pivot = searchResult.Viewport.Pivot;
                }
                if (pivot.IsEmpty)
                {
                    return PointF.Empty;
                }
                PointF result = searchResult.CompositeTransform.TransformPoint(pivot); // in root graphics units
                return result;
            }
        }

        /// <summary>
        /// Umgebendes Rechteck des aktuellen Suchtreffers
        /// </summary>
        private RectangleF CurrentViewport
        {
            // Bounding rectangle used for zooming, built the same way: the element's
            // ParentPlacement or the viewport bounds, transformed into root units.
            // RectangleF.Empty signals that there is nothing to zoom to.
            get
            {
                if (nCurrentSearchResult < 0 || nCurrentSearchResult >= m_results.Count)
                {
                    return RectangleF.Empty;
                }
                WindowlessComponent searchResult = m_results[nCurrentSearchResult];
                if (searchResult == null)
                {
                    return RectangleF.Empty;
                }

                if (searchResult.CompositeTransform == null)
                {
                    string errorMsg = string.Format("StdSearch.CurrentMark: m_results enthält WindowlessComponent (Typ:{0}, Caption:{1}) mit leerer CompositeTransform", searchResult.GetType().FullName, searchResult.Caption);
                    System.Diagnostics.Trace.TraceError(errorMsg);
                    return RectangleF.Empty;
                }
                RectangleF viewport;

                if ((searchResult is MapObjectWrapper) && ((MapObjectWrapper)searchResult).Element != null)
                {
                    viewport = ((MapObjectWrapper)searchResult).Element.ParentPlacement;
                }
                else
                {
                    viewport = searchResult.Viewport.Bounds;
                }
                if (viewport.IsEmpty)
                {
                    return RectangleF.Empty;
                }
                RectangleF result = viewport.TransformRect(searchResult.CompositeTransform); // in root graphics units
                return result;
            }
        }

        /// <summary>
        /// Löscht die alte Markierung
        /// </summary>
        private void InvalidateCurrentMark()
        {
            // Invalidates two 5-pixel strips centred on the mark, one vertical over the host's
            // full height and one horizontal over its full width, which covers both crosshair
            // lines. A mark at (10.3, 20.7) is rounded up to (11, 21), giving strips from x 9 to
            // 13 and from y 19 to 23.
            if (m_searchedRoot == null)
            {
                return;
            }
            IWindowlessHost mc = m_searchedRoot.Control;
            PointF currMark = CurrentMark;
            if (currMark.IsEmpty)
            {
                return;
            }
            Point ptCurrMark = currMark.Ceiling();
            Rectangle v = new Rectangle(ptCurrMark.X - 2, 0, 5, mc.Bounds.Height);
            if (mc is IInteractiveWindowlessHost) (mc as IInteractiveWindowlessHost).Invalidate(v);
            Rectangle h = new Rectangle(0, ptCurrMark.Y - 2, mc.Bounds.Width, 5);
            if (mc is IInteractiveWindowlessHost) (mc as IInteractiveWindowlessHost).Invalidate(h);
        }

        /// <summary>
        /// Zoomt zum aktuellen Suchtreffer.
        /// </summary>
        /// <precondition><c>m_searchedRoot</c> hat einen <c>IInteractiveWindowlessHost</c> als Container.</precondition>
        private void ZoomToCurrent()
        {
            // Maps the current hit's rectangle from root units into the zoom target's coordinates
            // with its inverse composite transform and passes it to ZoomWidenedRect. An empty
            // rectangle or a host without a zoom target leaves the view unchanged.
            if (m_searchedRoot == null)
            {
                TraceHelper.Assert(false, false);
                return;
            }
            IInteractiveWindowlessHost mcc = m_searchedRoot.Control as IInteractiveWindowlessHost;
            RectangleF viewportToCurrent = CurrentViewport;
            if (viewportToCurrent.IsEmpty)
            {
                return;
            }
            WindowlessZoomableContainer zoomTraget = mcc?.ZoomTarget;
            if (zoomTraget == null)
            {
                return;
            }
            viewportToCurrent = viewportToCurrent.TransformRect(zoomTraget.InverseCompositeTransform);
            zoomTraget.ZoomWidenedRect(viewportToCurrent);
        }

        /// <summary>
        /// Prüft ob <paramref name="wc"/> von der aktuellen Größe im Anzeigefenster darstellbar ist;
        /// die Stammsuchkomponente ist darstellbar.
        /// </summary>
        /// <param name="wc">Zu überprüfende Komponente des Stammsuchcontainer</param>
        /// <returns><c>true</c> wenn die Suchkomponente darstellbar ist.</returns>
        private bool CanZoomTo(WindowlessComponent wc)
        {
            // Walks from the component's parent up to the zoom target. At each level the
            // component's location, carried step by step into the container's coordinates, must
            // intersect that container's viewport bounds; any miss returns false. Without a zoom
            // target nothing counts as reachable. Reaching the top of the tree without meeting the
            // zoom target returns true.
            IInteractiveWindowlessHost mcc = m_searchedRoot.Control as IInteractiveWindowlessHost;
            WindowlessZoomableContainer zoomTraget = mcc?.ZoomTarget;
            if (zoomTraget == null)
            {
                return false;
            }
            WindowlessContainer wct = wc.Parent;
            var prlg = wc.Location;
            while (wct != null && wct != zoomTraget)
            {
                if (!((WindowlessComponent)wct).Viewport.Bounds.IntersectsWith(prlg.Bounds))
                {
                    return false;
                }
                prlg = prlg.Transform(wct.Transform);
                wct = wct.Parent;
            }
            return true;
        }

        /// <summary>
        /// Runs from the host's CustomPaint with the host as sender, which the cast requires to be
        /// a WindowlessHostControl. In crosshair mode it draws a horizontal and a vertical line
        /// through CurrentMark across the whole control, with the clip reset for the lines and
        /// restored afterwards. In zoom mode it draws the current hit highlighted. If the hit's
        /// style hides it at the current scale, its layer is drawn around it first.
        /// </summary>
        private void mapObjectContainer1_PaintMark(object sender, WindowlessComponents.PaintEventArgsF e)
        {
            // Zeichnen einer Markierung für den aktuellen Suchtreffer.
            if (m_results == null || nCurrentSearchResult >= m_results.Count || nCurrentSearchResult < 0)
            {
                return;
            }
            WindowlessHostControl mc = (WindowlessHostControl)sender;

            if (SearchIndication == SearchIndications.Crosslines)
            {
                PointF currMark = CurrentMark;
                if (currMark.IsEmpty)
                {
                    return;
                }
                IGraphicsStateEx state = e.Graphics.SaveClip();
                e.Graphics.ResetClip();
                e.Graphics.DrawLine(m_penMark, 0, currMark.Y, mc.Width, currMark.Y);
                e.Graphics.DrawLine(m_penMark, currMark.X, 0, currMark.X, mc.Height);
                e.Graphics.RestoreClip(state);
            }
            else // SearchIndication = SearchIndications.Zoom
            {
                if (nCurrentSearchResult >= 0 && nCurrentSearchResult < m_results.Count)
                {
                    WindowlessComponent wcCurrent = m_results[nCurrentSearchResult];
                    ForceDrawZoomInvisibleObject(e.Graphics, wcCurrent);

                    // draw highlighted here
                    IInteractiveWindowlessHost mcc = sender as IInteractiveWindowlessHost;
                    Drawing.Color highlightColStored = Color.Black;

                    // The host's highlight pen is darkened for this drawing only and restored in
                    // finally. That keeps the normal colour for other highlighted objects even if
                    // drawing throws.
                    if (mcc?.HighlightPen != null)
                    {
                        highlightColStored = mcc.HighlightPen.Color;
                        mcc.HighlightPen.Color = mcc.HighlightPen.Color.Dark();
                    }

                    try
                    {
                        WindowlessComponents.PaintArgs pa = new WindowlessComponents.PaintArgs(e.Graphics, DrawAction.DrawHighlighted);
                        wcCurrent.DrawHighlightedNonrecursive(pa);
                    }
                    finally
                    {
                        if (mcc?.HighlightPen != null)
                        {
                            mcc.HighlightPen.Color = highlightColStored;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zeichnet einen zoomabhängig unsichtbaren Suchtreffer.
        /// </summary>
        /// <param name="g">Graphics-Objekt des MapObject-Wurzelcontainer.</param>
        /// <param name="wcCurrent">ZOOM-unsichtbarer aktueller Suchtreffer.</param>
        private void ForceDrawZoomInvisibleObject(IGraphics g, WindowlessComponent wcCurrent)
        {
            // Only map object wrappers that their scale-dependent style would hide are drawn here.
            // The parent layer is drawn with ForceUseZoomdependentDetailsTemporary set to false
            // and the clip narrowed to the hit's bounds, so only the area of the hit is painted.
            // The flag is reset to null and the full graphics state is restored in finally.
            if (wcCurrent == null)
            {
                return;
            }
            MapObjectWrapper mow = wcCurrent as MapObjectWrapper;
            if (mow == null)
            {
                return;
            }
            if (IsZoomabhängigSichtbar(mow))
            {
                return;
            }
            GeographicLayer mop = mow.Parent as GeographicLayer;
            if (mop == null)
            {
                return;
            }
            mop.ForceUseZoomdependentDetailsTemporary = false;
            IGraphicsStateEx state2 = g.SaveAll();
            try
            {
                g.Transform = mop.OuterCompositeTransform;
                ParallelogramF prlg = mow.Location;
                prlg = prlg.Transform(mop.InverseTransform);
                g.IntersectClip(prlg.Bounds);
                mop.Draw(new PaintArgs(g));
            }
            finally
            {
                mop.ForceUseZoomdependentDetailsTemporary = null;
                g.RestoreAll(state2);
            }
        }

        /// <summary>
        /// Appends results from outside the search, without the visibility, reachability and
        /// MaxResults checks of CollectSearchResults. It then lets SearchResultsCollected
        /// subscribers adjust the whole list and repaints the root. The current index is kept, and
        /// m_results and SearchedRoot must already be set.
        /// </summary>
        public void ExternalAddResults(IEnumerable<WindowlessComponent> wcSearchResults)
        {
            foreach (WindowlessComponent wc in wcSearchResults)
            {
                m_results.Add(wc);
            }
            if (SearchResultsCollected != null)
            {
                SearchResultsArgs sa = new SearchResultsArgs();
                sa.CollectedResults = m_results;
                SearchResultsCollected(this, sa);
                m_results = sa.CollectedResults;
            }
            m_searchedRoot.Invalidate();
        }

        #region Experimentelle Parameter

        static public bool PersistantSearchResults { get; set; } = false;
        
        /// <summary>
        /// <c>true</c> wenn Autovervollständigungsanfragen des <c>SearchDlg</c> bearbeitet werden.
        /// </summary>
        static public bool HandleAutoComplete { get; set; } = true;

        static private List<string> s_ignoredProps = new List<string>(
            new string[]
            {
                "PartiallyVisible", 
                "Gebietsfläche", 
                "BaseColor"
            }
        );

        /// <summary>
        /// Eigenschaften (Attribute) Benannt nach denen gesucht wird.
        /// </summary>
        static private string[] s_checkedAutoCompleteProps = new string[] { "Name", "Text" };
        #endregion
    }
}
