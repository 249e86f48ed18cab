/*
 * Turns up to four weighted numeric columns into a score expression for a calculated column.
 * EditStatement copies the stored tags and weights into a ScoreSettings object and shows it in a
 * property dialog. It then maps the chosen captions back to columns, stores the result and builds
 * the text with GetExpression. ReadXml and WriteXml keep Mode, ColumnTags and Weights as
 * attributes numbered from 0, with the two lists paired by index. The nested converters supply the
 * mode texts and the column captions the dialog offers.
 */
using System;
using System.Collections.Generic;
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
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;

namespace BriveVik.Easymap.App.CalculatedData.Score
{
    /// <summary>
    /// Expression function of a score column: the weighted sum of up to four numeric columns
    /// (ScoreModes.AddValues), or the weighted mean of their values in percent of each column's
    /// largest value (ScoreModes.AddValuePercents, 0..100). Empty values count as 0. The settings
    /// are saved with the column and turned into an expression such as
    /// 2 * [Umsatz;Umsatz] + 1 * [Fläche;Fläche] or
    /// (2 * ScorePercent("Umsatz") + 1 * ScorePercent("Fläche")) / 3.
    /// </summary>
    public class ScoreExpression : ExpressionFunctionBase, IEMDocumentProperty
    {
        /// <summary>
        /// Sets the number of dialog slots, the loop bounds in EditStatement and ReadXml, and the
        /// most pairs WriteXml writes.
        /// </summary>
        public const int MaxColumns = 4;

        public ScoreExpression()
        {
        }

        public ScoreExpression(EMDocument document)
        {
            this.Document = document;
        }

        public EMDocument Document { get; set; }

        /// <summary>
        /// New functions start in percent mode, and ReadXml passes the current value as the default
        /// for the Mode attribute.
        /// </summary>
        public ScoreModes Mode { get; set; } = ScoreModes.AddValuePercents;

        /// <summary>Tags of the scored columns (at most MaxColumns).</summary>
        public List<string> ColumnTags { get; } = new List<string>();

        /// <summary>Weights of the scored columns, by position.</summary>
        public List<double> Weights { get; } = new List<double>();

        public override string ExpressionName
        {
            get { return "ScoreExpression"; }
        }

        public override string Caption
        {
            get { return CalculatedData_Resources.Score; }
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
            return new ScoreExpressionColumnFactory().GetIcon(args);
        }

