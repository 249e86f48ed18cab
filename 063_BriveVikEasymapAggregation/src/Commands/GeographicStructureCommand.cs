/*
 * Abstract base for commands that act on one geographic structure of a document. It holds the
 * document and the structure; changing the structure through its property calls a virtual hook,
 * and the constructor also goes through that property. OnUpdate sets Enabled and Visible from the
 * overridable CalcEnabled and CalcVisible, so derived commands change those two rather than the
 * sealed properties. Execution code is expected to call CancelExecution first and to bracket its
 * changes with BeginUndoAction and EndUndoAction, which open and close a container on the
 * document's undo manager.
 */
using BriveVik.Easymap.Aggregation.Components;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.UI.Logging;
using BriveVik.Easymap.Aggregation.UI.ControlUI;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Undo;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Basisklasse der Befehle auf einer beliebigen geografischen Struktur (Aggregationsstruktur
    /// oder Grundebene), im Unterschied zu <see cref="AggregationStructureCommand"/>.
    /// </summary>
    public abstract class GeographicStructureCommand : XamlCommand
    {
        private IGeographicStructure m_gs;
        private EMDocument m_doc;

        protected GeographicStructureCommand(IGeographicStructure gs, EMDocument doc, string cmdDescription)
            : base(cmdDescription)
        {
            // The document is assigned before the structure because OnGeographicStructureChanged
            // may run during construction and can then already read Document.
            m_doc = doc;
            // Through the property, so that derived commands set up what belongs to the structure.
            GeographicStructure = gs;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            m_doc = null;
            m_gs = null;
        }

        /// <summary>
        /// Dokument der Struktur.
        /// </summary>
        public EMDocument Document
        {
            get { return m_doc; }
            set { m_doc = value; }
        }

        /// <summary>
        /// Struktur, auf der der Befehl arbeitet.
        /// </summary>
        public IGeographicStructure GeographicStructure
        {
            get { return m_gs; }
            set
            {
                // Assigning the same instance again does not fire the hook, so constructing with a
                // null structure never calls OnGeographicStructureChanged.
                if (ReferenceEquals(m_gs, value))
                    return;
                m_gs = value;
                OnGeographicStructureChanged();
            }
        }

        /// <summary>
        /// Nach dem Wechsel der Struktur (über <see cref="GeographicStructure"/>).
        /// </summary>
        protected virtual void OnGeographicStructureChanged()
        {
        }

        /// <summary>
        /// Die Struktur als Aggregationsstruktur (null bei Grundebenen).
        /// </summary>
        public EMAggregationStructureComponent Struktur
        {
            // Null both for base layers and when no structure is set.
            get { return m_gs as EMAggregationStructureComponent; }
        }
        /// <summary>
        /// Hides the inherited ToCmdName and delegates to AggregationStructureCommand, so both
        /// command families build their names the same way.
        /// </summary>
        public static new string ToCmdName(string kategorie, string name)
        {
            return AggregationStructureCommand.ToCmdName(kategorie, name);
        }

        /// <summary>
        /// Command text without the category path and without "...".
        /// </summary>
        protected internal string SolidCaption
        {
            get
            {
                string s = Text;
                // Only the part after the last backslash is kept and every "..." is removed, e.g.
                // "Bearbeiten\Umbenennen..." becomes "Umbenennen".
                int nLastSep = s.LastIndexOf('\\');
                if (nLastSep >= 0)
                {
                    s = s.Substring(nLastSep + 1);
                }
                s = s.Replace("...", "");
                return s;
            }
        }

        /// <summary>
        /// The help topic is keyed by the concrete command's type name. With useTitleAsCaption the
        /// caption stays fixed to the command text, and page captions are not applied.
        /// </summary>
        protected void InitWizardDialog(WizardDialog dlg, string captionImageXaml, bool useTitleAsCaption)
        {
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.Title = SolidCaption;
            dlg.ApplyPageImage = false;
            dlg.CaptionImage = null;
            dlg.SetHelpProvider(GetType().Name);
            dlg.ResizeToPreferredSize();
            dlg.CaptionXamlImageDefinition = captionImageXaml;

            if (useTitleAsCaption)
            {
                dlg.Caption = SolidCaption;
                dlg.ApplyPageCaption = false;
            }
        }

        #region Enabling

        /// <summary>
        /// Sealed so that derived commands cannot bypass OnUpdate; their state comes only from
        /// CalcVisible.
        /// </summary>
        public sealed override bool Visible
        {
            set { base.Visible = value; }
            get { return base.Visible; }
        }

        /// <summary>
        /// Sealed for the same reason; derived commands override CalcEnabled instead.
        /// </summary>
        public sealed override bool Enabled
        {
            set { base.Enabled = value; }
            get { return base.Enabled; }
        }

        /// <summary>
        /// Whether the command needs the planning mode (as in AggregationStructureCommand).
        /// </summary>
        protected virtual bool RequiresAllowAggregationOps
        {
            get { return true; }
        }

        /// <summary>
        /// Sichtbar nur im Planungsmodus.
        /// </summary>
        protected virtual bool CalcVisible
        {
            get
            {
                if (!RequiresAllowAggregationOps)
                    return true;
                // Hidden when the document has no aggregation plugin state, even if planning mode
                // would otherwise apply.
                AggregationPluginState aps = AggregationPluginState.GetAggregationPluginState(Document);
                return aps != null && aps.DocumentWideProperties.UsePlanungsmodus;
            }
        }

        protected virtual bool CalcEnabled
        {
            get
            {
                return GeographicStructure != null && Document != null;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Enabled = CalcEnabled;
            Visible = CalcVisible;
        }

        /// <summary>
        /// Ohne Dokument oder Struktur ist die Ausführung ein Programmierfehler.
        /// </summary>
        protected bool CancelExecution(CommandExecuteArgs executeArgs)
        {
            // Never returns true; a missing document or structure, or a structure that is an
            // ILTComponent marked Deleted, throws instead. A structure that is not an ILTComponent
            // counts as not deleted.
            if (Document == null || GeographicStructure == null || ((GeographicStructure as ILTComponent)?.Deleted ?? false))
            {
                throw new InvalidOperationException();
            }
            return false;
        }

        #endregion

        #region Undo-Support

        protected void BeginUndoAction(string s)
        {
            // Without an undo manager no container is opened; EndUndoAction makes the same check,
            // so the calls stay paired.
            if (Document == null || Document.UndoManager == null)
            {
                return;
            }
            // A null description falls back to the command text.
            Document.UndoManager.BeginContainer(s ?? Text, null);
        }

        protected void EndUndoAction(bool cancel = false)
        {
            if (Document == null || Document.UndoManager == null)
            {
                return;
            }
            // Cancel discards the container instead of committing it as one undo step.
            if (cancel)
            {
                Document.UndoManager.CancelContainer();
            }
            else
            {
                Document.UndoManager.EndContainer();
            }
        }

        #endregion
    }
}
