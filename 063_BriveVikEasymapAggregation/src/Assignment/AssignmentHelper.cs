using BriveVik.Classify;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common.Exceptions;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.Undo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Assignment;

/// <summary>
/// Diese Klasse führt eine Zuordnung von Elementen einer Struktur zu einer anderen durch.
/// Es können Zuordnungen jeweils zu einem Element durchgeführt werden.
/// </summary>
public static class AssignmentHelper
{
    /// <summary>
    /// Returns true for each base key that should take part in the assignment; a null filter passes
    /// every key.
    /// </summary>
    public delegate bool AssignmentFilter(object baseKey);
    /// <summary>
    /// Returns the target keys for one base key; a null result is stored as a single DBNull, which
    /// clears the assignment.
    /// </summary>
    public delegate IEnumerable<object> AssigToFunc(object baseKey);

    #region Zuordnung

    /// <summary>
    /// Kompletter Ablauf einer Zuordnung einer Struktur zu einer anderen.
    /// </summary>
    /// <param name="ast">Aggregationsstruktur, die aktualisiert werden soll.</param>
    /// <param name="filter">Filter für die Datensätze.</param>
    /// <param name="assignToFunc">Funktion, welche der BaseKey zugeordnet werden soll, muss null liefern, wenn keine Zuordnung.</param>
    /// <param name="pr">Fortschrittsmeldungen.</param>
    /// <param name="bAddRefs">True: neue Referenzen hinzufügen, False: Referenzen ersetzen</param>
    public static void AssignByFunction(AggregationStructure ast, AssignmentFilter filter, AssigToFunc assignToFunc, IProgressReporterEx pr, bool bAddRefs)
    {
        var source = ast.BaseLayer;
        // The keys are fully materialised so that the count is known for progress and the early
        // exit, and so that the loop never enumerates the live element collection while references
        // change.
        var baseKeys = GetAssignedBaseKeys(source, filter).ToArray();
        if (baseKeys.Length == 0)
        {
            return;
        }

        var referenzDestination = ast.Reference as IWritableReference;

        // Progress is reported only for more than 50 keys, so small assignments finish without any
        // progress UI.
        bool doProgressReport = pr != null && baseKeys.Length > 50;
        var ea = new ProgressEventArgs(null, String.Format(Assignment_Resources.ZuordnungAZuB, source.GetDisplayCaption(), ast.GetDisplayCaption()));
        if (doProgressReport)
        {
            pr.RaiseProgressChanged(ea);
        }

        // Progress is raised every number keys, which is at least 50; for example, 12000 keys
        // gives 120, and 3000 keys gives 50.
        int number = Math.Max(baseKeys.Length / 100, 50);

        // A reference without multi-assignment cannot keep several targets, so adding is turned
        // into replacing.
        if (ast.Reference.UseMultiAssignment == false)
            bAddRefs = false;

        var mode = bAddRefs ? ReferenceUpdateMode.Update : ReferenceUpdateMode.Set;

        var bIsSingleAssign = !ast.Reference.UseMultiAssignment;

        try
        {
            for (int i = 0; i < baseKeys.Length; i++)
            {
                object key = baseKeys[i];
                if (doProgressReport && i % number == 0)
                {
                    // The float cast keeps the percentage fractional; for example, i = 150 of 1200
                    // gives 12.5.
                    ea.Percent = (float)i * 100 / baseKeys.Length;
                    pr.RaiseProgressChanged(ea);
                    // Cancel is checked only at report points, so up to number - 1 further keys
                    // may be written after the user cancels. Keys already written stay written.
                    if (ea.Cancel)
                    {
                        throw new OperationCanceledException();
                    }
                }
                try
                {
                    var aggkeys = assignToFunc(key);
                    if (aggkeys == null)
                        aggkeys = new object[] { DBNull.Value };
                    if (bIsSingleAssign)
                    {
                        // With single assignment only the first target is kept, even when the
                        // function returns several.
                        aggkeys = aggkeys.Take(1);
                    }
                    // A key whose value is rejected is skipped silently, and the loop carries on
                    // with the next key.
                    referenzDestination.SetReference(key, aggkeys, mode);
                }
                catch (ValueRejectedException)
                {
                }
            }
        }
        finally
        {
            // Finished is raised in every case, including cancel and exceptions, so the progress
            // display always closes.
            ea.Finished = true;
            ea.Percent = 100;
            if (doProgressReport)
            {
                pr.RaiseProgressChanged(ea);
            }
        }
    }

