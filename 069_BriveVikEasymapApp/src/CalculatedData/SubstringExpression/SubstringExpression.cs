/*
 * Builds a Left, Right or Mid expression that cuts a column's text for a calculated column.
 * EditStatement copies ColumnTag, Mode, Start and Length into a SubstringSettings object and shows
 * it in a property dialog. It then maps the chosen caption back to a column, clamps the numbers,
 * stores them and builds the text with GetExpression. ReadXml and WriteXml keep the four values as
 * attributes. The extension class maps BriveVik.Data.Common.Columns.Substring.SubstringType onto
 * SubstringExpressionMode.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Data.FormatSettings;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;

namespace BriveVik.Easymap.App.CalculatedData.SubstringExpression
{
    /// <summary>
    /// Expression function of a substring column: takes the first (Left), last (Right) or middle
    /// (Mid, from Start, 1 for the first character) Length characters of a column's text. The
    /// settings are saved with the column and turned into an expression such as
    /// Mid([Name;Caption], 2, 3).
    /// </summary>
    public class SubstringExpression : ExpressionFunctionBase, IEMDocumentProperty
    {
        public SubstringExpression()
        {
        }

        public SubstringExpression(EMDocument document)
        {
            this.Document = document;
        }

        public EMDocument Document { get; set; }

        /// <summary>Tag of the column whose text is cut.</summary>
        public string ColumnTag { get; set; }

        /// <summary>
        /// Left by default. Start is used only in Mid mode.
        /// </summary>
        public SubstringExpressionMode Mode { get; set; } = SubstringExpressionMode.Left;

        /// <summary>First character taken by Mid (1 for the first character).</summary>
        public int Start { get; set; } = 1;

        /// <summary>
        /// Number of characters taken, which EditStatement keeps at 0 or more.
        /// </summary>
        public int Length { get; set; } = 1;

        public override string ExpressionName
        {
            get { return "SubstringExpression"; }
        }

        public override string Caption
        {
            get { return CalculatedData_Resources.Teilstring1; }
        }

        public override bool SerializeSettings
        {
            get { return true; }
        }

        public override bool ShowDefaultDialog
        {
            get { return false; }
        }

        public override bool UseDefaultCaption
        {
            get { return false; }
        }

        public override IImage GetIcon(IconProviderArgs args)
        {
            return new SubstringExpressionColumnFactory().GetIcon(args);
        }

        /// <summary>
        /// The expression text for the given settings, e.g. Left([Ort;Ort], 3).
        /// </summary>
        public static string GetExpression(SubstringExpressionMode mode, PropertyDescriptor column, int start, int length)
        {
            // Turns the descriptor into its tag and builds the text the same way as EditStatement.
            return GetExpression(mode, column.ToTag(), start, length);
        }

        internal static string GetExpression(SubstringExpressionMode mode, string columnTag, int start, int length)
        {
            // The length is written with the invariant culture. It is not clamped here, only in
            // EditStatement.
            string len = length.ToString(CultureInfo.InvariantCulture);
            switch (mode)
            {
                case SubstringExpressionMode.Right:
                    return string.Format("Right({0}, {1})", columnTag, len);
                // A start below 1 counts as 1, so Start 2 with Length 3 gives Mid([Name;Caption],
                // 1, 3), the second to fourth character.
                case SubstringExpressionMode.Mid:
                    // Start counts from 1 here, the scripting Mid from 0.
                    return string.Format("Mid({0}, {1}, {2})", columnTag, (Math.Max(1, start) - 1).ToString(CultureInfo.InvariantCulture), len);
                // Left is also the result for any mode value other than Right and Mid.
                default:
                    return string.Format("Left({0}, {1})", columnTag, len);
            }
        }

        public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
        {
            var settings = new SubstringSettings(args.DataSource);
            // A stored tag that no longer resolves shows no column in the dialog.
            settings.Column = args.DataSource?.Columns.FromTag(ColumnTag)?.Caption;
            settings.Mode = Mode;
            settings.Start = Start;
            settings.Length = Length;

            PropertyDialog dlg = new PropertyDialog();
            dlg.SelectedObject = settings;
            dlg.ConstantHeader = true;
            dlg.Title = CalculatedData_Resources.EigenschaftenDerTeilstringspalte;
            dlg.Caption = CalculatedData_Resources.EigenschaftenDerTeilstringspalte;
            dlg.Description = CalculatedData_Resources.TeilstringspalteDescription;
            if (dlg.ShowDialog(wndParent.ToWin32()) != DialogResult.OK)
                return DlgResult.Cancel;

            // The column is found by name or caption. If none matches, the dialog counts as
            // cancelled and the stored settings stay unchanged.
            Column col = args.DataSource?.Columns.FromNameOrCaption(settings.Column);
            if (col == null)
                return DlgResult.Cancel;

            ColumnTag = col.ToTag();
            Mode = settings.Mode;
            // Values typed into the dialog are clamped: Start 0 becomes 1 and Length -2 becomes 0.
            Start = Math.Max(1, settings.Start);
            Length = Math.Max(0, settings.Length);

            // The result is always text. The caption, set only where editable and still empty, is
            // the resource text followed by the column's caption in parentheses.
            args.TypeConverter = new TextFormatSetting();
            if (args.EditCaption && string.IsNullOrEmpty(args.Caption))
                args.Caption = string.Format("{0} ({1})", CalculatedData_Resources.Teilstring1, col.Caption);
            // The expression is built from the stored, clamped values, so it matches what WriteXml
            // saves.
            args.Expression = GetExpression(Mode, ColumnTag, Start, Length);
            return DlgResult.OK;
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Each attribute is read with the current value passed as its default.
            ColumnTag = helper.GetAttribute("ColumnTag", ColumnTag);
            Mode = helper.GetEnumValue<SubstringExpressionMode>("Mode", Mode);
            Start = helper.GetAttribute("Start", Start);
            Length = helper.GetAttribute("Length", Length);
            helper.ReadElements(null);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Uses the same four attribute names that ReadXml reads.
            helper.WriteAttributeString("ColumnTag", ColumnTag);
            helper.WriteEnumValue<SubstringExpressionMode>("Mode", Mode);
            helper.WriteAttributeString("Start", Start);
            helper.WriteAttributeString("Length", Length);
        }

        /// <summary>
        /// The settings as shown in the property dialog; the column is chosen by caption.
        /// </summary>
        private class SubstringSettings
        {
            public SubstringSettings(IDataSource dataSource)
            {
                // The data source is kept only so ColumnCaptionConverter can list its columns.
                DataSource = dataSource;
            }

            [Browsable(false)]
            public IDataSource DataSource { get; private set; }

            [Category("Datenbezug"), DisplayName("Spalte"), TypeConverter(typeof(ColumnCaptionConverter))]
            public string Column { get; set; }

            [Category("Teilstring"), DisplayName("Art"), TypeConverter(typeof(SubstringExpressionModeTypeConverter))]
            public SubstringExpressionMode Mode { get; set; }

            [Category("Teilstring"), DisplayName("Start bei")]
            public int Start { get; set; }

            [Category("Teilstring"), DisplayName("Länge")]
            public int Length { get; set; }
        }

        /// <summary>
        /// Shows the modes by the texts of the former substring types (Anfang, Teil, Ende).
        /// </summary>
        private class SubstringExpressionModeTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
        {
            /// <summary>
            /// Values and texts are paired by position: Left goes with Anfang, Mid with Teil and
            /// Right with Ende.
            /// </summary>
            public SubstringExpressionModeTypeConverter()
                : base(new object[] { SubstringExpressionMode.Left, SubstringExpressionMode.Mid, SubstringExpressionMode.Right },
                       new string[] { CalculatedData_Resources.Anfang, CalculatedData_Resources.Teil, CalculatedData_Resources.Ende })
            {
            }
        }

        /// <summary>
        /// Offers the captions of the table's columns.
        /// </summary>
        private class ColumnCaptionConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Exclusive, so only a listed caption can be picked, not typed free text.
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Without a data source the list is empty. Otherwise every column that is not
                // deleted is offered, with no empty entry, so a chosen column can be replaced but
                // not cleared.
                var ds = (context?.Instance as SubstringSettings)?.DataSource;
                if (ds == null)
                    return new StandardValuesCollection(new string[0]);
                return new StandardValuesCollection(ds.Columns.Where(c => !c.Deleted).Select(c => c.Caption).ToArray());
            }
        }
    }
}

namespace BriveVik.Easymap.App.CalculatedData.SubstringExpression
{
    /// <summary>
    /// Conversion of the substring type of the former substring columns.
    /// </summary>
    public static class SubstringExpressionModeExtensions
    {
        /// <summary>
        /// Left stays Left, Right stays Right, any other type is Mid.
        /// </summary>
        public static SubstringExpressionMode FromSubstringType(this BriveVik.Data.Common.Columns.Substring.SubstringType type)
        {
            switch (type)
            {
                case BriveVik.Data.Common.Columns.Substring.SubstringType.Left:
                    return SubstringExpressionMode.Left;
                case BriveVik.Data.Common.Columns.Substring.SubstringType.Right:
                    return SubstringExpressionMode.Right;
                default:
                    return SubstringExpressionMode.Mid;
            }
        }
    }
}
