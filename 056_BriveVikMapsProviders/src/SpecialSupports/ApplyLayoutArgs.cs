using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Arguments for the IVisualLayoutPart.ApplyLayout();
	/// </summary>
	public class ApplyLayoutArgs
	{
		/// <summary>
		/// The layout to take the properties from
		/// </summary>
		public IEnumerable<ILogicalLayer> LayoutSource { get; set; }

		/// <summary>
		/// The layout transfer mode
		/// </summary>
		public LayoutTransferModes LayoutTransferMode { get; set; }

		/// <summary>
		/// The LayoutSettings
		/// </summary>
		public object LayoutSettings { get; set; }

		/// <summary>
		/// The log to receive messages about success or failure of the operation.
		/// </summary>
		/// <value>
		/// The log.
		/// </value>
		public BriveVik.Maps.Providers.SpecialSupports.IGeographicLog Log { get; set; }

		/// <summary>
		/// Gets or sets the progress reporter.
		/// </summary>
		/// <value>
		/// The progress reporter.
		/// </value>
		public BriveVik.Common.Interfaces.IProgressReporterEx ProgressReporter { get; set; }

		/// <summary>
		/// Gets or sets the execution context.
		/// </summary>
		/// <value>
		/// The execution context.
		/// </value>
		public BriveVik.Common.CommandSupport.IExecutionContext ExecutionContext { get; set; }
		/// <summary>
		/// If true the new destination should be unique. A check must be performed for an already existing destination with the same name. If a destination exists, the name will be changed.
		/// </summary>
		public bool UniqueDestination { get; set; }
	}
}
