using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.Kopplung
{
    /// <summary>
    /// Temporary marks link definitions that are not kept permanently.
    /// </summary>
    public enum ItemStates : int
    {
        Default, Temporary,
        /// <summary>Chosen on purpose; its match quality is not inspected.</summary>
        Intended,
        /// <summary>Taken over from existing settings, not yet checked.</summary>
        Unvalidated,
        /// <summary>Linked in the normal way (sorted first).</summary>
        Valid = Default
    }

    /// <summary>
    /// A structural link definition with its data source and match quality.
    /// </summary>
    public interface IStructuralKopplungDefinition
    {
        ILTComponent DataSource { get; set; }

        /// <summary>
        /// Read-only, so the match quality can only be supplied by the definition itself.
        /// </summary>
        IRowValuesMatchQualitiesProvider MatchQualitiesProvider { get; }

        ItemStates State { get; set; }
    }
}
