/*
 * Declares a handler delegate for cancellable property-changing events, placed in
 * System.ComponentModel. Also declares an interface for editable objects around an
 * MGrenzdarstellung that exposes a scale, an MGeographie and a PropertyChanged event wrapped in
 * WeakEvent.
 */
#pragma warning disable 1591

using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.BrinoVik;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Design;
using BriveVik.Common.EventsHandling;
using BriveVik.Common;

namespace System.ComponentModel
{
  internal delegate void PropertyChangingCancelEventHandler(object sender, PropertyChangingCancelEventArgs e);
}

namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects
{
  internal interface IEditableGrenzdarstellung
  {
    MGrenzdarstellung Grenzdarstellung { get; }
    float Scale { get; set; }
    MGeographie Geographie { get; set; }
    /// <summary>
    /// Has a setter, so implementers can replace the whole event wrapper as well as subscribe to
    /// it.
    /// </summary>
    WeakEvent<System.ComponentModel.PropertyChangedEventHandler> PropertyChanged { get; set; }
  }
}
