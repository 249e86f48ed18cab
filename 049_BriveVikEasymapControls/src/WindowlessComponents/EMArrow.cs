/*
 * Gives the decoration arrow two visibility-group names stored as XML attributes ahead of the base
 * arrow's content. The setters raise a Data change notification with old and new value only when
 * the value changes, and loading assigns the fields directly, without notifications.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.ComponentModel;
using System.Xml;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[Editor(typeof(EMArrowEditor), typeof(Common.Winforms.ComponentModel.WinformsPropertyPageEditor))]
	[LTHelpAttribute("Pfeil")]
	public class EMArrow : Arrow, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;
		private string _GroupExclusive;
		private string _GroupUniform;

		public EMArrow()
		{
			// Appends to the base caption, so a base caption "Arrow" becomes "Arrow 1".
			Caption = Caption + " 1";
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

			// Read before ReadElements moves the reader past the start element's attributes; a
			// missing attribute yields null.
			_GroupExclusive = helper.GetAttribute("GroupExclusive", (string)null); // Achtung muß mit DefaultVisibilityGroup konsistent sein!
			_GroupUniform = helper.GetAttribute("GroupUniform", (string)null);     // Achtung muß mit DefaultVisibilityGroup konsistent sein!

			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Written before the base class writes its content, because attributes cannot follow
			// child content in an XmlWriter.
			helper.WriteAttributeString("GroupExclusive", _GroupExclusive, (string)null, false);
			helper.WriteAttributeString("GroupUniform", _GroupUniform, (string)null, false);

			helper.WriteBaseClass(base.WriteXml);
		}

		#endregion
	}
}
