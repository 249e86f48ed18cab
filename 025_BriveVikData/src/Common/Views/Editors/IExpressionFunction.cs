/*
 * A serializable expression function that carries an icon, a name, a caption and display flags,
 * and edits a statement under a parent window.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using System.Xml.Serialization;

namespace BriveVik.Data.Common.Views.Editors
{
    public interface IExpressionFunction : IXmlSerializable, IIconProvider
    {
        string ExpressionName { get; }
        string Caption { get; }
        bool SerializeSettings { get; }
        bool ShowDefaultDialog { get; }
        bool ShowEditor { get; set; }
        bool UseDefaultCaption { get; }
        /// <summary>
        /// Returns a DlgResult, so the caller can tell how the editing ended.
        /// </summary>
        DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args);
    }
}
