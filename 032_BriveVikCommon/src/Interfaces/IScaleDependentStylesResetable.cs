/*
 * Declares a check and an action for resetting scale-dependent styles, each returning bool.
 */
namespace BriveVik.Common.Interfaces {
    public interface IScaleDependentStylesResetable {
        bool CanResetScaleDependentStyles();
        bool ResetScaleDependentStyles();
    }
}
