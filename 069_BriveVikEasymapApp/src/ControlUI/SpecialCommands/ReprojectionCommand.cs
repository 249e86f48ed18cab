/*
 * A reprojection command for a geographic area that leaves exactly one undo entry per successful
 * reprojection. Reproject opens a temporary container and runs the base reprojection inside it. It
 * then cancels that container, so entries recorded during the base call do not remain. On success
 * it opens a second container holding a single ReprojectUndo. That undo object keeps the command
 * and both spatial references, and it undoes or redoes by calling Reproject on the command with
 * the old or the new settings.
 */
#region

using System;
using System.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Hierarchy;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Projection;
using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special.Predefined;
#endregion

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands
{
    [CommandOrdinal(160)]
    [HideNode]
    public class CommandUmprojizieren : CmdProjectGeo
    {
        /// <summary>
        /// Supplies the UndoManager that Reproject uses to group and record undo entries.
        /// </summary>
        private readonly EMDocument m_doc;

        public CommandUmprojizieren(EMDocument doc, GeographicArea ga)
            : base(CommandName, ControlUI_WindowlessComponents_Resources.Umprojizieren, ga)
        {
            m_doc = doc;
        }


        /// <summary>
        /// Returns the settings that were in effect before the call, as reported by base.Reproject.
        /// </summary>
        public override SpatialReference Reproject(SpatialReference projectionSettings)
        {
            //dieses Ereignis könnte auch innerhalb eines UndoContainers stattfinden
            //ich schließe das Ereignis kurzzeitig aus
            //und erstelle einen eigenen Undocontainer
            UndoManager um = m_doc.UndoManager;

            SpatialReference oldProjectionSettings = null;
            bool success = true;


            um.BeginContainer("Umpro_Raw", null);
            try
            {
                oldProjectionSettings = base.Reproject(projectionSettings);
            }
            catch
            {
                // On an exception no undo entry is recorded and the exception is passed on to the
                // caller.
                success = false;
                throw;
            }
            finally
            {
                // Runs on both the success and the exception path, so the temporary container is
                // always closed; after a throw no new entry is added.
                um.CancelContainer();
                if (success)
                {
                    um.BeginContainer(ControlUI_CommonCommands_Resources.Umprojizieren, null);
                    // projectionSettings passes through a Hashtable cast here, and the
                    // ReprojectUndo constructor casts it back to SpatialReference.
                    um.AddUndo("Reproject",
                               new ReprojectUndo(this, oldProjectionSettings, (Hashtable)projectionSettings));
                    um.EndContainer();
                }
            }

            return oldProjectionSettings;
        }

        public static string CommandName = typeof(CommandUmprojizieren).FullName;
    }

    public class ReprojectUndo : IUndo
    {
        private CmdProjectGeo m_cmd;
        private SpatialReference m_newProjectionSettings, m_oldProjectionSettings;

        public ReprojectUndo(CmdProjectGeo cmd, SpatialReference oldProjectionSettings,
                             Hashtable newProjectionSettings)
        {
            m_cmd = cmd;
            m_oldProjectionSettings = oldProjectionSettings;
            m_newProjectionSettings = (SpatialReference)newProjectionSettings;
        }

        #region Members of IUndo

        public void DoUndo()
        {
            m_cmd.Reproject(m_oldProjectionSettings);
        }

        public void DoRedo()
        {
            m_cmd.Reproject(m_newProjectionSettings);
        }

        #endregion

        #region Members of IDisposable

        /// <summary>
        /// Clears every reference, so the entry must not be undone or redone after Dispose because
        /// m_cmd is then null.
        /// </summary>
        public void Dispose()
        {
            m_cmd = null;
            m_newProjectionSettings = null;
            m_oldProjectionSettings = null;
        }

        #endregion
    }
}
