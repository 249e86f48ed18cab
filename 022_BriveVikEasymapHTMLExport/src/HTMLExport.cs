using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.IO;
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.HTMLExport.Properties;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Data.Matching;
using BriveVik.Export.ImageFormats;


namespace BriveVik.Easymap.HTMLExport
{
    /// <summary>
    /// A HTML-Export Vorlage
    /// </summary>
    public class HTMLExport : IDisposable
    {
        /// <summary>
        /// These folders are shared by all instances; a null or empty value makes the getter
        /// rebuild the default on the next read.
        /// </summary>
        static string m_ApplicationVorlagenPath;
        static string m_CommonVorlagenPath;
        static string m_UserVorlagenPath;

        string m_OutputPath;
        string m_Title;

        public HTMLExport()
        {
            m_OutputPath = System.Environment.CurrentDirectory;

            try
            {
                // Registry read failures are swallowed, so the height stays 500 and ShowErgebnis
                // keeps its field default of true.
                m_ImageHeight = Registry.Default.ReadValue("HTMLExport", "CurrentImageHeight", 500);
                m_ShowErgebnis = Registry.Default.ReadValue("HTMLExport", "ShowErgebnis", m_ShowErgebnis);
            }
            catch
            {

            }
        }

        public virtual void Dispose()
        {
            QueryTables = null;
        }

        public static string ApplicationVorlagenPath
        {
            get
            {
                // Computed on first read from the startup folder and Resources.VorlagenPath;
                // assigning null or empty restores this default.
                if (string.IsNullOrEmpty(m_ApplicationVorlagenPath))
                    m_ApplicationVorlagenPath = Path.Combine(System.Windows.Forms.Application.StartupPath, Resources
                        .VorlagenPath);
                return m_ApplicationVorlagenPath;
            }
            set
            {
                m_ApplicationVorlagenPath = value;
            }
        }

