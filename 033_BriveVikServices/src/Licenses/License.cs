/*
 * Wraps license data obtained through Licensing from a prefix, a serial or a file, and exposes its
 * company name, mode and individual items. Every loader turns a CryptographicException into
 * LicenseNotValidException and returns null when Licensing finds nothing. Only LoadLicenseAsync
 * also runs an update before returning the wrapper. WaitForCompletion lets callers block on
 * UpdateCompletionTask, bounded by WaitTimeout.
 */
using System;
using System.Threading.Tasks;
using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Licenses.Internal;
using BriveVik.Services.Licenses.Model;

namespace BriveVik.Services.Licenses
{
	public sealed class License
	{
		/// <summary>
		/// Milliseconds, so WaitForCompletion blocks for at most 60 seconds.
		/// </summary>
		private const int WaitTimeout = 60_000;


		private License(LicenseInfo info)
		{
			LicenseInfo = info;
		}

		public LicenseInfo LicenseInfo { get; private set; }
		internal Task<LicXLicense> UpdateCompletionTask { get; set; }
		/// <summary>
		/// Null when no LicXLicense is present; otherwise the two parts are joined, so Company "A"
		/// and Name "B" give "A - B".
		/// </summary>
		public string CompanyName => this.LicenseInfo?.LicXLicense == null ? null : this.LicenseInfo?.LicXLicense?.Company + " - " + this.LicenseInfo?.LicXLicense?.Name;
		public LicXLicenseMode Mode => this.LicenseInfo?.LicXLicense?.Mode ?? default(LicXLicenseMode);
		public Exception UpdateException { get; internal set; }


		public static async Task<License> LoadLicenseAsync(LoadLicenseArgs args)
		{
			// An empty or null prefix is rejected before any lookup is made.
			if (String.IsNullOrEmpty(args.LicensePrefix))
			{
				throw new ArgumentNullException(nameof(args.LicensePrefix));
			}

			try
			{
				var l = Licensing.GetLicense(args.LicensePrefix);
				if (l == null) return null;

				var li = FromLicenseInfo(l);
				// Force is true only when ShouldForceUpdate is set and returns true; a missing
				// callback means a normal update.
				await li.UpdateLicenseAsync(args, args.ShouldForceUpdate?.Invoke(li) == true).ConfigureAwait(false);
				return li;
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				// Cryptographic failures from both the lookup and the update are rewrapped; any
				// other exception propagates unchanged.
				throw new LicenseNotValidException(ex);
			}
			catch
			{
				throw;
			}
		}

		internal static License FromLicenseInfo(LicenseInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(LicenseInfo));
			}

			return new License(info);
		}


		internal Task UpdateLicenseAsync(LoadLicenseArgs args, bool force)
		{
			return Licensing.UpdateLicenseAsync(args, this, force);
		}

		public static License LoadFromSerial(String serial)
		{
			try
			{
				var l = Licensing.GetLicenseFromSerial(serial);
				if (l == null) return null;

				return new License(l);
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				throw new LicenseNotValidException(ex);
			}
		}

		public static async Task<License> LoadFromSerialAsync(String serial)
		{
			try
			{
				var l = await Licensing.GetLicenseFromSerialAsync(serial).ConfigureAwait(false);
				if (l == null) return null;

				return new License(l);
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				throw new LicenseNotValidException(ex);
			}
		}

		public static License LoadFromFile(String filename)
		{
			try
			{
				var l = Licensing.GetLicenseFromFile(filename);
				if (l == null) return null;

				return new License(l);
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				throw new LicenseNotValidException(ex);
			}
		}

		public void WaitForCompletion()
		{
			if (this.UpdateCompletionTask != null)
			{
				// Returns when the update task ends or the timeout elapses, whichever comes first;
				// WhenAny does not rethrow a faulted task, so failures are not reported here.
				_ = Task.WhenAny(this.UpdateCompletionTask, Task.Delay(WaitTimeout)).Result;
			}
		}


		public LicenseItem GetLicense(String id, Boolean ensureValid = false)
		{
			// Null when the info, the LicXLicense or the item is missing; a found item gets a
			// back-reference to this wrapper.
			var res = this.LicenseInfo?.LicXLicense?.GetLicense(id, ensureValid);
			if (res != null)
            { 
				res.License = this;
            }
			return res;
        }

		internal void RemoveLicense()
		{
			if (this.LicenseInfo == null)
			{
				return;
			}

			Licensing.RemoveLicense(this.LicenseInfo);
		}
	}
}
