namespace BriveVik.Easymap.Controls.Kopplung.GeocoderChooser.UI {
	/// <summary>
	/// Repräsentiert den Zustand der GeocoderEinstellungen
	/// </summary>
	public class GeocoderSettingsState {
		

		public GeocoderSettingsStates State { get; set; }
		/// <summary>
		/// Wenn State = Invalid, gibt die Ursache an
		/// </summary>
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Kombiniert zwei Zustände (Max(state1, state2))
		/// </summary>
		public static GeocoderSettingsStates CombineState(GeocoderSettingsStates currentState, GeocoderSettingsStates newState) {
			// The state with the larger numeric value wins, so the enum's numbering decides
			// precedence when combining.
			return (GeocoderSettingsStates)System.Math.Max((int)currentState, (int)newState);
		}
	}
}
