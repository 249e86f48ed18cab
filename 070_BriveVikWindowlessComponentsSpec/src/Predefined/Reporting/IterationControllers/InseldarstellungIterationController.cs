/*
 * Produces one report page per child element of an iterated layer, optionally with a whole-map
 * page in front, and adapts a geographic area to each page. Page indexes turn into element indexes
 * either directly, shifted by the whole-map page, or through a cached list that is filtered by
 * area keys and sorted, built lazily and dropped by InvalidateElementSelection. PreparePage
 * changes the area's mask, viewport and clip mode, a shared zoom flag, the master caption and
 * filtered tables, and records an undo action for each change in a Veränderungen object.
 * RestorePage runs those actions in reverse, and only one prepared page may be open at a time.
 * Settings raise change events and round-trip through XML attributes and child elements.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using BriveVik.Common.Collections;
    using BriveVik.Common.Collections.GenericBinaryTree;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Interfaces;
    using BriveVik.Common.Logging;
    using BriveVik.Common.Xml;
    using BriveVik.Data.Common;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Geometry;
    using BriveVik.Maps.Providers;
    using BriveVik.Maps.Providers.Masks;
    using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting.ElementAccess;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;
    using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;

    /// <summary>
    /// Holds the iteration settings, the cached page-to-element mapping, the open-preparation
    /// counter and the cached forced-scale extent, all shared by the page, bounds and preparation
    /// methods below.
    /// </summary>
    public class InseldarstellungIterationController : IIterationController, IExportsTables, IXmlSerializable, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged, IIconProvider, IHierarchicalPageOutput
    {
        /// <summary>
        /// Set only when the iterated layer is a GeographicLayer; while non-null it answers
        /// visibility, simple names, keys and shapes in place of the layer's virtual children.
        /// </summary>
        private IVirtualElementAccess m_boostedElementAccess;
        private IVirtualChildProvidingLayer m_layer;
        private GeographicArea m_iterationArea;
        private SimpleReportUmgebungOptions m_useInseldarstellung;
        private SimpleReportScaleOptions m_scaleOptions = SimpleReportScaleOptions.UseMaxScale;
        private bool m_zoomAfterInselChange = true;
        private ClipNoncartographicChildModesEx m_clipNoncartographicChilds = ClipNoncartographicChildModesEx.Inherit;
        private bool m_clipAbweichendeInseldarstellungen = true;
        private float m_fIndentValue;
        private MarginUnit m_indentUnit = MarginUnit.MapPercent;
        private ElementSortModes m_sortMode;
        private BST<string> m_filter;
        /// <summary>
        /// Element indexes in page order, without the whole-map page; null means the identity
        /// mapping, where page index minus FirstElementPageIndex is the element index.
        /// </summary>
        private List<uint> m_pageIndexToElementIndex;
        /// <summary>
        /// Tells whether m_pageIndexToElementIndex, including a null value, matches the current
        /// layer, filter and sort mode.
        /// </summary>
        private bool m_pageIndexToElementIndexValid;

        /// <summary>
        /// Sets defaults through the property setters; no handler can be attached yet, so no change
        /// events reach anyone.
        /// </summary>
        public InseldarstellungIterationController()
        {
            this.UseInseldarstellung = SimpleReportUmgebungOptions.Hide;
            this.ScaleOptions = SimpleReportScaleOptions.UseMaxScale;
            this.ClipNoncartographicChilds = ClipNoncartographicChildModesEx.Inherit;
            this.ClipAbweichendeInseldarstellungen = true;
            this.ZoomAfterInselChange = true;
            this.IncludeIteratedLayerInPageHierarchy = true;
            // Changes to the filtered tables collection are forwarded as PropertyChanging and
            // PropertyChanged for FilteredTablesCollection.
            this.m_filterTablesCollection = new FilteredTablesCollection(this);
            this.m_filterTablesCollection.Changed += new EventHandler(this.filterTablesCollection_Changed);
            this.m_filterTablesCollection.Changing += new EventHandler(this.filterTablesCollection_Changing);
            // Starts as an empty bag so that WriteXml can read its Count on a fresh instance.
            this.ExtendedProperties = new PropertyBag();
        }

        protected IVirtualElementAccess BoostedElementAccess
        {
            get => this.m_boostedElementAccess;
            set => this.m_boostedElementAccess = value;
        }

        /// <summary>
        /// A page can only be produced for a valid controller; InternalGetCount returns 0
        /// otherwise.
        /// </summary>
        public bool IsValid => this.InternalIsValid();

        protected virtual bool InternalIsValid()
        {
            // Both the layer and the area must be set, and a boosted access, when present, must
            // report itself valid too.
            return (this.BoostedElementAccess == null || this.BoostedElementAccess.InternalIsValid())
                && this.IteratedLayer != null && this.IterationArea != null;
        }

        /// <summary>
        /// Pages are the element pages plus one when the whole map is prepended; with 10 children,
        /// a filter keeping 3 of them and Prepend, Count is 3 + 1 = 4, and without a mapping list
        /// it is 10 + 1 = 11.
        /// </summary>
        public int Count
        {
            get
            {
                // Reading the mapping property may rebuild the cached list and then returns null
                // when the identity mapping applies.
                if (this.PageIndexToElementIndexMapping != null)
                {
                    return this.PageIndexToElementIndexMapping.Count + (int)this.FirstElementPageIndex;
                }
                else
                {
                    return (int)(this.InternalGetCount() + this.FirstElementPageIndex);
                }
            }
        }

        /// <summary>
        /// Number of elements of the layer, not of pages; filtering and the whole-map page are
        /// added by the callers.
        /// </summary>
        protected virtual uint InternalGetCount()
        {
            if (!this.IsValid)
            {
                return 0;
            }

            IVirtualChildProvidingLayer iteratedLayer = this.IteratedLayer;
            if (iteratedLayer == null)
            {
                return 0;
            }

            return (uint)iteratedLayer.VChildCount;
        }

        /// <summary>
        /// Throws between PreparePage and the matching RestorePage.
        /// </summary>
        public bool IsPageDisplayable(int nOutputPageIndex)
        {
            if (this.HasActivePreparation)
            {
                throw new InvalidOperationException("6565848970: Dieser Wert darf nur abgerufen werden, wenn zur Zeit keine Seite aufbereitet ist.");
            }

            // uint.MaxValue marks a page index at or beyond Count.
            uint nElement = this.PageIndexToElementIndex(nOutputPageIndex);
            if (nElement == uint.MaxValue)
            {
                TraceHelper.Assert(false);
                return false;
            }

            bool bResult = this.InternalIsElementDisplayable(nElement);
            return bResult;
        }

        /// <summary>
        /// The whole-map page is always shown; otherwise the boosted access decides, and without it
        /// an element with empty bounds is not displayable.
        /// </summary>
        protected virtual bool InternalIsElementDisplayable(uint nElement)
        {
            if (nElement == InseldarstellungIterationController.ElementIndexWholeMap)
            {
                return true;
            }

            if (this.BoostedElementAccess != null)
            {
                return this.BoostedElementAccess.IsVisible(nElement);
            }

            if (this.InternalGetElementBounds(nElement).IsEmpty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Out-of-range pages give null; the whole-map page gets ElementKeyWholeMap as caption.
        /// </summary>
        public string GetPageCaption(int nOutputPageIndex)
        {
            uint nElement = this.PageIndexToElementIndex(nOutputPageIndex);
            if (nElement == uint.MaxValue)
            {
                TraceHelper.Assert(false);
                return null;
            }

            string sResult = this.InternalGetCaption(nElement);
            return sResult;
        }

        /// <summary>
        /// Gives the string form of the page's element key, ElementKeyWholeMap for the whole-map
        /// page and null for an out-of-range page.
        /// </summary>
        public string GetPageTag(int n)
        {
            object key = this.GetElementKey(n);
            return key?.ToString();
        }

        /// <summary>
        /// Supplies the sort value when ElementSortMode is not SortByKey; the boosted access is
        /// asked before the whole-map index is tested.
        /// </summary>
        protected virtual string InternalGetAreaName(uint nElementIndex)
        {
            if (this.BoostedElementAccess != null)
            {
                return this.BoostedElementAccess.GetSimpleName(nElementIndex);
            }

            if (nElementIndex == InseldarstellungIterationController.ElementIndexWholeMap)
            {
                return IterationController_Resources.GesamteReportseite;
            }

            // A child that exposes INameProperty is named by Name; otherwise its Caption is used,
            // and null when there is no layer or child.
            IVirtualChild child = this.IteratedLayer?.GetVChild((int)nElementIndex);
            if ((object)child is INameProperty ina)
            {
                return ina.Name;
            }

            return child?.Caption;
        }

        /// <summary>
        /// Without a layer or child caption the caption falls back to "Element" plus the 1-based
        /// index, so element 0 becomes "Element 1".
        /// </summary>
        protected virtual string InternalGetCaption(uint nElementIndex)
        {
            if (nElementIndex == InseldarstellungIterationController.ElementIndexWholeMap)
            {
                return ElementKeyWholeMap;
            }

            string name = this.IteratedLayer?.GetVChild((int)nElementIndex)?.Caption
                ?? string.Format("{0} {1}", "Element", nElementIndex + 1);

            return name;
        }

        /// <summary>
        /// The whole-map test comes before the out-of-range test, so page indexes below
        /// FirstElementPageIndex give ElementKeyWholeMap.
        /// </summary>
        public object GetElementKey(int nOutputPageIndex)
        {
            uint nElement = this.PageIndexToElementIndex(nOutputPageIndex);
            if (nElement == InseldarstellungIterationController.ElementIndexWholeMap)
            {
                return InseldarstellungIterationController.ElementKeyWholeMap;
            }

            if (nElement == uint.MaxValue)
            {
                TraceHelper.Assert(false);
                return null;
            }

            if (this.BoostedElementAccess != null)
            {
                return this.BoostedElementAccess.IndexToKey(nElement);
            }

            object elementKey = this.InternalGetElementKey(nElement);
            return elementKey;
        }

        /// <summary>
        /// The key feeds the area filter, the key sort order, the mask selection in
        /// InitInseldarstellung and the table filters in InitTables.
        /// </summary>
        protected virtual object InternalGetElementKey(uint n)
        {
            if (this.BoostedElementAccess != null)
            {
                return this.BoostedElementAccess.IndexToKey(n);
            }

            IVirtualChild child = this.IteratedLayer?.GetVChild((int)n);
            return child?.Key;
        }

        /// <summary>
        /// Setting the same instance does nothing; otherwise the steps run as Changing, detach the
        /// old layer's handler, store, build the boosted access, attach, invalidate and Changed.
        /// </summary>
        public IVirtualChildProvidingLayer IteratedLayer
        {
            get => this.m_layer;
            set
            {
                if ((object)this.IteratedLayer == (object)value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.IteratedLayer));

                // Runs before the field is replaced so that the handler is removed from the old
                // layer and not from the new one.
                this.DetachIteratedLayer();

                this.m_layer = value;
                // CreateBoostedAccess inspects IteratedLayer rather than its parameter, so the
                // field has to be assigned before this call.
                this.m_boostedElementAccess = this.CreateBoostedAccess(this.m_layer);

                this.AttachIteratedLayer();

                // The element set has changed, so the cached page mapping must be rebuilt on next
                // use.
                this.OnIteratedLayerPhysicalChange();
                this.RaisePropertyChanged(nameof(this.IteratedLayer));
            }
        }

        /// <summary>
        /// Only layers that implement ILTComponent report changes here; other layers never
        /// invalidate the mapping on their own.
        /// </summary>
        private void AttachIteratedLayer()
        {
            if ((object)this.IteratedLayer is ILTComponent component)
            {
                component.Changed += new LTComponentChangedEventHandler(this.IteratedLayerChanged);
            }
        }

        private void DetachIteratedLayer()
        {
            if ((object)this.IteratedLayer is ILTComponent component)
            {
                component.Changed -= new LTComponentChangedEventHandler(this.IteratedLayerChanged);
            }
        }

        /// <summary>
        /// Returns null for every layer that is not a GeographicLayer, which sends the element
        /// queries to the layer's virtual children instead.
        /// </summary>
        protected IVirtualElementAccess CreateBoostedAccess(IVirtualChildProvidingLayer newLayer)
        {
            if ((object)this.IteratedLayer is GeographicLayer gl)
            {
                return new GeographicLayerElementAccess(gl);
            }

            return null;
        }

        /// <summary>
        /// The area whose mask and viewport each prepared page alters; equality is by reference.
        /// </summary>
        public GeographicArea IterationArea
        {
            get => this.m_iterationArea;
            set
            {
                if ((object)this.IterationArea == (object)value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.IterationArea));
                this.m_iterationArea = value;
                this.RaisePropertyChanged(nameof(this.IterationArea));
            }
        }

        public SimpleReportUmgebungOptions UseInseldarstellung
        {
            get => this.m_useInseldarstellung;
            set
            {
                // An unchanged value returns early, so no events are raised; the other setters
                // below follow the same pattern.
                if (this.UseInseldarstellung == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.UseInseldarstellung));
                this.m_useInseldarstellung = value;
                this.RaisePropertyChanged(nameof(this.UseInseldarstellung));
            }
        }

        public SimpleReportScaleOptions ScaleOptions
        {
            get => this.m_scaleOptions;
            set
            {
                if (this.ScaleOptions == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.ScaleOptions));
                this.m_scaleOptions = value;
                this.RaisePropertyChanged(nameof(this.ScaleOptions));
            }
        }

        /// <summary>
        /// Copied into InseldarstellungHelper.ZoomAfterInselChange while a page is prepared, and
        /// the previous helper value is restored by RestorePage.
        /// </summary>
        public bool ZoomAfterInselChange
        {
            get => this.m_zoomAfterInselChange;
            set
            {
                if (this.ZoomAfterInselChange == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.ZoomAfterInselChange));
                this.m_zoomAfterInselChange = value;
                this.RaisePropertyChanged(nameof(this.ZoomAfterInselChange));
            }
        }

        /// <summary>
        /// Inherit leaves the area's own clip mode alone; any other value is cast to
        /// GeographicArea.ClipNoncartographicChildModes, so the two enums must keep matching
        /// numeric values.
        /// </summary>
        public ClipNoncartographicChildModesEx ClipNoncartographicChilds
        {
            get => this.m_clipNoncartographicChilds;
            set
            {
                if (this.ClipNoncartographicChilds == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.ClipNoncartographicChilds));
                this.m_clipNoncartographicChilds = value;
                this.RaisePropertyChanged(nameof(this.ClipNoncartographicChilds));
            }
        }

        /// <summary>
        /// In Hide and ShowPartial mode, true makes InitInseldarstellung subtract the element shape
        /// from the masks of the other maskable layers.
        /// </summary>
        public bool ClipAbweichendeInseldarstellungen
        {
            get => this.m_clipAbweichendeInseldarstellungen;
            set
            {
                if (this.ClipAbweichendeInseldarstellungen == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.ClipAbweichendeInseldarstellungen));
                this.m_clipAbweichendeInseldarstellungen = value;
                this.RaisePropertyChanged(nameof(this.ClipAbweichendeInseldarstellungen));
            }
        }

        /// <summary>
        /// A value of zero or less adds no margin; IndentUnit chooses between kilometres and
        /// percent of the viewport.
        /// </summary>
        public float IndentValue
        {
            get => this.m_fIndentValue;
            set
            {
                if (this.IndentValue == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.IndentValue));
                this.m_fIndentValue = value;
                this.RaisePropertyChanged(nameof(this.IndentValue));
            }
        }

        public MarginUnit IndentUnit
        {
            get => this.m_indentUnit;
            set
            {
                if (this.IndentUnit == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.IndentUnit));
                this.m_indentUnit = value;
                this.RaisePropertyChanged(nameof(this.IndentUnit));
            }
        }

        /// <summary>
        /// Changing the sort mode drops the cached mapping after the Changed event has been raised.
        /// </summary>
        public ElementSortModes ElementSortMode
        {
            get => this.m_sortMode;
            set
            {
                if (this.ElementSortMode == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.ElementSortMode));
                this.m_sortMode = value;
                this.RaisePropertyChanged(nameof(this.ElementSortMode));
                this.InvalidateElementSelection();
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after the field has been updated, so handlers read the new value.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(
                this,
                new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raised before the field changes, so handlers can still read the old value.
        /// </summary>
        protected void RaisePropertyChanging(string propertyName)
        {
            this.PropertyChanging?.Invoke(
                this,
                new System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Free-form settings; ReadXml replaces the bag with the one read.
        /// </summary>
        public PropertyBag ExtendedProperties { get; private set; }

        /// <summary>
        /// Keys in string form of the elements that get pages; null means every element. The setter
        /// has no equality check and always raises both events.
        /// </summary>
        public BST<string> Gebietsfilter
        {
            get => this.m_filter;
            set
            {
                this.RaisePropertyChanging(nameof(this.Gebietsfilter));
                this.m_filter = value;
                // Invalidation sits between the two events, so Changed handlers already see the
                // new Count.
                this.InvalidateElementSelection();
                this.RaisePropertyChanged(nameof(this.Gebietsfilter));
            }
        }

        /// <summary>
        /// Element index of the whole-map page, kept apart from uint.MaxValue, which marks an
        /// out-of-range page.
        /// </summary>
        public const uint ElementIndexWholeMap = uint.MaxValue - 1;
        private IncludeWholeMapModes _includeWholeMap;

        /// <summary>
        /// Key and caption reported for the whole-map page.
        /// </summary>
        public static string ElementKeyWholeMap = IterationController_Resources.GesamteReportseite;
        /// <summary>
        /// Within this class only Prepend is tested; it adds the whole-map page in front of the
        /// element pages.
        /// </summary>
        public IncludeWholeMapModes IncludeWholeMap
        {
            get => _includeWholeMap;
            set
            {
                if (_includeWholeMap == value)
                {
                    return;
                }

                this.RaisePropertyChanging(nameof(this.IncludeWholeMap));
                _includeWholeMap = value;
                this.RaisePropertyChanged(nameof(this.IncludeWholeMap));
            }
        }

        /// <summary>
        /// Builds a filter from the keys of all elements except the one given. If no element has
        /// that key, the filter becomes null, which means no filter. Calls k.ToString, so every
        /// element must have a key. The cached mapping is invalidated afterwards.
        /// </summary>
        public void FilterAllExcept(object key)
        {
            // Writes the field directly instead of using the Gebietsfilter setter, so no change
            // events are raised.
            this.m_filter = new BST<string>();

            bool bFound = false;
            for (uint n = 0; n < this.InternalGetCount(); n++)
            {
                object k = this.InternalGetElementKey(n);
                if (!object.Equals(k, key))
                {
                    this.m_filter.Add(k.ToString());
                }
                else
                {
                    bFound = true;
                }
            }
            if (!bFound)
            {
                this.m_filter = null;
            }

            this.InvalidateElementSelection();
        }

        /// <summary>
        /// Only clears the flag; the mapping list is rebuilt lazily on the next read of
        /// PageIndexToElementIndexMapping.
        /// </summary>
        protected void InvalidateElementSelection()
        {
            this.m_pageIndexToElementIndexValid = false;
        }

        /// <summary>
        /// Returns the element indexes in page order, or null when page and element order are the
        /// same; the result, null included, is cached until invalidated.
        /// </summary>
        protected List<uint> PageIndexToElementIndexMapping
        {
            get
            {
                if (this.m_pageIndexToElementIndexValid)
                {
                    return this.m_pageIndexToElementIndex;
                }

                // The capacity is only a size hint: the filter size when a filter is set,
                // otherwise the element count.
                this.m_pageIndexToElementIndex = new List<uint>(this.m_filter != null ? (int)this.m_filter.Count : (int)this.InternalGetCount());
                // Stays true while the keys of the kept elements come in ascending order, in which
                // case no reordering is needed.
                bool bSkippable = true;
                string oldkey = null;

                // Chooses the value the list is sorted by: the element key for SortByKey, the area
                // name for any other mode.
                ElementSortValueSelector esvs;
                if (this.ElementSortMode == ElementSortModes.SortByKey)
                {
                    esvs = this.InternalGetElementKey;
                }
                else
                {
                    { esvs = this.InternalGetAreaName; }
                }

                for (uint n = 0; n < this.InternalGetCount(); n++)
                {
                    string key = this.InternalGetElementKey(n)?.ToString();
                    // Elements are kept by the string form of their key; with no filter every
                    // element is kept.
                    if (this.m_filter == null || this.m_filter.Contains(key))
                    {
                        this.m_pageIndexToElementIndex.Add(n);
                        if (this.ElementSortMode == ElementSortModes.SortByKey)
                        {
                            // Pairs involving a null key are not compared; keys "A", "C", "B" make
                            // "B".CompareTo("C") negative, so the flag becomes false.
                            if (oldkey != null && key != null)
                            {
                                bSkippable &= key.CompareTo(oldkey) >= 0;
                            }

                            oldkey = key;
                        }
                        else
                        {
                            // Area-name order is not checked, so this mode always keeps the list.
                            bSkippable = false;
                        }
                    }
                }

                // Marked valid before the list may be set to null, so a null result is cached as
                // the identity mapping.
                this.m_pageIndexToElementIndexValid = true;

                // Without a filter and with keys already in order, the identity mapping gives the
                // same order, so the list is dropped.
                if (this.m_filter == null && bSkippable)
                {
                    this.m_pageIndexToElementIndex = null;
                }

                // Ist IteratedLayer remote, wird die ganze 2. Ebene auf einmal geladen - speichert das ggf. einen Datenbankaufruf?
                if (this.m_filter == null && !(this.IteratedLayer is GeographicLayer))
                {
                    this.m_pageIndexToElementIndex = null;
                }

                if (this.m_pageIndexToElementIndex != null)
                {
                    // Sorting only happens when a list is kept; elements with equal sort values
                    // compare as equal.
                    this.m_pageIndexToElementIndex.Sort(new ElementComparer(esvs));
                }

                return this.m_pageIndexToElementIndex;
            }
        }

        protected void OnIteratedLayerPhysicalChange()
        {
            this.InvalidateElementSelection();
        }

        /// <summary>
        /// Orders element indexes by the string form of a selected value, so numeric keys sort as
        /// text, for example "10" before "9".
        /// </summary>
        private class ElementComparer : IComparer<uint>
        {
            private ElementSortValueSelector m_esvs;

            public ElementComparer(ElementSortValueSelector esvs)
            {
                if (esvs == null)
                {
                    throw new ArgumentNullException("esvs");
                }

                this.m_esvs = esvs;
            }

            public int Compare(uint index1, uint index2)
            {
                // Null values compare as empty strings, which places them before any non-empty
                // value.
                string s1 = this.m_esvs(index1)?.ToString() ?? string.Empty;
                string s2 = this.m_esvs(index2)?.ToString() ?? string.Empty;
                // Uses the same culture-sensitive comparison as the CompareTo check that decides
                // whether sorting can be skipped.
                return string.Compare(s1, s2);
            }
        }

        /// <summary>
        /// Only physical map changes invalidate the mapping; other change events of the layer are
        /// ignored.
        /// </summary>
        private void IteratedLayerChanged(object sender, LTComponentChangedEventArgs e)
        {
            if (e is GeographicLayer.PhysicalMapChangedEventArgs)
            {
                this.OnIteratedLayerPhysicalChange();
            }
        }

        private FilteredTablesCollection m_filterTablesCollection;
        public FilteredTablesCollection FilteredTablesCollection => this.m_filterTablesCollection;

        private void filterTablesCollection_Changing(object sender, EventArgs e)
        {
            this.RaisePropertyChanging(nameof(this.FilteredTablesCollection));
        }

        private void filterTablesCollection_Changed(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.FilteredTablesCollection));
        }

        /// <summary>
        /// Each filtered-table entry whose data source converts to an IDataSource is exported;
        /// entries that give null are skipped.
        /// </summary>
        IEnumerable<ILTComponent> IExportsTables.GetExportedTables()
        {
            foreach (FilteredTableEntry ft in this.FilteredTablesCollection)
            {
                IDataSource db = this.GetFilterableDataSource(ft.DataSource);
                if (db != null)
                {
                    yield return db;
                }
            }
        }

        /// <summary>
        /// Stays at 0 or 1, because PreparePage refuses to start while it is above 0.
        /// </summary>
        private bool HasActivePreparation => this.m_nActivePreparations > 0;
        private int m_nActivePreparations;

        /// <summary>
        /// -1 while no page is prepared, after RestorePage and after a failed preparation.
        /// </summary>
        private int m_nLastPreparedPageIndex = -1;
        public int LastPreparedPageIndex => this.m_nLastPreparedPageIndex;

        /// <summary>
        /// Must be paired with RestorePage, passing the returned state through RestorePageArgs; a
        /// second call before that throws.
        /// </summary>
        public IOuputState PreparePage(PreparePageArgs args)
        {
            if (this.m_nActivePreparations > 0)
            {
                throw new InvalidOperationException("6565848960: Es wurde bereits eine aufbereitete Seite geliefert. Diese muss zunächst freigegeben werden.");
            }

            // Incremented before the work, so that the RestorePage call in the catch block finds
            // an open preparation and decrements it again.
            this.m_nActivePreparations++;
            Veränderungen v = new Veränderungen();
            try
            {
                this.InternalPreparePage(args, v);
            }
            catch (Exception)
            {
                // Undoes whatever changes had been recorded before the exception and then rethrows
                // it.
                RestorePageArgs rpa = new RestorePageArgs(v);
                this.RestorePage(rpa);
                this.m_nLastPreparedPageIndex = -1;
                throw;
            }

            this.m_nLastPreparedPageIndex = args.PageIndex;
            return v;
        }

        /// <summary>
        /// Order matters: clip mode and zoom flag are set first, because InitInseldarstellung reads
        /// the helper's zoom flag, then the caption, then the mask and viewport, then the tables.
        /// </summary>
        protected virtual void InternalPreparePage(PreparePageArgs args, Veränderungen v)
        {
            if (this.IterationArea == null)
            {
                throw new ArgumentException();
            }

            if (this.ClipNoncartographicChilds != ClipNoncartographicChildModesEx.Inherit)
            {
                var gaClipNoncartographicChildModeCurrent = this.IterationArea.ClipNoncartographicChildMode;

                // Each undo action is registered before its change is made, so a failure after the
                // change is still undone.
                v.Aktionen.Add(() =>
                {
                    this.IterationArea.ClipNoncartographicChildMode =
                        gaClipNoncartographicChildModeCurrent;
                });

                this.IterationArea.ClipNoncartographicChildMode =
                    (GeographicArea.ClipNoncartographicChildModes)this.ClipNoncartographicChilds;
            }

            // The helper flag is shared outside this instance, so its old value is saved here and
            // put back by RestorePage.
            var bZoomAfterInselChange = InseldarstellungHelper.ZoomAfterInselChange;
            v.Aktionen.Add(() => { InseldarstellungHelper.ZoomAfterInselChange = bZoomAfterInselChange; });
            InseldarstellungHelper.ZoomAfterInselChange = this.ZoomAfterInselChange;

            int nOutputPageIndex = args.PageIndex;
            // Runs before the element lookup, so the whole-map page also gets the page caption.
            this.RenameMaster(args, v);

            uint nElement = this.PageIndexToElementIndex(nOutputPageIndex);
            // An out-of-range page throws; PreparePage's catch then undoes the caption, zoom flag
            // and clip mode changes.
            if (nElement == uint.MaxValue)
            {
                throw new IndexOutOfRangeException("n");
            }
            // The whole-map page leaves mask, viewport and tables unchanged.
            if (nElement == InseldarstellungIterationController.ElementIndexWholeMap)
            {
                return;
            }

            this.InitInseldarstellung(nElement, this.IterationArea, v);

            this.InitTables(nElement, v);
        }

        /// <summary>
        /// Decrements the counter and then runs the recorded undo actions of the state returned by
        /// PreparePage.
        /// </summary>
        public void RestorePage(RestorePageArgs args)
        {
            if (this.m_nActivePreparations <= 0)
            {
                throw new InvalidOperationException("6565848961: Es wurde keine aufbereitete Seite angefordert. Daher kann nichst freigegeben werden.");
            }

            // The counter is lowered before the argument check, so a wrong state object ends the
            // preparation and throws without undoing anything.
            this.m_nActivePreparations--;
            this.m_nLastPreparedPageIndex = -1;
            if (!(args.OuputState is Veränderungen v))
            {
                throw new ArgumentException();
            }

            // Reverse order undoes the latest change first; when the viewport was saved several
            // times, the value saved first is applied last and wins.
            foreach (Action a in Enumerable.Reverse(v.Aktionen))
            {
                a();
            }

            // Lets the layer drop temporary objects once the page is done.
            if (this.IteratedLayer is ISupportsReleaseTemporaryObjects itemp)
            {
                itemp.CheckReleaseTemporaryObjects();
            }
        }

        /// <summary>
        /// Bounds come from the layer's child location, in layer coordinates; the whole-map page
        /// gives an empty rectangle.
        /// </summary>
        public RectangleF GetElementBounds(int n)
        {
            uint e = this.PageIndexToElementIndex(n);
            return this.InternalGetElementBounds(e);
        }

        /// <summary>
        /// Empty for the whole-map index and whenever the layer, child or location is missing.
        /// </summary>
        protected virtual RectangleF InternalGetElementBounds(uint n)
        {
            if (n == InseldarstellungIterationController.ElementIndexWholeMap)
            {
                return RectangleF.Empty;
            }

            return this.IteratedLayer?.GetVChild((int)n)?.Location?.Bounds ?? RectangleF.Empty;
        }

        /// <summary>
        /// With UseMaxScale the extent is set to empty, which disables forced scaling; otherwise
        /// the largest padded element extent is computed once and kept in m_maxElementExtent.
        /// </summary>
        protected void CalcForcedScale()
        {
            if (this.ScaleOptions == SimpleReportScaleOptions.UseMaxScale)
            {
                this.m_maxElementExtent = SizeF.Empty;
                return;
            }

            // A non-empty extent is cached and reused on every later page.
            if (!this.m_maxElementExtent.IsEmpty)
            {
                return;
            }

            // If every element has zero size the extent stays empty, and the loop runs again on
            // the next call.
            this.m_maxElementExtent = new SizeF(0, 0);
            // The loop runs over Count, which includes the whole-map page, and maps each page
            // to its element index.
            for (int n = 0; n < this.Count; n++)
            {
                RectangleF bounds = this.InternalGetElementBounds(this.PageIndexToElementIndex(n));
                // Grows each side by a twentieth, so each dimension gains 10%: a 200 x 100
                // rectangle becomes 220 x 110.
                bounds.Inflate(bounds.Width / 20, bounds.Height / 20);

                this.m_maxElementExtent.Width = Math.Max(bounds.Width, this.m_maxElementExtent.Width);
                this.m_maxElementExtent.Height = Math.Max(bounds.Height, this.m_maxElementExtent.Height);
            }
        }

        /// <summary>
        /// Returns null, as IXmlSerializable implementations usually do.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Attributes fall back to the current values, except ScaleOptions and IndentUnit, which
        /// take the helper's default, and ElementSortMode and IncludeWholeMap, which default to
        /// SortByKey and DontInclude.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            var lhr = new LTXmlReaderHelper(reader);
            this.UseInseldarstellung = lhr.GetEnumValue<SimpleReportUmgebungOptions>("UseInseldarstellung", this.UseInseldarstellung);
            this.ScaleOptions = lhr.GetEnumValue<SimpleReportScaleOptions>("ScaleOptions");
            this.ZoomAfterInselChange = lhr.GetAttribute("ZoomAfterInselChange", this.ZoomAfterInselChange);
            this.IndentValue = lhr.GetAttribute("IndentValue", this.IndentValue);
            this.IndentUnit = lhr.GetEnumValue<MarginUnit>("IndentUnit");
            this.ElementSortMode = lhr.GetEnumValue("ElementSortMode", ElementSortModes.SortByKey);
            this.IncludeIteratedLayerInPageHierarchy = lhr.GetAttribute("IncludeIteratedLayerInPageHierarchy", this.IncludeIteratedLayerInPageHierarchy);
            this.IncludeWholeMap = lhr.GetEnumValue("IncludeWholeMap", IncludeWholeMapModes.DontInclude);
            this.ClipNoncartographicChilds = lhr.GetEnumValue<ClipNoncartographicChildModesEx>("ClipNoncartographicChilds", this.ClipNoncartographicChilds);
            this.ClipAbweichendeInseldarstellungen = lhr.GetAttribute("ClipAbweichendeInseldarstellungen", this.ClipAbweichendeInseldarstellungen);
            // Custom handlers must be registered before ReadElements, which dispatches the child
            // elements to them.
            lhr.AddCustomHandler(
                "FilteredTables",
                new XmlReaderDelegate(this.FilteredTablesCollection.ReadXml));
            // The area filter is collected in a temporary collection; an empty or missing list
            // leaves the current Gebietsfilter untouched.
            NotifyingStringCollection gf = new NotifyingStringCollection();
            lhr.AddCustomHandler("Gebietsfilter", new XmlReaderDelegate(gf.ReadXml));

            lhr.ReadElements((XmlReaderDelegate)null);

            this.ExtendedProperties = lhr.Read("ExtendedProperties", this.ExtendedProperties) as PropertyBag;
            if (gf.Count > 0)
            {
                // The items are added after the setter has invalidated the mapping; the rebuild is
                // lazy, so the next read already sees them.
                this.Gebietsfilter = new BriveVik.Common.Collections.GenericBinaryTree.BST<string>();
                this.Gebietsfilter.AddRange(gf);
            }
        }

        /// <summary>
        /// Attribute names match those read in ReadXml.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper lwh = new LTXmlWriterHelper(writer);
            lwh.WriteEnumValue("UseInseldarstellung", this.UseInseldarstellung);
            lwh.WriteEnumValue("ScaleOptions", this.ScaleOptions);
            lwh.WriteAttributeString("ZoomAfterInselChange", this.ZoomAfterInselChange);

            lwh.WriteAttributeString("IndentValue", this.IndentValue);
            lwh.WriteEnumValue("IndentUnit", this.IndentUnit);

            lwh.WriteEnumValue("ElementSortMode", this.ElementSortMode);
            lwh.WriteAttributeString("IncludeIteratedLayerInPageHierarchy", this.IncludeIteratedLayerInPageHierarchy);
            lwh.WriteEnumValue("IncludeWholeMap", this.IncludeWholeMap);

            lwh.WriteEnumValue("ClipNoncartographicChilds", this.ClipNoncartographicChilds);
            lwh.WriteAttributeString("ClipAbweichendeInseldarstellungen", this.ClipAbweichendeInseldarstellungen);

            lwh.WriteBaseClass((XmlWriterDelegate)null);

            lwh.Write(
                "FilteredTables",
                this.FilteredTablesCollection,
                LTXmlWriterHelper.WriteOptions.OmitType());

            // An empty bag is not written; ReadXml then keeps its own bag.
            if (this.ExtendedProperties.Count > 0)
            {
                lwh.Write("ExtendedProperties", this.ExtendedProperties, null);
            }

            // A null filter writes nothing; an empty filter is written, but ReadXml ignores an
            // empty list.
            if (this.Gebietsfilter != null)
            {
                NotifyingStringCollection gf = new NotifyingStringCollection();
                gf.AddRange(this.Gebietsfilter.ToList());

                lwh.Write("Gebietsfilter", gf, LTXmlWriterHelper.WriteOptions.OmitType());
            }
        }

        /// <summary>
        /// Prefers the boosted access, then a polygon-bound child's shape, then the bounds as a
        /// rectangle; gives null when none of these exists.
        /// </summary>
        protected virtual PolyPolygonF GetElementShape(uint n)
        {
            if (this.BoostedElementAccess != null)
            {
                return this.BoostedElementAccess.GetShape(n);
            }

            if (this.IteratedLayer?.GetVChild((int)n) is IPolygonBound pb)
            {
                return pb.Shape;
            }
            else
            {
                RectangleF rc = this.InternalGetElementBounds(n);
                if (!rc.IsEmpty)
                {
                    return new PolyPolygonF(rc);
                }
            }

            return null;
        }

        /// <summary>
        /// Transforms layer coordinates into map coordinates: the identity matrix for a layer that
        /// is not a WindowlessComponent, a container's own transform, otherwise the area's
        /// child-specific transform.
        /// </summary>
        protected virtual Matrix GetMatrixToMap(GeographicArea ga)
        {
            if (!(this.IteratedLayer is WindowlessComponent wc))
            {
                return new Matrix();
            }

            if (this.IteratedLayer is WindowlessContainer wacon)
            {
                return wacon.Transform;
            }

            return ga.GetChildSpecificTransform(wc);
        }

        /// <summary>
        /// Records the current mask for undo; objects that are not maskable, and those in Underys
        /// mode, get no record.
        /// </summary>
        private void InsertMaskRollback(object maskTarget, Veränderungen v)
        {
            IMaskable msk = maskTarget as IMaskable;
            if (msk == null)
            {
                return;
            }

            if (maskTarget is IMaskableEx mskEx && mskEx.MaskMode == MaskMode.Underys)
            {
                return;
            }

            var currentMask = msk.Mask;
            v.Aktionen.Add(() => { msk.Mask = currentMask; });
        }

        /// <summary>
        /// The mode is recorded before the mask, so the reverse undo restores the mask first and
        /// the mode after it.
        /// </summary>
        private void InsertMaskAndMaskModeRollback(object maskTarget, Veränderungen v)
        {
            if (maskTarget is IMaskableEx mskEx)
            {
                MaskMode currentMaskMode = mskEx.MaskMode;
                v.Aktionen.Add(() => { mskEx.MaskMode = currentMaskMode; });
            }

            if (maskTarget is IMaskable msk)
            {
                var currentMask = msk.Mask;
                v.Aktionen.Add(() => { msk.Mask = currentMask; });
            }
        }

        /// <summary>
        /// The viewport value is captured now and put back by RestorePage.
        /// </summary>
        private void InsertViewportRollback(WindowlessComponent wc, Veränderungen v)
        {
            ParallelogramF currentVp = wc.Viewport;
            v.Aktionen.Add(() => { wc.Viewport = currentVp; });
        }

        /// <summary>
        /// Sets the master's caption to the report caption, Blatt and the 1-based page number, so
        /// page index 0 ends in "1".
        /// </summary>
        protected virtual void RenameMaster(PreparePageArgs args, Veränderungen v)
        {
            IReport report = args.GetReport(this);
            if (report?.Master == null)
            {
                return;
            }

            if (!(report is ILTComponent ltreport))
            {
                return;
            }

            var wc = report.Master;
            try
            {
                string currentCaption = wc.Caption;

                // The undo action is registered before the caption changes; an exception from the
                // setter is swallowed, and the registered action only writes the same caption
                // back.
                v.Aktionen.Add(() => { wc.Caption = currentCaption; });

                wc.Caption = $"{ltreport.Caption} - {Reporting_Resources.Blatt} {args.PageIndex + 1}";
            }
            catch
            {
                // Diese Klasse soll ohne Kenntnis von WindowlessReport auskommen, daher halbwegs tolerant hier.
            }
        }

        /// <summary>
        /// Masks or zooms the area to the element, then applies forced scale and indent to the
        /// viewport, and in Show mode masks to the final viewport.
        /// </summary>
        private void InitInseldarstellung(uint elementIndex, GeographicArea ga, Veränderungen v)
        {
            if (ga == null)
            {
                return;
            }

            // The element key in a list, used to build the mask from the geographic layer by key.
            List<object> scs = new List<object>();
            object key = this.InternalGetElementKey(elementIndex);
            scs.Add(key);

            GeographicLayer gl = this.IteratedLayer as GeographicLayer;

            // The viewport is saved before any zoom, so undo returns to the pre-page view.
            this.InsertViewportRollback(ga, v);

            /* three different modes*/
            if (this.UseInseldarstellung == SimpleReportUmgebungOptions.Hide
                || this.UseInseldarstellung == SimpleReportUmgebungOptions.ShowPartial)
            {
                InsertMaskRollback(ga, v);

                // The element shape is built even when the mask comes from the geographic layer,
                // because IntersectAbweichendeInseldarstellungen uses it.
                SimpleMask poly = new SimpleMask(this.GetElementShape(elementIndex), ga.ProjectionSettings);

                if (gl != null)
                {
                    InseldarstellungHelper.Map.AlterMask(
                        ga,
                        MaskAlterOp.Combinate,
                        gl,
                        scs,
                        true);
                }
                else
                {
                    InseldarstellungHelper.Map.AlterMask(ga, poly, MaskAlterOp.Combinate);
                }

                if (this.ClipAbweichendeInseldarstellungen)
                {
                    // In ShowPartial mode, layers that show the partial surrounding keep their
                    // masks.
                    bool skipAusserhalbSichtbare = this.UseInseldarstellung == SimpleReportUmgebungOptions.ShowPartial;
                    this.IntersectAbweichendeInseldarstellungen(ga, poly, skipAusserhalbSichtbare, v);
                }
            }
            else if (InseldarstellungHelper.ZoomAfterInselChange)
            {
                RectangleF bounds = this.InternalGetElementBounds(elementIndex);

                Matrix gyroToMap = this.GetMatrixToMap(ga);
                // The bounds are moved into map coordinates before IsotropicFitEnlarge adjusts
                // them against the current viewport bounds.
                bounds = bounds.TransformRect(gyroToMap);
                bounds = ga.Viewport.Bounds.IsotropicFitEnlarge(bounds);
                InseldarstellungHelper.ZoomToMaskBounds(ga, bounds);
            }

            if (this.UseInseldarstellung == SimpleReportUmgebungOptions.ShowPartial)
            {
                // Layers that show the partial surrounding get their masking removed, with mask
                // and mode saved for undo.
                this.ExcludeInseldarstellungen(ga, v);
            }

            this.CalcForcedScale();
            if (!this.m_maxElementExtent.IsEmpty)
            {
                this.InsertViewportRollback(ga, v);
                ParallelogramF vpNew = ga.Viewport;
                // The viewport is scaled by the larger ratio; an extent of 220 x 110 on a 100 x
                // 100 viewport gives dx 2.2 and dy 1.1, so the factor is 2.2.
                float dx = this.m_maxElementExtent.Width / vpNew.Width;
                float dy = this.m_maxElementExtent.Height / vpNew.Height;
                vpNew = vpNew.Scale(Math.Max(dx, dy));
                ga.Viewport = vpNew;
            }

            // Runs after forced scaling, so the indent is added on top of the scaled viewport.
            this.ExtendViewportForIndent(ga, v);

            // The Show mask is built from the final viewport corners, so it covers exactly what
            // the page shows.
            if (this.UseInseldarstellung == SimpleReportUmgebungOptions.Show)
            {
                SimpleMask mask = new SimpleMask(
                    new PolyPolygonF(new PolygonF(ga.Viewport.Corners)),
                    ga.ProjectionSettings);

                this.InsertViewportRollback(ga, v);
                this.InsertMaskRollback(ga, v);

                InseldarstellungHelper.Map.AlterMask(ga, mask, MaskAlterOp.Combinate);
            }
        }

        /// <summary>
        /// IReportVisibilityEx decides first; otherwise only geographic layers with a topo-border,
        /// decoration, border or border-text logical layer count as shown.
        /// </summary>
        protected virtual bool ShowIfPartialUmgebung(object obj)
        {
            if (obj is IReportVisibilityEx visiblex)
            {
                return visiblex.ShowIfPartialReportUmgebung;
            }

            if (obj is GeographicLayer gl)
            {
                ILogicalLayer ll = gl.LogicalLayer;
                if (ll is ILogicalTopoBorderLayer
                    || ll is ILogicalDecorationLayer
                    || ll is ILogicalBorderLayer
                    || ll is ILogicalBordertextLayer)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the layer shows the partial surrounding and its mask mode is not Overlays.
        /// </summary>
        private bool ExcludeFromMapInseldarstellung(IMaskable m)
        {
            if (!this.ShowIfPartialUmgebung(m))
            {
                return false;
            }

            if (m is IMaskableEx mex && mex.MaskMode == MaskMode.Overlays)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only WindowlessComponent layers are returned, and CompoundLayer instances are skipped.
        /// </summary>
        private static IEnumerable<IMaskable> GetMaskableLayers(GeographicArea ga)
        {
            IEnumerable<IMaskable> allmaskable = ga.FindByType<IMaskable>(false);

            foreach (IMaskable msk in allmaskable)
            {
                if (msk is WindowlessComponent cl && !(msk is CompoundLayer))
                {
                    yield return msk;
                }
            }
        }

        /// <summary>
        /// Saves mask and mode of each selected layer, then removes their masking in one call.
        /// </summary>
        private void ExcludeInseldarstellungen(GeographicArea ga, Veränderungen v)
        {
            List<WindowlessComponent> aVeryOldMasks = new List<WindowlessComponent>();

            foreach (IMaskable m in GetMaskableLayers(ga))
            {
                if (m is WindowlessComponent wc && this.ExcludeFromMapInseldarstellung(m))
                {
                    aVeryOldMasks.Add(m as WindowlessComponent);
                    this.InsertMaskAndMaskModeRollback(m, v);
                }
            }

            InseldarstellungHelper.LayerCollection.RemoveInseldarstellung(aVeryOldMasks.ToArray());
        }

        /// <summary>
        /// Subtracts the element polygon from the masks of all maskable layers of the area,
        /// skipping Underys layers and, when requested, layers that show the partial surrounding.
        /// </summary>
        private void IntersectAbweichendeInseldarstellungen(GeographicArea ga, IMask poly, bool skipAusserhalbSichtbare, Veränderungen v)
        {
            List<WindowlessComponent> aMasks = new List<WindowlessComponent>();

            foreach (IMaskableEx m in ga.FindByType<IMaskableEx>(false))
            {
                if (m.MaskMode == MaskMode.Underys)
                {
                    continue;
                }

                if (skipAusserhalbSichtbare && this.ShowIfPartialUmgebung(m))
                {
                    continue;
                }

                this.InsertMaskRollback(m, v);
                aMasks.Add(m as WindowlessComponent);
            }

            InseldarstellungHelper.LayerCollection.AlterMask(
                aMasks.ToArray(),
                poly,
                MaskAlterOp.Subtract,
                true);
        }

        /// <summary>
        /// Widens the viewport by the indent; any unit other than kilometres or percent leaves it
        /// unchanged, although an undo record is still added.
        /// </summary>
        private void ExtendViewportForIndent(GeographicArea ga, Veränderungen v)
        {
            if (this.IndentValue <= 0)
            {
                return;
            }

            ParallelogramF vp = ga.Viewport;
            this.InsertViewportRollback(ga, v);
            if (this.IndentUnit == MarginUnit.MapKilometer)
            {
                // Kilometres become map coordinates: 2 km at 1 coordinate per metre inflates by
                // 2000.
                float dMaximale_Abweichung = (float)(this.IndentValue * ga.CoordinatesPerMeter * 1000.0);
                vp = vp.Inflate(dMaximale_Abweichung);
            }
            else if (this.IndentUnit == MarginUnit.MapPercent)
            {
                // Percent scales the viewport: 10 gives a factor of 1.1.
                vp = vp.Scale(1 + this.IndentValue / 100f);
            }

            ga.Viewport = vp;
        }

        protected virtual IDataSource GetFilterableDataSource(object ds)
        {
            // Converts the table entry's data source with ToDataSource(true); entries that yield
            // null are skipped by the callers.
            return ds.ToDataSource(true);
        }

        private void InitTables(uint elementIndex, Veränderungen v)
        {
            // Every filtered table gets a fresh TableFilter that filters on the entry's column by
            // this element key and is given v.
            object k = this.InternalGetElementKey(elementIndex);

            foreach (FilteredTableEntry entry in this.FilteredTablesCollection)
            {
                TableFilter filter = new TableFilter();
                IDataSource ds = this.GetFilterableDataSource(entry.DataSource);
                if (ds != null)
                {
                    filter.InitTables(
                        ds,
                        entry.FilterColumnName,
                        k,
                        v);
                }
            }
        }

        /// <summary>
        /// 1 when the whole map is prepended, otherwise 0; every page-element conversion is offset
        /// by this.
        /// </summary>
        private uint FirstElementPageIndex
        {
            get
            {
                uint nFirstElementPage =
                    (uint)(this.IncludeWholeMap == IncludeWholeMapModes.Prepend ? 1 : 0);
                return nFirstElementPage;
            }
        }

        /// <summary>
        /// Returns -1 for out-of-range indexes without a mapping list. With a list, an index that
        /// is not found also gives -1.
        /// </summary>
        protected int ElementIndexToPage(uint nElementIndex)
        {
            // Without a list the page is the element index plus the offset: with Prepend, element
            // 4 is page 5.
            if (this.PageIndexToElementIndexMapping == null)
            {
                if (nElementIndex >= this.InternalGetCount())
                {
                    return -1;
                }
                return (int)nElementIndex + (int)this.FirstElementPageIndex;
            }

            // IndexOf is a linear search over the mapping list.
            int nResult = this.PageIndexToElementIndexMapping.IndexOf(nElementIndex);
            if (nResult < 0)
            {
                return -1;
            }

            nResult += (int)this.FirstElementPageIndex;
            return nResult;
        }

        /// <summary>
        /// With Prepend and three mapped elements, page 0 gives the whole-map index, page 2 gives
        /// mapping[1] and page 4 gives uint.MaxValue.
        /// </summary>
        protected uint PageIndexToElementIndex(int nPageIndex)
        {
            // The int is compared with the uint as a long, so a negative page index also yields
            // the whole-map index, even when FirstElementPageIndex is 0.
            if (nPageIndex < this.FirstElementPageIndex)
            {
                return InseldarstellungIterationController.ElementIndexWholeMap;
            }

            if (nPageIndex >= this.Count)
            {
                return uint.MaxValue;
            }

            if (this.PageIndexToElementIndexMapping == null)
            {
                return (uint)nPageIndex - this.FirstElementPageIndex;
            }

            return this.PageIndexToElementIndexMapping[nPageIndex - (int)this.FirstElementPageIndex];
        }

        /// <summary>
        /// The icon bitmap is cached under the type's full name.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            return XamlImageCache.Instance.GetBitmap(
                GetType().FullName,
                BriveVik.WindowlessComponents.Special.Properties.Resources.InseldarstellungsreportXaml,
                args.Size,
                args.BackColor);
        }

        /// <summary>
        /// A plain auto-property: setting it raises no change events.
        /// </summary>
        public bool IncludeIteratedLayerInPageHierarchy { get; set; }
        /// <summary>
        /// Builds one file-name path from the hierarchy above the element; a layer without
        /// hierarchy support yields an empty collection.
        /// </summary>
        protected virtual PageHierarchyDescriptionCollection InternalGetPageHierarchies(object elementKey)
        {
            IHierarchySupport coll = this.IteratedLayer as IHierarchySupport;
            GeographicLayer gl = this.IteratedLayer as GeographicLayer;
            if (coll == null && gl != null)
            {
                coll = gl.LogicalLayer as IHierarchySupport;
            }

            if (coll == null)
            {
                return new PageHierarchyDescriptionCollection();
            }

            var path = BriveVik.Maps.Providers.HierarchySupport.HierarchySupportHelper.GetPathFromRootToKey(elementKey, coll);
            List<string> fns = new List<string>();

            // Node 0, the root, is never used; with a path of root, A, B and the element, nodes 1
            // to 3 are used, or 1 to 2 when the layer level is excluded.
            int lastNodeIndex = path.Count - 1;
            if (!this.IncludeIteratedLayerInPageHierarchy)
            {
                lastNodeIndex--;
            }

            for (int n = 1; n <= lastNodeIndex; n++)
            {
                var node = path[n];
                // Only nodes that show their key contribute, and invalid file-name characters are
                // removed from their names.
                if (node.DisplayKey)
                {
                    string filename = Common.Strings.FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(
                        node.Name,
                        string.Empty);
                    fns.Add(filename);
                }
            }

            PageHierarchyDescriptionCollection pl = new PageHierarchyDescriptionCollection();
            pl.Add(new PageHierarchyDescription(fns));
            return pl;
        }

        public PageHierarchyDescriptionCollection GetPageHierarchies(int pageIndex)
        {
            object key = this.GetElementKey(pageIndex);
            return this.InternalGetPageHierarchies(key);
        }

        /// <summary>
        /// Empty means no forced scale; CalcForcedScale fills it once and reuses it.
        /// </summary>
        private SizeF m_maxElementExtent = SizeF.Empty;

        #region ElementSortValueSelector

        /// <summary>
        /// Yields the value an element index is sorted by.
        /// </summary>
        private delegate object ElementSortValueSelector(uint n);

        #endregion
    }
}
