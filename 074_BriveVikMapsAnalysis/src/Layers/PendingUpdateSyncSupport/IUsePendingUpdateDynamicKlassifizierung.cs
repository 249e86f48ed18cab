#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.Layers.PendingUpdateSyncSupport
{
	internal interface IUsePendingUpdateDynamicKlassifizierung
	{
		/// <summary>
		/// True while a dynamic reclassification has been deferred.
		/// </summary>
		bool IsUpdateDynamicKlassifizierungPending { get; }
		/// <summary>
		/// Runs a deferred reclassification immediately, so readers see current classes.
		/// </summary>
		void ForcePendingUpdateDynamicKlassifizierung();
		/// <summary>
		/// Raised when a dynamic reclassification has been deferred.
		/// </summary>
		event System.EventHandler UpdateDynamicKlassifizierungPending;
	}
}
