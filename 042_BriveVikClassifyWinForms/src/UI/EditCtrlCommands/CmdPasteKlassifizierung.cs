/*
 * Pastes a classification that was put on the clipboard as XML bytes under the "LTKlassifizierung"
 * format into the edit control's current classification. The command is enabled only while that
 * format is present. On execute it reads the EditedFeature flags and the classification from the
 * XML and copies the classification over the current one. It then puts back the previous color and
 * size gradients for each gradient the flags do not mark as edited. Custom tags are then cleared
 * or re-initialized to match the control's CustomTagType, and finally the distribution is detected
 * again.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    /// <summary>Kommando, um eine Klassifizierung aus der Zwischenablage einzufügen.</summary>
    class CmdPasteKlassifizierung : EditCtrlCommand
    {
        /// <inheritdoc cref="CmdSaveAsPal(EditCtrl)" />
        public CmdPasteKlassifizierung(EditCtrl editCtrl) : base(editCtrl) { }

        /// <inheritdoc cref="CmdSaveAsPal(IContainer)" />
        public CmdPasteKlassifizierung(IContainer c) : base(c) { }

        /// <inheritdoc />
        protected override string CommandText => Command_Resources.CmdNameKlassifizierungEinfuegen;

        /// <inheritdoc />
        protected override string GetXamlImageContent() =>
            Common.Resources.Paste;

        /// <inheritdoc />
        [System.Diagnostics.DebuggerNonUserCode]
        protected override bool CalcEnabled()
        {
            if (!base.CalcEnabled())
                return false;

            // Any exception from the clipboard query makes the enabled check return false instead
            // of propagating.
            try
            {
                return Clipboard.ContainsData("LTKlassifizierung");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The control's CustomTagType wins when set. Otherwise the type comes from the first class
        /// in Klassen with a non-null Tag (the Restklasse is not examined), and null means no tag
        /// was found.
        /// </summary>
        Type DetectTagType(Klassifizierung k)
        {
            if (EditCtrl?.CustomTagType != null)
                return EditCtrl.CustomTagType;

            foreach (var wk in k.Klassen)
                if (wk.Tag != null)
                    return wk.Tag.GetType();

            return null;
        }
        /// <summary>
        /// Resets Tag on every class in Klassen and on the Restklasse.
        /// </summary>
        void ClearCustomTags(Klassifizierung k)
        {
            foreach (var wk in k.Klassen)
                wk.Tag = null;
            k.Restklasse.Tag = null;
        }

        /// <inheritdoc />
        protected override Task OnExecuteAsync(IExecutionContext executionContext)
        {
            // A missing format or data that is not a byte array leaves the classification
            // untouched.
            if (!(Clipboard.GetData("LTKlassifizierung") is byte[] bytes))
                return Task.CompletedTask;

            Klassifizierung clipboardKlassifizierung = null;
            EditedFeature editedFeature=default(EditedFeature);

            using (var ms = new MemoryStream(bytes))
            using (var sr = new StreamReader(ms))
            using (var xr = new EvtaRix(sr))
            {
                xr.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                // With DTD processing prohibited, a DTD in the clipboard XML is rejected instead
                // of being processed.
                xr.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                // The first Read consumes the declaration. The second moves to the next node, from
                // which the helper takes the EditedFeature value before reading the child
                // elements.
                xr.Read();//XML-Definition
                xr.Read();
                var xh = new LTXmlReaderHelper(xr);
                editedFeature = xh.GetEnumValue<EditedFeature>("EditedFeature");
                xh.ReadElements();

                clipboardKlassifizierung= (Klassifizierung)xh.Read("kl_base");
                // Returning here still disposes the reader chain, and the current classification
                // stays unchanged.
                if (clipboardKlassifizierung == null)
                    return Task.CompletedTask;
            }

            var currentKlassifizierung = EditCtrl.Klassifizierung;

            currentKlassifizierung.SaveColors();

            // The tag type and both gradient clones are taken before CopyInto, so they describe
            // the classification as it was before the paste.
            var tagType = DetectTagType(currentKlassifizierung);
            var verlaufFarbe = (Verlauf<BriveVik.Drawing.Color>)currentKlassifizierung.Farbverlauf.Clone();
            var verlaufGroessen = (Verlauf<double>)currentKlassifizierung.Groessenverlauf.Clone();

            Klassifizierung.CopyInto(clipboardKlassifizierung, currentKlassifizierung);

            //mit Option: Farben oder Groesenverlauf nach einfuegen anpassen
            if ((editedFeature & EditedFeature.ColorGradient) == 0)
                    currentKlassifizierung.ApplyColors(verlaufFarbe);

            // Same rule as for colors. With editedFeature = ColorGradient only, the pasted colors
            // stay and the sizes go back to the saved size gradient.
            if ((editedFeature & EditedFeature.SizeGradient) == 0)
                    currentKlassifizierung.ApplySizes(verlaufGroessen);

            // Custom-Tags in der Werteklasse ggf. loeschen
            if (tagType == null ||
                (tagType != null && EditCtrl.CustomTagType != tagType) ||
                EditCtrl.CustomTagType == null)
            {
                // DetectTagType returns CustomTagType whenever it is set, so tagType then equals
                // CustomTagType and all three tests are false. Tags are therefore cleared exactly
                // when the control has no CustomTagType.
                ClearCustomTags(currentKlassifizierung);
            }

            // Custom-Tags initialisieren
            if (EditCtrl.CustomTagType != null)
                KlassifizierungHelper.InitKlassifizierungTags(
                    currentKlassifizierung,
                    EditCtrl.CustomTagType,
                    EditCtrl.CustomTagType.MatchType(typeof(ICloneable)));

            ApplyChangesToEditCtrl();

            var ov = new SetVerteilungByDetectionOptions();
            // Detection considers all methods, not only the last used one.
            ov.CheckOnlyLastUsed = false;
            EditCtrl.SetVerteilungByDetection(ov, true);
            return Task.CompletedTask;
        }
    }
}
