/*
 * Holds the tour-planning settings for one data table and links it to a planned and an unplanned
 * visit data source. Editing chooses a command from the settings mode: Balance runs a utilization
 * command and Workload runs a workload command, each in a WinForms execution context with the
 * given parent window. The command's result is returned as the dialog result. For property pages
 * the object describes itself by name, caption, a cached icon and a tours category. The settings
 * are saved as a child element after the base class content and read back by the XML helper
 * together with the base elements.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using CYRINO.Easymap.Tours.Commands;
using CYRINO.Easymap.Tours.Editors;
using CYRINO.Easymap.Tours.Properties;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;
using Resources = CYRINO.Easymap.Tours.Properties.Resources;

#endregion

namespace CYRINO.Easymap.Tours.Data
{
    /// <summary>
    /// Tourenplanung
    /// </summary>
    [Editor(typeof(TourDataSourceEditor), typeof(WinformsPropertyPageEditor))]
    public class TourDataSource : EMDataSource, IEMEditCommand, IUITypeDescriptor
    {

        #region Ctors

        /// <summary>
        /// For internal use only to keep v12 happy!
        /// </summary>
        public TourDataSource() : base()
        {
        }

        public TourDataSource(IDataProvider provider) : base(provider)
        {
        }

        public TourDataSource(DataManager dataManager) : base(dataManager)
        {
        }

        public TourDataSource(DataManager dataManager, IDataProvider provider)
            : base(dataManager, provider)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// EditAsync reads Mode from this object without a null check, so it must be assigned
        /// before editing; ReadXml assigns it from the stored element.
        /// </summary>
        public TourPlanSettings TourPlanSettings { get; set; }

        /// <summary>
        /// Set from outside; Dispose clears it together with UnplannedVisitDataSource.
        /// </summary>
        public VisitDataSource VisitDataSource { get; set; }

        public VisitDataSource UnplannedVisitDataSource { get; set; }

        #endregion

        #region Methods


        /// <summary>
        /// The base is disposed first and the two visit references are dropped afterwards;
        /// TourPlanSettings is kept.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.VisitDataSource = null;
            this.UnplannedVisitDataSource = null;
        }

        #region IEMEditCommand implementation

        /// <summary>
        /// The returned command is bound to this instance, so the editor it opens works on this
        /// data source.
        /// </summary>
        public XamlCommand CreateEditCommand(EMDocument doc)
        {
            return new EditTourBaseCommand(doc, this);
        }

        /// <summary>
        /// Only the Balance and Workload modes start a command; any other mode returns Cancel
        /// without showing anything.
        /// </summary>
        public async Task<DialogResult> EditAsync(EMDocument document, IWin32Window wndParent)
        {
            if (TourPlanSettings.Mode == TourPlanMode.Balance)
            {
                // The command receives the same settings object, not a copy, so changes it makes
                // are visible through TourPlanSettings.
                var command = new CreateUtilizationCommand(document)
                {
                    Settings = this.TourPlanSettings,
                    TourDataSource = this
                };

                
                // Child damit Inhalt und Prüfung erfolgt
                await command.ExecuteAsync(new WinformsExecutionContext(wndParent));

                // The command's result is cast to DialogResult and passed back to the caller.
                return (DialogResult)command.CommandResult;
            }
            else if (TourPlanSettings.Mode == TourPlanMode.Workload)
            {
                var command = new CreateWorkloadCommand(document)
                {
                    Settings = this.TourPlanSettings,
                    TourDataSource = this
                };

                // Child damit Inhalt und Prüfung erfolgt
                await command.ExecuteAsync(new WinformsExecutionContext(wndParent));

                return (DialogResult)command.CommandResult;
            }

            // Reached for every mode other than Balance and Workload.
            return DialogResult.Cancel;
        }

        #region IUITypeDescriptor

        /// <summary>
        /// The interface version forwards with noImage set to false, so callers through the
        /// interface always get an icon.
        /// </summary>
        bool IUITypeDescriptor.GetTypeDescription(TypeDescription desc, object context, Size imageSize)
            => GetTypeDescription(desc, context, imageSize, false);

        /// <summary>
        /// Fills desc with name and caption, an optional icon drawn from the shared cache at the
        /// requested size and back colour, and one category that reuses that icon provider; with
        /// noImage true the category is built from whatever IconProvider desc already holds.
        /// </summary>
        public bool GetTypeDescription(TypeDescription desc, object context, Size imageSize, bool noImage)
        {
            //Get the basic information
            desc.Name = Name;
            desc.Caption = Caption;

            //Check for image
            if (!noImage)
            {
                //Use the iconset image generated for this object
                desc.SetIconProvider(new StaticImageIconProvider(args =>
                    XamlImageCache.Instance.GetBitmap("Tabelle_Tours_Xaml",
                    Resources.Tabelle_Tours,
                    args.Size,
                    args.BackColor)),
                    imageSize);
            }

            //Categories
            desc.Categories.Add(new TypeDescription(Resources.CatTours,
                                                    desc.IconProvider,
                                                    desc.PreferredImageSize));

            //Always exclude the categories and associations from the property grid
            desc.SkipCategoriesHint = 1;

            // Always reports success.
            return true;
        }

        #endregion

        #endregion

        #region Read and write XML

        /// <summary>
        /// The settings element is registered with a callback that assigns the property when the
        /// helper reads it, and all other elements go to the base reader.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            helper.ReadDelayed<TourPlanSettings>("TourPlanSettings", settings => this.TourPlanSettings = settings);

            helper.ReadElements(base.ReadXml);
        }
        #endregion

        /// <summary>
        /// Base content is written first and the settings element follows, under the same name that
        /// ReadXml looks for.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            helper.WriteBaseClass(base.WriteXml);

            // The type is left out because ReadXml names TourPlanSettings as the type to create.
            helper.Write("TourPlanSettings", this.TourPlanSettings, LTXmlWriterHelper.WriteOptions.OmitType());
        }
        #endregion
    }
}
