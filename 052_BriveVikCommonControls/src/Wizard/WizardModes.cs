namespace BriveVik.Common.Controls.Wizard {
    /// <summary>
    /// Wizard steps through pages one at a time, Tabbed shows them as tabs.
    /// </summary>
    public enum WizardModes {
        Wizard,
        Tabbed
    }
}
