/*
 * Contract for a component that edits a Klassifizierung over a data source, configured through
 * properties for the edited feature, allowed brush types, description, Belegung and sum display.
 * Because it extends ISupportInitialize, callers can bracket property setup with BeginInit and
 * EndInit, and MinimumSizeChanged reports layout changes to the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using System.Drawing.Design;
using BriveVik.Common.Collections;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify {
	public interface IKlassifizierungEditCtrl : IComponent, ISupportInitialize {
		EditedFeature EditedFeature { get; set;  }
		BrushTypes AllowedBrushTypes { get; set;  }
		Type CustomTagType { get; set; }

		string Description { get; set; }
		void SetFeatureColumnHeader(EditedFeature ef, string text);
		void SetSizeTypeConverter(TypeConverter tc);
		Klassifizierung Klassifizierung { get; set; }
		System.Collections.IEnumerable Daten { get; set; }
		/// <summary>
		/// Get-only, so callers change the allowed generation modes by editing this collection in
		/// place.
		/// </summary>
		NotifyingCollection<GenModes> AllowedVerteilungen { get; }
		bool ShowBelegung { get; set; }
		bool ShowSum { get; set; }
		void SetVerteilungByDetection();
		void SetVerteilungByLastGenMode();
        event EventHandler MinimumSizeChanged;
	}

}
