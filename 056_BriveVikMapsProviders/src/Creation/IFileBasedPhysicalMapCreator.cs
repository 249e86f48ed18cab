/*
 * Extends the map creator with a settable target file name and a method that proposes a file name
 * from a given one.
 */
namespace BriveVik.Maps.Providers.Creation
{
	public interface IFileBasedPhysicalMapCreator : IPhysicalMapCreator
	{
		#region Interface IFileBasedPhysicalMapCreator

		string Filename { get; set; }
		string SuggestFilename(string filename);

        #endregion Interface IFileBasedPhysicalMapCreator
    }
}