    /// <summary>
    /// This caption names the undo step in the form "source -&gt; target".
    /// </summary>
    public static string GetAssignUndoCaption(AggregationStructure ast)
    {
        var source = ast.BaseLayer;
        var undocaption = $"{Assignment_Resources.Zuordnung}: {source.GetDisplayCaption()} -> {ast.GetDisplayCaption()}";
        return undocaption;
    }

    /// <summary>
    /// Kompletter Ablauf einer Zuordnung einer Struktur zu einer anderen.
    /// </summary>
    /// <param name="ast">Aggregationsstruktur, die aktualisiert werden soll.</param>
    /// <param name="filter">Filter für die Datensätze.</param>
    /// <param name="assignToFunc">Funktion, welche der BaseKey zugeordnet werden soll, muss null liefern, wenn keine Zuordnung.</param>
    /// <param name="pr">Fortschrittsmeldungen.</param>
    /// <param name="bAddRefs">True: neue Referenzen hinzufügen, False: Referenzen ersetzen</param>
    /// <param name="doc">Dokument mit undo, null ist meist falsch.</param>
    public static void AssignByFunction(AggregationStructure ast, AssignmentFilter filter, AssigToFunc assignToFunc, IProgressReporterEx pr, bool bAddRefs, EMDocument doc)
    {
        // Without a reporter, the document's own progress reporting is used, so the final
        // "updating tables" messages always have a receiver.
        if (pr == null)
            pr = new DocumentBoundProgressReporter(doc);

        // The last-modified markers from earlier actions are cleared first, so afterwards they
        // show only this assignment.
        ClearLastModified(doc);
        // The wrapper groups every reference change into one undo step under the assignment
        // caption.
        var wrapper = new ComplexActionWrapper(doc, GetAssignUndoCaption(ast));
        wrapper.BeforeMultiAssign();
        try
        {
            AssignByFunction(ast, filter, assignToFunc, pr, bAddRefs);
        }
        finally
        {
            // AfterMultiAssign runs even on cancel or error, and it is bracketed by a
            // non-cancellable progress message.
            var ea = new ProgressEventArgs(null, Assignment_Resources.AktualisierenDerTabellen);
            ea.CancelSupported = false;
            pr.RaiseProgressChanged(ea);
            wrapper.AfterMultiAssign();
            ea.Finished = true;
            pr.RaiseProgressChanged(ea);
        }
    }



    private static IEnumerable<object> GetAssignedBaseKeys(IGeographicStructure gsBase, AssignmentFilter filter)
    {
        foreach (ILayerElement lel in gsBase.Elements)
        {
            if (filter == null || filter(lel.Key))
            {
                yield return lel.Key;
            }
        }
    }

    /// <summary>
    /// Kompletter Ablauf einer Zuordnung einer Struktur zu einer anderen.
    /// </summary>
    /// <param name="ast">Aggregationsstruktur, die aktualisiert werden soll.</param>
    /// <param name="filter">Filter für die Datensätze.</param>
    /// <param name="pr">Fortschrittsmeldungen.</param>
    /// <param name="dstKey">Schlüssel in den zugeordnet werden soll.</param>
    /// <param name="bAddRefs">True: neue Referenzen hinzufügen, False: Referenzen ersetzen</param>
    public static void Assign(AggregationStructure ast, AssignmentFilter filter, IProgressReporterEx pr, object dstKey, bool bAddRefs)
    {
        // All base keys share one array, and they are always assigned to the same single dstKey.
        IEnumerable<object> constAssign = new object[] { dstKey };

        AssignByFunction(ast, filter, lel => constAssign, pr, bAddRefs);
    }

    /// <summary>
    /// Kompletter Ablauf einer Zuordnung einer Struktur zu einer anderen.
    /// Diese Methode führt ein Undo-Anlegen, Anlegen einer Transaktion, Commit einer Transaktion und Aktualisierung der Tabellen aus.
    /// </summary>
    /// <param name="ast">Aggregationsstruktur, die aktualisiert werden soll.</param>
    /// <param name="filter">Filter für die Datensätze.</param>
    /// <param name="pr">Fortschrittsmeldungen.</param>
    /// <param name="dstKey">Schlüssel in den zugeordnet werden soll.</param>
    /// <param name="bAddRefs">True: neue Referenzen hinzufügen, False: Referenzen ersetzen</param>
    /// <param name="doc">Dokument mit undo.</param>
    public static void Assign(AggregationStructure ast, AssignmentFilter filter, IProgressReporterEx pr, object dstKey, bool bAddRefs, EMDocument doc)
    {
        IEnumerable<object> constAssign = new object[] { dstKey };

        AssignByFunction(ast, filter, lel => constAssign, pr, bAddRefs, doc);
    }

