using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.Dialogs.ObjectNavigator;
using BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements.UI;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using IImage = BriveVik.Drawing.IImage;
using EMAnalysisLegendUI = BriveVik.Easymap.App.ControlUI.WindowlessComponents.EMAnalysisLegendUI;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
    /// <summary>
    /// Factory für Legenden. Eine Legende kann so welche für Analysen als auch für Diagramme dienen.
    /// </summary>
    /// <remarks>
    /// 
    /// 1. Problem: Kündigung des Connectors
    /// Da wir die Konvention haben, dass wir mit Umbennen die Verknüpfung mit Connectoren beenden, sollten
    /// wir diese Beenden, wenn ein Trennung stattfindet. Wir müssten dies früher mit Workflows/Databindings
    /// umsetzen. Jetzt genügt es, die richtigen Hooks einzubauen, wo Connectoren gekündigt werden sollen.
    /// --> Wir setzen dies mit dem Factory um.
    /// 
    /// 2. Dialog-Page-References
    /// Da bietet sich die Möglichkeit an, dann bereits im Dialog die Verknüpfung mit den definierten Connectoren
    /// bzw. GDB-Klassen zu definieren.
    /// </remarks>
    internal class LegendFactory : EMElementFactory<EMAnalysisLegendComponent, EMAnalysisLegendUI>
    {

        /// <summary>
        /// Gets the feature shown by the legend created with this factory.
        /// </summary>
        /// <returns></returns>
        protected virtual EditedFeature GetEditedFeature()
        {
            // None means the connector picks the feature itself, and the base icon and builder
            // lookups use None.
            return EditedFeature.None;
        }

        /// <summary>
        /// Method to translate given EditedFeature and return default if EditedFeature.None.
        /// </summary>
        /// <returns>
        ///  returns the inner editedFeature if its not EditedFeature.None, returns EditedFeature.FillColor if its empty.
        /// </returns>
        private EditedFeature InternalGetEditedFeature() 
        {
            // Example: with None the connector is given FillColor and AutoChooseEditedFeature =
            // true. With Size it is given Size and AutoChooseEditedFeature = false.
            EditedFeature innerEditedFeature = GetEditedFeature();
            if (innerEditedFeature != EditedFeature.None)
                return innerEditedFeature;

            //In Legendtypen ohne eigenständige Datenquelle wie diese Legende hier, man sucht sich im Dialog die Datenquelle selber raus. Default: FillColor.
            return EditedFeature.FillColor;
        }

        /// <summary>
        /// Connector chooses the edited feature itself if this factory has none.
        /// </summary>
        private bool InternalSetAutoChooseEditedFeature()
        {
            return GetEditedFeature() == EditedFeature.None;
        }

        /// <summary>
        /// Creates the legendbuilder used when the wizard page selected none.
        /// </summary>
        protected virtual ILegendBuilder CreateInitialBuilder()
        {
            // Uses the current LegendProvider and the raw feature from GetEditedFeature, which may
            // be None, rather than the FillColor fallback.
            return DefaultBuilderFactory.CreateDefaultBuilder(LegendProvider, GetEditedFeature());
        }

        /// <summary>
        /// Whether the builder defaults are initialized on finish.
        /// </summary>
        protected virtual bool MustInitializeBuilder()
        {
            return true;
        }


        /// <summary>
        /// Component the legend is connected to.
        /// </summary>
        public ILTComponent LegendProvider { get; set; }

        /// <summary>
        /// Set by Create and consumed by Finish. If Create returned before setting it, Finish
        /// receives a null binding.
        /// </summary>
        public BaseDataBinder LegendToAnalysisBinding { get; private set; }

        public override object Create(WindowlessComponentFactory factory)
        {
            // The wizard only runs when no provider was preset, as for example LegendCopyFactory
            // presets one.
            ResetType();

            AnalysisLegendComponent wc = null;
            ILegendBuilder builderOfWizardPage = null;

            if (LegendProvider == null)
            {
                //*** neues Dialog aufsetzen.
                WizardDialog dlg = new WizardDialog();
                dlg.AutoFillCaption = false;
                dlg.ApplyPageCaption = false;
                dlg.Caption = LegendElements_Resources.ChooseAnalysis;
                dlg.Text = dlg.Caption;

                dlg.ApplyPageDescription = false;
                dlg.Description = LegendElements_Resources.ChooseAnalysisDescription;
                dlg.Text = LegendElements_Resources.InsertLegend;

                SetHelpProviderSpecial(dlg);

                dlg.CaptionImageIconProvider = this;


                PageSelectAnalysisAndLayout page = new PageSelectAnalysisAndLayout();
                page.Init(s_PossibleBaseTypes, Document);
                page.ObjectSort = new EMDocumentObjectSort(Document);
                page.CurrentContainer = this.Document?.ActivePage?.MapContainer?.Root;

                // Objects for which no ready connector exists for this factory's feature are
                // filtered out of the selection.
                page.SelectObjectHandler = CheckInsertObject;
                // Zero candidates shows an error and inserts nothing.
                int count = page.ItemsAvailable;
                if (count == 0)
                {
                    MessageBox.Show(this.Document.Form, LegendElements_Resources.ErrorInsertLegend,
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    dlg.Dispose();
                    return null;
                }
                page.SelectedObjectsChanged += Page_SelectedObjectsChanged;

                dlg.Pages.Add(page);

                // A single preselected candidate skips the dialog.
                bool ok = count == 1 && page.SelectedObject != null;
                if (ok || DialogResult.OK == dlg.ShowDialog(this.Document.Form))
                {
                    LegendProvider = page.SelectedObject;
                }
                else
                {
                    // When the dialog is cancelled the provider is cleared, so Create returns null
                    // below.
                    LegendProvider = null;
                }

                // The handler is detached so the page does not keep this factory referenced.
                page.SelectedObjectsChanged -= Page_SelectedObjectsChanged;

                builderOfWizardPage = page.SelectedLegendBuilder;
                dlg.Dispose();
            }

            if (LegendProvider == null)
                return null;

            wc = (AnalysisLegendComponent)base.Create(factory);
            if (wc != null)
            {
                ComponentLegendConnector connector = new ComponentLegendConnector();
                connector.EditedFeature = InternalGetEditedFeature();
                connector.AutoChooseEditedFeature = InternalSetAutoChooseEditedFeature();
                //
                // connect legend to analysis
                //
                wc.LegendProvider = LegendProvider;
                wc.LegendDescriptionSource = connector;
                // If the connector cannot deliver a description for this provider and feature,
                // creation is abandoned.
                bool ready = connector.Ready;
                if (!ready)
                {
                    LegendProvider = null;
                    return null;
                }

                ILegendDescription description = wc.GetCurrentLegendDescription(true, LegendDescriptionRequirements.None);
                if (description != null)
                {
                    // The caption is taken only when a description exists. GetNextCaption derives
                    // a unique caption from the base name "Analyselegende".
                    string archetypeTest = LegendElements_Resources.Analyselegende;

                    wc.Caption = LTComponentHelper.GetNextCaption(this.Document.NodeManager,
                            archetypeTest, false);
                }

                //
                // Create legendbuilder by default or use wizard page selected builder
                //
                if (builderOfWizardPage == null)
                {
                    // No builder picked in the wizard, or a preset provider, falls back to the
                    // factory's initial builder.
                    builderOfWizardPage = CreateInitialBuilder();
                }
                wc.LegendBuilder = builderOfWizardPage;

                //
                // Remember connection for DataBindingManager (and Finish)
                //
                LegendToAnalysisBinding = new LegendBinding();
                LegendToAnalysisBinding.Document = this.Document;
                // The binding refers to both components by name.
                LegendToAnalysisBinding.BindFrom = LegendProvider.Name;
                LegendToAnalysisBinding.BindTo = wc.Name;
            }
            return wc;
        }


        private IEnumerable<ILegendBuilder> GetAvailableBuilders(ILTComponent selected)
        {
            if (selected == null)
                yield break;
            EditedFeature ef = GetEditedFeature();
            var types = MetaInfos.GetLegendBuilderTypes(ef);
            foreach (Type t in types)
            {
                // Builders are created through their parameterless constructors. A type that is
                // not an ILegendBuilder yields null.
                ILegendBuilder builder = Activator.CreateInstance(t) as ILegendBuilder;
                yield return builder;
            }
        }


        /// <summary>
        /// Refreshes the builder list and the default builder whenever the page selection changes.
        /// </summary>
        private void Page_SelectedObjectsChanged(object sender, EventArgs e)
        {
            PageSelectAnalysisAndLayout page = sender as PageSelectAnalysisAndLayout;
            if (page == null)
                throw new InvalidOperationException();

            ILTComponent ltc = page.SelectedObject;

            if (ltc == null)
                return;

            var ab = GetAvailableBuilders(ltc);
            page.SetAvailableLegendBuilders(ab);

            page.SelectedLegendBuilder = DefaultBuilderFactory.CreateDefaultBuilder(ltc, GetEditedFeature());
        }


        /// <summary>
        /// Reports whether a connector could build a legend for the component with the given
        /// feature.
        /// </summary>
        public static bool IsLegendAvailable(ILTComponent cmp, EditedFeature ef)
        {
            ComponentLegendConnector connector = new ComponentLegendConnector();
            connector.EditedFeature = ef;
            connector.Provider = cmp;

            return connector.Ready;
        }

        private void CheckInsertObject(Object obj, CancelEventArgs args)
        {
            ILTComponent cmp = obj as ILTComponent;
            if (cmp != null)
            {
                if (!IsLegendAvailable(cmp, GetEditedFeature()))
                {
                    args.Cancel = true;
                    return;
                }
            }
            else
            {
                // Non-component objects are never offered for selection.
                args.Cancel = true;
            }
        }


        public override void Finish(object[] createdObjects)
        {
            base.Finish(createdObjects);

            // The binding is registered and bound before the defaults run, so the legend is
            // already connected while its header and builder are set up.
            this.Document.DataBindingManager.DataBindings.Add(LegendToAnalysisBinding);
            LegendToAnalysisBinding.Bind();

            foreach (object o in createdObjects)
            {
                LegendComponent legende = o as LegendComponent;
                if (legende != null)
                {
                    // This runs while LegendProvider is still set, because the header macro
                    // depends on the analysis.
                    InitWithAppDefaults(legende);

                    if (MustInitializeBuilder())
                    {
                        legende.InitBuilderDefaults(InitDefaultsModes.WithoutLegendEntries);
                    }

                    if (legende.Control != null)
                        legende.PerformLayout(); // Metrics werden noch auf 0 geholt.
                }
            }
            // The provider is cleared so the next Create on this factory opens the wizard again.
            LegendProvider = null;
        }
        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            base.InitWithAppDefaults(wc);

            AnalysisLegendComponent hg = (AnalysisLegendComponent)wc;

            string headerText = null;

            BriveVik.Maps.Analysis.Analysis analysis = LegendProvider as BriveVik.Maps.Analysis.Analysis;
            if (analysis != null)
            {
                EditedFeature ef = GetEditedFeature();
                // Only analyses get a feature-specific header. Diagram providers get a null
                // header.
                headerText = AnalysisLayerLegendBoundScriptingContext.GetDefaultLegendHeaderMakroText(analysis, ef, hg);
            }

            LegendFactoryExtensions.InitWithAppDefaults(hg, headerText);
        }

        protected void SetHelpProviderSpecial(WizardDialog dlg)
        {
            // for the moment no help. 
        }

        protected override IImage InternalGetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
        {
            return StaticIcons.GetLegendIcon(GetEditedFeature(), args); 
        }


        private static Type[] s_PossibleBaseTypes = new Type[] { typeof(BriveVik.Maps.Analysis.Analysis), typeof(BaseDiagramComponent)};
    }
}
