/*
 * Inserts a new structure level between the current structure (Struktur) and its base layer.
 * OnExecuteAsync works out the hierarchical key length for the new level, fills a
 * StructureCommonCreationInfo and shows the NewHierarchyWizard. After OK it runs the rest inside a
 * ComplexActionWrapper: it may lengthen the base keys, creates the level through the factory and
 * finds it by comparing the structure list before and after. ReferenzUmhaengen then rewires base
 * layers, references and bindings, and views are added last. Progress goes out through the
 * ProgressChanged weak event; any exception shows a message and is rolled back through the last
 * undo entry.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ProgressHelper;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Exceptions;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Factories.Bindings;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Undo;

using AssignmentFilter = BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssignmentFilter;
using AssigToFunc = BriveVik.Easymap.Aggregation.Assignment.AssignmentHelper.AssigToFunc;


namespace BriveVik.Easymap.Aggregation.Commands
{
   

    //mit benutzerdefinierter caption in der main-menu-ZuordnungsAuswahl
    /// <summary>
    /// Fügt der Struktur-Kachel eine neue unterteilende Struktur-Kachel hinzu. 
    /// </summary>
    [BriveVik.Common.CommandSupport.CommandOrdinal(21)]
    [Category("08b_Strukturverändernd")]
    [ZeigeZuordnungCaptionInMainMenuAuswahl]
    public class CommandStrukturEinschieben
        : AggregationStructureCommand, IProgressReporter
    {
        /// <summary>
        /// Only matters when keys are hierarchical. OnExecuteAsync uses it to choose how the new
        /// level's key length is computed and whether the base keys are lengthened first.
        /// </summary>
        public enum HierarchicalKeyLenModes
        {
            [Description("Die Schlüssel der Basisebene werden verlängert, und die neuen Gebiete sind eine 1:1-Kopie der übergeordneten Ebene")]
            LenghtenCurrentKeys,
            [Description("Die Schlüssel der Basisebene bleiben erhalten, und die neuen Gebiete ergeben sich aus dem gewählten Teilschlüssel")]
            SplitCurrentKeys
        }

        /// <summary>
        /// Split mode is the default until the property is set.
        /// </summary>
        private HierarchicalKeyLenModes m_hierarchicalKeyLenMode = HierarchicalKeyLenModes.SplitCurrentKeys;

        public CommandStrukturEinschieben(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(
                astSrc,
                doc,
                ToCmdName(Command_Resources.Kat_Struktur, Command_Resources.CommandStrukturEinschiebenDesc))
        {
            // Created here so that the Fire calls in OnExecuteAsync and ReferenzUmhaengen always
            // have an event object to use.
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        protected override string GetXamlImageContent()
        {
            return Command_Resources.EbeneEinschieben;
        }
        [Description("Diese Einstellung betrifft nur hierarchische Gebietsnummern")]
        public HierarchicalKeyLenModes HierarchicalKeyLenMode
        {
            get { return m_hierarchicalKeyLenMode; }
            set { m_hierarchicalKeyLenMode = value; }
        }


        /// <summary>
        /// True only for an EMAggregationStructureComponent with a positive informational key
        /// length; any other type gives false.
        /// </summary>
        private bool IsHierarchicalStructure(IGeographicStructure gs)
        {
            EMAggregationStructureComponent eMAsc = gs as EMAggregationStructureComponent;
            return eMAsc != null && eMAsc.InformationalHierarchicalKeyLen > 0;
        }

        /// <summary>
        /// Only reports a slight error naming Struktur and the base layer caption; it throws
        /// nothing, so every caller returns right after it.
        /// </summary>
        private void FailInvalidKeyLen(IWin32Window parentWindow, int proposedInvalidLen)
        {
            RaiseSlightError(parentWindow, null, Command_Resources.EbeneEinschieben_Err1, Struktur.Caption, GetBaseLayerCaption());
        }



        /// <summary>
        /// True when Struktur has hierarchical keys and its base layer is not itself an
        /// AggregationStructure, so there is no lower level to insert above; CalcVisible hides the
        /// command in that case.
        /// </summary>
        private bool IsFeinsteHierarchieEbene
          => Struktur != null
          && Struktur.InformationalHierarchicalKeyLen > 0
          && !(((AggregationStructure)Struktur).BaseLayer is AggregationStructure);
          
        /// <inheritdoc/>
        protected override bool CalcEnabled
        {
            get
            {
                // The command is enabled only when Struktur's reference is writable and can be
                // modified; OnExecuteAsync repeats this check before making any change.
                if (!CheckReferenceValid(Struktur))
                    return false;

                return base.CalcEnabled;
            }
        }
      
        /// <inheritdoc/>
        protected override bool CalcVisible
        {
            get
            {
                return base.CalcVisible && !IsFeinsteHierarchieEbene;
            }
        }     

        /// <inheritdoc/>
        protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            // A parent window is required because the wizard and every error message are shown
            // modally against it.
            if(commandExecuteArgs.GetParentWindow() == null)
            {
                throw new InvalidOperationException();
            }

            StructureCommonCreationInfo scci = new StructureCommonCreationInfo();


            // This is null when the base layer is not an EM component, which selects the else
            // branch below.
            EMAggregationStructureComponent baseMapAsAsc = ((AggregationStructure)Struktur).BaseLayer as EMAggregationStructureComponent;
            scci.RootStructure = ((AggregationStructure)Struktur).BaseLayer;    


            // -1 means the new level gets no hierarchical key length; the final value goes into
            // HierarchicalKeyLen of the creation info.
            int eins = -1;
            if (baseMapAsAsc != null)
            {
                scci.RootKeysAreHierarchical = baseMapAsAsc.IsKeyHierarchisch;
                scci.KeyType = baseMapAsAsc.IsKeyHierarchisch ? KeyTypes.Hierarchical : KeyTypes.NonHierarchical;
                
                if (HierarchicalKeyLenMode == HierarchicalKeyLenModes.SplitCurrentKeys)
                {
                    // The midpoint between both key lengths, with integer division. Base 8 and
                    // Struktur 4 give 6, which passes both checks. Base 5 and Struktur 4 give 4,
                    // which the check at 165 rejects.
                    eins = (baseMapAsAsc.InformationalHierarchicalKeyLen + Struktur.InformationalHierarchicalKeyLen) / 2;

                    // The new length must be shorter than the base keys, otherwise the level could
                    // not sit between them.
                    if (eins > 0 && eins >= baseMapAsAsc.InformationalHierarchicalKeyLen)
                    {
                        FailInvalidKeyLen(commandExecuteArgs.GetParentWindow(), eins);
                        return;
                    }
                }
                else
                {
                    // Lengthen mode: Struktur 4 gives 5, and the base keys are lengthened by one
                    // at 230 to make room.
                    eins = Struktur.InformationalHierarchicalKeyLen + 1;
                }
            }
            else
            {
                scci.RootKeysAreHierarchical = Struktur.IsKeyHierarchisch;
                scci.KeyType = Struktur.IsKeyHierarchisch ? KeyTypes.Hierarchical : KeyTypes.NonHierarchical;
                // Without an EM base layer, -1 stays -1; otherwise three is added, so 2 becomes 5.
                eins = Struktur.InformationalHierarchicalKeyLen == -1 ? -1 : Struktur.InformationalHierarchicalKeyLen + 3;
            }

            if (HierarchicalKeyLenMode == HierarchicalKeyLenModes.SplitCurrentKeys)
            {
                // Together with the check at 145, split mode needs a length strictly between
                // Struktur's and the base layer's; an equal or shorter value is refused before any
                // change.
                if (eins > 0 && eins <= Struktur.InformationalHierarchicalKeyLen)
                {
                    FailInvalidKeyLen(commandExecuteArgs.GetParentWindow(), eins);
                    return;
                }
            }
            

            //vorprüfung der Änderung
            if (!CheckReferenceValid(Struktur))
            {
                // The same check as CalcEnabled, made again at run time; it returns with an error
                // before the wizard opens.
                RaiseSlightError(
                    commandExecuteArgs.GetParentWindow(),
                    null,
                    Command_Resources.ErrEbeneKannNichtEingefuegtWerden,
                    GetBaseLayerCaption(),
                    Struktur.Caption);
                return;
            }

            // The plural and singular names are built from Struktur's display caption, and the
            // structure name defaults to the plural form.
            scci.GetStructureInfo(0).PluralEntityName = string.Format(Command_Resources.UnterteilungenVon0, Struktur.GetDisplayCaption());
            scci.GetStructureInfo(0).SingularEntityName = string.Format(Command_Resources.UnterteilungVon0, Struktur.GetDisplayCaption());
            scci.GetStructureInfo(0).StructureName = scci.GetStructureInfo(0).PluralEntityName;
            scci.GetStructureInfo(0).HierarchicalKeyLen = eins;
          
            NewHierarchyWizard nhw = new NewHierarchyWizard();
            nhw.Document = Document;
            nhw.CreationInfo = scci;
            // The wizard is disposed before its result is read; anything other than OK ends the
            // command with nothing changed.
            nhw.Mode = NewHierarchyWizard.NewHierarchyModes.CaptionsAndInsertMapsOnly;
            InitWizardDialog(nhw, GetXamlImageContent(), true);
          
            DialogResult wizardResult = nhw.ShowDialog(commandExecuteArgs.GetParentWindow());
            nhw.Dispose();
            if (wizardResult != DialogResult.OK)
                return;

            // The new level takes over the multi-assignment setting of Struktur's reference.
            scci.GetStructureInfo(0).UseMehrfachzuordnung = ((AggregationStructure)Struktur).Reference.UseMultiAssignment;

    

            // The root is set again to Struktur's base layer after the dialog, so the factory
            // builds under it.
            scci.RootStructure = ((AggregationStructure)Struktur).BaseLayer;



            // Connected here and disconnected in the finally block, so every path from this point
            // on disconnects.
            ConnectProgess(this);
            ProgressEventArgs pea = new ProgressEventArgs(this, SolidCaption);
            ProgressChanged.Fire(this, pea);
            // Integrity checks and BeginEndInit are switched off; BeforeMultiAssign is paired with
            // AfterMultiAssign in finally.
            ComplexActionWrapper actionWrapper = new ComplexActionWrapper(Document, SolidCaption);
            actionWrapper.RunIntegrityChecksAfterwards = false;
            actionWrapper.UseBeginEndInit = false;
            actionWrapper.BeforeMultiAssign();          

            // This is set in the catch block. The rollback runs only after finally has closed the
            // wrapper and disconnected progress.
            bool undoAction = false;
            try
            {
                // The old reference caption is captured before the factory changes anything;
                // RenameReferenceDatasources uses it to find the data sources.
                string oldRefSearchPattern = EMAggregationStructureFactory.GetReferenceCaption((AggregationStructure)Struktur);
                pea.Text = Command_Resources.infoCreateLayers;
                ProgressChanged.Fire(this, pea);

                //in CreateFromStructureCreationInfoFactory.Create werden Structure und References erzeugt.
                
                if (Struktur.IsKeyHierarchisch && HierarchicalKeyLenMode == HierarchicalKeyLenModes.LenghtenCurrentKeys)
                {
                    //änderung der schlüssellänge
                    var cmd = new CommandHierarchischeSchluessellaengeAendern(baseMapAsAsc, Document);                    
                    // The base keys grow by one, for example from 6 to 7, before the new level is
                    // created.
                    cmd.NewKeyLen = baseMapAsAsc.InformationalHierarchicalKeyLen + 1;
                    await cmd.ExecuteAsync(commandExecuteArgs.ExecutionContext);                  
                }

                //Create ohne Aufruf von AssignReference!                              
                CreateFromStructureCreationInfoFactory factory = new CreateFromStructureCreationInfoFactory();
                factory.Document = Document;
                // Views are suppressed during Create and added at 258, once the references have
                // been rewired.
                scci.CreateViews = false;

                //struktureliste vor dem aufruf
                AggregationStructure[] struVorDemAufruf = Document.AggregationStructureManager.Strukturen.ToArray();

                // The array taken just before is the snapshot. Any structure missing from it is
                // the new one; FirstOrDefault yields null if none appeared, and ReferenzUmhaengen
                // then returns at once.
                factory.Create(scci);

                //die aktuelle struktur ermitteln
                AggregationStructureComponent asc = Document.AggregationStructureManager.Strukturen
                    .Except(struVorDemAufruf)
                    .FirstOrDefault() as AggregationStructureComponent;



                //Split von Refererenzen

                RenameReferenceDatasources(Struktur, oldRefSearchPattern);           
                // This wires the new level between Struktur and its old base layer.
                ReferenzUmhaengen(commandExecuteArgs.GetParentWindow(), asc, pea);


                scci.CreateViews = true;
                factory.AddViewsDelayed(scci, new[] { asc }.ToList());
            }
            catch (Exception ex)
            {
                // A ValueRejectedException shows a stop box with its message, and other exceptions
                // go to DisplayError. Without a parent window nothing is shown. In every case the
                // exception is swallowed and undo is flagged.
                var parentWindow = commandExecuteArgs.GetParentWindow();
                if (parentWindow != null && ex is ValueRejectedException)
                    System.Windows.Forms.MessageBox.Show(
                        parentWindow,
                        string.Format(Command_Resources.FmtAktionNichtDurchgefuehrtGrund_X, ex.Message),
                        SolidCaption,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Stop);
                else if (parentWindow != null)
                    parentWindow.ToIWindow().DisplayError(ex);
                undoAction = true;
            }
            finally
            {
                // Runs on success and on failure: it ends the multi-assignment and marks progress
                // as 100 and finished.
                actionWrapper.AfterMultiAssign();
                pea.Percent = 100;
                pea.Finished = true;
                ProgressChanged.Fire(this, pea);
                DisconnectProgess(this);
            }

            // This undoes the steps recorded through AddUndo during this run.
            if (undoAction)
                RollbackByLastUndo();
        }

        /// <summary>
        /// A null structure, or a reference that is not an IWritableReference, gives false.
        /// </summary>
        private static bool CheckReferenceValid(AggregationStructure ast)
        {
            IWritableReference iwr = ast == null? null :  ast.Reference as IWritableReference;
            return iwr != null && iwr.CanModifyReference;
        }

        /// <summary>
        /// Ersetzt Referenz-, Integritäts- und basemap-Informationen des neuen EntitydistrictStructures
        /// entsprechend dem Status der  SuperStructure.
        /// </summary>
        protected void ReferenzUmhaengen(IWin32Window parentWindow, AggregationStructure ast, ProgressEventArgs pea)
        {
            // A null argument, as when the factory produced no new structure, ends the method
            // silently.
            if (ast == null)
                return;

            // SuperStructure is Struktur itself, the level that ends up above the new one.
            EMAggregationStructureComponent SuperStructure = Struktur;

            if (Document == null)
                throw new InvalidOperationException("120723052011_1");

            if (SuperStructure == null)
                throw new InvalidOperationException("120723052011_2");

            // One manager per structure. Bindings are removed before the base layers change and
            // inserted again at 398 and 399, the new level first.
            AggregationStructureFactoryBindingManager bindingMgr = new AggregationStructureFactoryBindingManager();
            bindingMgr.Document = Document;
         
            //mapbinding für superstructure wird bei referenzumhängen wieder angelegt, 
            //da es die SuperStructure durch die detailstructure ersetzt   
            bindingMgr.RemoveBindings(SuperStructure);

            AggregationStructureFactoryBindingManager bindingDetailstructureMgr = new AggregationStructureFactoryBindingManager();
            bindingDetailstructureMgr.Document = Document;
            bindingDetailstructureMgr.RemoveBindings(ast as AggregationStructureComponent);
            //DetailstructureMapBinding durf nicht gebunden sein

            bool isHierarchicalStructure = SuperStructure.IsKeyHierarchisch;
            // Each BaseLayer assignment is preceded by a PropertyChangeUndo holding the old and
            // new values, so RollbackByLastUndo can restore it. The new level takes Struktur's old
            // base layer.
            AddUndo(
                 "CommandInsertSandwichStructure: Ändern des Base-Layers der neuen Struktur",
                 new PropertyChangeUndo(ast, "BaseLayer", ast.BaseLayer, ((AggregationStructure)SuperStructure).BaseLayer));
            ast.BaseLayer = ((AggregationStructure)SuperStructure).BaseLayer;


            // Hierarchical keys: Struktur's reference is kept, its base layer becomes the new
            // level and the reference is rebuilt with the current settings. Its bindings are
            // removed again after the rebuild, so the insertion at 399 sets them.
            if (isHierarchicalStructure)
            {
                //superstructure unterliegt dann der hierarchie, das bedeutet seine
                //referenz wird nicht verändert. basemap entsteht neu. informationalhierarchicalkeylen -1 wurde schon vor
                //der instanziierung gesetzt. 

                //binding ist jetzt nicht mehr gesetzt, wird gleich mit "erster" struktur desselben layers gesetzt.
                AddUndo(
                 "CommandInsertSandwichStructure: Ändern des Base-Layers der SuperStructure",
                 new PropertyChangeUndo(SuperStructure, "BaseLayer", ((AggregationStructure)SuperStructure).BaseLayer, ast));
                ((AggregationStructure)SuperStructure).BaseLayer = (IGeographicStructure)ast;


                // Struktur's reference is rebuilt with its current settings now that its base
                // layer is the new level.
                var cmd = new CommandZuordnungLaden(SuperStructure, Document);
                cmd.RecreateReferenceWithCurrentSettings(parentWindow);
                //noch die mapinfos löschen
                bindingMgr.RemoveBindings(SuperStructure);
                
            }
            else
            {
                // In this branch both references must be modifiable; the exception is caught in
                // OnExecuteAsync and undone.
                if (!((ast.Reference as IWritableReference)?.CanModifyReference ?? false))//wenn ast eine ltgstructure ist, gäbe es auch ein origin          
                    throw new Exception(Command_Resources.EbeneEinschieben_Err2);

                if (!((((AggregationStructure)SuperStructure).Reference as IWritableReference)?.CanModifyReference ?? false))
                    throw new Exception(Command_Resources.EbeneEinschieben_Err3);

                // *** Decoration = Nicht schön, da ich auch manuel um 10% hochzählen muss. aber da die Übergabe der daten nicht zufriedenstellend aussieht, lasse ich es lieber             
                ProgressDelegator xpds = new ProgressDelegator(this, pea);
                xpds.FixedText = Command_Resources.infoApplyReference;
                xpds.ProzentIntervall = new ProzentIntervall(10, 30);
                // Each key of the new level is assigned to whatever Struktur's reference returns
                // from BelongsTo for that key, copying the existing assignment down one level.
                // Progress is mapped to 10–30%.
                AssignmentHelper.AssignByFunction(
                 ast,
                 _ => true,
                 key => ((AggregationStructure)SuperStructure).Reference.BelongsTo(key).Cast<object>(),
                 xpds
                 , false, Document);

                // *** Decoration = Nicht schön, da ich auch manuel um 10% hochzählen muss. aber da die Übergabe der daten nicht zufriedenstellend aussieht, lasse ich es lieber
                if (!isHierarchicalStructure)
                {
                    // isHierarchicalStructure is false throughout this branch, so Struktur's
                    // reference is always cleared here, with progress at 30%.
                    pea.Text = Command_Resources.infoDeleteReference;
                    pea.Percent = 30;
                    ProgressChanged.Fire(this, pea);
                    AssignmentHelper.ClearReference(SuperStructure, Document);
                }
                // Struktur's base layer switches to the new level only after its old reference has
                // been cleared.
                AddUndo(
                 "CommandInsertSandwichStructure: Ändern des Base-Layers der SuperStructure",
                 new PropertyChangeUndo(SuperStructure, "BaseLayer", ((AggregationStructure)SuperStructure).BaseLayer, ast));
                ((AggregationStructure)SuperStructure).BaseLayer = (IGeographicStructure)ast;
                if (!isHierarchicalStructure)
                {
                    ProgressDelegator pds = new ProgressDelegator(this, pea);
                    pds.FixedText = Command_Resources.infoInitReference;
                    pds.ProzentIntervall = new ProzentIntervall(40, 80);
                    // Every key of Struktur is assigned to the same key in its new base layer,
                    // with progress mapped to 40–80%.
                    AssignmentHelper.AssignByFunction(
                      SuperStructure,
                      _ => true,
                      k => new[] { k },
                      pds
                      , false, Document);
                }
                // Only a DataSourceReference has a data source; it is recaptioned to the caption
                // now derived from Struktur.
                var mcp = ((AggregationStructure)SuperStructure).Reference as DataSourceReference;
                if (mcp != null)
                {
                    EMAggregationStructureFactory.RecaptionDataSource(mcp.DataSource, Document, EMAggregationStructureFactory.GetReferenceCaption((AggregationStructure)SuperStructure));
                }
            }

            // The new level's bindings are restored before Struktur's.
            bindingDetailstructureMgr.InsertBindings(ast as AggregationStructureComponent);
            bindingMgr.InsertBindings(SuperStructure);

            // Integrity runs on both levels, but only for EM components; see CheckReference.
            CheckReference(ast);
            CheckReference(Struktur);

            
            //wegen doppelkopplung (DSCheckDocumentIntegrity.ReferenzbindungenKorrigieren)
            EMAggregationStructureFactory.SetKopplung(Struktur, Document);

            //ist die superstructure gesperrt?

            if (SuperStructure.SperrungManager != null)
            {
                // The lock manager, if present, is synchronized after the structure change.
                SuperStructure.SperrungManager.Synchronize();
            }

        }

        /// <summary>
        /// Führt Integritätskontrolle auf detailstructure aus.
        /// </summary>
        private void CheckReference(AggregationStructure ast)
        {
            // Any structure that is not an EMAggregationStructureComponent is skipped without a
            // check.
            EMAggregationStructureComponent eMAsc = ast as EMAggregationStructureComponent;
            if (eMAsc == null)
                return;

            eMAsc.ReferenceIntegrity.Run();
        }

        #region IProgressReporter
        /// <summary>
        /// A weak event, so listeners are not kept alive by the command.
        /// </summary>
        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
        #endregion

    }
}
