/*
 * Runs a colour optimisation over the aggregates of the command's structure. Options come from the
 * Options property if it is set; otherwise they come from defaults or from settings saved in the
 * document property bag under "Farboptimierung " plus the structure name. When there is a parent
 * window, those options are shown in a dialog and saved back. The optimisation runs on a hierarchy
 * of the base layer, the structure and at most one overlying structure, inside a complex action
 * with progress connected. Afterwards Options is restored and a failure message may be shown.
 * FarboptimierungOptionenSerializable wraps the options as IXmlSerializable so they can be stored
 * as an XML string.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Commands.Optimierung;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.Dialogs.Farboptimierung;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.Collections;
using BriveVik.Common.Controls.Wizard;
using System.Xml.Serialization;
using System.Xml.Schema;
using BriveVik.Drawing;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [CommandOrdinal(10)]
    [Category("16_Optimierungen")]
    public class CommandFarboptimierung : AggregationStructureCommand
    {
        public CommandFarboptimierung(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandFarboptimierungDesc)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.FarboptimierungXaml;
           }

        /// <summary>
        /// On top of the base conditions, districts must be available and the district property
        /// store must be modifiable.
        /// </summary>
        protected override bool CalcEnabled 
        {
            get
            {
                return base.CalcEnabled && DistrictsAvailable && CanModifyDistrictPropertyStore;
            }
        }

        public FarboptimierungOptionen Options
        {
            get;
            set;
        }

        /// <summary>
        /// Starts from fixed saturation and luminance values with type Nachbarn. If the property
        /// bag holds a string that converts to FarboptimierungOptionenSerializable, the saved
        /// options replace these defaults completely rather than being merged with them.
        /// </summary>
        public static FarboptimierungOptionen GetDefaultOptions(EMDocument doc, EMAggregationStructureComponent struktur)
        {
            var ans = new FarboptimierungOptionen();
            ans.Saturation = 0.8235294F;
            ans.Luminance = 0.7647059F;
            ans.Typ = FarboptimierungOptionen.Optimierungstyp.Nachbarn;
            var propertyStore = doc.DocumentProperties.PropertyBag ;
            var item = ObjectToStringConverter.FromXmlString(propertyStore["Farboptimierung " + struktur.Name], doc);
            if (item is FarboptimierungOptionenSerializable)
                ans = ((FarboptimierungOptionenSerializable) item).FarboptimierungOptionen;
            return ans;
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            // Keeps the structures that depend directly on this one, filtered through
            // KeineStandorte. The first of them is the default overlying structure, or null if
            // there are none.
            var avrg = StructuralTree.KeineStandorte (StructuralTree. GetDirectDependentLayers(Struktur, Document.AggregationStructureManager.Strukturen));
            var ueber = avrg.FirstOrDefault();

            // The caller's Options is kept so the finally block can restore it. If Options was
            // null, the options built below apply to this run only, and the next run reads the
            // saved settings again.
            var ops = Options;

            if (Options == null)
            {
                var options = GetDefaultOptions(Document, Struktur);
                if (commandExecuteArgs.GetParentWindow() != null)
                {
                    using (var dlg = new DlgFarboptimierung())
                    {
                        dlg.PageFarboptimierung.Options = options;
                        dlg.PageFarboptimierung.Struktur = Struktur;
                        dlg.PageFarboptimierung.UeberStrukturen = avrg;
                        dlg.PageFarboptimierung.UeberStruktur = ueber;
                        InitWizardDialog(dlg, GetXamlImageContent(), true);
                        if (dlg.ShowDialog(commandExecuteArgs.GetParentWindow()) != DialogResult.OK)
                            return;
                        ueber = dlg.PageFarboptimierung.UeberStruktur;
                        options = dlg.PageFarboptimierung.Options;
                        // Options are written back to the document only when the dialog ends with
                        // OK, with one entry per structure name.
                        Document.DocumentProperties.PropertyBag["Farboptimierung " + Struktur.Name] = ObjectToStringConverter.ToXmlString(new FarboptimierungOptionenSerializable(dlg.PageFarboptimierung.Options), commandExecuteArgs.ExecutionContext);
                    }
                }
                else
                {
                    // Without a UI the type is forced to Nachbarn, even if a different type was
                    // saved.
                    options.Typ = FarboptimierungOptionen.Optimierungstyp.Nachbarn;
                }
                Options = options;
            }
            var hier = new MStructureHierarchy();
            hier.ConnectUI();
            var list = new List<IGeographicStructure>();
            list.Add(Struktur.BaseLayer);
            list.Add(Struktur);
            if (ueber != null)
                list.Add(ueber);
            // The order is base layer, then the structure, then the optional overlying structure.
            hier.Structures = list.ToArray();
            // True only when an overlying structure was added, that is, with 3 structures instead
            // of 2.
            Options.SkipLargestAggregates = hier.Structures.Length > 2;
            // Captured before the finally block resets Options, so ShowFailedMessage can read this
            // run's Failed flag afterwards.
            var usedOptions = Options;
            ConnectProgess(hier);

            try
            {
                // The optimisation runs inside a complex action labelled with SolidCaption. The
                // wrapper is disposed when DoFarboptimierung returns or throws.
                using (new ComplexActionAutoWrapper (Document, this.SolidCaption))
                {
                    hier.DoFarboptimierung(Options);
                }
            }
            finally
            {
                // Progress is disconnected and Options is restored even if the optimisation
                // throws.
                DisconnectProgess(hier);
                Options = ops;
            }
            ShowFailedMessage(commandExecuteArgs.GetParentWindow(), usedOptions);
       }

        /// <summary>
        /// Warns only when the run failed, a parent window exists and the type is Farbsatz.
        /// Failures of other types show no message.
        /// </summary>
        private void ShowFailedMessage(IWin32Window parentWindow, FarboptimierungOptionen ops)
        {
            if (ops == null || ops.Failed == false || parentWindow == null)
                return;

            if (ops.Typ == FarboptimierungOptionen.Optimierungstyp.Farbsatz)
            {
                var msg = string.Format(Command_Resources.CommandFarboptimierung_FarbsatzFailed, Struktur.GetEntityName(EntityNameArgs.Plural));
                MessageBox.Show(parentWindow, msg, SolidCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    public class FarboptimierungOptionenSerializable : IXmlSerializable
    {
        public FarboptimierungOptionenSerializable()
        {
        }

        public FarboptimierungOptionenSerializable(FarboptimierungOptionen farboptimierungOptionen)
        {
            FarboptimierungOptionen = farboptimierungOptionen;
        }

        public FarboptimierungOptionen FarboptimierungOptionen { get; set; }

        #region Implementation of IXmlSerializable

        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom schema is required, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute"/> to the class.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema"/> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"/> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"/> method.
        /// </returns>
        public XmlSchema GetSchema()
        {
            return null;
        }
        
        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized. </param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Typ is read as an enum, and Saturation and Luminance keep their current values when
            // those attributes are absent. Handlers for FailedColor and for Color0 to Color{n-1}
            // are registered first; ReadElements then processes the elements and fires them. With
            // ColorRange_Length 3, handlers for Color0, Color1 and Color2 are registered; a
            // missing length gives 0 and an empty ColorRange.
            var rd = new LTXmlReaderHelper(reader);

            if (FarboptimierungOptionen == null)
                FarboptimierungOptionen = new FarboptimierungOptionen();

            FarboptimierungOptionen.Typ = rd.GetEnumValue<FarboptimierungOptionen.Optimierungstyp>("Typ");
            FarboptimierungOptionen.Saturation = rd.GetAttribute("Saturation", FarboptimierungOptionen.Saturation);
            FarboptimierungOptionen.Luminance = rd.GetAttribute("Luminance", FarboptimierungOptionen.Luminance);

            var nColors = rd.GetAttribute("ColorRange_Length", 0); var colors = new List<Color>();
            rd.ReadDelayed("FailedColor", c => FarboptimierungOptionen.FailedColor = c);
            for (var i = 0; i < nColors; i++)
                rd.ReadDelayed("Color" + i, c => colors.Add (c));

            rd.ReadElements();
            // This must come after ReadElements, since only then have the delayed handlers filled
            // the list.
            FarboptimierungOptionen.ColorRange = colors.ToArray ();
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized. </param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Mirrors ReadXml: attributes come first, then one element per colour and FailedColor.
            // The options and ColorRange must be non-null here, because ColorRange.Length is read
            // directly. ColorRange_Length tells the reader how many Color elements to expect.
            var wr = new LTXmlWriterHelper(writer);
            wr.WriteEnumValue("Typ", FarboptimierungOptionen.Typ);
            wr.WriteAttributeString("Saturation", FarboptimierungOptionen.Saturation);
            wr.WriteAttributeString("Luminance", FarboptimierungOptionen.Luminance);
            wr.WriteAttributeString("ColorRange_Length", FarboptimierungOptionen.ColorRange.Length);
            for (var i = 0; i < FarboptimierungOptionen.ColorRange.Length; i++)
                wr.Write ("Color" + i, FarboptimierungOptionen.ColorRange[i]);
            wr.Write("FailedColor", FarboptimierungOptionen.FailedColor);
        }

        #endregion
    }
}