    #endregion //Zuordnung

    #region Grid-integration

    #region Zuordnungsrelevant?

    private static bool CanAssignLogical(object source, AggregationStructure destinationStructure)
    {
        // A GeographicLayer is compared through its logical layer, because structures record their
        // base layer at that level.
        if (source is BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer gl && gl != null)
            source = gl.LogicalLayer;
        return BaseLayerComparer.Instance.Equals(destinationStructure.BaseLayer, source as IGeographicStructure);
    }

    public static bool IsAssignmentAllowed(AggregationStructure ast, IEnumerable<AggregationStructure> allStructures)
    {
        // Structures that are not EMAggregationStructureComponent get no rights check and are
        // always allowed.
        if (ast is not EMAggregationStructureComponent easyStruct)
            return true;

        if (IsAssignmentAllowed(easyStruct.Reference) == false)
        {
            return false;
        }

        // For hierarchical keys, every underlying structure must also be writable, because a
        // change reaches through the whole hierarchy.
        if (easyStruct.IsKeyHierarchisch)
        {
            foreach (var child in StructuralTree.GetBaseLayersRecursive(ast))
            {
                if (child is AggregationStructure structure && structure != null)
                {
                    if (IsAssignmentAllowed(structure.Reference) == false)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }


    private static bool IsAssignmentAllowed(IReference referenz) =>
        referenz is IWritableReference writable && writable.CanModifyReference;

    private static bool IsAssignmentAllowed(IDistrictDataProvider propertyStore) =>
        propertyStore.CanModify(DistrictMetadataCategories.AssignmentAllowed);

    #endregion //Zuordnungsrelevant?


    #endregion //Grid-integration

    private static void ClearReferenceEfficient(DataSourceReference dsr)
    {
        // The whole data source is saved before clearing, so undo restores it as one unit rather
        // than row by row.
        var doSerialze = new SerializationUndo(dsr.DataSource);
        doSerialze.SaveUndoState();
        var emds = dsr.DataSource as BriveVik.Easymap.App.DataManager.EMDataSource;
        var  doc = emds?.EMDocument(true);
        if (doc != null)
        {
            doc.UndoManager.AddUndo("Erneuern einer Arbeitstabelle.", doSerialze);
        }
        bool oldClear = dsr.AllowQuickRemove;
        // Quick remove is enabled only when the undo step was actually registered with a document.
        dsr.AllowQuickRemove = doc != null;
        if (doc != null)
            ClearLastModified(doc);
        try
        {
            ((IWritableReference)dsr).Clear();
        }
        finally
        {
            // The caller's setting is restored even when Clear throws.
            dsr.AllowQuickRemove = oldClear;
        }
    }

    public static void ClearReference(AggregationStructure ast, EMDocument doc)
    {
        // A read-only or non-writable reference makes this method do nothing, without raising an
        // error.
        if (!(ast.Reference is IWritableReference writable && writable.CanModifyReference))
            return;

        ClearLastModified(doc);
        using (new ComplexActionAutoWrapper(doc))
        {
            writable.Clear();
        }
    }

    public static void ClearLastModified(EMDocument doc)
    {
        foreach (var ast in doc.AggregationStructureManager.Strukturen)
        {
            if (ast is EMAggregationStructureComponent easyStruct)
            {
                easyStruct.ClearLastModifiedKeys();
                easyStruct.ClearLastModifiedBaseKeys();
            }
        }
    }

    #region utility

    public static IEnumerable<object> GetBaseKeysFor(IDualReference referenz, IEnumerable<object> aggkeys)
    {
        // The union is built lazily through chained Union calls and is only evaluated by the final
        // Distinct.
        var hs = Array.Empty<object>() as IEnumerable<object>;
        foreach (var aggkey in aggkeys)
        {
            hs = hs.Union(referenz.ContainedSegments(aggkey).Cast<object>());
        }

        return hs.Distinct();
    }

    #endregion //utility
}
