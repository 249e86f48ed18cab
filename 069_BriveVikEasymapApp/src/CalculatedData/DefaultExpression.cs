using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.CalculatedData
{
    /// <summary>
    /// The plain calculated column: a formula typed in the default expression dialog, without a
    /// wizard of its own and without settings. Stands in where a column has no expression function.
    /// </summary>
    public class DefaultExpression : ExpressionFunctionBase
    {
        public DefaultExpression()
        {
        }

        public DefaultExpression(EMDocument document)
        {
            this.Document = document;
        }

        public EMDocument Document { get; set; }

        public override string ExpressionName
        {
            get { return "DefaultExpression"; }
        }

        public override string Caption
        {
            get { return CalculatedData_Resources.ExpressionColumnTitle; }
        }

        public override bool SerializeSettings
        {
            get { return false; }
        }

        /// <summary>
        /// The formula is edited in the default expression dialog.
        /// </summary>
        public override bool ShowDefaultDialog
        {
            get { return true; }
        }

        public override bool UseDefaultCaption
        {
            get { return true; }
        }

        /// <summary>
        /// No icon of its own: a blank image of the requested size.
        /// </summary>
        public override IImage GetIcon(IconProviderArgs args)
        {
            return args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
        }

        /// <summary>
        /// There is nothing to set before the default dialog; the statement stays as it is.
        /// </summary>
        public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
        {
            return DlgResult.OK;
        }

        public override void ReadXml(XmlReader reader)
        {
            reader.Skip();
        }

        public override void WriteXml(XmlWriter writer)
        {
        }
    }
}
