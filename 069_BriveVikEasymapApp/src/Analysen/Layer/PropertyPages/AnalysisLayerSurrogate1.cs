/*
 * Lets a property grid edit a WindowlessContainer's Caption and Visible. The static constructor
 * registers the type with LtPropertySpecTypeDescriptionProvider before the first instance exists.
 * Each property reads and writes the wrapped container directly, with no copy.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;
using System.ComponentModel;


namespace BriveVik.Easymap.App.Analysen.Layer.PropertyPages
{
    /// <summary>
    /// Eine Klasse die die Eigenschaften des AnalysisLayer in der Oberfläche zeigt/editieren lässt.
    /// </summary>
    [DefaultResourceClass(typeof(Analysen_Layer_PropertyPages_Resources))]
    [ToolboxItem(false)]
    public class AnalysisLayerSurrogate1 : VerbHost
    {
        private WindowlessContainer m_wc;

        static AnalysisLayerSurrogate1()
        {
            // Runs once per type, before the first instance or static member access.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AnalysisLayerSurrogate1));
        }

        public AnalysisLayerSurrogate1(WindowlessContainer wc)
            : base()
        {
            // The container is stored without a null check. A null container only fails when a
            // property is first read or written.
            m_wc = wc;
        }

        [CategoryRes("Cat_Caption")]
        [LTPropertyRes("LTProp_Caption", Order = 10)]
        public string Caption
        {
            get { return m_wc.Caption; }
            set { m_wc.Caption = value; }
        }

        [CategoryRes("Cat_Caption")]
        [LTPropertyRes("LTProp_Visibility", Order = 11)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool Visible
        {
            get { return m_wc.Visible; }
            set { m_wc.Visible = value; }
        }
    }
}
