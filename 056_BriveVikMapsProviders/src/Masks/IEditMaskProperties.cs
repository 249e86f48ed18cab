/*
 * Edits mask properties, with an IWindow as the owner.
 */
using BriveVik.Common.UIElements;

namespace BriveVik.Maps.Providers.Masks
{
    public interface IEditMaskProperties
    {
        #region Interface IEditMaskProperties

        void DoEdit(IWindow owner);
        #endregion
    }
}
