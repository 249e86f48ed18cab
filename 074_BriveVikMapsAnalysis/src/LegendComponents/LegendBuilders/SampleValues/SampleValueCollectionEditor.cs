/*
 * Property-grid dropdown editor for a SampleValueCollection. EditValue works on a copy of the
 * edited collection and shows it in a SampleValuesListControl through the editor service. After
 * the dropdown closes, it returns what the control holds, with empty values removed. The control's
 * CloseRequested event closes the dropdown through the service kept in m_edSvc, so that field must
 * be set before the control is shown. Subclasses choose the edit mode by overriding
 * GetSampleValueCollectionEditMode.
 */
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues.UI;
using BriveVik.WindowlessComponents;
using BriveVik.Classify;


namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.SampleValues
    {
    public class SampleValueCollectionEditor : LTTypeEditor
        {
        IWindowsFormsEditorService m_edSvc;


        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
            // If you would want to use the property grid's dropdown control you would pick DropDown, for dialogs Modal.
            return LTTypeEditorEditStyle.DropDown | LTTypeEditorEditStyle.Modal;
            }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
            {
            return false;
            }

        /// <summary>
        /// Hook for subclasses; the mode it returns is passed to the list control before the
        /// control is shown.
        /// </summary>
        protected virtual SampleValueCollectionEditModes GetSampleValueCollectionEditMode()
            {
            return SampleValueCollectionEditModes.Default;
            }

        /// <summary>
        /// Without an editor service it returns null rather than the input. Values that are not a
        /// SampleValueCollection come back unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
            m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (m_edSvc == null)
                return null;



            SampleValueCollection svc = value as SampleValueCollection;
            if (svc == null)
                return value;

            // NEUE klonen und dann weitergeben (alte aufheben!)
            SampleValueCollection ptmp = new SampleValueCollection();

            // The copy is a new list holding the same SampleValueDefinition objects, so edits to
            // list membership do not touch the original list.
            ptmp.AddRange(svc);
            ptmp.ValuesConverter = svc.ValuesConverter;

            var svcCtrl = new SampleValuesListControl();


            svcCtrl.SampleValueCollection = ptmp;
            svcCtrl.SampleValueCollectionEditMode = this.GetSampleValueCollectionEditMode();
            // Ereignisse

            // beenden, wenn CloseRequested ausgeloest wird
            svcCtrl.CloseRequested += new EventHandler(Cvl_CloseRequested);
            // Transparent stands for "no color given": only a real color from the context
            // overrides the control's default.
            var _backColor = context.BackColor(Color.Transparent);
            var _foreColor = context.ForeColor(Color.Transparent);
            if (_backColor != Color.Transparent)
                svcCtrl.BackColor = _backColor.ToGDI();
            if (_foreColor != Color.Transparent)
                svcCtrl.ForeColor = _foreColor.ToGDI();
            // DropDownControl blocks until the dropdown closes, either through CloseRequested or
            // through the grid itself.
            m_edSvc.DropDownControl(svcCtrl);
            // The result is read from the control rather than from ptmp. It may be null, hence the
            // null-conditional call below.
            SampleValueCollection svc2 = svcCtrl.SampleValueCollection;
            svcCtrl.CloseRequested -= new EventHandler(Cvl_CloseRequested);
            svcCtrl.Dispose();
            svc2?.ClearEmptyValues();
            return svc2;
            }


        /// <summary>
        /// Closes the dropdown that EditValue opened. It does nothing until EditValue has stored a
        /// service.
        /// </summary>
        void Cvl_CloseRequested(object sender, EventArgs e)
            {
            if (m_edSvc == null)
                return;
            m_edSvc.CloseDropDown();
            }
        }
    }
