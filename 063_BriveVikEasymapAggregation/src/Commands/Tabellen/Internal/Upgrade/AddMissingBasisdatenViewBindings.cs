/*
 * Upgrade step for the version range given to the base class that gives each DynamicBasisdatenView
 * in the document a BasisdatenViewBinding when none exists. For each such view it attaches the
 * view manager, rebuilds missing properties with UpgradeHelper, resolves the structure the table
 * was made for and creates the binding through DocumentHelper.
 */
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using System;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.Upgrade
{
	internal class AddMissingBasisdatenViewBindings : UpgradeFixItem
	{
		public AddMissingBasisdatenViewBindings()
			: base(new Version(9, 4, 0), new Version(10, 0, 3))
		{
		}

		protected override void Run(System.Windows.Forms.IWin32Window wnd, EMDocument doc, System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
			foreach (DynamicBasisdatenView dbv in doc.ViewManager.FindByType<DynamicBasisdatenView>(false))
			{
				// Only the first binding of this type to the view's name is looked at.
				BasisdatenViewBinding bi = doc.DataBindingManager.FindTo(dbv.Name, typeof(BasisdatenViewBinding)).FirstOrDefault() as BasisdatenViewBinding;
				if (bi == null)
				{
					dbv.ViewManager = doc.ViewManager;
					if (dbv.Properties == null)
						dbv.Properties = UpgradeHelper.VerlorenePropertiesRekonstruieren(dbv);
					ILTComponent cm = dbv.Properties?.CreatedForStructureName != null ? dbv.Properties.GetCreatedForStructure(doc) : null;
					IGeographicStructure gs = cm as IGeographicStructure;
					// An unresolved structure only adds an error status to the reader; the binding
					// below is still created, with a null structure.
					if (gs == null)
						xr.AddStatusInfo(BriveVik.Common.Xml.XmlStatusInfoType.Error, "Fehler beim Öffnen einer Distrikt-Arbeitstabelle",
							string.Format("Die Tabelle {0} konnte nicht korrekt initialisiert werden. Bitte schließen Sie diese Tabelle und erstellen Sie eine neue Arbeitstabelle für die Distriktebene", dbv.Caption));

					BasisdatenViewBinding b = new BasisdatenViewBinding(doc, gs, dbv);
					DocumentHelper.CreateBinding(doc, b, b.BindFrom, b.BindTo, false, true);
				}
			}
		}
	}
}
