/*
 * Defines six map legend classes. Each one subclasses a different analysis legend base and
 * implements IVisibilityGroup by adding the same two string settings, GroupExclusive and
 * GroupUniform. Every class routes its edit hints and its header element to
 * AnalysisLegendPropertyPageHelper, so all six share one description and header style. The
 * property setters store the new value first and then raise a DataSettings change notification
 * only when the value really changed. EMRecordbasedDiagrammanalyseFkLegend is the only class here
 * that overrides ReadXml and WriteXml, where it stores both groups as attributes ahead of the base
 * class content.
 */
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Help;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Easymap.Melrania.Customizing;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased;
using BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased;
using System.Xml;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	/// <summary>
	/// The Editor attribute makes EMAnalysisLegendEditor the WinformsPropertyPageEditor for this
	/// legend; the other five classes use the same pairing.
	/// </summary>
	[LTHelp("Groessenlegende")]
	[Editor(typeof(EMAnalysisLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMEinfacheLinienfaerbungSizeLegend : EinfacheLinienfaerbungSizeLegend, IVisibilityGroup
	{
		/// <summary>
		/// Null means that no visibility group is assigned, which matches the default value of the
		/// two backing fields below.
		/// </summary>
		public const string DefaultVisibilityGroup = null;
		private string _GroupExclusive;
		private string _GroupUniform;

		/// <summary>
		/// The base class calls this for the editing hint text; passing this lets the helper
		/// describe the concrete legend type.
		/// </summary>
		protected override string GetObjectEditHints()
		{
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		/// <summary>
		/// The base's own header factory is replaced by the shared EM header from the helper.
		/// </summary>
		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			set
			{
				// The old value is captured before assignment so that it can be reported in the
				// change event.
				string oldValue = _GroupExclusive;
				_GroupExclusive = value;
				// String == compares by value, so assigning "A" over "A", or null over null,
				// raises nothing, while null to "A" raises with oldValue null and new value "A".
				if (_GroupExclusive != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}
		/// <summary>
		/// Follows the same assign-then-compare pattern as GroupExclusive, under its own property
		/// name.
		/// </summary>
		public string GroupUniform
		{
			get { return _GroupUniform; }
			set
			{
				string oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupUniform", oldValue, _GroupUniform);
			}
		}
	}

	[LTHelp("Kombilegende")]
	[Editor(typeof(EMAnalysisLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMEinfacheLinienfaerbungCombiLegend : EinfacheLinienfaerbungCombiLegend, IVisibilityGroup
	{
		/// <summary>
		/// As in the size legend above, null stands for no visibility group.
		/// </summary>
		public const string DefaultVisibilityGroup = null;
		private string _GroupExclusive;
		private string _GroupUniform;

		/// <summary>
		/// This class repeats the same helper delegation and group properties as the first class,
		/// on a combined-legend base.
		/// </summary>
		protected override string GetObjectEditHints()
		{
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			set
			{
				string oldValue = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}
		public string GroupUniform
		{
			get { return _GroupUniform; }
			set
			{
				string oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupUniform", oldValue, _GroupUniform);
			}
		}
	}




	[LTHelp("Farblegende")]
	[Editor(typeof(EMAnalysisLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMRecordbasedDiagrammanalyseFkLegend : RecordbasedDiagrammanalyseFkLegend, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;
		private string _GroupExclusive;
		private string _GroupUniform;

		protected override string GetObjectEditHints()
		{
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

		/// <summary>
		/// The group setters in this class also drive the XML round trip below, because that round
		/// trip saves the backing fields.
		/// </summary>
		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			set
			{
				string oldValue = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}
		public string GroupUniform
		{
			get { return _GroupUniform; }
			set
			{
				string oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupUniform", oldValue, _GroupUniform);
			}
		}

		#region serialization

		/// <summary>
		/// Both attributes are read while the reader is still on the legend's own element, before
		/// ReadElements moves into the child content. A missing attribute yields null, meaning no
		/// group. Assigning the fields directly skips the setters, so loading raises no change
		/// events.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			_GroupExclusive	= helper.GetAttribute("GroupExclusive", null);
			_GroupUniform	= helper.GetAttribute("GroupUniform", null);

			// base.ReadXml is passed in as the handler for the remaining content, so the base
			// class restores its own settings after the groups are set.
			helper.ReadElements(base.ReadXml);
		}

		/// <summary>
		/// The attributes are written before WriteBaseClass because XmlWriter accepts attributes
		/// only before any child content of the current element.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper	= new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("GroupExclusive",_GroupExclusive);
			helper.WriteAttributeString("GroupUniform",_GroupUniform);
			helper.WriteBaseClass(base.WriteXml);
		}

		#endregion
	}

	/// <summary>
	/// This size legend has the group properties and helper overrides, but it does not override
	/// ReadXml or WriteXml.
	/// </summary>
	[LTHelp("Groessenlegende")]
	[Editor(typeof(EMAnalysisLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMRecordbasedDiagrammanalyseSizeLegend : RecordbasedDiagrammanalyseSizeLegend, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;
		private string _GroupExclusive;
		private string _GroupUniform;

		protected override string GetObjectEditHints()
		{
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			set
			{
				string oldValue = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}
		public string GroupUniform
		{
			get { return _GroupUniform; }
			set
			{
				string oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupUniform", oldValue, _GroupUniform);
			}
		}
	}


	/// <summary>
	/// This colour legend for the symbol analysis also relies on its base for serialization and
	/// adds no XML handling of the groups.
	/// </summary>
	[LTHelp("Farblegende")]
	[Editor(typeof(EMAnalysisLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMRecordbasedSymbolanalyseFkLegend : RecordbasedSymbolanalyseFkLegend, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;
		private string _GroupExclusive;
		private string _GroupUniform;

		protected override string GetObjectEditHints()
		{
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			set
			{
				string oldValue = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}
		public string GroupUniform
		{
			get { return _GroupUniform; }
			set
			{
				string oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupUniform", oldValue, _GroupUniform);
			}
		}
	}

	/// <summary>
	/// This shape legend completes the set of six, with the same helper overrides and
	/// change-checked group setters.
	/// </summary>
	[LTHelp("Formlegende")]
	[Editor(typeof(EMAnalysisLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMRecordbasedSymbolanalyseFormLegend : RecordbasedSymbolanalyseFormLegend, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;
		private string _GroupExclusive;
		private string _GroupUniform;

		protected override string GetObjectEditHints()
		{
			return AnalysisLegendPropertyPageHelper.TypeUseDescription(this);
		}

		protected override TextElement CreateHeaderElement()
		{
			return AnalysisLegendPropertyPageHelper.CreateEMHeaderElement();
		}

		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			set
			{
				string oldValue = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupExclusive", oldValue, _GroupExclusive);
			}
		}
		public string GroupUniform
		{
			get { return _GroupUniform; }
			set
			{
				// As in every setter here, the event fires only after the field already holds the
				// new value, so listeners that read GroupUniform see the updated value.
				string oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
					RaisePropertyChanged(ChangeCategory.DataSettings, "GroupUniform", oldValue, _GroupUniform);
			}
		}
	}
}
