/*
 * Raises the KeyChanging and KeyChanged events for changes of a key.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IKeyChangePossible
    {
        #region Interface IKeyChangePossible

        event KeyChangingEventHandler KeyChanging;
        event KeyChangedEventHandler KeyChanged;
        #endregion
    }
}
