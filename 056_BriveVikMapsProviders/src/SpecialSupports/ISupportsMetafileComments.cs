/*
 * Turns on or off whether metafile comments are inserted.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface ISupportsMetafileComments
    {
        #region Interface ISupportsMetafileComments

        bool InsertMetafileComments { get; set; }

        #endregion
    }
}
