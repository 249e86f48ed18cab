/*
 * Contract for objects exposing a read-only MGrenzdarstellung together with a settable layout
 * metric, an MGeographie and a weakly held PropertyChanged event.
 */
using System.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Graphics.Metric;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	internal interface IEditableGrenzdarstellung
	{
		MGrenzdarstellung Grenzdarstellung { get; }

		IMetric LayoutMetric { get; set; }
		MGeographie Geographie { get; set; }
		WeakEvent<PropertyChangedEventHandler> PropertyChanged { get; set; }
	}
}
