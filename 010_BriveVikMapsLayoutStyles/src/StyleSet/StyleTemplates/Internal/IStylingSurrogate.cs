using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
    /// <summary>
    /// Interface implemented by surrogates that wrap another <see cref="IStyle"/> to provide MyDesigner GUI editing.
    /// Returns true if attributes FirendlyName and Description should be used.
    /// Required to show attributes of surrogate of CommonStyle.
    /// </summary>
    internal interface IStylingSurrogate : IScriptingContextProviderProperty
    {
        /// <summary>
        /// When true, the friendly name and description attributes are shown instead of the raw
        /// ones.
        /// </summary>
        bool ShowFriendly { get; }
    }
}
