/*
 * Binds a map-object-wrapper control and marks one extra command, matched by full name, as
 * important beyond those the base class already reports.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	internal class EMMapObjectWrapperControlUI : WindowlessComponentControlUI
	{
		public override void Bind(ILTComponent o)
		{
			// This direct cast throws InvalidCastException for a non-MapObjectWrapper component,
			// before base.Bind runs.
			MapObjectWrapper mOW = (MapObjectWrapper)o;
			base.Bind(o);
		}

		protected override bool InternalIsImportantCommand(Command cmd)
		{
			if (base.InternalIsImportantCommand(cmd))
			{
				return true;
			}

			// Matching is an exact, case-sensitive comparison of cmd.Name; any other name returns
			// false.
			switch (cmd.Name)
			{
				case "BriveVik.Maps.Providers.MELRANIA.Element.CommandStandardkartentextZurücksetzen":
					return true;
				default:
					break;
			}

			return false;
		}
	}
}
