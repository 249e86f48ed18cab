/*
 * Extends the generic map legend with the same two visibility-group names, one exclusive and one
 * uniform. Each name is a nullable string that raises a Run-category change event only when its
 * value actually differs. The constructor appends " 1" to the caption set by the base constructor.
 */
using System.ComponentModel;

using BriveVik.Common.Reflection;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Types;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using D = System.Data;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[Editor(typeof(EMGenericMapLegendEditor), typeof(WinformsPropertyPageEditor))]
	public class EMGenericMapLegend : GenericMapLegend, IVisibilityGroup
	{
		public const string DefaultVisibilityGroup = null;

		public EMGenericMapLegend() : base()
		{
			// Runs after the base constructor, so a base caption "X" becomes "X 1".
			this.Caption += " 1";
		}

		#region visibility group props
		private string _GroupExclusive;
		public string GroupExclusive
		{
			get { return _GroupExclusive; }
			// The event fires only on a real value change; reassigning the same string does
			// nothing.
			set
			{
				var oldValue = _GroupExclusive;
				_GroupExclusive = value;
				if (_GroupExclusive != oldValue)
				{
					RaisePropertyChanged(ChangeCategory.Run, "GroupExclusive", oldValue, _GroupExclusive);
				}
			}
		}

		private string _GroupUniform;
		public string GroupUniform
		{
			get { return _GroupUniform; }
			// Same rule as GroupExclusive: the value is stored first and reported only if it
			// differs from the old one.
			set
			{
				var oldValue = _GroupUniform;
				_GroupUniform = value;
				if (_GroupUniform != oldValue)
				{
					RaisePropertyChanged(ChangeCategory.Run, "GroupUniform", oldValue, _GroupUniform);
				}
			}
		}

		#endregion
	}
}
