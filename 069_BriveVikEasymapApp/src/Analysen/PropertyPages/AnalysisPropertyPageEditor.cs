using System;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
    /// <summary>
    /// Property pages of an analysis of a document: the pages of its editor (data column and classes,
    /// details, labels, tooltips), made with the document's page factory and offering the document's
    /// tables and layers. The editor lives as long as its pages.
    /// </summary>
    [EditorFor(typeof(Analysis), typeof(WinformsPropertyPageEditor))]
    public class AnalysisPropertyPageEditor : WinformsPropertyPageEditor
    {
        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            var a = args.Instances.Count() == 1 ? args.Instances.First() as Analysis : null;
            return a?.GetService<EMDocument>() != null;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var a = (Analysis)args.Instances.First();
            var doc = a.GetService<EMDocument>();
            var editor = a.GetEditor();
            if (editor == null)
                return CreatePropertyPagesResult.Empty;
            editor.PageFactory = new AnalyseEditorPageFactory(doc, a);
            var navigator = a is MapBasedAnalysis mba ? new AnalysisEditorObjectNavigator(doc, mba.RequiredLayerTypes) : new AnalysisEditorObjectNavigator(doc);
            navigator.Self = a;
            var pages = editor.GetPropertyPages(navigator);
            if (pages.Count > 0)
                pages[0].Disposed += (s, e) => editor.Dispose();
            return new CreatePropertyPagesResult(pages.ToArray(), true);
        }
    }
}
