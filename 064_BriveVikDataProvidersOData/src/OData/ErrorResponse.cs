/*
 * Plain data shapes for an error reply; ErrorResponse starts with an empty Error already attached.
 */
namespace BriveVik.Data.Providers.OData.OData
{
	class ErrorResponse
	{
		public Error Error { get; set; } = new Error();
	}

	class Error
	{
		public string Message { get; set; }

		public int StatusCode { get; set; }

		public string StatusDescription { get; set; }

		public string ExceptionDetails { get; set; }
	}
}
