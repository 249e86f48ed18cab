namespace BriveVik.Easymap.App.LegendElements
{
	public static class EMGridMarginInitializer
	{
		/// <summary>
		/// Initialisiert das Grid mit den Randeinstellungen
		/// 
		/// </summary>
		/// <param name="grid">Zu initialisierendes Labelgrid.</param>
		public static void InitMargins(BriveVik.WindowlessComponents.Special.Predefined.Grid grid)
		{
			// A null grid is ignored, so callers need not check before calling.
			if (grid == null)
				return;
			grid.Rebuild();			
		}
	}
}
