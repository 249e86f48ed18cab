/*
 * Lets a property grid edit diagram settings. It reuses the headered-grid settings surrogate and
 * turns off its content properties.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.LegendComponents;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    internal class DiagramComponentSurrogateEinstellungen : HeaderedGridSurrogateEinstellungen
    {
        public BaseDiagramComponent Diagramm
        {
            // Null when the wrapped grid is not a BaseDiagramComponent.
            get { return HeaderedGrid as BaseDiagramComponent; }
        }

        public DiagramComponentSurrogateEinstellungen(BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid legende) : base(legende)
        {
            // Set after the base constructor has returned, so that constructor still sees the
            // flag's earlier value.
            ShowInhaltProperties = false;
        }

        static DiagramComponentSurrogateEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DiagramComponentSurrogateEinstellungen));
        }
    }
}
