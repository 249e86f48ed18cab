/*
 * Extends the edit-page contract with the edited feature and its column header text, allowed brush
 * types, a custom tag type, a size converter and a ShowBelegung mode.
 */
using System;
using System.ComponentModel;

using BriveVik.Common.Graphics;
using BriveVik.Classify.WinForms.UI;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	internal interface IUniformKlassifizierungCtrl : IEditKlassifizierungPage
	{
		EditedFeature EditedFeature { get; set;}

		void SetFeatureColumnHeader(EditedFeature ef,string text);

		BrushTypes AllowedBrushTypes { get; set;}

		Type CustomTagType { get;set;}

		void SetSizeTypeConverter(TypeConverter tc);

		ShowBelegungModes ShowBelegung { get;set;}
	}
}