        public static string CommonVorlagenPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_CommonVorlagenPath))
                    m_CommonVorlagenPath = Path.Combine(System.Windows.Forms.Application.CommonAppDataPath,
                        Resources.VorlagenPath);
                return m_CommonVorlagenPath;
            }
            set
            {
                m_CommonVorlagenPath = value;
            }
        }

        public static string UserVorlagenPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_UserVorlagenPath))
                    m_UserVorlagenPath = Path.Combine(System.Windows.Forms.Application.UserAppDataPath,
                        Resources.VorlagenPath);
                return m_UserVorlagenPath;
            }
            set
            {
                m_UserVorlagenPath = value;
            }
        }

        /// <summary>
        /// The document (Karte)
        /// </summary>
        public EMDocument Document { get; internal set; }

        /// <summary>
        /// Zu verwendender Ausgabe-Pfad (Unterverzeichnis im Ausgabepfad)
        /// </summary>
        public virtual string OutputPath {
            get
            {
                // Path.Combine in .NET Framework throws on null, so Title must be set before this
                // is read.
                return Path.Combine(m_OutputPath, m_Title);
            }
        }

        public string OutputPathRoot {
            get
            {
                return m_OutputPath;
            }
            set
            {
                m_OutputPath = value;
            }
        }

        public string Title 
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
            }
        }

        /// <summary>
        /// Loads designs from the application, common and user folders, in that order, and returns
        /// them ordered by their SortOrder property.
        /// </summary>
        public static HTMLExportDesign[] GetAvailableDesigns(HTMLExport export)
        {
            List<HTMLExportDesign> ret = new List<HTMLExportDesign>();
            List<string> foundDocumentFilenames = new List<string>();

            // Creating the user folder is best-effort; if it fails, the other folders are still
            // read.
            try
            {
                // create user dir
                if (!Directory.Exists(UserVorlagenPath))
                    Directory.CreateDirectory(UserVorlagenPath);
            }
            catch
            {

            }
            try
            {
                // A missing or unreadable folder adds no files and does not stop the others.
                foundDocumentFilenames.AddRange(Directory.GetFiles(ApplicationVorlagenPath, "*.xml"));
            }
            catch
            {

            }

            try
            {
                foundDocumentFilenames.AddRange(Directory.GetFiles(CommonVorlagenPath, "*.xml"));
            }
            catch
            {

            }

            try
            {
                foundDocumentFilenames.AddRange(Directory.GetFiles(UserVorlagenPath, "*.xml"));
            }
            catch
            {

            }

            foreach (string str in foundDocumentFilenames)
            {
                try
                {
                    using (StreamReader r = new StreamReader(str))
                    {
                        EvtaRix rd = new EvtaRix(r);
                        // move to content
                        rd.MoveToContent();

                        // Files whose root element is not HTMLExportDesign are skipped without a
                        // trace.
                        if (rd.IsStartElement("HTMLExportDesign"))
                        {
                            string typeName = rd.GetAttribute("Type");
                            // An unresolvable Type name yields null, so CreateInstance throws and
                            // the file is traced and skipped like any other load failure.
                            Type t = Type.GetType(typeName);
                            HTMLExportDesign de = (HTMLExportDesign)Activator.CreateInstance(t);

                            de.ReadXml(rd);
                            de.HTMLExport = export;
                            // DesignPath is the folder the file came from, not the file itself.
                            de.DesignPath = Path.GetDirectoryName(str);

                            ret.Add(de);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                }
            }

            SortedDictionary<int, HTMLExportDesign> sortedRet = new SortedDictionary<int, HTMLExportDesign>();

            foreach (HTMLExportDesign de in ret)
            {
                // Missing SortOrder defaults to 255. A value that is not an integer is traced and
                // also treated as 255.
                int n;
                try
                {
                    n = Convert.ToInt32(de.Properties["SortOrder", 255.ToString()]);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                    n = 255;
                }
                // Colliding keys move up to the next free number. Example: SortOrder 10, 10, 11
                // become keys 10, 11, 12, so ties keep folder discovery order.
                for (; sortedRet.ContainsKey(n); n++)
                    ;
                sortedRet.Add(n, de);
            }

            // return the sorted collection
            return new List<HTMLExportDesign>(sortedRet.Values).ToArray();
        }

        protected IImage m_CurrentExportImage;
        public IImage CurrentExportImage
        {
            get
            {
                return m_CurrentExportImage;
            }
            set
            {
                m_CurrentExportImage = value;
            }
        }

        protected HTMLExportDesign m_CurrentDesign;
        public HTMLExportDesign Design
        {
            get
            {
                return m_CurrentDesign;
            }
            set
            {
                m_CurrentDesign = value;
            }
        }

        protected int m_ImageHeight = 500;
        public int ImageHeight
        {
            get
            {
                return m_ImageHeight;
            }
            set
            {
                // The registry is written only on an actual change, unlike ShowErgebnis, which
                // writes on every set.
                if (m_ImageHeight != value)
                {
                    m_ImageHeight = value;
                    Registry.Default.WriteValue("HTMLExport", "CurrentImageHeight", m_ImageHeight);
                }
            }
        }

        protected bool m_ShowErgebnis = true;
        public bool ShowErgebnis
        {
            get
            {
                return m_ShowErgebnis;
            }
            set
            {
                m_ShowErgebnis = value;
                Registry.Default.WriteValue("HTMLExport", "ShowErgebnis", m_ShowErgebnis);
            }
        }

        protected bool m_ExportPaper = true;
        /// <summary>
        /// Whether the sheet background (paper) is part of the exported image; the design keeps
        /// it as ExportSheetBackground.
        /// </summary>
        public bool ExportPaper
        {
            get
            {
                return m_ExportPaper;
            }
            set
            {
                m_ExportPaper = value;
            }
        }

        protected string m_IndexHtmPath;
        public string IndexHtmPath
        {
            get
            {
                // Returns null both when no path is set and when the file does not exist.
                if (string.IsNullOrEmpty(m_IndexHtmPath) || !File.Exists(m_IndexHtmPath))
                    return null;
                return m_IndexHtmPath;
            }
            set
            {
                m_IndexHtmPath = value;
            }
        }

        protected WindowlessContainer m_Root;
        public WindowlessContainer Root
        {
            get
            {
                return m_Root;
            }
            set
            {
                m_Root = value;
            }
        }

        protected WindowlessComponent m_Target;
        public WindowlessComponent Target
        {
            get
            {
                return m_Target;
            }
            set
            {
                m_Target = value;
            }
        }

        protected List<HTMLExportDesign> m_SavedDesigns = new List<HTMLExportDesign>();
        /// <summary>
        /// Gefundene Designs
        /// </summary>
        public List<HTMLExportDesign> SavedDesigns
        {
            get
            {
                return m_SavedDesigns;
            }
            set
            {
                m_SavedDesigns = value;
            }
        }

        protected ParallelogramF CalcSrcBounds()
        {
            // Target wins over Root; one of them must be set.
            WindowlessComponent paintRoot = (m_Target != null) ? m_Target : m_Root;

            // this is basically how to transform a child "location" -> to a device "location".
            Matrix m = paintRoot.OuterCompositeTransform.Clone();
            // Control.MeasurementTarget must be a WindowlessComponent, or this cast throws.
            m.Multiply((((WindowlessComponent)paintRoot.Control.MeasurementTarget)).InverseCompositeTransform, MatrixOrder.Append);

            return paintRoot.Location.Transform(m);
        }

        /// <summary>
        /// Get a transformation that transforms logical coordinates of some specified root element (within control->root->child) to the image coordinates.
        /// AND(!) incorporates the offset and size of the child element within the root element.
        /// 
        /// The logical work area of root is the work area of the control.
        /// Control logical work area -> Control logical image bounds  ===> note the extra transform.
        ///  (x; y) -logical App: ====> 
        /// Root logical work area -> Root logical image bounds
        ///  (x; y) -logical Root: ===>
        /// Child logical work area -> Child logical image bounds
        ///  (x; y) -logical Child: ===>
        /// Child logical image bounds -> Child image bounds
        ///  (x; y) -physical Child: ===>
        /// Child image bounds -> Device image boundary ---> Targetrectangle (x, y, targetWidth, m_ImageHeight)
        /// 
        /// Note the difference between Image bounds to device bounds: If the image resolution differs from displays resolution, we have a scaling factor (defaulting to 96dpi).
        /// </summary>
        /// <param name="root"></param>
        /// <param name="child"></param>
        /// <returns></returns>
        public Matrix GetTransform(WindowlessComponent root, WindowlessComponent child)
        {

            // this is basically how to transform a child "location" -> to a device "location".
            ParallelogramF b = CalcSrcBounds().Normalized;

            // Target rectangle keeps the source aspect ratio at m_ImageHeight. Example: bounds 300
            // × 200 at height 500 give 750 × 500; the width is truncated to int.
            Matrix m = ParallelogramFExtensions.GetTransformation(b, new ParallelogramF(new Rectangle(0, 0, (int)(m_ImageHeight * (b.Width / b.Height)), m_ImageHeight)));

            // With Prepend, points pass through child.CompositeTransform first, then
            // root.InverseCompositeTransform, then the bounds-to-image mapping.
            m.Multiply(root.InverseCompositeTransform, MatrixOrder.Prepend);
            m.Multiply(child.CompositeTransform, MatrixOrder.Prepend);

            return m;
        }


        /// <summary>
        /// Die Vorlagen-Bildgröße
        /// </summary>
        public Rectangle ImageBounds
        {
            get
            {
                ParallelogramF b = CalcSrcBounds();
                // Same width rule as GetTransform, but it uses the bounds without Normalized.
                return new Rectangle(0, 0, (int)(m_ImageHeight * (b.Width / b.Height)), m_ImageHeight);
            }
        }

        protected virtual void GenerateCurrentExportImage(IDrawingFactory fact)
        {
            // Erstellung des Ansichtsbildes als PNG
            string tmpOutFile = FileCopyManager.GenerateAndRegisterTempFile(null, false);

            // Renders Target, or Root when Target is null, at m_ImageHeight and 96 dpi into a
            // temporary PNG, with the sheet's background when ExportPaper is set.
            Document.Export(tmpOutFile, new PNGImageFormat(fact), (m_Target != null) ? m_Target : m_Root, m_ImageHeight, 96, m_ExportPaper);

            Stream s = File.OpenRead(tmpOutFile);
            try
            {
                m_CurrentExportImage = fact.CreateImage(s);
            }
            finally
            {
                // The stream is closed before the delete, so the temp file is not held open. A
                // failed delete is ignored.
                s.Close();
                try
                {
                    File.Delete(tmpOutFile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Perform the HTML export 
        /// </summary>
        /// <param name="fact"></param>
        public void DoExport(IDrawingFactory fact)
        {
            GenerateCurrentExportImage(fact);

            // The design is pointed at this export only for the call. The previous owner is
            // restored even if DoExport throws. Design must be set.
            var old = m_CurrentDesign.HTMLExport;
            try
            {
                m_CurrentDesign.HTMLExport = this;
                m_CurrentDesign.DoExport();
            }
            finally
            {
                m_CurrentDesign.HTMLExport = old;
            }
        }

        /// <summary>
        /// Handling for MatchingTable query request from design
        /// </summary>
        public event PageChooseMatchingTable.QueryTablesEventHandler QueryTables;
        internal void RaiseQueryTables(object sender, PageChooseMatchingTable.QueryTablesEventArgs e)
        {
            // Without subscribers the request is dropped and e stays unchanged.
            if (QueryTables != null) QueryTables(sender, e);
        }    
    }
}
