using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using SkiaSharp;

namespace BriveVik.Drawing.Skia {
	/// <summary>
	/// Holds no native resources; disposal only records that it happened.
	/// </summary>
	public class SkiaImage : IImage {
		#region IDisposable Support
		private bool disposedValue = false;

		protected virtual void Dispose(bool disposing) {
			if (!disposedValue) {
				disposedValue = true;
			}
		}

		/// <summary>
		/// Finalization is suppressed because Dispose(bool) already ran.
		/// </summary>
		public void Dispose() {
			// Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in 'Dispose(bool disposing)' weiter oben ein.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
