/*
 * Represents a table of visits that belongs to a tour data source, either through a direct
 * reference or through the stored name of that source. Editing first finds the tour source
 * (reference first, otherwise a lookup by name in the document's data manager) and then runs the
 * workload command for Workload mode and the utilization command for every other mode, using the
 * tour source's settings. Only the name is stored in XML, as an attribute ahead of the base
 * content, so after loading the link is found again by name. The type description and the icon
 * match those of the tour data source.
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
    public class VisitDataSource : EMDataSource, IEMEditCommand, IUITypeDescriptor
    {

        #region Ctors

        /// <summary>
        /// For internal use only to keep v12 happy!
        /// </summary>
        public VisitDataSource() : base()
        {
        }

        public VisitDataSource(IDataProvider provider) : base(provider)
        {
        }

        public VisitDataSource(DataManager dataManager) : base(dataManager)
        {
        }

        public VisitDataSource(DataManager dataManager, IDataProvider provider)
            : base(dataManager, provider)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// When set, EditAsync uses it and does not look up TourDataSourceName.
        /// </summary>
        public TourDataSource TourDataSource { get; set; }

        /// <summary>
        /// Lookup key used when no reference is set; this is the only link that is saved and
        /// loaded.
        /// </summary>
        public string TourDataSourceName { get; set; }

        #endregion

        #region Methods


        /// <summary>
        /// Only the reference is cleared; the name remains, so a later edit can still find the tour
        /// source by name.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.TourDataSource = null;
        }

        #region IEMEditCommand implementation

        public XamlCommand CreateEditCommand(EMDocument doc)
        {
            return new EditTourBaseCommand(doc, this);
        }

        /// <summary>
        /// Returns Cancel when no tour source can be found; otherwise the command's own result.
        /// </summary>
        public async Task<DialogResult> EditAsync(EMDocument document, IWin32Window wndParent)
        {

            // With neither a reference nor a name there is nothing to look up.
            if (String.IsNullOrEmpty(this.TourDataSourceName) && this.TourDataSource == null)
            {
                return DialogResult.Cancel;
            }

            // The lookup result is cast with as, so an item with that name that is not a
            // TourDataSource counts the same as a missing one.
            var tourDataSource = (this.TourDataSource != null ? this.TourDataSource : this.Document.DataManager.Items.FindLocal(this.TourDataSourceName) as TourDataSource);

            // Covers a name that matches no item of the right type in the data manager.
            if (tourDataSource == null)
            {
                return DialogResult.Cancel;
            }

            // Every mode other than Workload, including Balance, takes this branch, so a source
            // that was found never returns Cancel here.
            if (tourDataSource.TourPlanSettings.Mode != TourPlanMode.Workload)
            {


                var command = new CreateUtilizationCommand(document)
                {

                    Settings = tourDataSource.TourPlanSettings,
                    TourDataSource = tourDataSource

                };


                // Child damit Inhalt und Prüfung erfolgt
                await command.ExecuteAsync(new WinformsExecutionContext(wndParent));

                // The command's result is cast to DialogResult.
                return (DialogResult)command.CommandResult;
            }
            else
            {

                // Reached only when the tour source is in Workload mode.
                var command = new CreateWorkloadCommand(document)
                {
                    Settings = tourDataSource.TourPlanSettings,
                    TourDataSource = tourDataSource
                };


                // Child damit Inhalt und Prüfung erfolgt
                await command.ExecuteAsync(new WinformsExecutionContext(wndParent));

                return (DialogResult)command.CommandResult;
            }

        }

        #region IUITypeDescriptor

        /// <summary>
        /// Forwards with noImage false, so the interface always sets an icon.
        /// </summary>
        bool IUITypeDescriptor.GetTypeDescription(TypeDescription desc, object context, Size imageSize)
            => GetTypeDescription(desc, context, imageSize, false);

        /// <summary>
        /// Same description as the tour data source: name, caption, the tours icon unless noImage
        /// is true, and a single tours category.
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
        /// The attribute belongs to the element the reader is on, so it is read before ReadElements
        /// moves into the child elements.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // The current name is passed as the default, so a file without the attribute keeps the
            // existing value.
            this.TourDataSourceName = helper.GetAttribute("TourDataSourceName", this.TourDataSourceName);

            helper.ReadElements(base.ReadXml);
        }
        #endregion

        /// <summary>
        /// XML attributes have to be written before any child content, so the name goes out before
        /// the base class elements.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {

            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            // The name is written while the reference or the name is set, so a visit table that was
            // never linked saves without a name.
            if (this.TourDataSource != null || !String.IsNullOrEmpty(this.TourDataSourceName))
            {
                helper.WriteAttributeString("TourDataSourceName", this.TourDataSourceName);
            }


            // Base content follows the attribute so that ReadXml finds the attribute first and
            // then the elements.
            helper.WriteBaseClass(base.WriteXml);
        }
        #endregion
    }
}
