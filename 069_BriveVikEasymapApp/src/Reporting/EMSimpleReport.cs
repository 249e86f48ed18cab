/*
 * Builds a map report from three linked choices: a paper (the master), a geographic area on that
 * paper, and a controlling layer inside that area. Setting EditMaster resets EditMap to the first
 * GeographicArea on the new paper. Setting EditMap resets ControllingLayer to the allowed layer
 * with the fewest elements, and that setter swaps in a matching iteration controller. An optional
 * set of element keys (Gebietsfilter) limits which elements ContainsElement admits, and
 * WriteXml/ReadXml persist it around the base-class data. Property pages are property grids over
 * per-report helper objects, plus extra pages when a single report is edited.
 */
namespace BriveVik.Easymap.App.Reporting
{
    #region Usings
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using BriveVik.Common;
    using BriveVik.Common.Collections;
    using BriveVik.Common.Collections.GenericBinaryTree;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Controls.Wizard;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Graphics.BitmapHelper;
    using BriveVik.Common.Hierarchy;
    using BriveVik.Common.Help;
    using BriveVik.Common.Interfaces;
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Common.Reflection;
    using BriveVik.Common.TypeConverter;
    using BriveVik.Common.Xml;
    using BriveVik.Easymap.App;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Factories;
    using BriveVik.Easymap.App.Reporting;
    using BriveVik.Easymap.App.Reporting.UI;
    using BriveVik.Easymap.App.Reporting.UI.Surrogates;