        /// <summary>
        /// Wraps text in double quotes for the expression, and null becomes an empty pair of
        /// quotes. Backslashes are doubled before quotes are escaped, so the backslash put before a
        /// quote is not doubled again: a"b becomes "a\"b" and C:\x becomes "C:\\x".
        /// </summary>
        private static string Quote(string text)
        {
            return "\"" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// The expression text for the given columns (by tag and name) and weights.
        /// </summary>
        public static string GetExpression(ScoreModes mode, IList<string> columnTags, IList<string> columnNames, IList<double> weights)
        {
            var parts = new List<string>();
            double weightSum = 0;
            // A missing weight counts as 1. The round-trip format with the invariant culture
            // writes 0.5 as 0.5 even under a German culture, and the text parses back to the same
            // double. columnNames must hold at least as many entries as columnTags.
            for (int i = 0; i < columnTags.Count; i++)
            {
                double w = i < weights.Count ? weights[i] : 1.0;
                weightSum += w;
                string weight = w.ToString("R", CultureInfo.InvariantCulture);
                // Percent mode names the column, quoted, inside ScorePercent, while sum mode puts
                // its tag inside ScoreValue.
                if (mode == ScoreModes.AddValuePercents)
                    parts.Add(weight + " * ScorePercent(" + Quote(columnNames[i]) + ")");
                else
                    parts.Add(weight + " * ScoreValue(" + columnTags[i] + ")");
            }
            // With no columns the expression is the constant 0.
            if (parts.Count == 0)
                return "0";
            string sum = string.Join(" + ", parts);
            // Only percent mode divides by the weight sum, which gives a weighted mean: weights 2
            // and 1 give (2 * ScorePercent("Umsatz") + 1 * ScorePercent("Fläche")) / 3. A weight
            // sum of 0 skips the division, and the plain sum is returned.
            if (mode == ScoreModes.AddValuePercents && weightSum != 0)
                return "(" + sum + ") / " + weightSum.ToString("R", CultureInfo.InvariantCulture);
            return sum;
        }

        public override DlgResult EditStatement(IWindow wndParent, ExpressionFunctionArgs args)
        {
            // The dialog edits a separate settings object, and the function's own state changes
            // only after OK with at least one valid column.
            var settings = new ScoreSettings(args.DataSource);
            settings.Mode = Mode;
            for (int i = 0; i < MaxColumns; i++)
            {
                // Slots without a stored tag, or whose tag no longer resolves to a column, show no
                // column and weight 1.
                settings.Columns[i] = i < ColumnTags.Count ? args.DataSource?.Columns.FromTag(ColumnTags[i])?.Caption : null;
                settings.Weights[i] = i < Weights.Count ? Weights[i] : 1.0;
            }

            PropertyDialog dlg = new PropertyDialog();
            dlg.SelectedObject = settings;
            dlg.ConstantHeader = true;
            dlg.Title = CalculatedData_Resources.Score;
            dlg.Caption = CalculatedData_Resources.Score;
            if (dlg.ShowDialog(wndParent.ToWin32()) != DialogResult.OK)
                return DlgResult.Cancel;

            var tags = new List<string>();
            var names = new List<string>();
            var weights = new List<double>();
            for (int i = 0; i < MaxColumns; i++)
            {
                // Empty slots and captions that match no column are skipped. A weight is added
                // only together with its column, so tags, names and weights stay paired and gaps
                // close up: columns in slots 1 and 3 become indices 0 and 1.
                if (string.IsNullOrEmpty(settings.Columns[i]))
                    continue;
                Column col = args.DataSource?.Columns.FromNameOrCaption(settings.Columns[i]);
                if (col == null)
                    continue;
                tags.Add(col.ToTag());
                names.Add(col.Name);
                weights.Add(settings.Weights[i]);
            }
            // With no valid column the dialog counts as cancelled, and the stored mode, tags and
            // weights stay as they were.
            if (tags.Count == 0)
                return DlgResult.Cancel;

            Mode = settings.Mode;
            ColumnTags.Clear();
            ColumnTags.AddRange(tags);
            Weights.Clear();
            Weights.AddRange(weights);

            // The column gets a number format. Its caption is set only where it may be edited and
            // is still empty.
            args.TypeConverter = new EMZahlFormatSetting(2, false);
            if (args.EditCaption && string.IsNullOrEmpty(args.Caption))
                args.Caption = CalculatedData_Resources.Score;
            // Column names, not captions, go into ScorePercent, and tags go into ScoreValue.
            args.Expression = GetExpression(Mode, tags, names, weights);
            return DlgResult.OK;
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            Mode = helper.GetEnumValue<ScoreModes>("Mode", Mode);
            // Both lists are cleared before reading, so the read replaces the whole set instead of
            // appending.
            ColumnTags.Clear();
            Weights.Clear();
            for (int i = 0; i < MaxColumns; i++)
            {
                // Pairs are read from index 0 up to the first missing ColumnTag attribute, and a
                // missing weight reads as 1. WriteXml writes consecutive indices, so a saved set
                // reads back in full.
                string tag = helper.GetAttribute("ColumnTag" + i, (string)null);
                if (tag == null)
                    break;
                ColumnTags.Add(tag);
                Weights.Add(helper.GetAttribute("Weight" + i, 1.0));
            }
            helper.ReadElements(null);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteEnumValue<ScoreModes>("Mode", Mode);
            // Writes at most MaxColumns pairs, with weight 1 for a tag that has no weight at its
            // index.
            for (int i = 0; i < ColumnTags.Count && i < MaxColumns; i++)
            {
                helper.WriteAttributeString("ColumnTag" + i, ColumnTags[i]);
                helper.WriteAttributeString("Weight" + i, i < Weights.Count ? Weights[i] : 1.0);
            }
        }

        /// <summary>
        /// The settings as shown in the property dialog; the columns are chosen by caption.
        /// </summary>
        private class ScoreSettings
        {
            public ScoreSettings(IDataSource dataSource)
            {
                // The data source is kept only so ColumnCaptionConverter can list its columns.
                DataSource = dataSource;
            }

            [Browsable(false)]
            public IDataSource DataSource { get; private set; }

            /// <summary>
            /// The arrays are hidden from the grid and edited through the numbered Column and
            /// Weight properties, which read and write slots 0 to 3. EditStatement fills and reads
            /// the arrays directly.
            /// </summary>
            [Browsable(false)]
            public string[] Columns { get; } = new string[MaxColumns];

            [Browsable(false)]
            public double[] Weights { get; } = new double[MaxColumns];

            [Category("Score"), DisplayName("Art"), TypeConverter(typeof(ScoreModesTypeConverter))]
            public ScoreModes Mode { get; set; }

            [Category("Spalte 1"), DisplayName("Spalte"), TypeConverter(typeof(ColumnCaptionConverter))]
            public string Column1 { get { return Columns[0]; } set { Columns[0] = value; } }

            [Category("Spalte 1"), DisplayName("Gewicht")]
            public double Weight1 { get { return Weights[0]; } set { Weights[0] = value; } }

            [Category("Spalte 2"), DisplayName("Spalte"), TypeConverter(typeof(ColumnCaptionConverter))]
            public string Column2 { get { return Columns[1]; } set { Columns[1] = value; } }

            [Category("Spalte 2"), DisplayName("Gewicht")]
            public double Weight2 { get { return Weights[1]; } set { Weights[1] = value; } }

            [Category("Spalte 3"), DisplayName("Spalte"), TypeConverter(typeof(ColumnCaptionConverter))]
            public string Column3 { get { return Columns[2]; } set { Columns[2] = value; } }

            [Category("Spalte 3"), DisplayName("Gewicht")]
            public double Weight3 { get { return Weights[2]; } set { Weights[2] = value; } }

            [Category("Spalte 4"), DisplayName("Spalte"), TypeConverter(typeof(ColumnCaptionConverter))]
            public string Column4 { get { return Columns[3]; } set { Columns[3] = value; } }

            [Category("Spalte 4"), DisplayName("Gewicht")]
            public double Weight4 { get { return Weights[3]; } set { Weights[3] = value; } }
        }

        /// <summary>
        /// Shows the score modes by their localized texts.
        /// </summary>
        private class ScoreModesTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
        {
            /// <summary>
            /// Values and texts are paired by position: AddValues goes with WerteAddieren and
            /// AddValuePercents with ProzentwerteAddieren.
            /// </summary>
            public ScoreModesTypeConverter()
                : base(new object[] { ScoreModes.AddValues, ScoreModes.AddValuePercents },
                       new string[] { CalculatedData_Resources.WerteAddieren, CalculatedData_Resources.ProzentwerteAddieren })
            {
            }
        }

        /// <summary>
        /// Offers the captions of the table's numeric columns and an empty entry.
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
                // The instance is the ScoreSettings being edited; without it, or without a data
                // source, only the empty entry is offered.
                var ds = (context?.Instance as ScoreSettings)?.DataSource;
                // The empty entry comes first so a slot can be cleared, and EditStatement skips
                // empty slots.
                var captions = new List<string> { string.Empty };
                if (ds != null)
                {
                    // Offers only columns that are not deleted and whose data type counts as
                    // arithmetic under the column's own type converter.
                    captions.AddRange(ds.Columns
                        .Where(c => !c.Deleted && c.DataType != null && c.DataType.IsArithmeticalType(c.TypeConverter))
                        .Select(c => c.Caption));
                }
                return new StandardValuesCollection(captions.ToArray());
            }
        }
    }
}
