/*
 * Builds one menu command per available diagram type; each command converts the diagram analysis
 * on a symbol analysis layer into that type. GetUmwandelnCommands walks
 * DiagramCollection.Availables, skips unusable entries and creates a command for each remaining
 * type, all sharing the same layer and document. Each command's name, caption and image come from
 * the target type's static Caption and Icon properties. OnUpdate shows and enables a command only
 * while the layer's analysis is an IDiagramAnalysis. OnExecute hands the conversion to
 * DiagrammanalyseUmwandelnHelper together with the document's undo manager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer.Helper;
using BriveVik.Common.Reflection;
using BriveVik.Data.Common;
using System.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Undo;
using BriveVik.Easymap.App.DataBinding.SelectionConnectors;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.GDI;
using BriveVik.Maps.Analysis.Layers.Elements;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands {
    public class DiagrammanalyseUmwandelnCommand : PredefinedCommand {

        private BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer m_sa;
        private BriveVik.Easymap.App.Doc.EMDocument m_doc;
        private Type m_destinationType;

        /// <summary>
        /// Commands for different target types differ by type name: a type named X gives
        /// "Layer.ChangeDiagramType.X".
        /// </summary>
        public static string GetName(Type destinationType) {
            return "Layer.ChangeDiagramType." + destinationType.Name;
        }

        public static string GetCaption(Type destinationType) {
            string caption = StaticProperties.GetStaticPropertyValue(destinationType, "Caption") as string;
            // Falls back to "Diagramm" when the static Caption is missing, empty or not a string,
            // before the caption is put into the localized Umwandeln format.
            if (string.IsNullOrEmpty(caption)) caption = "Diagramm";
            return string.Format(ControlUI_WindowlessComponents_Resources.Umwandeln, caption);
        }

        public DiagrammanalyseUmwandelnCommand(BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer sa, BriveVik.Easymap.App.Doc.EMDocument doc, Type destinationType)
            : base(GetName(destinationType), GetCaption(destinationType), true, null) {
            m_sa = sa;
            m_doc = doc;
            m_destinationType = destinationType;
            this.Image = StaticProperties.GetStaticPropertyValue(m_destinationType, "Icon") as System.Drawing.Image;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs) {
            base.OnUpdate(updateArgs);

            // Visible follows Enabled, so the command is hidden, not greyed out, when no layer is
            // set or its analysis is not a diagram analysis.
            this.Enabled = m_sa != null && m_sa.Analyse is IDiagramAnalysis;
            this.Visible = this.Enabled;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs) {
            // The analysis type is checked again here; a non-diagram analysis ends the call
            // without any change.
            IDiagramAnalysis analysis = ((BriveVik.Maps.Analysis.Layers.SelfDrawnAnalysisLayer)m_sa).Analyse as IDiagramAnalysis;
            if (analysis == null)
                return;
            DiagrammanalyseUmwandelnHelper.Umwandeln(analysis, m_destinationType,
                m_doc.UndoManager);
        }

        static public IEnumerable<DiagrammanalyseUmwandelnCommand> GetUmwandelnCommands(
            BriveVik.Maps.Analysis.Layers.SymbolAnalysisLayer sa, BriveVik.Easymap.App.Doc.EMDocument doc) {
            // A layer whose analysis is set but is not a diagram gets no commands. A null layer or
            // a null analysis still yields one command per diagram type, which OnUpdate then
            // hides.
            if (sa != null && sa.Analyse != null && !(sa.Analyse is BriveVik.Maps.Analysis.Common.IDiagramAnalysis))
                yield break;

            foreach (var kv in BriveVik.Maps.Analysis.DiagramCollection.Availables) {
                // Entries keyed "Separator" and entries with a null type produce no command.
                if (kv.Key.Equals("Separator"))
                    continue;
                Type t = kv.Value;
                if (t == null)
                    continue;
                yield return new DiagrammanalyseUmwandelnCommand(sa, doc, t);
            }
        }
    }
}
