/*
 * Builds the property pages for an ExtendendedWCStub: a general and a display page from two
 * surrogates of the wrapped component, then either the pages WinformsPropertyPageEditorHelper
 * creates for that component or, if it returns null, a plain grid of the component itself. Grids
 * that show no items are disposed instead of added. It also decides whether several selected
 * objects can share one editor by unwrapping stubs and checking that their types lie on one
 * inheritance chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.Controls.MapViewHelper.EditPropertiesHelper
{
    class ExtendendedWCStubEditor : WinformsPropertyPageEditor
    {
        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first instance is used; anything other than a stub holding a component
            // raises InvalidOperationException.
            var stub = args.Instances.FirstOrDefault() as ExtendendedWCStub;
            if (stub?.WindowlessComponent == null) throw new InvalidOperationException();

            var wc = stub.WindowlessComponent;

            var controls = new List<Control>();

            CommitablePropertyGrid gridGeneral = new CommitablePropertyGrid();
            CommitablePropertyGrid gridDisplay = new CommitablePropertyGrid();
            CommitablePropertyGrid gridProperties = new CommitablePropertyGrid();

            gridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            gridDisplay.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            gridProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;

            ArrayList generalList = new ArrayList();
            ArrayList displayList = new ArrayList();
            ArrayList propertiesList = new ArrayList();

            generalList.Add(new GenericSurrogate(wc));
            displayList.Add(new GenericSurrogateDarstellung(wc));
            propertiesList.Add(wc);

            gridGeneral.SelectedObjects = generalList.ToArray();
            gridGeneral.Name = ExtendendedWCStub_Resources.Allgemein;
            gridGeneral.Size = new System.Drawing.Size(200, 400);
            // GridItems is read after SelectedObjects is set, so a surrogate with no visible
            // properties leaves its page out.
            if (gridGeneral.GridItems.Count > 0)
                controls.Add(gridGeneral);
            else
                gridGeneral.Dispose();

            gridDisplay.SelectedObjects = displayList.ToArray();
            gridDisplay.Name = ExtendendedWCStub_Resources.Einstellungen;
            gridDisplay.Size = new System.Drawing.Size(200, 400);
            if (gridDisplay.GridItems.Count > 0)
                controls.Add(gridDisplay);
            else
                gridDisplay.Dispose();

            // Becomes the result's second argument: it stays true for the fallback grid and
            // otherwise takes the helper's CallerShouldDisposePropertyPages.
            var isShared = true;
            var pagesResult = WinformsPropertyPageEditorHelper.CreatePropertyPages(wc, args.ServiceProvider);
            if (pagesResult != null)
            {
                controls.AddRange(pagesResult.PropertyPages);
                // The helper's pages replace the third grid, so that grid is disposed unused.
                gridProperties.Dispose();
                isShared = pagesResult.CallerShouldDisposePropertyPages;
            }
            else
            {
                gridProperties.SelectedObjects = propertiesList.ToArray();
                gridProperties.Name = ExtendendedWCStub_Resources.Details;
                gridProperties.Size = new System.Drawing.Size(200, 400);
                if (gridProperties.GridItems.Count > 0)
                    controls.Add(gridProperties);
                else
                    gridProperties.Dispose();
            }
            return new CreatePropertyPagesResult(controls.ToArray(), isShared);
        }

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            var instances = args.Instances.ToArray();
            // With zero or one instance there is nothing to compare.
            if (instances.Count() < 2) return true;
            // Stubs are compared by their wrapped component's type, other objects by their own
            // type.
            var component0 = instances[0] is ExtendendedWCStub ? ((ExtendendedWCStub)instances[0]).WindowlessComponent : instances[0];
            Type type0 = component0.GetType();
            for (int k = 1; k < instances.Length; k++)
            {
                var componentk = instances[k] is ExtendendedWCStub ? ((ExtendendedWCStub)instances[k]).WindowlessComponent : instances[k];
                var typek = componentk.GetType();
                if (typek == type0) continue;
                if (typek.IsSubclassOf(type0))
                    continue;
                // A later base type becomes the new reference, so the check widens to the most
                // general type seen; for B, then D derived from B, then A as base of B, D passes
                // and A replaces B.
                if (type0.IsSubclassOf(typek))
                {
                    type0 = typek;
                    component0 = componentk;
                    continue;
                }
                // Unrelated types fail, and the outcome depends on order: siblings D1, D2 followed
                // by their base B fail at D2, while D1, B, D2 pass because B widens the reference
                // first.
                return false;
            }
            return true;
        }
    }
}
