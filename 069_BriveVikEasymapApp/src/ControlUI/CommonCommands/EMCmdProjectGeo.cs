/*
 * Wraps the geographic reprojection command so that each reprojection is recorded on the
 * document's undo stack. Reproject opens an undo container, lets the base command reproject, then
 * adds a ReprojectUndo holding the old and new spatial references. The container is closed on
 * success, or cancelled if anything throws, and the exception is swallowed. ReprojectUndo replays
 * by calling Reproject on the stored command with the old or the new settings.
 */
using System;
using System.Collections;
using BriveVik.Undo;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands {
    public class EMCmdProjectGeo : CmdProjectGeo {
        private BriveVik.Easymap.App.Doc.EMDocument m_doc;

        public EMCmdProjectGeo(BriveVik.Easymap.App.Doc.EMDocument doc, string name, string text, GeographicArea ga)
            : base(name, text, ga) {
            m_doc = doc;
        }

        public override SpatialReference Reproject(SpatialReference projectionSettings) {
            UndoManager undomanager = m_doc.UndoManager;
            // Stays null when the base call throws, so a failed reprojection returns null to the
            // caller.
            SpatialReference oldCTS = null;

            bool success=true;
            undomanager.BeginContainer(
                ControlUI_CommonCommands_Resources.Umprojizieren, null);
            try {
                oldCTS = base.Reproject(projectionSettings);
                undomanager.AddUndo("Reproject",
                    new ReprojectUndo(this, oldCTS, projectionSettings));
            } catch {
                success = false;
            } finally {
                if (success)
                    undomanager.EndContainer();
                else
                    undomanager.CancelContainer();
            }
            return oldCTS;
        }

    }

    public class ReprojectUndo : IUndo, IDisposable {
        private CmdProjectGeo m_cmd;
        private SpatialReference m_oldProjectionSettings;
        private SpatialReference m_newProjectionSettings;

        public ReprojectUndo(CmdProjectGeo cmd, SpatialReference oldProjectionSettings, SpatialReference newProjectionSettings) {
            m_cmd = cmd;
            m_oldProjectionSettings = oldProjectionSettings;
            m_newProjectionSettings = newProjectionSettings;
        }
        public void DoUndo() {
            m_cmd.Reproject(m_oldProjectionSettings);
        }

        public void DoRedo() {
            m_cmd.Reproject(m_newProjectionSettings);
        }

        /// <summary>
        /// Only drops the references; neither spatial reference is disposed.
        /// </summary>
        public void Dispose() {
            m_cmd = null;
            m_newProjectionSettings = null;
            m_oldProjectionSettings = null;
        }
    }
}
