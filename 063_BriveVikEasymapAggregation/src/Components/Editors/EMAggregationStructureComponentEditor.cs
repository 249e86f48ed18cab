/*
 * Supplies property page editors for aggregation structure components and for point structures.
 * Each editor accepts a selection only when every selected instance is of its type. It then wraps
 * each instance in two surrogates, one for a "general" property grid and one for a "data" grid,
 * and returns both grids as pages. The aggregation editor also gives each general surrogate the
 * full list of structures from the document it gets through the editing service provider.
 */
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation;

namespace BriveVik.Easymap.Aggregation.Components.Editors
{
    /// <summary>
    /// Einfach einzurichtender Property Editor für die Arbeit mit der EMAggregationStructureComponente
    /// </summary>
    class EMAggregationStructureComponentEditor : WinformsPropertyPageEditor
    {
        public EMAggregationStructureComponentEditor()
            : base()
        {
            
        }

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // Pages are offered only when every selected instance is an aggregation structure
            // component; a mixed selection gets none.
            return args.Instances.AllOfType<EMAggregationStructureComponent>();
        }

        EMDocument GetDocument(PropertyPageEditorArgs args)
        {
            // The document comes from the editor's service provider. The assert only reports a
            // missing one, and null is still returned.
            var doc = args.ServiceProvider?.GetService<EMDocument>();
            TraceHelper.Assert(doc != null, "Dokument konnte nicht über den Editier-Service-Provider abgerufen werden.");
            return doc;
        }

        static IEnumerable<AggregationStructure> GetAllStructures(EMDocument doc)
        {
            // Null-safe throughout: a missing document or manager gives null, and the surrogates
            // then get null for AllStructures.
            return doc?.AggregationStructureManager?.Strukturen;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var res = new List<System.Windows.Forms.Control>();

            // Allgemein Tab
            var ppAllg = new CommitablePropertyGrid()
            {
                PropertySort = System.Windows.Forms.PropertySort.Categorized
            };

            // Unlike the general tab, the data tab uses the grid variant with a hint area.
            var ppData = new PropertyGridMitHinweis()
            {
                PropertySort = System.Windows.Forms.PropertySort.Categorized
            };

            var doc = GetDocument(args);
            var allStructs = GetAllStructures(doc);

            var surrogateAllg = new List<object>();
            var surrogateData = new List<object>();
            foreach (var obj in args.Instances)
            {
                // Instances of other types are skipped, which keeps the two surrogate lists in
                // step, one entry per component in each.
                if (!(obj is EMAggregationStructureComponent casted)) continue;

                // The surrogate kind is chosen by the factory method for each component. Each one
                // gets the same structure list, so the general page can refer to the other
                // structures.
                var surrogat = EMAggregationStructureSurrogateBase.CreateFor(casted);
                surrogat.AllStructures = allStructs;
                surrogateAllg.Add(surrogat);

                var surrogatInit = new EMAggregationStructureInitialDataSurrogate(casted);
                surrogateData.Add(surrogatInit);
            }
            ppAllg.SelectedObjects = surrogateAllg.ToArray();
            ppAllg.Name = Components_Resources.Allgemein;
            ppAllg.Size = new System.Drawing.Size(200, 400);
            ppAllg.Name = Components_Resources.Allgemein;
            res.Add(ppAllg);

            ppData.SelectedObjects = surrogateData.ToArray();
            ppData.Name = Components_Resources.Daten;
            ppData.Size = new System.Drawing.Size(200, 400);
            ppData.Name = Components_Resources.Daten;
            res.Add(ppData);

            return new CreatePropertyPagesResult(res.ToArray(), useDefaultName: true);
        }
    }





    class EMPointStructureEditor : WinformsPropertyPageEditor
    {
        public EMPointStructureEditor()
            : base()
        {
            
        }

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // Accepts any point structure, but only EMPointStructure instances get surrogates
            // below; other point structures in the selection show up on neither page.
            return args.Instances.AllOfType<Maps.Aggregation.Physical.PointStructures.PointStructure>();
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var res = new List<System.Windows.Forms.Control>();

            // Allgemein Tab
            var ppAllg = new CommitablePropertyGrid()
            {
                PropertySort = System.Windows.Forms.PropertySort.Categorized
            };

            // Daten Tab
            var ppData = new CommitablePropertyGrid()
            {
                PropertySort = System.Windows.Forms.PropertySort.Categorized
            };

            var surrogateAllg = new List<object>();
            var surrogateData = new List<object>();
            foreach (var obj in args.Instances)
            {
                // Each matching structure gets a general surrogate and an initial-data surrogate,
                // placed at the same position in the two lists.
                if (!(obj is Components.PointStructures.EMPointStructure casted)) continue;

                var surrogat = new PropertyPages.PointStructures.PointStructureSurrogate(casted);
                surrogateAllg.Add(surrogat);

                var surrogatInit = new PropertyPages.PointStructures.PointStructureInitialDataSurrogate(casted);
                surrogateData.Add(surrogatInit);
            }
            ppAllg.SelectedObjects = surrogateAllg.ToArray();
            // The general tab takes its caption from the point-structure resources, while the data
            // tab uses the shared component resources.
            ppAllg.Name = PointStructures.Components_PointStructures_Resources.Allgemein;
            ppAllg.Size = new System.Drawing.Size(200, 400);
            res.Add(ppAllg);

            ppData.SelectedObjects = surrogateData.ToArray();
            ppData.Name = Components_Resources.Daten;
            ppData.Size = new System.Drawing.Size(200, 400);
            ppData.Name = Components_Resources.Daten;
            res.Add(ppData);

            return new CreatePropertyPagesResult(res.ToArray(), useDefaultName: true);
        }
    }
}
