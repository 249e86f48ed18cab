/*
 * Declares a check and an action for resetting text, each returning bool.
 */
namespace BriveVik.Common.Interfaces {
    public interface ITextResetable {
        bool CanResetText();
        bool ResetText();
    }
}