    using BriveVik.Easymap.App.Reporting.WindowlessComponents;
    using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
    using BriveVik.Maps.Analysis.Layers;
    using BriveVik.Maps.Analysis.Layers.IterationControllers;
    using BriveVik.Maps.Providers;
    using BriveVik.Maps.Providers.MELRANIA;
    using BriveVik.Maps.Providers.Masks;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
    using BriveVik.WindowlessComponents.TypeConverter;
    using BriveVik.WindowlessComponents.TypeEditor;
    using CommitablePropertyGrid = BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid;
    #endregion
    [DefaultResourceClass(typeof(Report_Resources))]
    [HideNode]
    [LTHelp("Report")]
    public partial class EMSimpleReport : SimpleReport, IIconProvider, IExtendedPropertyPageSupport, ISimplePropertyPageSupport
    {
        /// <summary>
        /// Handlers fill AvailableDataSources on the instance they receive; GetAvailableDataSources
        /// hands back whatever is left there afterwards.
        /// </summary>
        public class AvailableDataSourcesRequestedArgs : EventArgs
        {
            public IEnumerable<Object> AvailableDataSources;
        }
        /// <summary>
        /// Backing set for Gebietsfilter; null means no area filtering at all.
        /// </summary>
        private BST<string> m_filter;
        public event EventHandler<AvailableDataSourcesRequestedArgs> AvailableDataSourcesRequested;
        /// <summary>
        /// With no subscribers this yields an empty array. Otherwise every handler sees the same
        /// args object, so the last handler that assigns AvailableDataSources wins, and the result
        /// is null if none assigns it.
        /// </summary>
        private IEnumerable<object> GetAvailableDataSources()
        {
            if (AvailableDataSourcesRequested == null) return new Object[] { };
            var args = new AvailableDataSourcesRequestedArgs();
            AvailableDataSourcesRequested(this, args);
            return args.AvailableDataSources;
        }
        /// <summary>
        /// Runs once before the first instance or static member is used, registering the type with
        /// the property-spec description provider.
        /// </summary>
        static EMSimpleReport()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMSimpleReport));
        }
        public EMSimpleReport()
        {
            // Produces the localized report word followed by " 1" as the initial caption.
            Caption = String.Format("{0} 1", Report_Resources.Report1);
            UseEinheitsklassifizierung = false;
        }
        /// <summary>
        /// When set, AllowEditMaster turns false, which the Condition on EditMaster's attribute
        /// refers to; the general property grid also wraps this component.
        /// </summary>
        public EMSimpleReportWC WindowlessComponent { get; set; }
        public EventHandler DoEdit { get; set; }

        public BST<string> Gebietsfilter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }
        /// <summary>
        /// Admits every element when there is no filter or the controller has no element keys. With
        /// a filter, an element without a key is rejected, and otherwise the key's string form must
        /// be in the set. Example: filter {"A","B"} with key "C" gives false.
        /// </summary>
        public override bool ContainsElement(uint index)
        {
            if (Gebietsfilter == null) return true;
            if (!IterationController.SupportElementKeys()) return true;
            var key = IterationController.GetElementKey(index);
            if (key == null) return false;
            return Gebietsfilter.Contains(key.ToString());
        }

        /// <summary>
        /// Named by EditMaster's enumerator attribute as the source of selectable papers; the
        /// factory fills it with every Paper in the document.
        /// </summary>
        public IEnumerable MasterEnumerator { get; set; }
        private bool AllowEditMaster
        {
            get { return WindowlessComponent == null; }
        }
        [WindowlessComponentEnumerator("MasterEnumerator")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(WindowlessTypedComponentConverter<Paper>))]
        [CategoryRes("Bezug")]
        [LTPropertyRes("Blatt", "", Order = 31, Condition = "AllowEditMaster")]
        public new WindowlessContainer EditMaster
        {
            get { return base.Master; }
            set
            {
                // Returning early on an unchanged master keeps the current map and controlling
                // layer from being reset.
                if (base.Master == value) return;
                base.Master = value;
                // Reset the editable map, set it to the first GeographicArea in the new master
                var geographicAreaList = GeographicAreaEnumerator;
                GeographicArea area = null;
                // Only the first enumerated item is examined; if the paper has no area, EditMap
                // becomes null, which cascades to clear the controlling layer.
                foreach (var o in geographicAreaList)
                {
                    if (!(o is BriveVik.WindowlessComponents.Special.Predefined.GeographicArea)) break;
                    area = (GeographicArea)o;
                    break;
                }
                EditMap = area;
            }
        }

        public IEnumerable GeographicAreaEnumerator
        {
            get
            {
                // An empty list is returned for a missing master, so the enumeration in
                // EditMaster's setter simply yields nothing.
                if (Master == null)
                    return new List<ILTComponent>();
                return LTComponentHelper.FindByType<GeographicArea>(Master, false);
            }
        }


        [WindowlessComponentEnumerator("GeographicAreaEnumerator")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(UITypeEditor))]
        [CategoryRes("Bezug")]
        [LTPropertyRes("Karte", "", Order = 32)]
        [TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicArea>))]
        public new GeographicArea EditMap
        {
            get { return base.IterationArea; }
            set
            {
                // An unchanged area returns early so the current controlling layer survives.
                if (base.IterationArea == value) return;
                base.IterationArea = value;
                // Reset the iterating Layer, set it to the GeographicLayer containing the least elements.
                var iterationArea = IterationControllerEnumerator;
                WindowlessComponent iteratingLayer = null;
                // The first component is always taken. A later GeographicLayer replaces the
                // current pick only if it has strictly fewer elements, so ties keep the earlier
                // one. Example: counts 120, 40, 75 pick the 40 layer. If the current pick is not a
                // GeographicLayer, each next component replaces it. An empty enumeration leaves
                // null, which clears the iteration controller.
                foreach (var component in iterationArea)
                {
                    var gl = iteratingLayer as GeographicLayer;
                    var other = component as GeographicLayer;
                    if (gl == null ||
                        (other != null && other.LogicalLayer.Elements.Count < gl.LogicalLayer.Elements.Count))
                    {
                        iteratingLayer = (WindowlessComponent)component;
                    }
                }
                ControllingLayer = iteratingLayer;
            }
        }

        /// <summary>
        /// A geographic layer qualifies only if its logical layer is an IMaskProvider and it is not
        /// an AnalysisGeographicLayer.
        /// </summary>
        private static Boolean IsAllowedGeographicLayer(GeographicLayer gl)
        {
            var allowed = (gl.LogicalLayer is IMaskProvider);
            allowed &= !(gl is AnalysisGeographicLayer);
            return allowed;
        }
        /// <summary>
        /// Among virtual-child-providing layers, only SymbolAnalysisLayer qualifies.
        /// </summary>
        private static Boolean IsAllowedVirtualChildLayer(IVirtualChildProvidingLayer vcl)
        {
            return (vcl is SymbolAnalysisLayer);
        }

        /// <summary>
        /// Builds a fresh list on each read, with geographic layers ahead of virtual child layers;
        /// the selection loops in EditMap and the factory depend on this order.
        /// </summary>
        public IEnumerable<ILTComponent> IterationControllerEnumerator
        {
            get
            {
                var l = new List<ILTComponent>();
                if (IterationArea == null)
                    return l;
                var layers = LTComponentHelper.FindByType<GeographicLayer>(IterationArea, false);
                // Iterating backwards lets RemoveAt drop items without shifting indices that are
                // still to be visited.
                for (int i = layers.Count - 1; i >= 0; i--)
                {
                    if (!IsAllowedGeographicLayer(layers[i]))
                        layers.RemoveAt(i);
                }
                l.AddRange(layers.Cast<ILTComponent>());

                // The filtered virtual child layers are added to the returned list after the
                // geographic layers.
                var vcLayers = LTComponentHelper.FindByType<IVirtualChildProvidingLayer>(IterationArea, false);
                for (int i = vcLayers.Count - 1; i >= 0; i--)
                {
                    if (!IsAllowedVirtualChildLayer(vcLayers[i]))
                        vcLayers.RemoveAt(i);
                }
                l.AddRange(vcLayers.Cast<ILTComponent>());
                return l;
            }
        }

        [WindowlessComponentEnumerator("IterationControllerEnumerator")]
        [TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicLayer>))]
        [RefreshProperties(RefreshProperties.All)]
        [CategoryRes("Bezug")]
        [LTPropertyRes("SteuerndeEbene", "", Order = 33)]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(UITypeEditor))]
        public WindowlessComponent ControllingLayer
        {
            // Maps the current controller back to its layer. The virtual-child case uses "as", so
            // a layer that is not a WindowlessComponent reads as null, as does any other
            // controller type.
            get
            {
                if (IterationController == null)
                    return null;
                if (IterationController is GeographicLayerIterationController)
                {
                    var deGL = (GeographicLayerIterationController)IterationController;
                    return deGL.Layer;
                }
                if (IterationController is VirtualChildLayerController)
                {
                    var vcLUController = (VirtualChildLayerController)IterationController;
                    return vcLUController.Layer as WindowlessComponent;
                }
                return null;
            }
            set
            {
                // The old value is captured before the controller changes, so the change
                // notification can report both values.
                var oldValue = ControllingLayer;
                var newIt = IterationController;
                if (oldValue == value)
                    return;
                else if (value == null)
                    newIt = null;
                else if (value is GeographicLayer)
                {
                    newIt = new GeographicLayerIterationController();
                    var newGL = (GeographicLayerIterationController)newIt;
                    newGL.Layer = (GeographicLayer)value;
                }
                else if (value is SymbolAnalysisLayer)
                {
                    newIt = new SymbolAnalysisLayerIterationController();
                    var newSAL = (SymbolAnalysisLayerIterationController)newIt;
                    newSAL.AnalysisLayer = (SymbolAnalysisLayer)value;
                    // A symbol analysis layer forces island display and a minimum indent of 1 in
                    // meters or 10 in other units. Example: 0.5 m becomes 1, and 25 in another
                    // unit stays 25.
                    if (UseInseldarstellung == SimpleReportUmgebungOptions.NoInseldarstellung)
                        UseInseldarstellung = SimpleReportUmgebungOptions.Inseldarstellung;
                    if (IndentUnit == MarginUnit.Meters)
                        IndentValue = Math.Max(IndentValue, 1f);
                    else
                        IndentValue = Math.Max(IndentValue, 10f);
                }
                else
                    throw new ArgumentException("Dieser Layertyp wird nicht unterstützt.");

                IterationController = newIt;
                // The getter is read again after assignment, so the notification carries the layer
                // that the new controller actually reports.
                RaisePropertyChanged("ControllingLayer", oldValue, ControllingLayer);

            }
        }

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryRes("Eigenschaften")]
        [LTPropertyRes("EinheitlicheWerteklassen")]
        public bool UseEinheitsklassifizierung { get; set; }

        /// <summary>
        /// Converts the requested size to the drawing library's type, picks the best fitting of
        /// three resource images, and converts the result back to a GDI image.
        /// </summary>
        public static Image StcGetIcon(Size s)
        {
            return BriveVik.Drawing.Winforms.Extensions.ToGDI(BitmapHelper.GetMostFittingImage(BriveVik.Drawing.Winforms.Extensions.FromGDI(s),
                BriveVik.Drawing.Winforms.Extensions.FromGDI(Report_Resources.Report_klein),
                BriveVik.Drawing.Winforms.Extensions.FromGDI(Report_Resources.Report),
                BriveVik.Drawing.Winforms.Extensions.FromGDI(Report_Resources.Report_mittel)));
        }

        #region IIconProvider Members

        public Image GetIcon(Size s)
        {
            return StcGetIcon(s);
        }

        /// <summary>
        /// Uses the same three candidate images but returns the library image without GDI
        /// conversion.
        /// </summary>
        BriveVik.Drawing.IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            return BitmapHelper.GetMostFittingImage(args.Size,
                BriveVik.Drawing.Winforms.Extensions.FromGDI(Report_Resources.Report_klein),
                BriveVik.Drawing.Winforms.Extensions.FromGDI(Report_Resources.Report),
                BriveVik.Drawing.Winforms.Extensions.FromGDI(Report_Resources.Report_mittel));
        }
        #endregion

        #region IExtendedPropertyPageSupport Members

        /// <summary>
        /// True only when every object is an EMSimpleReport; an empty array also yields true.
        /// </summary>
        public bool SupportsGetPropertyPagesForList(object[] objs)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (!(objs[i] is EMSimpleReport)) return false;
            }
            return true;
        }

        /// <summary>
        /// Pages come in this order: general grid, control grid, area selection, output-details
        /// grid, data settings. Each grid gets one helper object per report. Objects that are not
        /// EMSimpleReport are skipped. The area-selection and data pages appear only for a single
        /// object and are attached to this instance.
        /// </summary>
        public Control[] GetPropertyPagesForList(object[] objs)
        {
            var l = new List<Control>();
            CommitablePropertyGrid cpg1 = new CommitablePropertyGrid();
            CommitablePropertyGrid cpg2 = new CommitablePropertyGrid();
            CommitablePropertyGrid cpg4 = new CommitablePropertyGrid();
            cpg1.PropertySort = PropertySort.Categorized;
            cpg2.PropertySort = PropertySort.Categorized;
            cpg4.PropertySort = PropertySort.Categorized;
            var tmp = new ArrayList();
            var tmp2 = new ArrayList();
            var tmp4 = new ArrayList();
            for (int i = 0; i < objs.Length; i++)
            {
                var srep = objs[i] as EMSimpleReport;
                if (srep != null)
                {
                    // The wrapped WindowlessComponent is passed as is, even when it is null.
                    tmp.Add(new GenericSurrogate(srep.WindowlessComponent));
                    tmp2.Add(new SteuerungEinstellungen(srep));
                    tmp4.Add(new ReportdetailEinstellungen(srep));
                }
            }
            cpg1.SelectedObjects = tmp.ToArray();
            cpg1.Name = Report_Resources.Allgemein;
            cpg1.Size = new Size(200, 400);
            l.Add(cpg1);
            cpg2.SelectedObjects = tmp2.ToArray();
            cpg2.Name = Report_Resources.Steuerung;
            cpg2.Size = new Size(200, 400);
            l.Add(cpg2);
            if (objs.Length == 1)
            {
                var pageRAS = new PageReportAreaSelection();
                pageRAS.Report = this;
                pageRAS.Name = Report_Resources.Gebietsauswahl;
                pageRAS.Caption = pageRAS.Name;
                l.Add(pageRAS);
            }
            cpg4.SelectedObjects = tmp4.ToArray();
            cpg4.Name = Report_Resources.Ausgabedetails;
            cpg4.Size = new Size(200, 400);
            l.Add(cpg4);
            // The data-settings page also requires data reports to be enabled, and it pulls its
            // candidate sources through the AvailableDataSourcesRequested event.
            if (objs.Length == 1 && ReportConfiguration.DataReportsEnabled)
            {
                var pageDF = new PageReportDataSettings();
                pageDF.Report = this;
                pageDF.AvailableDataSources = GetAvailableDataSources();
                pageDF.Name = Report_Resources.Datenverknuepfung;
                pageDF.Caption = pageDF.Name;
                
                l.Add(pageDF);
            }
            return l.ToArray();
        }

        #endregion

        #region ISimplePropertyPageSupport Members
        /// <summary>
        /// Each read builds a new set of controls for this report alone.
        /// </summary>
        public Control[] PropertyPages
        {
            get { return GetPropertyPagesForList(new object[] { this }); }
        }

        IEnumerable<Control> ISimplePropertyPageSupport.CreatePropertyPages()
        {
            return PropertyPages;
        }

        bool IExtendedPropertyPageSupport.SupportsCreatePropertyPagesForMultiple(IEnumerable<object> objs)
        {
            return SupportsGetPropertyPagesForList(objs.ToArray());
        }

        IEnumerable<Control> IExtendedPropertyPageSupport.CreatePropertyPagesForMultiple(IEnumerable<object> objs)
        {
            return GetPropertyPagesForList(objs.ToArray());
        }

        #endregion
        /// <summary>
        /// A generator is created only to count pages. For example, caption "Report 1" with 3 pages
        /// gives "Report 1 (3 " plus the sheets word and ")". Any failure falls back to the bare
        /// caption, and the using block disposes the generator either way.
        /// </summary>
        [Browsable(false)]
        [LTPropertyRes("Kurzbeschreibung", "")]
        public String ShortDescription
        {
            get
            {
                using (var gen = new SimpleReportGenerator())
                {
                    try
                    {
                        gen.Report = this;
                        int pc = gen.PageCount;
                        return String.Format("{0} ({1} {2})", Caption, pc, Report_Resources.Blaetter);
                    }
                    catch
                    {
                        return Caption;
                    }
                }
            }
        }

        [CategoryRes("Eigenschaften")]
        [LTPropertyRes("Verzeichnisstruktur")]
        [TypeConverter(typeof(FileOutputOptionsConverter))]
        public FileOutputOptions FileOutputOption { get; set; }

        /// <summary>
        /// FlatFolder is the default value, so it is never written and ReadXml falls back to it
        /// when the element is absent.
        /// </summary>
        public enum FileOutputOptions
        {
            FlatFolder,
            HierarchicalFolders
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Writes the folder option (only when not default), then the base class, then the filter
        /// keys copied into a NotifyingCollection; ReadXml reads these three parts in the same
        /// order.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            if (FileOutputOption != default(FileOutputOptions))
                helper.WriteEnumValue<FileOutputOptions>("FileOutputOption", FileOutputOption);

            helper.WriteBaseClass(base.WriteXml);
            
            if(Gebietsfilter != null)
            {
                var list = new NotifyingCollection<string>();
                list.AddRange(Gebietsfilter.ToList());
                helper.Write("Gebietsfilter",list);
            }
        }
        public override void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);

            FileOutputOption = helper.GetEnumValue("FileOutputOption", FileOutputOptions.FlatFolder);
            helper.ReadElements(base.ReadXml);

            // When no filter list is stored, the current Gebietsfilter is left as it is rather
            // than reset to null.
            var list = helper.Read("Gebietsfilter") as NotifyingCollection<string>;
            if(list != null)
            {
                Gebietsfilter = new BST<string>();
                Gebietsfilter.AddRange(list);
            }
        }
        #endregion
    }
}
