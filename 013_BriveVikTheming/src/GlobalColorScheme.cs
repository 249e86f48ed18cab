namespace BriveVik.Theming
{
	/// <summary>
	/// The colour scheme the whole application is drawn with. Renderers and themed controls read
	/// <see cref="Current"/> on every paint; the application sets it from the visual-style setting.
	/// </summary>
	public static class GlobalColorScheme
	{
		private static IUIColorScheme s_current = Defaults.SystemColorScheme.Instance;

		/// <summary>
		/// The scheme in use; the classic system colours until the application sets another one.
		/// Null resets it to the system colours.
		/// </summary>
		public static IUIColorScheme Current
		{
			get { return s_current; }
			set { s_current = value ?? Defaults.SystemColorScheme.Instance; }
		}
	}
}
