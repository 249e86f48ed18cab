/*
 * Connects a GeographicArea map element to the document's commands and drag and drop. Bind
 * detaches from the previous area and, for a new one, attaches drag events, creates and attaches a
 * command manager, adds map commands and subscribes to command updates. Dispose releases the
 * manager, the drag events and that subscription. Dragging over the map decides on each move
 * whether the data can be inserted and which effect to show. Dropping rechecks this and has each
 * element factory create its object at the drop point, with the Ctrl key and handler exclusivity
 * able to decline the drop.
 */
using System;
using System.Windows.Forms;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;
using BriveVik.Easymap.App.ControlUI.SpecialCommands;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMMapObjectWrapperCommands;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Logging;
using BriveVik.Common.IO;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Services;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class GeographicAreaControlUI : WindowlessComponentControlUI
    {
        /// <summary>
        /// The bound map area, or null when the bound component is not a GeographicArea.
        /// </summary>
        private GeographicArea m_Area;

        /// <summary>
        /// The old area loses its drag handlers and update subscription first. The previous command
        /// manager is disposed on every bind, even when the new component is no area, so the
        /// control holds at most one manager.
        /// </summary>
        public override void Bind(ILTComponent o)
        {
            if (m_Area != null)
            {
                DetachDragDrop();
                m_Area.Commands.UpdateCommands -= new EventHandler(Commands_UpdateCommands);
            }
            m_Area = o as GeographicArea;
            base.Bind(o);
            DisposeInseldarstellungManagers();
            if (m_Area != null)
            {
                AttachDragDrop();
                // A fresh manager is created for each bound area, told not to use a submenu and
                // then attached.
                m_mapCmdMgr = new InseldarstellungMapCommandManager(m_Area, Document);
                m_mapCmdMgr.UseSubMenu = false;
                m_mapCmdMgr.Attach();
                m_Area.Commands.Add(new CommandAlleEbenenEinpassen(m_Area));
                m_Area.Commands.Add(new CommandAdaptLocationToViewport(m_Area));
                m_Area.Commands.Add(new CommandMaximieren(m_Area));
                m_Area.Commands.Add(new CommandKartengrundlagenWechselnNurKarte(m_Area, Document));
                m_Area.Commands.Add(new CommandUmprojizieren(Document, m_Area));

                m_Area.Commands.Add(new CommandMausKoordinatenKopieren(m_Area));
                m_Area.Commands.Add(new CommandKartenausschnittKoordinatenKopieren(m_Area));
                m_Area.Commands.Add(new CommandNeueGrenzlegendeInInhaltsansicht(Document, m_Area));
                m_Area.Commands.Add(new CommandNeueGrenzlegendeBlatt(Document, m_Area));
                
                m_Area.Commands.UpdateCommands += new EventHandler(Commands_UpdateCommands);
                BindCommandProgress();
                
            }
        }

        /// <summary>
        /// Each update request makes every command in the area refresh against the document form;
        /// the first exception ends the pass and is shown as an error.
        /// </summary>
        private void Commands_UpdateCommands(object sender, EventArgs e)
        {
            try
            {
                foreach (Command c in m_Area.Commands)
                {
                    c.Update(Document.Form);
                }
            }
            catch (Exception err)
            {
                TraceHelper.DisplayError(Document.Form.ToIWindow(), err);
            }
        }

        /// <summary>
        /// Works when no manager exists and always leaves the field null.
        /// </summary>
        protected void DisposeInseldarstellungManagers()
        {
            if (m_mapCmdMgr != null)
            {
                m_mapCmdMgr.Dispose();
            }
            m_mapCmdMgr = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeInseldarstellungManagers();
            }
            if (disposing && m_Area != null)
            {
                DetachDragDrop();
                // A copied area (a report page's) may have released its commands already.
                if (m_Area.Commands != null)
                    m_Area.Commands.UpdateCommands -= new EventHandler(Commands_UpdateCommands);
            }
            base.Dispose(disposing);

        }
        
        /// <summary>
        /// Cancels every file search raised while subscribed, which is only during Karte_DragOver.
        /// </summary>
        private void FileSearch_FindFile(object sender, FindFileEventArgs e)
        {
            e.Cancel = true;
        }

        #region DragDrop
        private InseldarstellungMapCommandManager m_mapCmdMgr;

        private void AttachDragDrop()
        {
            if (m_Area == null) return;
            m_Area.DragOver += Karte_DragOver;
            m_Area.DragDrop += Karte_DragDrop;
            
        }
        private void DetachDragDrop()
        {
            if (m_Area == null) return;
            m_Area.DragOver -= Karte_DragOver;
            m_Area.DragDrop -= Karte_DragDrop;
        }

        /// <summary>
        /// ProcessChilds false marks this handler as exclusive, and DeclineDroppedObject then
        /// applies none of its Ctrl rules.
        /// </summary>
        private static bool IsExclusiveDropHandler(DragEventArgsF e)
        {
            var retval = !e.ProcessChilds;
            return retval;
        }

        /// <summary>
        /// In WinForms drag events, KeyState bit 8 is the Ctrl key; KeyState 9 (left button plus
        /// Ctrl) gives true.
        /// </summary>
        private static bool IsControlKeyPressed(DragEventArgsF e)
        {
            var retval = (e.DragEventArgs.KeyState & 8) == 8;
            return retval;
        }

        /// <summary>
        /// True only for exactly one factory that names this area its preferred container; a null
        /// array, zero factories or two factories give false.
        /// </summary>
        private bool IsPreferredContainerFor(ElementFactory[] factories)
        {
            if ((factories?.Length ?? 0) != 1)
            {
                return false;
            }
            IPreferedContainer preferedContainer = factories[0] as IPreferedContainer;
            return preferedContainer != null && preferedContainer.IsPreferedContainer(this.m_Area);
        }

        /// <summary>
        /// Rechecks insertability with the chosen Effect rather than the allowed effects, then
        /// applies the decline rules with telemetry on.
        /// </summary>
        private void Karte_DragDrop(object sender, DragEventArgsF e)
        {
            TraceHelper.Assert(e.DragEventArgs.Effect != DragDropEffects.None);
            if (!EasymapDragDropHelper.CanInsertInto(Document, m_Area, e.DragEventArgs.Data, e.DragEventArgs.Effect))
            {
                return;
            }
            ElementFactory[] factories = EasymapDragDropHelper.GetFactoryFromDataObject(Document, e.DragEventArgs.Data, e.DragEventArgs.Effect);
            if (DeclineDroppedObject(e, factories, true))
            {
                return;
            }
            
            // Converts the screen drop position to area client coordinates and then to a drawing
            // point.
            Drawing.Point p = m_Area.Control.PointToClient(new System.Drawing.Point(e.DragEventArgs.X, e.DragEventArgs.Y)).FromGDI();

            foreach (ElementFactory f in factories)
            {
                // Factories are tried one by one; null ones and those the area or factory refuses
                // are skipped, while the others still insert.
                if (f != null && m_Area.CanInsertObject(f) && f.CanInsertInto(m_Area))
                {
                    try
                    {
                        f.CreateAndInsert(m_Area, p);
                    }
                    catch(Exception ex)
                    {
                        TraceHelper.DisplayError(Document.Form.ToIWindow(), ex, ControlUI_WindowlessComponents_Resources.ErrorInsertObject, true, true);
                    }
                    // The drop counts as handled even when the insert threw, and later factories
                    // still run.
                    e.Handled = true;
                }
            }
        }

        private static void LogAction(string s, bool logActions)
        {
            if (logActions)
            {
                Telemetry.LogAction(s);
            }
        }

        /// <summary>
        /// Applies only when other handlers also process the drop. A Move is declined exactly when
        /// Ctrl is held. Other effects are declined into a non-preferred area unless Ctrl is held,
        /// and into the preferred area when Ctrl is held. For example, a Copy with two factories
        /// and no Ctrl is declined. Exclusive handlers never decline. logActions enables telemetry;
        /// DragOver passes false, so only drops are logged.
        /// </summary>
        private bool DeclineDroppedObject(DragEventArgsF e, ElementFactory[] factories, bool logActions)
        {
            bool controlKeyPressed = IsControlKeyPressed(e);

            if (!IsExclusiveDropHandler(e))
            {
                if (e.DragEventArgs.Effect == DragDropEffects.Move)
                {
                    return controlKeyPressed;
                }
                if (!IsPreferredContainerFor(factories))
                {
                    if (!controlKeyPressed)
                    {
                        LogAction("ObjektEinfügen:CTRL_nicht_gedrückt", logActions);
                        return true;
                    }
                    else
                    {
                        LogAction("ObjektEinfügen:CTRL_gedrückt", logActions);
                    }
                }
                else
                {
                    if (controlKeyPressed)
                    {
                        LogAction("EbeneEinfügen:CTRL_gedrückt", logActions);
                        return true;
                    }
                    else
                    {
                        LogAction("EbeneEinfügen:CTRL_nicht_gedrückt", logActions);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The finally block removes the cancel handler even if the inner check throws, so file
        /// searches outside drag-over run normally.
        /// </summary>
        private void Karte_DragOver(object sender, DragEventArgsF e)
        {
            // Make sure no assemblies are needed when searching for files
            FileSearch.FindFile += FileSearch_FindFile;
            try
            {
                Internal_Karte_DragOver(sender, e);
            }
            finally
            {
                FileSearch.FindFile -= FileSearch_FindFile;
            }
        }
        
        /// <summary>
        /// Checks first against AllowedEffect because no effect has been chosen yet, then sets the
        /// default effect and resolves factories for it.
        /// </summary>
        private void Internal_Karte_DragOver(object sender, DragEventArgsF e)
        {
            if (!EasymapDragDropHelper.CanInsertInto(Document, m_Area, e.DragEventArgs.Data, e.DragEventArgs.AllowedEffect))
            {
                e.DragEventArgs.Effect = DragDropEffects.None;
                return;
            }
            EasymapDragDropHelper.SetDefaultDragDropEffectForArgs(e, Document);
            ElementFactory[] factories;
            factories = EasymapDragDropHelper.GetFactoryFromDataObject(Document, e.DragEventArgs.Data, e.DragEventArgs.Effect);

            
            TraceHelper.Assert(e.DragEventArgs.Effect != DragDropEffects.None);
            // A single refusing factory sets Effect to None for the whole drag, and later
            // factories cannot restore it.
            foreach (ElementFactory f in factories)
            {
                if (!m_Area.CanInsertObject(f) || !f.CanInsertInto(m_Area))
                {
                    e.DragEventArgs.Effect = DragDropEffects.None;
                }
            }
            if (e.DragEventArgs.Effect == DragDropEffects.None)
            {
                return;
            }
            if (DeclineDroppedObject(e, factories, false))
            {
                e.DragEventArgs.Effect = DragDropEffects.None;
                return;
            }            
            TraceHelper.Assert(e.DragEventArgs.Effect != DragDropEffects.None);
            // Marked handled only when an effect other than None remains.
            e.Handled = true;
        }
        
        #endregion

    }
}
