using System;

namespace BriveVik.Common.InstallManagement
{
	/// <summary>
	/// A licence file (.licx) or licence key file (.lic) that cannot be read, is not signed with
	/// the licence key, or holds no licence for the product asked for.
	/// </summary>
	[Serializable]
	public class InvalidLicXException : Exception
	{
		public InvalidLicXException(string message)
			: base(message)
		{
		}

		public InvalidLicXException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected InvalidLicXException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
