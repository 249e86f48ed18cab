using System;
using System.ComponentModel;
using System.Diagnostics;

using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Aggregation.Metrics.LicenseHints
{
    /// <summary>
    /// Öffnet zu einem Lizenzhinweis im Eigenschaftenfenster die Seite mit weiteren Informationen
    /// (<see cref="IMetricsUILicenseHint.GetLicensHintUrl"/>) im Browser. Der Wert bleibt unverändert.
    /// </summary>
    public class MetricsUILicenseHintTypeEditor : LTTypeEditor
    {
        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IMetricsUILicenseHint hint = value as IMetricsUILicenseHint;
            string url = hint == null ? null : hint.GetLicensHintUrl();
            if (!string.IsNullOrEmpty(url))
                Process.Start(url);
            return value;
        }
    }
}
