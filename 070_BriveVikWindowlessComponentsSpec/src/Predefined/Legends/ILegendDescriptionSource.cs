/*
 * Produces legend descriptions for a provider component and reports their description type. It
 * raises LegendDescriptionChanged when they change and exposes an unsigned 64-bit change-tracking
 * id.
 */
using System;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public interface ILegendDescriptionSource
	{
		ILTComponent Provider { get; set; }

		ILegendDescription GetLegendDescription(LegendDescriptionArgs args);
		DescriptionType GetLegendDescriptionType();

		event LegendDescriptionChangedEventHandler LegendDescriptionChanged;

		UInt64 GetChangeTrackId();
	}
}
