/*
 * Supplies property-page editors for three legend kinds. The Boston-grid editor builds its pages
 * itself. It wraps every selected BostonGridLegend in three surrogates, collects them per page and
 * shows each collection in its own SurrogateHolderPropertyGrid, so each grid edits the whole
 * selection at once. The area-legend and geographic-layer editors override CreatePageAllgemein and
 * CreateSpecificPage instead. The area-legend editor also adds a text page to the base pages when
 * exactly one object is selected.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors {
//! Editors
	
	//! BostonGridLegend
	class EMBostonGridLegendEditor : BaseWinformsPropertyPageEditor<BostonGridLegend> {
		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args) {
			List<Control> result = new List<Control>();

			SurrogateHolderPropertyGrid ppAllgemein = new SurrogateHolderPropertyGrid(args.Instances);
			SurrogateHolderPropertyGrid ppEinstellungen = new SurrogateHolderPropertyGrid(args.Instances);
			SurrogateHolderPropertyGrid ppInhalt = new SurrogateHolderPropertyGrid(args.Instances);
			
			ArrayList allgemeine = new ArrayList();
			ArrayList einstellungen = new ArrayList();
			ArrayList inhalte = new ArrayList();

			// Each legend adds one surrogate to each of the three lists, so all three grids edit
			// the same legends in the same order.
			foreach (var leg in args.Instances.WhereType<BostonGridLegend>()) {
				allgemeine.Add(new LegendSurrogateAllgemein(leg));
				einstellungen.Add(new LegendSurrogateEinstellungen(leg));
				inhalte.Add(new LegendSurrogateBostonGrid(leg));
			}

			ppAllgemein.SelectedObjects = allgemeine.ToArray();
			ppAllgemein.Name = WindowlessComponents_Resources.Allgemein;
			ppAllgemein.Size = new System.Drawing.Size(200, 400);
			result.Add(ppAllgemein);

			ppEinstellungen.SelectedObjects = einstellungen.ToArray();
			ppEinstellungen.Name = WindowlessComponents_Resources.Einstellungen;
			ppEinstellungen.Size = new System.Drawing.Size(200, 400);
			result.Add(ppEinstellungen);

			ppInhalt.SelectedObjects = inhalte.ToArray();
			ppInhalt.Name = WindowlessComponents_Resources.Inhalt;
			ppInhalt.Size = new System.Drawing.Size(200, 400);
			result.Add(ppInhalt);

			// The grids are created here and handed over with the flag telling the caller to
			// dispose them.
			return new CreatePropertyPagesResult(result.ToArray(), callerShouldDisposePropertyPages: true);
		}
	}

	//! AreaLegend
	class EMAreaLegendEditor : BaseWinformsPropertyPageEditor<EMAreaLegend> {
		public EMAreaLegendEditor() { }

		protected override object CreatePageAllgemein(EMAreaLegend t) {
			return new LegendSurrogateAreaLegendAllgemein(t);
		}

		protected override object CreateSpecificPage(EMAreaLegend t) {
			return new LegendSurrogateAreaLegendEinstellungen(t);
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args) {
			var basePages = base.InternalCreatePropertyPages(args);
			if (IsSingleSelection(args)) {
				List<Control> result = new List<Control>(basePages.PropertyPages);
				// The tab reordering below assumes exactly two base pages, so any other count
				// stops with an exception instead of producing a wrong tab order.
				if (result.Count != 2) throw new InvalidOperationException();
				// The first base page moves to tab 2 and the second to tab 0, and the new text
				// page takes tab 1 between them, while the list order stays first, second, text.
				result[0].TabIndex = 2;
				result[1].TabIndex = 0;

				// The text page needs one concrete AreaLegend, which is why it is added only for a
				// single selection; a multi-selection gets the base pages unchanged.
				var textPage = new AreaLegendTextPage((AreaLegend)GetSingleSelectedObject(args));
				result.Add(textPage);
				textPage.TabIndex = 1;

				// The disposal flag of the base pages is carried over, so the added text page
				// follows the same ownership rule.
				return new CreatePropertyPagesResult(result, basePages.CallerShouldDisposePropertyPages);
			} else {
				return basePages;
			}
		}
	}

	//! GeographicLayerLegend
	class EMGeographicLayerLegendEditor : BaseWinformsPropertyPageEditor<EMGeographicLegendComponent> {
		public EMGeographicLayerLegendEditor() { }

		protected override object CreatePageAllgemein(EMGeographicLegendComponent t) {
			return new PropertyPages.GeographicLayerLegend.GeographicLayerLegendSurrogateAllgemein(t);
		}

		protected override object CreateSpecificPage(EMGeographicLegendComponent t) {
			return new LegendSurrogateEinstellungen(t);
		}
	}
}
