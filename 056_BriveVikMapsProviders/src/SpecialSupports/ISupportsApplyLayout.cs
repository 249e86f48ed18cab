/*
 * Declares layout transfer. IApplyLayout applies a layout asynchronously from ApplyLayoutArgs with
 * a bool result and creates a settings object. IApplyLayoutSettingsEx lists the logical layers
 * used as layout sources.
 */
using BriveVik.Maps.Providers.Data;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IApplyLayout
    {
        #region Interface IApplyLayout

        Task<bool> ApplyLayoutFromAsync(ApplyLayoutArgs e);
        /// <summary>
        /// Liefert ein ausfüllbares Parameterobjekt für die Layouttransformation
        /// </summary>
        object CreateApplyLayoutSettings();
        #endregion
    }

    public interface IApplyLayoutSettingsEx
    {
        #region Interface IApplyLayoutSettingsEx

        IEnumerable<ILogicalLayer> UsedLayoutSources { get; }
        #endregion
    }
}
