using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Licenses.Internal;
using BriveVik.Services.Properties;
using System;
using System.Diagnostics;
using System.IO;
using Exceptions = BriveVik.Services.Licenses.Exceptions;

namespace BriveVik.Services.Licenses
{
	/// <summary>
	/// Counts running copies of a license family through a shared lock file; the count is held from
	/// construction until Dispose.
	/// </summary>
	class LockfileLicenseCheckout : LicenseCheckout
	{
		LockFileManager _LockFileManager;

		internal LockfileLicenseCheckout(Model.LicenseItem licenseItem, Model.LicenseCheckoutArgs args) :
			base(licenseItem, args)
		{
		}

		/// <summary>
		/// Checkout runs during base construction, so a full lock file makes the constructor throw.
		/// </summary>
		protected override void Initialize()
		{
			Checkout();
		}

		void Checkout()
		{
			// checkout the license item
			if (string.IsNullOrEmpty(LicenseItem.Family))
				return;

			// create a file in local appdata (or on a network path/mapped) for this license file and increate the amount of used instances of software

			// Create lock file and initialize with zero count
			string pathToLockFileDir = Environment.ExpandEnvironmentVariables(Resources.CommonAppDataPath);
			// A network path in the license info replaces the local common app data folder, so
			// copies on several machines share one count.
			if (!string.IsNullOrEmpty(LicenseItem.License.LicenseInfo.NetworkPath)) {
				pathToLockFileDir = LicenseItem.License.LicenseInfo.NetworkPath;
			}

			// One lock file per family, so all items of the same family draw from the same count.
			string pathToLockFile = Path.Combine(pathToLockFileDir, LicenseItem.Family + ".lock");

			// The file is created only when missing, so an existing count is never reset here.
			if (!File.Exists(pathToLockFile)) {
				LockFileManager.CreateLockFile(pathToLockFile);
			}

			// LicenseItem.Count is the cap passed to the lock manager.
			_LockFileManager = new LockFileManager(pathToLockFile, LicenseItem.Count);

			// A failed acquire throws with the cap and current count, and NumUsed stays unset.
			if (!_LockFileManager.AcquireLock()) {
				// max amount of licenses in use
				throw new Exceptions.LicenseCheckoutException(_LockFileManager.MaxCount, _LockFileManager.LockCount, new string[0]);
			}
			// NumUsed reflects the count right after this copy joined.
			NumUsed = _LockFileManager.LockCount;

			Trace.TraceInformation("License checked out: '" + LicenseItem?.Family + "' (lock)");
		}

		/// <summary>
		/// Safe to call twice: the manager is nulled after disposal, and the null check skips a
		/// second release.
		/// </summary>
		void Checkin()
		{
			// decrease the num of licenses in the file
			if (_LockFileManager != null) {
				((IDisposable)_LockFileManager).Dispose();
			}
			_LockFileManager = null;

			Trace.TraceInformation("License checked in: '" + LicenseItem?.Family + "' (lock)");
		}

		public override void Dispose()
		{
			// The lock is released before the base cleanup runs.
			Checkin();
			base.Dispose();
		}
	}
}
