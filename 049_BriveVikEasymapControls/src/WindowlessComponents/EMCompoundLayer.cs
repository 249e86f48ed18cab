/*
 * Defines a full and a light compound layer, each given two visibility-group names that are
 * persisted as XML attributes ahead of the base layer's content. Each uses its caption as its
 * object description. The group setters raise a Data change notification only when the value
 * differs, while ReadXml assigns the fields directly, so loading raises none. The light variant
 * also overrides the creation of a custom visibility controller with an empty body.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[HideChildNodes]
	[Editor(typeof(EMCompoundLayerEditor), typeof(Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	[LTHelpAttribute("Zusammengesetzte_Kartenebene")]
	public class EMCompoundLayer : CompoundLayer, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;

		private string _GroupExclusive;
		private string _GroupUniform;

		public EMCompoundLayer()
		{
		}

		/// <summary>
		/// The description is exactly the caption, so renaming the layer also changes its
		/// description.
		/// </summary>
		protected override string GetObjectDescription()
		{
			return Caption;
		}

		public string GroupExclusive 
		{ 
			get
			{
				return _GroupExclusive;
			}
			set
			{
				string old = _GroupExclusive;
				_GroupExclusive = value; 
				// Strings compare by value here, so assigning an equal string, or null over null,
				// raises no event.
				if (_GroupExclusive != old)
					RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", old, _GroupExclusive);
			}
		}
		public string GroupUniform 
		{ 
			get
			{
				return _GroupUniform;
			}
			set
			{
				string old = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != old)
					RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", old, _GroupUniform);
			}
		}
		#region Persistenz
		public override void ReadXml(XmlReader reader)
		{
			// Attributes must be taken before ReadElements advances the reader into the element's
			// content.
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			_GroupExclusive = helper.GetAttribute("GroupExclusive", (string)null); // Achtung muß mit DefaultVisibilityGroup konsistent sein!
			_GroupUniform = helper.GetAttribute("GroupUniform", (string)null);     // Achtung muß mit DefaultVisibilityGroup konsistent sein!

			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Attributes go out before WriteBaseClass writes child content, which an XmlWriter
			// requires.
			helper.WriteAttributeString("GroupExclusive", _GroupExclusive, (string)null, false);
			helper.WriteAttributeString("GroupUniform", _GroupUniform, (string)null, false);

			helper.WriteBaseClass(base.WriteXml);
		}
		#endregion
	}

	[LTHelpAttribute("Zusammengesetzte_Kartenebene")]
	[Editor(typeof(EMCompoundLayerLightEditor), typeof(Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	public class EMCompoundLayerLight : CompoundLayerLight, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;
		
		private string _GroupExclusive;
		private string _GroupUniform;

		public EMCompoundLayerLight()
		{
		}

		/// <summary>
		/// The empty body keeps the base implementation from running, so this layer gets no custom
		/// visibility controller from this step.
		/// </summary>
		protected override void CreateCustomVisibilityController()
		{
			// im DXF gibt es kein GPS!
		}


		/// <summary>
		/// Same rule as the full layer: the caption serves as the object description.
		/// </summary>
		protected override string GetObjectDescription()
		{
			return Caption;
		}

		public string GroupExclusive 
		{ 
			get
			{
				return _GroupExclusive;
			}
			set
			{
				string old = _GroupExclusive;
				_GroupExclusive = value; 
				// An event is raised only when the new value differs from the old one.
				if (_GroupExclusive != old)
					RaisePropertyChanged(ChangeCategory.Data, "GroupExclusive", old, _GroupExclusive);
			}
		}
		public string GroupUniform 
		{ 
			get
			{
				return _GroupUniform;
			}
			set
			{
				string old = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != old)
					RaisePropertyChanged(ChangeCategory.Data, "GroupUniform", old, _GroupUniform);
			}
		}
		#region Persistenz
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// Read before ReadElements moves the reader on; a missing attribute gives null.
			_GroupExclusive = helper.GetAttribute("GroupExclusive", (string)null); // Achtung muß mit DefaultVisibilityGroup konsistent sein!
			_GroupUniform = helper.GetAttribute("GroupUniform", (string)null);     // Achtung muß mit DefaultVisibilityGroup konsistent sein!

			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Written before the base content, as the attributes belong to the element's start
			// tag.
			helper.WriteAttributeString("GroupExclusive", _GroupExclusive, (string)null, false);
			helper.WriteAttributeString("GroupUniform", _GroupUniform, (string)null, false);

			helper.WriteBaseClass(base.WriteXml);
		}
		#endregion
	}
}
