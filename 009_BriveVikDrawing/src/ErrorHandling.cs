using System;


namespace BriveVik.Drawing
{
	/// <summary>
	/// Allows subscribing to GraphicsError events
	/// </summary>
	public static class ErrorHandling
	{
		/// <summary>
		/// Occurs when graphics error occurred.
		/// </summary>
		public static event GraphicsErrorEventHandler GraphicsError;

		/// <summary>
		/// Returns true when the caller should throw. With no subscribers it returns true, so an
		/// unhandled error is still thrown if the caller follows the result.
		/// </summary>
		public static bool HandleGraphicsError(object instance, Exception ex, string additionalInformation = null)
		{
			// If there are no event handlers, then ignore the error
			if (GraphicsError is null)
			{
				return true;
			}

			// If there are event handlers, call them
			var args = new GraphicsErrorEventArgs(ex, additionalInformation);
			// Every handler sees the same args object, so the last one to set ThrowException
			// decides the result.
			GraphicsError(instance, args);

			// Caller may have requested to throw the exception
			return args.ThrowException;
		}
	}

	/// <summary>
	/// Handler of ErrorHandling.GraphicsError.
	/// </summary>
	public delegate void GraphicsErrorEventHandler(object sender, GraphicsErrorEventArgs e);

	public class GraphicsErrorEventArgs : EventArgs
	{
		public GraphicsErrorEventArgs(Exception innerError, string additionalInformation)
		{
			InnerError = innerError;
			AdditionalInformation = additionalInformation;
		}
		
		public Exception InnerError { get; private set; }
		/// <summary>
		/// Any additional information abotu the error, such as the type where the error occurred.
		/// </summary>
		public string AdditionalInformation { get; set; }

		/// <summary>
		/// Defaults to false, so when handlers are subscribed the error is suppressed unless one of
		/// them asks for it to be thrown.
		/// </summary>
		public bool ThrowException { get; set; }
	}
}
