/*
 * Links a report and an EMReportWindowlessComponent in both directions and keeps their captions
 * equal. Bind finds the component by the name in BindTo through the node manager. It stores both
 * ends in fields, sets each one's reference to the other and subscribes to both Changed events.
 * UnBind must get the same report, removes the handlers and clears both references. A change on
 * either side copies its caption to the other, and a shared counter stops the copy from echoing
 * back.
 */
namespace BriveVik.Easymap.App.Reporting.DataBindings
{
using System;

    using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
    using BriveVik.Data.Common.Columns.Editor;
    using BriveVik.Drawing;
    using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Doc.Attributes;
    using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    internal class ReportToReportWCBinding : ReportBinding
    {
        //BindTo das EMReportWindowlessComponent
        private EMReportComponent _Report;
        /// <summary>
        /// Both ends are kept from Bind, so UnBind and the handlers act on the same objects without
        /// looking the name up again.
        /// </summary>
        private EMReportWindowlessComponent _WindowlessComponent;

        #region Konstruktion
        public ReportToReportWCBinding()
        {
        }

        public ReportToReportWCBinding(EMDocument doc, EMReportComponent report, EMReportWindowlessComponent wc)
            : base(doc, report)
        {
            BindTo = wc.Name;
        }
        #endregion

        protected override bool UnbindAtDispose => true;

        private EMReportWindowlessComponent ReportComponent => Document.NodeManager.FindComponentByName(BindTo) as EMReportWindowlessComponent;

        protected override void Bind(EMReportComponent r)
        {
            _Report = r;
            _WindowlessComponent = ReportComponent;
            // This is set even when the lookup gives null, so a missing component clears the
            // report's reference.
            _Report.WindowlessComponent = _WindowlessComponent;
            _Report.Changed += report_Changed;
            if (_WindowlessComponent != null)
            {
                _WindowlessComponent.Report = _Report;
                // Without a component, only the report handler is attached, and UnBind checks the
                // same way.
                _WindowlessComponent.Changed += wc_Changed;
            }
        }

        protected override void UnBind(EMReportComponent r)
        {
            // Unbinding any report other than the one passed to Bind throws
            // InvalidOperationException.
            if (_Report != r)
                throw new InvalidOperationException();

            _Report.Changed -= report_Changed;
            _Report.WindowlessComponent = null;
            if (_WindowlessComponent != null)
            {
                _WindowlessComponent.Changed -= wc_Changed;
                _WindowlessComponent.Report = null;
            }
        }

        private int nUpdatingCaption = 0; //Vermeidet Doppelaufruf bei der Zuweisung. _UpdatingCaption funktioniert nicht, da die Einzelzuweisung über einen Setter passiert, die Sammelzuweisung direkt auf das Feld zugreift.
        private void wc_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Example: the component's caption changes, this handler raises the counter to 1 and
            // sets the report caption. The report's resulting Changed event sees 1 and returns, so
            // nothing is written back.
            if (nUpdatingCaption > 0)
                return;

            nUpdatingCaption++;
            try
            {
                if (_Report != null && _WindowlessComponent != null)
                    _Report.Caption = _WindowlessComponent.Caption;
            }
            finally
            {
                // Decrementing in finally keeps an exception from leaving the counter above zero,
                // which would stop all later syncing.
                nUpdatingCaption--;
            }
        }


        private void report_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Same guard in the opposite direction: the report's caption is copied to the
            // component.
            if (nUpdatingCaption > 0)
                return;

            nUpdatingCaption++;
            try
            {
                if (_Report != null && _WindowlessComponent != null)
                    _WindowlessComponent.Caption = _Report.Caption;
            }
            finally
            {
                nUpdatingCaption--;
            }
        }

    }

}
