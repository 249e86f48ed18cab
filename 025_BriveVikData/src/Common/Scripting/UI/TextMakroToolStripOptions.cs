using System;

namespace BriveVik.Data.Common.Scripting.UI
{
    /// <summary>
    /// Flags can be combined, for example ShowColumns | AppendDefaultMethods; AppendDefaultMethods
    /// sits in a high bit so it stays clear of the Show flags.
    /// </summary>
    [Flags]
    public enum TextMakroToolStripOptions
    {
        ShowProperties = 0x00000001,
        ShowMethods = 0x00000002,
        ShowColumns = 0x00000004,
        AppendDefaultMethods = 0x00100000,
        // Combinations the tool strips use: columns, properties and methods.
        Default = ShowProperties | ShowMethods | ShowColumns,
        Expressions = Default,
        Variables = 0x00000008
    }
}
