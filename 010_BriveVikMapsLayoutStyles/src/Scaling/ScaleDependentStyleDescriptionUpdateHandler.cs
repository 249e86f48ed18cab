/*
 * Handler signature with a ScaleDependentStyleDescription sender and plain EventArgs.
 */
using System;

namespace BriveVik.Maps.Layout.Styles.Scaling {
    public delegate void ScaleDependentStyleDescriptionUpdateHandler(ScaleDependentStyleDescription sender, EventArgs e);
}
