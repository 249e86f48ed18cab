using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Optional arguments for the <see cref="IOutputBoundsSupport"/>.
	/// </summary>
	public class OutputBoundsArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OutputBoundsArgs"/> class.
		/// </summary>
		/// <param name="displayContext">The display context.</param>
		public OutputBoundsArgs(BriveVik.Maps.Layout.Styles.IStylingContext displayContext)
		{
			// The styling context is stored without a null check. Whether null is allowed depends
			// on the IOutputBoundsSupport implementation.
			StylingContext = displayContext;
		}


		/// <summary>
		/// Gets the display context.
		/// </summary>
		/// <value>
		/// The display context.
		/// </value>
		public BriveVik.Maps.Layout.Styles.IStylingContext StylingContext { get; private set; }
	}

	/// <summary>
	/// Simple extensions for <see cref="IOutputBoundsSupport"/> to provide constructors for <see cref="OutputBoundsArgs"/>.
	/// </summary>
	public static class OutputBoundsSupportExtensions
	{
		/// <summary>
		/// Gets the output bounds.
		/// </summary>
		/// <param name="support">The support.</param>
		/// <param name="displayContext">The display context.</param>
		/// <returns>the OutputBounds</returns>
		public static BriveVik.Drawing.RectangleF GetOutputBounds(this IOutputBoundsSupport support, BriveVik.Maps.Layout.Styles.IStylingContext displayContext)
		{
			// This is a convenience wrapper, and each call allocates new arguments.
			return support.GetOutputBounds(new OutputBoundsArgs(displayContext));
		}
	}
}
