/*
 * Outcome of an upgrade; Cancel is 0, so it is also the default.
 */
namespace BriveVik.Easymap.App.UpgradeWizard {
    public enum UpgradeResult {
        OK = 1,
        UpgradeOK = 2,
        Cancel = 0
    }
}
