/*
 * Extends the common property-editing command so that edits either go to the document's property
 * view panel or, when that panel is off, are wrapped in one undo container on the document. A
 * registry setting, read once and then cached, chooses the mode. In property-view mode the before
 * and after hooks return at once, GetPropertyViewAsync shows and returns the panel, and
 * HandleCustomEditAsync declines the custom edit. Otherwise the before hook opens the container
 * and the after hook ends or cancels it, so the two hooks must run as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.Controls.MapViewHelper;
using System.Threading.Tasks;
using BriveVik.Easymap.Controls.PropertyView;
using EditPropertiesHelper = BriveVik.Easymap.Controls.MapViewHelper.EditPropertiesHelper;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Registry;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Analysen.PropertyPages.Surrogates;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    /// <summary>
    /// Derivate of CommandEditProperties that takes care of document's undo manager.
    /// </summary>
    public class EMCommandEditProperties : CommandEditProperties
    {
        /// <summary>
        /// Hier geben wir auch die Objekte mit an, da manchmal mehrere vorhanden sind, und diese eben selektiert sind.
        /// </summary>
        /// <param name="selectedObjects"></param>
        public EMCommandEditProperties(IEnumerable<object> selectedObjects)
        : this(selectedObjects, null)
        { }
        /// <summary>
        /// Wraps the single object in a one-element array so that single and multiple selection
        /// share one constructor.
        /// </summary>
        public EMCommandEditProperties(object selectedObject, EMDocument doc)
        : this(new object[] { selectedObject }, doc)
        { }
        public EMCommandEditProperties(IEnumerable<object> selectedObjects, EMDocument doc)
        : base(null, selectedObjects)
        {
            Document = doc;
            // The handlers only forward to the virtual OnBeforeEdit and OnAfterEdit hooks, so a
            // subclass can change the undo handling by overriding them.
            this.BeforeEdit += new EditEventHandler(EMCommandEditProperties_BeforeEdit);
            this.AfterEdit += new EditEventHandler(EMCommandEditProperties_AfterEdit);
        }

        private static bool _UsePropertyView = true;
        private static bool _UsePropertyView_ReadRegistry = true;

        public static bool UsePropertyView
        {
            get
            {
                // Reads the registry value only once. A missing value defaults to 1, which turns
                // the property view on, and any nonzero value counts as on. Because the flag is
                // then cleared, a later registry change is not seen by the running process.
                if (_UsePropertyView_ReadRegistry)
                    _UsePropertyView =
                      BriveVik.Common.Registry.Registry.Default.ReadValue("PropertyView", "UsePropertyView", 1) != 0;
                _UsePropertyView_ReadRegistry = false;

                return _UsePropertyView;
            }
        }

        public EMDocument Document { get; set; }

        #region EditProperties verhalten im Easymap


        private void EMCommandEditProperties_BeforeEdit(object sender, CommandEditProperties.EditEventArgs e)
        {
            OnBeforeEdit(e);
        }
        protected virtual void OnBeforeEdit(CommandEditProperties.EditEventArgs e)
        {
            if (UsePropertyView) return;
            string caption = ControlUI_CommonCommands_Resources.ObjektBearbeiten;
            // The caption names the object only when exactly one is edited. A single component
            // captioned Roads gets the formatted FmtObjekt0Bearbeiten text, while two or more
            // objects keep the generic ObjektBearbeiten text.
            var singleItem = e.EditedObjects.Count() == 1 ? e.EditedObjects.First() : null;
            if (singleItem is ILTComponent) caption = string.Format(ControlUI_CommonCommands_Resources.FmtObjekt0Bearbeiten, (singleItem as ILTComponent).Caption);
            if (singleItem is EditPropertiesHelper.IWindowlessComponentWrapper) caption = string.Format(ControlUI_CommonCommands_Resources.FmtObjekt0Bearbeiten, ((BriveVik.Common.ComponentModel.LTComponent)(singleItem as EditPropertiesHelper.IWindowlessComponentWrapper).WindowlessComponent).Caption);

            AnalysisMultiSelectStub.HandleMultiEditAnalyses(e, Document);

            if (Document.UndoManager != null) Document.UndoManager.BeginContainer(caption, null);
        }
        private void EMCommandEditProperties_AfterEdit(object sender, CommandEditProperties.EditEventArgs e)
        {
            OnAfterEdit(e);
        }
        protected virtual void OnAfterEdit(CommandEditProperties.EditEventArgs e)
        {
            if (UsePropertyView) return;
            // With the property view off, Document must be set before the edit ends. An edit that
            // reports Cancel rolls the container back instead of committing it.
            if (Document == null) throw new InvalidOperationException("32589696: EMCommandEditProperties_AfterEdit Document nicht gesetzt.");
            if (Document.UndoManager != null)
            {
                if (!e.Cancel)
                    Document.UndoManager.EndContainer();
                else
                    Document.UndoManager.CancelContainer();
            }
        }
        protected override async Task<PropertyView> GetPropertyViewAsync()
        {
            if (!UsePropertyView) return null;
            await DocumentHelper.ShowPropertyViewAsync(Document);
            // After the view is shown, takes the first PropertyView among the document's local
            // items, or null if there is none.
            var pv = Document.NodeManager.Items.FindByTypeLocal(typeof(PropertyView)).Cast<PropertyView>().FirstOrDefault();
            return pv;
        }
        protected override bool GenerateWcStubs()
        {
            return false;
        }

        protected virtual void OnReleasePages()
        { }

        protected override async Task<bool> HandleCustomEditAsync(IWin32Window parentWindow, CommandEditProperties.EditResult editResult)
        {
            if (UsePropertyView) return false;
            return await base.HandleCustomEditAsync(parentWindow, editResult);
        }
        #endregion EditProperties verhalten im Easymap
    }
}
