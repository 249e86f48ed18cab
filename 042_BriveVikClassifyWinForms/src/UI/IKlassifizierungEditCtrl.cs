/*
 * A contract for a component that edits a Klassifizierung against a data set. It exposes the
 * classification, the data, the edited feature, brush and tag settings, converters for data and
 * sizes, and display options, along with methods that set the Verteilung from detection options or
 * from the last GenMode. Because it implements ISupportInitialize, setup can be batched between
 * BeginInit and EndInit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics;

namespace BriveVik.Classify.WinForms.UI
{
	public interface IKlassifizierungEditCtrl : IComponent, IDisposable, ISupportInitialize
	{
		Klassifizierung Klassifizierung{get;set;}

		IEnumerable Daten{ get; set; }

		EditedFeature EditedFeature {get;set;}

		void SetVerteilungByDetection(SetVerteilungByDetectionOptions options);
		void SetVerteilungByLastGenMode();

		System.Predicate<GenModes> FilterVerteilungen { get;set;}

		BrushTypes AllowedBrushTypes { get; set; }

		string Description { get; set; }

		Type CustomTagType { get; set; }

		void SetFeatureColumnHeader(EditedFeature ef,string text);
		void SetSizeTypeConverter(TypeConverter tc);
		TypeConverter GetSizeTypeConverter();
		TypeConverter DatenConverter { get; set; }
		/// <summary>
		/// ob harte Formatieren mit den Zielbereich mitbenutzt werden
		/// zB soll die Liste, die FormattedValues anzeigt true setzten.
		/// Edit-Ctrls mit Datenquellen false
		/// 
		/// </summary>
		bool EditFormattedValues { get; set;}

		ShowBelegungModes ShowBelegung { get;set;}
		bool ShowSum { get;set; }
	}
}
