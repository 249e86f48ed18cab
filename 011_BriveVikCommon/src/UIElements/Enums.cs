namespace BriveVik.Common.UIElements
{
    /// <summary>
    /// Order must stay aligned with MessageBoxButtons in System.Windows.Forms (0 to 5), because
    /// values are expected to match one to one.
    /// </summary>
    public enum MBButtons   //Message box buttons
                            //must match MessageBoxButtons in System.Windows.Forms!
    { 
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }

    public enum MBIcon  //Message box icons
    {
        None              = 0x0,
        Error             = 0x10,
        Question          = 0x20,
        Exclamation       = 0x30,
        /// <summary>
        /// Exclamation and Warning share 0x30, so both names map to the same value.
        /// </summary>
        Warning           = 0x30,
        Information       = 0x40
    }
}
