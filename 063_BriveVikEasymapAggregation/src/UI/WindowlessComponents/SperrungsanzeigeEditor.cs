/*
 * Property-page editor for a Sperrungsanzeige. It offers pages only when exactly one object is
 * selected, and then builds one categorized CommitablePropertyGrid whose selected object is a
 * SperrungsanzeigeProperties wrapper. The wrapper passes each property straight through to the
 * wrapped object. Its static constructor registers the type with the LT property-spec type
 * description provider before the first use.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.PropertyGrid;
using System.ComponentModel;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Aggregation.UI.WindowlessComponents
{
    class SperrungsanzeigeEditor : WinformsPropertyPageEditor
    {
        public SperrungsanzeigeEditor()
        {
        }

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // Count() enumerates the instances. Zero or several selected objects give no pages.
            return args.Instances.Count() == 1;
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // An instance of another type, or none at all, gives the empty result instead of a
            // grid.
            Sperrungsanzeige s = args.Instances.FirstOrDefault() as Sperrungsanzeige;
            if (s == null)
                return CreatePropertyPagesResult.Empty;

            CommitablePropertyGrid cpgAllgemein = new CommitablePropertyGrid();
            cpgAllgemein.PropertySort = System.Windows.Forms.PropertySort.Categorized;

            cpgAllgemein.SelectedObject = new SperrungsanzeigeProperties(s);
            cpgAllgemein.Name = BriveVik.Easymap.Aggregation.UI.WindowlessComponents.WindowlessComponents_Resources.PageCaptionAllgemein;
            // Fixed initial size of 200 by 400 pixels. The page name comes from the resource
            // class.
            cpgAllgemein.Size = new System.Drawing.Size(200, 400);
            
            
            var res = new CreatePropertyPagesResult(new Control[]{cpgAllgemein}, true);

            return res;

        }

    }

    
    [DefaultResourceClass(typeof(BriveVik.Easymap.Aggregation.UI.WindowlessComponents.WindowlessComponents_Resources))]
    class SperrungsanzeigeProperties
    {
        /// <summary>
        /// Runs once, before the first instance is created, so the type is registered before the
        /// editor hands a wrapper to the grid.
        /// </summary>
        static SperrungsanzeigeProperties()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(SperrungsanzeigeProperties));
        }

        public SperrungsanzeigeProperties(Sperrungsanzeige s)
        {
            // Never null when created by SperrungsanzeigeEditor, which returns early otherwise.
            // Every accessor dereferences this field.
            m_sperrungsanzeige = s;
        }
                
        /// <summary>
        /// Getter and setter pass straight through, with no copy or validation, so a change lands
        /// on the wrapped object at once.
        /// </summary>
        public bool IgnoreFilter
        {
            get { return m_sperrungsanzeige.IgnoreFilter; }
            set { m_sperrungsanzeige.IgnoreFilter = value; }
        }

        #region Allgemein

        /// <summary>
        /// Category from resources with order 5, a resource caption key and a bool converter.
        /// IgnoreFilter and VisibleLayersOnly carry no such attributes.
        /// </summary>
        [CategoryRes("Allgemein", 5), LTPropertyRes("DruckenUndGrafikexport"), TypeConverter(typeof(BoolVisibleTypeConverter))]
        public bool VisibleAtPrint
        {
            get { return m_sperrungsanzeige.VisibleAtPrint; }
            set { m_sperrungsanzeige.VisibleAtPrint = value; }
        }

        public bool VisibleLayersOnly
        {
            get { return m_sperrungsanzeige.VisibleLayersOnly; }
            set { m_sperrungsanzeige.VisibleLayersOnly = value; }
        }

        #endregion

        #region internal

        /// <summary>
        /// Set only in the constructor and shared by all three properties.
        /// </summary>
        Sperrungsanzeige m_sperrungsanzeige;

        #endregion
    }
    
}
