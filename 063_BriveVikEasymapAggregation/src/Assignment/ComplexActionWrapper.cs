/*
 * Groups a batch of edits on an EMDocument into one undo container and, around that batch,
 * suspends checks and bookkeeping on the document's aggregation structures. BeforeMultiAssign
 * opens the container and runs its optional steps in a fixed order, each guarded by a flag.
 * AfterMultiAssign restores the same steps in reverse order. Structures are visited in list order
 * when suspending and in reversed order when resuming, so each resume mirrors its suspend.
 * AfterMultiAssign carries on past failing steps, keeps the first exception, closes the container
 * and only then rethrows that exception.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Undo.Special;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Assignment.ComplexActions;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo.Special;

#endregion

namespace BriveVik.Easymap.Aggregation.Assignment;

public class ComplexActionWrapper
{
    public ComplexActionWrapper(EMDocument doc) 
    {
        if (doc == null)
        {
            throw new ArgumentNullException("103223052011");
        }
        // Shared by every undo entry this wrapper adds, so the start and end entries of one
        // complex action carry the same ID.
        actionID = AutoSyncUndoActionIDHelper.GetNew(typeof(ComplexActionWrapper));

        m_doc = doc;
        // Taken once at construction as a new list: the order from GetInDependencyOrder, reversed.
        // Structures added to the document later are not visited by this wrapper.
        m_strukturen = StructuralTree.GetInDependencyOrder(doc.AggregationStructureManager.Strukturen).Reverse().ToList();

        // By default, BeforeMultiAssign suspends integrity checks, adds the Sperrung undo entries,
        // calls BeginInit and suppresses automatic data update undos. It also starts a
        // DisableEventsOnVisualOutputListsWrapper. Hierarchical key checks and direct Sperrung
        // checks are left alone, and integrity checks are not rerun afterwards.
        SuspendIntegrityChecks = true;
        RunIntegrityChecksAfterwards = false;
        InsertSuppressAutomaticDataUpdatesUndos = true;
        GenerateUndoWrapper = true;
        UseBeginEndInit = true;
        DisableHierarchicalKeySynchronization = false;
        DisableEventsOnVisualOutputLists = true;
        DisableSperrungChecksAtUndo = true;
        DisableSperrungChecks = false;
    }

    public ComplexActionWrapper(EMDocument doc, string caption) : this(doc)
    {
        m_caption = caption;
    }


    /// <summary>
    /// These flags must keep the same values from BeforeMultiAssign through AfterMultiAssign.
    /// AfterMultiAssign reads them again to decide what to restore, and it pops stacks that are
    /// filled only when a flag was set; a mismatch makes Pop on an empty stack throw
    /// InvalidOperationException.
    /// </summary>
    public bool SuspendIntegrityChecks { get; set; }
    public bool RunIntegrityChecksAfterwards { get; set; }
    public bool InsertSuppressAutomaticDataUpdatesUndos { get; set; }
    public bool GenerateUndoWrapper { get; set; }
    public bool UseBeginEndInit { get; set; }
    public bool DisableHierarchicalKeySynchronization { get; set; }
    public bool DisableEventsOnVisualOutputLists { get; set; }
    public bool DisableSperrungChecksAtUndo { get; set; }
    public bool DisableSperrungChecks { get; set; }

    private Undo.UndoManager UndoManager => m_doc.UndoManager;

    private IEnumerable<AggregationStructure> AlleStrukturen => m_strukturen;
        
        
    private string Caption
    {
        get
        {
            if (m_caption != null)
            {
                return m_caption;
            }
            else
            {
                // Shared static counter with pre-increment: the first generated caption uses 1,
                // and each read of this getter without an explicit caption yields a new number.
                return string.Format(AggregationPluginResources.txtComplexAction, ++s_lZaehler);
            }
        }
    }

    private void SuspendAllIntegrityChecks()
    {
        // Only EMAggregationStructureComponent instances carry integrity objects; other structures
        // are skipped.
        foreach (var X in AlleStrukturen)
        {
            if (X is EMAggregationStructureComponent Y)
            {
                Y.PropertyStoreIntegrity.SuspendIntegrityChecks();
                Y.ReferenceIntegrity.SuspendIntegrityChecks();
            }
        }
    }

    private void ResumeAllIntegrityChecks()
    {
        // Each structure has its own try, so one failing resume does not leave the rest suspended.
        // Errors are reported through TraceHelper and are not passed to AfterMultiAssign's
        // first-exception handling.
        foreach (var X in AlleStrukturen.Reverse())
        {
            try
            {
                if (X is EMAggregationStructureComponent Y)
                {
                    Y.PropertyStoreIntegrity.ResumeIntegrityChecks();
                    Y.ReferenceIntegrity.ResumeIntegrityChecks();
                }
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        // The rerun starts only after every structure has been resumed.
        if (RunIntegrityChecksAfterwards)
        {
            RunAllIntegrityChecks();
        }
    }

    private void RunAllIntegrityChecks()
    {
        foreach (var X in AlleStrukturen.Reverse())
        {
            try
            {
                if (X is EMAggregationStructureComponent Y)
                {
                    Y.PropertyStoreIntegrity.Run();
                    Y.ReferenceIntegrity.Run();
                }
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
            }
        }
    }

    private void DoBeginInitForAll()
    {
        // Records which structures have begun, so a failure can be unwound. Example: with three
        // structures where the second BeginInit throws, only the first gets EndInit before the
        // exception is rethrown.
        List<AggregationStructure> L = [];
        try
        {
            foreach (var X in AlleStrukturen)
            {
                X.BeginInit();
                L.Add(X);
            }
        }
        catch (Exception)
        {
            foreach (AggregationStructure X in Enumerable.Reverse(L))
            {
                X.EndInit();
            }
            throw;
        }
    }

    private void DoEndInitForAll()
    {
        // An exception from any EndInit ends this loop; AfterMultiAssign catches it as a step
        // failure.
        foreach (var X in AlleStrukturen.Reverse())
        {
            X.EndInit();
        }
    }


    private void DiasableSperrungChecksAtUndoForAll()
    {
        // Adds, inside its own sub-container, a Sperrung check entry for each component, plus one
        // for its SperrungManager when present, all in ChangeImmediateToAfter mode. The foreach
        // casts each element, so every structure must be an EMAggregationStructureComponent.
        m_doc.UndoManager.BeginContainer("Aus-/Anschalten der Sperrungsüberprüfung (Beginn)");
        try
        {
            foreach (EMAggregationStructureComponent Y in AlleStrukturen)
            {
                if (Y.SperrungManager != null)
                {
                    m_doc.UndoManager.AddUndoDirect(new DisableSperrungManagerUndo(Y.SperrungManager, AutoSyncUndo.Mode.ChangeImmediateToAfter, actionID));
                }
                m_doc.UndoManager.AddUndoDirect(new DisableSperrungCheckUndo(Y, AutoSyncUndo.Mode.ChangeImmediateToAfter, actionID));
            }
        }
        finally
        {
            m_doc.UndoManager.EndContainer();
        }
    }

    private void EnableSperrungChecksAtUndoForAll()
    {
        m_doc.UndoManager.BeginContainer("Aus-/Anschalten der Sperrungsüberprüfung (Ende)");

        try
        {
            // The matching ChangeImmediateAfterToImmediate entries, in reverse structure order,
            // close what DiasableSperrungChecksAtUndoForAll opened.
            foreach (EMAggregationStructureComponent Y in AlleStrukturen.Reverse())
            {
                if (Y.SperrungManager != null)
                {
                    m_doc.UndoManager.AddUndoDirect(new DisableSperrungManagerUndo(Y.SperrungManager, AutoSyncUndo.Mode.ChangeImmediateAfterToImmediate, actionID));
                }
                m_doc.UndoManager.AddUndoDirect(new DisableSperrungCheckUndo(Y, AutoSyncUndo.Mode.ChangeImmediateAfterToImmediate, actionID));
            }
        }
        finally
        {
            m_doc.UndoManager.EndContainer();
        }
    }

    private void DiasableSperrungChecksForAll()
    {
        m_doc.UndoManager.BeginContainer("Aus-/Anschalten der Sperrungsüberprüfung (Beginn)");
        try
        {
            // Per component the order is BeginDisable, then SuspendCheckLocks;
            // EnableSperrungChecksForAll resumes in the opposite order over the reversed list.
            foreach (EMAggregationStructureComponent Y in AlleStrukturen)
            {
                if (Y.SperrungManager != null)
                {
                    Y.SperrungManager.BeginDisable();
                }

                Y.SuspendCheckLocks();
            }
        }
        finally
        {
            m_doc.UndoManager.EndContainer();
        }

    }

    private void EnableSperrungChecksForAll()
    {
        m_doc.UndoManager.BeginContainer("Aus-/Anschalten der Sperrungsüberprüfung (Ende)");

        try
        {
            foreach (EMAggregationStructureComponent Y in AlleStrukturen.Reverse())
            {
                Y.ResumeCheckLocks();
                if (Y.SperrungManager != null)
                {
                    Y.SperrungManager.EndDisable();
                }
            }
        }
        finally
        {
            m_doc.UndoManager.EndContainer();
        }
    }
    /// <summary>
    /// Must be paired with exactly one later AfterMultiAssign on the same instance. The container
    /// opened here stays open until then, so every undo entry recorded in between, including those
    /// added by the steps below, belongs to one undoable action.
    /// </summary>
    public void BeforeMultiAssign()
    {
        UndoDebugChecker.ObserveUndo(UndoManager);

        if (UndoManager == null)
        {
            throw new Exception("103423052011");
        }

        UndoManager.BeginContainer(Caption);

        // Kontrolle#1
        UndoDebugChecker.ObserveUndo(UndoManager);

        if (DisableEventsOnVisualOutputLists)
        {
            // Pushed so that AfterMultiAssign ends this same instance. The undo entry added next
            // pairs with the ChangeImmediateAfterToImmediate entry that AfterMultiAssign adds
            // before ending the wrapper.
            m_disabledEventWraps.Push(new DisableEventsOnVisualOutputListsWrapper(m_doc));
            m_disabledEventWraps.Peek().Begin();

            //Kontrolle#2
            UndoDebugChecker.ObserveUndo(UndoManager);

            UndoManager.AddUndoDirect(new DisableEventsOnVisualOutputListsUndo(m_doc, AutoSyncUndo.Mode.ChangeImmediateToAfter, actionID));
        }

        //Kontrolle#3
        UndoDebugChecker.ObserveUndo(UndoManager);

        if (SuspendIntegrityChecks)
        {
            SuspendAllIntegrityChecks();
        }

        //Kontrolle#4
        UndoDebugChecker.ObserveUndo(UndoManager);

        if (DisableSperrungChecksAtUndo)
        {
            DiasableSperrungChecksAtUndoForAll();
        }

        //Kontrolle#5
        UndoDebugChecker.ObserveUndo(UndoManager);

        if (DisableSperrungChecks)
        {
            DiasableSperrungChecksForAll();
        }

        //Kontrolle#6
        UndoDebugChecker.ObserveUndo(UndoManager);

        if (DisableHierarchicalKeySynchronization)
        {
            HierarchicalKeyBinding.SuspendHierarchicalKeyChecks(m_doc);
        }

        //Kontrolle#7
        UndoDebugChecker.ObserveUndo(UndoManager);

        if (UseBeginEndInit)
        {
            DoBeginInitForAll();
        }

        //Kontrolle#8
        UndoDebugChecker.ObserveUndo(UndoManager);

        // AfterMultiAssign evaluates the same condition to decide whether to pop, so
        // DocWideUndoHandling.UseDocWideUndoHandling must not change between the two calls.
        if (InsertSuppressAutomaticDataUpdatesUndos && !DocWideUndoHandling.UseDocWideUndoHandling)
        {
            m_suppAutoUndos.Push(new SuppressAutomaticDataUpdatesUndos(m_doc));
            m_suppAutoUndos.Peek().BeginDisableUpdatesUndos();
        }

        //Kontrolle#9
        UndoDebugChecker.ObserveUndo(UndoManager);

    }

    private Exception? m_firstException;
    /// <summary>
    /// Keeps only the first failure; later ones are dropped, so the rethrown exception belongs to
    /// the earliest failing step.
    /// </summary>
    private void SetFirstException(Exception ex)
    {
        if (m_firstException == null)
        {
            m_firstException = ex;
        }
    }

    private void CheckThrowException()
    {
        Exception? E = m_firstException;
        // Cleared before throwing, so the field is empty once the exception leaves.
        m_firstException = null;

        if (E != null)
        {
            throw E;
        }
    }

    /// <summary>
    /// Restores in reverse order of BeforeMultiAssign: update undos, EndInit, hierarchical keys,
    /// Sperrung checks, Sperrung undo entries, integrity checks, then visual output lists. Each
    /// step catches its exception and records it, so later steps still run.
    /// </summary>
    public void AfterMultiAssign()
    {
        // Cleared first, so an exception left over from an earlier call is not reported for this
        // one.
        m_firstException = null;

        // Kontrolle#1
        UndoDebugChecker.CheckUndo(UndoManager);

        if (UndoManager == null)
        {
            throw new Exception("103423052011");
        }

        if (InsertSuppressAutomaticDataUpdatesUndos && !DocWideUndoHandling.UseDocWideUndoHandling)
        {
            SuppressAutomaticDataUpdatesUndos disableUndo = m_suppAutoUndos.Pop();
                
            try
            {
                disableUndo.EndDisableUpdatesUndos();
            }
            catch (Exception ex)
            {
                SetFirstException(ex);
            }
        }            

        // Kontrolle#2
        UndoDebugChecker.CheckUndo(UndoManager);

        try
        {
            if (UseBeginEndInit)
            {
                DoEndInitForAll();
            }
        }

        catch (Exception ex)
        {
            SetFirstException(ex);
        }

        // Kontrolle#3
        UndoDebugChecker.CheckUndo(UndoManager);

        if (DisableHierarchicalKeySynchronization)
        {
            try
            {
                // Any exception from resuming in ThrowException mode is recorded, and becomes the
                // thrown one if no earlier step failed.
                HierarchicalKeyBinding.ResumeHierarchicalKeyChecks(m_doc, true, HierarchicalKeyBinding.ErrorResolutionModes.ThrowException);
            }
            catch (Exception ex)
            {
                SetFirstException(ex);
            }           
        }


        // Kontrolle#4
        UndoDebugChecker.CheckUndo(UndoManager);

        if (DisableSperrungChecks)
        {
            try
            {
                EnableSperrungChecksForAll();
            }           
            catch (Exception ex)
            {
                SetFirstException(ex);
            }           
        }

        // Kontrolle#5
        UndoDebugChecker.CheckUndo(UndoManager);

        if (DisableSperrungChecksAtUndo)
        {
            try
            {
                EnableSperrungChecksAtUndoForAll();
            }
            catch (Exception ex)
            {
                SetFirstException(ex);
            }
        }           

        // Kontrolle#6
        UndoDebugChecker.CheckUndo(UndoManager);
        if (SuspendIntegrityChecks)
        {
            try
            {
                ResumeAllIntegrityChecks();
            }

            catch (Exception ex)
            {
                SetFirstException(ex);
            }
        }

        // Kontrolle#7
        UndoDebugChecker.CheckUndo(UndoManager);

        if (DisableEventsOnVisualOutputLists)
        {
            // Added before the wrapper is ended and carries the same actionID as the entry from
            // BeforeMultiAssign, so both entries sit in the same container.
            UndoManager.AddUndoDirect(new DisableEventsOnVisualOutputListsUndo(m_doc, AutoSyncUndo.Mode.ChangeImmediateAfterToImmediate, actionID));

            // Kontrolle#8
            UndoDebugChecker.CheckUndo(UndoManager);
            DisableEventsOnVisualOutputListsWrapper w = m_disabledEventWraps.Pop();
            try
            {
                w.End();
            }
            catch (Exception ex)
            {
                SetFirstException(ex);
            }
        }

        // Kontrolle#9
        UndoDebugChecker.CheckUndo(UndoManager);
        // Reached after the caught restore steps and before rethrowing, so a failure in one of
        // those steps still ends the container that BeforeMultiAssign opened.
        UndoManager.EndContainer();

        // Kontrolle#10
        UndoDebugChecker.CheckUndo(UndoManager);
        CheckThrowException();
    }

    private static long s_lZaehler = 0;


    private string? m_caption;
    private EMDocument m_doc;
    /// <summary>
    /// Hold the objects begun in BeforeMultiAssign, so AfterMultiAssign ends the same instances.
    /// </summary>
    private Stack<SuppressAutomaticDataUpdatesUndos> m_suppAutoUndos = new Stack<SuppressAutomaticDataUpdatesUndos>();
    private Stack<DisableEventsOnVisualOutputListsWrapper> m_disabledEventWraps = new Stack<DisableEventsOnVisualOutputListsWrapper>();
    private List<AggregationStructure> m_strukturen;

    private string actionID;
}
