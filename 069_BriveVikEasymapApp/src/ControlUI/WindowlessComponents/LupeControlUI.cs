/*
 * Keeps a Lupe component's master in step with one LupeBinding in the document's binding manager.
 * Bind unhooks the previously bound Lupe. It then gives the new Lupe a MasterEnumerator over the
 * document's GeographicArea nodes and subscribes to MasterChanged. On a master change, the handler
 * deletes any binding from a different master and adds and binds a new one from the new master to
 * the Lupe.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents.Internal;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.App;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class LupeControlUI : WindowlessComponentControlUI
    {
        Lupe m_Lupe;
        private bool m_bInMasterChanged; // is true, as long as we are in the MasterChanged Event Handler

        public override void Bind(ILTComponent o)
        {
            // Detach the old Lupe first, so its enumerator and event handler no longer point at
            // this control.
            if (m_Lupe != null)
            {
                m_Lupe.MasterEnumerator = null;
                m_Lupe.MasterChanged -= m_Lupe_MasterChanged;
            }

            base.Bind(o);
            // A direct cast: a non-null component that is not a Lupe throws, while null leaves
            // m_Lupe null and nothing is attached.
            m_Lupe = (Lupe)o;

            if (m_Lupe != null)
            {
                m_Lupe.MasterEnumerator = new MasterEnumerator(this, () => this.GeographicAreas);
                m_Lupe.MasterChanged += m_Lupe_MasterChanged;
            }
        }

        protected IDataBinding MasterBinding
        {
            get 
            {
                // Finds bindings whose target is the Lupe's name. Reading this property marks all
                // but the last match as deleted, so it changes document state.
                var bindings = Document.DataBindingManager.FindTo<LupeBinding>(m_Lupe.Name);
                LupeBinding childBinding = null;

                foreach (var item in bindings)
                {
                    if (childBinding != null)
                    {
                        // there should be only one binding, but if there are more, we only
                        // keep the last one and delete the other ones
                        childBinding.Deleted = true;
                    }

                    childBinding = item;
                }

                return childBinding;
            }
        }

        protected IDataBinding CreateMasterBinding(WindowlessZoomableContainer newMaster)
        {
            // With a null newMaster no binding is created, so clearing the master only deletes the
            // old binding.
            if (m_Lupe == null || newMaster == null)
            {
                return null;
            }

            return new LupeBinding
            {
                Document = Document,
                BindFrom = newMaster.Name,
                BindTo = m_Lupe.Name,
            };
        }

        private void m_Lupe_MasterChanged(object sender, EventArgs e)
        {
            // Nested calls arriving while a change is being handled are ignored.
            if (m_bInMasterChanged == true || Document == null)
            {
                return;
            }

            m_bInMasterChanged = true;
            try
            {
                if (m_Lupe.Deleted == true)
                {
                    return;
                }

                WindowlessZoomableContainer newMaster = m_Lupe.Master;
                if (newMaster != null && newMaster.Deleted == true)
                {
                    return;
                }

                var oldMasterBinding = MasterBinding;

                if (oldMasterBinding != null)
                {
                    // For example, if the old binding comes from "Map1" and the new master is
                    // "Map1", nothing changes. If the new master is "Map2", the old binding is
                    // deleted and a new one is created.
                    if (newMaster != null && oldMasterBinding.BindFrom == newMaster.Name)
                    {
                        return; // already bound, nothing to change
                    }

                    oldMasterBinding.Deleted = true;
                }

                IDataBinding db = CreateMasterBinding(newMaster);

                if (db != null)
                {
                    Document.DataBindingManager.DataBindings.Add(db);
                    db.Bind();
                }
            }
            finally
            {
                // Runs on every exit, including the early returns, so later changes are not
                // blocked.
                m_bInMasterChanged = false;
            }
        }

        // all componetns of Type GeographicArea
        public IEnumerable<GeographicArea> GeographicAreas
        {
            get
            {
                var oList = this.Document.NodeManager.FindByType(typeof(GeographicArea), false);
                foreach (var o in oList)
                {
                    // The iterator runs lazily, so Document is read when the sequence is
                    // enumerated, not when the property is read.
                    yield return (GeographicArea)o;
                }
            }
        }
    } // Lupe

} // BriveVik.Easymap.App.ControlUI.WindowlessComponents
