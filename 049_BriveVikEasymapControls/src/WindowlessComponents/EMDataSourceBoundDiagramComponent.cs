/*
 * Adds to a table-bound diagram component two optional group names and a switch to bind to the
 * data source's filtered view instead of the source itself. The attach and detach overrides swap
 * in the filtered view when both the source and the component allow it. Changing the switch or the
 * filtered view reassigns DataSource so that binding runs again. The three values are saved as XML
 * attributes ahead of the base class content.
 */
using System;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    [LTHelp("Einzeldiagramm_Tabellengebunden")]
    [Editor(typeof(EMDataSourceBoundDiagramComponentEditor), typeof(BriveVik.Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
    public class EMDataSourceBoundDiagramComponent : DataSourceBoundDiagramComponent, IVisibilityGroup
	{
        /// <summary>
        /// Null means the component belongs to no visibility group.
        /// </summary>
        public const string? DefaultVisibilityGroup = null;
        private string? _GroupExclusive;
        private string? _GroupUniform;
        private bool _UseFilteredView = true;
        public EMDataSourceBoundDiagramComponent()
        {
            // Appends " 1" to the caption the base class has already set.
            Caption += " 1";
        }
        protected override string GetObjectEditHints()
        {
            // A null Table gives an empty caption in the interpolated string, leaving only the
            // prefix.
            return $"{WindowlessComponents_Resources.Zu} {Table?.Caption}";
        }

		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

        public string? GroupExclusive
		{
			get
			{
				return _GroupExclusive;
			}
			set
			{
				string? prevValue = _GroupExclusive;
				_GroupExclusive = value;
				// A change event is raised only when the new value differs from the old one under
				// ordinal string comparison. Assigning the same value is silent.
				if (_GroupExclusive != prevValue)
				{
					RaisePropertyChanged(ChangeCategory.Changed, nameof(GroupExclusive), prevValue, _GroupExclusive);
				}
			}
		}
		public string? GroupUniform
        {
            get
            {
                return _GroupUniform;
            }
            set
            {
                string? prevValue = _GroupUniform;
                _GroupUniform = value;
                if (_GroupUniform != prevValue)
                {
                    RaisePropertyChanged(ChangeCategory.Changed, nameof(GroupUniform), prevValue, _GroupUniform);
                }
            }
        }
        protected override void AttachDataSource(object? datasource)
        {
            // The source is looked up from the DataSource property, not from the parameter. When
            // both flags are on, the parameter is replaced by the filtered view.
            IFilteredViewSourceChanged? fl = DataSource as IFilteredViewSourceChanged;
            if (fl != null)
            {
                fl.FilteredViewChanged += Fl_FilteredViewChanged;
                if (fl.UseFilteredView && UseFilteredView)
                {
                    datasource = fl.GetFilteredView();
                }
            }
            base.AttachDataSource(datasource);
        }
        protected override void DetachDataSource(object? datasource)
        {
            // Mirrors AttachDataSource, so detach unsubscribes the handler and passes the same
            // filtered view that attach received.
            IFilteredViewSourceChanged? fl = DataSource as IFilteredViewSourceChanged;
            if (fl != null)
            {
                fl.FilteredViewChanged -= Fl_FilteredViewChanged;
                if (fl.UseFilteredView && UseFilteredView)
                {
                    datasource = fl.GetFilteredView();
                }
            }
            base.DetachDataSource(datasource);
        }

        private void Fl_FilteredViewChanged(object? sender, EventArgs e)
        {
            // Assigns DataSource its own value so that its setter runs again with the current
            // filtered view.
            DataSource = DataSource;
        }

		public bool UseFilteredView
		{
			get
			{
				return _UseFilteredView;
			}
			set
			{
                // Reassigning only on a real change avoids a needless rebinding.
                if (_UseFilteredView == value)
                {
                    return;
                }
				_UseFilteredView = value;
                DataSource = DataSource;
            }
		}


		public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // The fields are set directly, so reading raises no change events. A missing
            // UseFilteredView attribute reads as false, unlike the field's initial value of true.
            _GroupExclusive = helper.GetAttribute(nameof(GroupExclusive), null);
			_GroupUniform = helper.GetAttribute(nameof(GroupUniform), null);
			_UseFilteredView = helper.GetAttribute(nameof(UseFilteredView), false);
			helper.ReadElements(base.ReadXml); 
		}
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString(nameof(GroupExclusive), _GroupExclusive);
            helper.WriteAttributeString(nameof(GroupUniform), _GroupUniform);
            helper.WriteAttributeString(nameof(UseFilteredView), _UseFilteredView);
            // The attributes are written before the base content, the same order in which ReadXml
            // reads them.
            helper.WriteBaseClass(base.WriteXml);
        }
    }
}
