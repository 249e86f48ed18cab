using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.Kopieren
{
    /// <summary>
    /// Copies named components of a source document into a target document (which may be the
    /// same): CreateCopy writes each component to XML and reads it back for the target, with new
    /// names, and copies what depends on them (analyses, bindings, control UIs);
    /// Insert puts the copies into the target document (beside the original when copying within
    /// one document), puts in what came with them and binds the copied bindings and control UIs
    /// again.
    /// </summary>
    public class EMCopyComponentFactory
    {
        private readonly EMDocument m_SourceDocument;
        private readonly EMDocument m_TargetDocument;
        private readonly string[] m_Names;
        private readonly Dictionary<string, string> m_Renaming = new Dictionary<string, string>();
        private readonly List<ILTComponent> m_Sources = new List<ILTComponent>();
        private readonly List<ILTComponent> m_Copies = new List<ILTComponent>();
        private readonly List<ILTComponent> m_Dependencies = new List<ILTComponent>();
        private readonly List<ILTComponent> m_CopiedDependencies = new List<ILTComponent>();
        private bool m_Created;
        private bool m_Finished;

        public EMCopyComponentFactory(EMDocument sourceDocument, EMDocument targetDocument, string name)
            : this(sourceDocument, targetDocument, new[] { name })
        {
        }

        public EMCopyComponentFactory(EMDocument sourceDocument, EMDocument targetDocument, IEnumerable<string> names)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument));
            m_SourceDocument = sourceDocument;
            m_TargetDocument = targetDocument ?? sourceDocument;
            m_Names = (names ?? Enumerable.Empty<string>()).Where(n => !string.IsNullOrEmpty(n)).ToArray();
        }

        public EMDocument SourceDocument
        {
            get { return m_SourceDocument; }
        }

        public EMDocument TargetDocument
        {
            get { return m_TargetDocument; }
        }

        /// <summary>
        /// Names of the source components.
        /// </summary>
        public IEnumerable<string> ComponentNames
        {
            get { return m_Names; }
        }

        /// <summary>
        /// Old name to new name of every copied component (children and bindings included).
        /// </summary>
        public IDictionary<string, string> Renaming
        {
            get { return m_Renaming; }
        }

        /// <summary>
        /// The source components, in the order of ComponentNames.
        /// </summary>
        public IList<ILTComponent> Sources
        {
            get { return GetSources(); }
        }

        /// <summary>
        /// The copies made by CreateCopy, in the order of the sources.
        /// </summary>
        public IList<ILTComponent> Copies
        {
            get { return m_Copies; }
        }

        internal IList<ILTComponent> GetSources()
        {
            if (m_Sources.Count == 0)
            {
                foreach (string name in m_Names)
                {
                    ILTComponent c = m_SourceDocument.FindNamedObject(name);
                    if (c == null)
                        throw new CopyException("Das Objekt " + name + " wurde nicht gefunden.", CopyException.CopyExceptionReasons.Unknown);
                    m_Sources.Add(c);
                }
            }
            return m_Sources;
        }

        /// <summary>
        /// Makes the copies (once) of the components and of what depends on them.
        /// </summary>
        public void CreateCopy()
        {
            if (m_Created)
                return;
            IList<ILTComponent> sources = GetSources();
            foreach (ILTComponent source in sources)
            {
                ILTComponent copy = CopyHelper.CloneByXml(source, m_SourceDocument, m_TargetDocument);
                CopyHelper.Rename(copy, m_TargetDocument, m_Renaming);
                m_Copies.Add(copy);
            }
            // A table is copied alone: the analyses on it stay with their maps.
            foreach (ILTComponent dependency in CopyHelper.FindDependencies(m_SourceDocument, m_TargetDocument, sources.Where(s => !(s is DataSource))))
            {
                ILTComponent copy = CopyHelper.CloneByXml(dependency, m_SourceDocument, m_TargetDocument);
                // A table keeps its name in the other document, so a further copy binds to it there.
                if (!(copy is DataSource))
                    CopyHelper.Rename(copy, m_TargetDocument, m_Renaming);
                m_Dependencies.Add(dependency);
                m_CopiedDependencies.Add(copy);
            }
            m_Created = true;
        }

        /// <summary>
        /// Puts the copies into the target document: a windowless component copied within one
        /// document goes beside its original, a district or point level among the document's levels,
        /// a table among the document's tables and a view among its views (one undo step each),
        /// everything else into the document's node manager. Then what came with them is put in and bound.
        /// </summary>
        public void Insert()
        {
            CreateCopy();
            for (int i = 0; i < m_Copies.Count; i++)
            {
                WindowlessComponent wc = m_Copies[i] as WindowlessComponent;
                WindowlessComponent source = m_Sources[i] as WindowlessComponent;
                if (wc != null && source != null && source.Parent != null && m_SourceDocument == m_TargetDocument)
                {
                    source.Parent.AddChild(wc, source.Location);
                }
                else if (m_SourceDocument.AggregationStructureManager.Items.Contains(m_Sources[i]))
                {
                    m_TargetDocument.AggregationStructureManager.Items.Add(m_Copies[i]);
                }
                else if (m_SourceDocument.DataManager.DataSources.Contains(m_Sources[i]))
                {
                    m_TargetDocument.CreateNewDataSource((BriveVik.Data.Common.DataSource)m_Copies[i]);
                }
                else if (m_SourceDocument.ViewManager.Views.Contains(m_Sources[i]))
                {
                    m_Copies[i].Caption = LTComponentHelper.GetNextCaption(m_TargetDocument.ViewManager, m_Copies[i].Caption);
                    m_TargetDocument.CreateEMViewAsync((BriveVik.Easymap.App.DataManager.EMView)m_Copies[i], false);
                }
                else
                {
                    m_TargetDocument.NodeManager.Items.Add(m_Copies[i]);
                }
            }
            FinishInsert(null);
        }

        /// <summary>
        /// After the copies stand in the target document: tells them about the copy, puts the copied
        /// tables among the document's tables and the analyses into its
        /// containers, and adds and binds the copied bindings and control UIs. A binding or control UI that cannot be bound is handed
        /// to onError (when given; it returns whether to throw), else traced; it is then marked
        /// deleted, as when a document is read.
        /// </summary>
        internal void FinishInsert(Func<ILTComponent, Exception, bool> onError)
        {
            if (m_Finished)
                return;
            m_Finished = true;
            // What came with a copy binds the container it stands in where it bound the original's (a report frame's
            // report has the page the frame is pasted on as its master).
            for (int i = 0; i < m_Copies.Count; i++)
            {
                WindowlessContainer from = (m_Sources[i] as WindowlessComponent)?.Parent;
                WindowlessContainer to = (m_Copies[i] as WindowlessComponent)?.Parent;
                if (from != null && to != null && !m_Renaming.ContainsKey(from.Name))
                    m_Renaming[from.Name] = to.Name;
            }
            CopyHelper.NotifyCopies(m_Copies, new RequestCopyNotificationArgs(m_SourceDocument, m_TargetDocument, m_Renaming), m_TargetDocument);
            ILTContainer[] sourceManagers = CopyHelper.GetDependencyManagers(m_SourceDocument);
            ILTContainer[] targetManagers = CopyHelper.GetDependencyManagers(m_TargetDocument);
            for (int i = 0; i < m_CopiedDependencies.Count; i++)
            {
                ILTComponent copy = m_CopiedDependencies[i];
                if (copy is DataSource table)
                {
                    m_TargetDocument.CreateNewDataSource(table);
                    continue;
                }
                ILTContainer manager = targetManagers[Array.FindIndex(sourceManagers, m => m.Items.Contains(m_Dependencies[i]))];
                IDataBinding binding = copy as IDataBinding;
                IControlUI ui = copy as IControlUI;
                if (binding == null && ui == null)
                {
                    manager.Items.Add(copy);
                    continue;
                }
                if (binding != null)
                    binding.Document = m_TargetDocument;
                else
                    ui.Document = m_TargetDocument;
                Exception error = null;
                string unresolved;
                if (!CopyHelper.Rebind(copy, m_TargetDocument, m_Renaming, out unresolved))
                {
                    error = new CopyException("Das gebundene Objekt " + unresolved + " ist im Zieldokument nicht vorhanden.", CopyException.CopyExceptionReasons.Unknown);
                }
                else
                {
                    manager.Items.Add(copy);
                    // Bound unrecorded, as when a document is read: what it sets on the copies (a Lupe's
                    // master) comes and goes with them. Recorded, its undo ran first and took the binding
                    // away (a Lupe's control UI deletes the binding of a cleared master), and redoing it
                    // left the binding deleted.
                    bool recording = m_TargetDocument.UndoManager.Enabled;
                    m_TargetDocument.UndoManager.Enabled = false;
                    try
                    {
                        if (binding != null)
                            binding.Bind();
                        else
                            ui.Bind();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        m_TargetDocument.UndoManager.Enabled = recording;
                    }
                }
                if (error != null)
                {
                    if (onError != null)
                    {
                        if (onError(copy, error))
                            throw error;
                    }
                    else
                    {
                        error.TraceAndReportError();
                    }
                    copy.Deleted = true;
                }
            }
        }
    }
}
