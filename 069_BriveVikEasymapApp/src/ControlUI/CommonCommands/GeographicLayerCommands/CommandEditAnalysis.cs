using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands
{
    /// <summary>
    /// Edits the analysis of an analysis layer (or the given object itself) in the property
    /// pages.
    /// </summary>
    public class CommandEditAnalysis : EMCommandEditProperties
    {
        public CommandEditAnalysis(EMDocument doc, object component)
            : base(GetEditedObject(component), doc)
        {
        }

        private static object GetEditedObject(object component)
        {
            var layer = component as IAnalysisLayer;
            return layer?.Analysis ?? component;
        }
    }
}
