/*
 * Gives the editing UI a view of an EMDocument: its valid tables, undeleted layers and maps,
 * visible columns, structures, couplings and match calculator. All of these are read from the
 * document when called, not cached. The nested DocumentKopplungController holds a back reference
 * and passes coupling reads and additions to KopplungHelper on the owner's document. It also
 * reports the definition range and coupling type fixed at construction. Many members are virtual
 * so that subclasses can narrow what is offered, and GetService answers with the document or the
 * controller when the requested type fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Kopplung.EditController
{
	/// <summary>
	/// Editing controller over an <see cref="EMDocument"/>: offers the document's tables, geographic
	/// layers, maps and structures, its couplings (<see cref="KopplungHelper"/>) and its match calculator.
	/// </summary>
	public class DefaultEditDataLayerController : IEMEditingController, IAnalysisEditingController, IServiceProvider
	{
		private readonly DocumentKopplungController m_kopplungController;

		public DefaultEditDataLayerController(EMDocument doc, AnalyseGeocoderDefinitionRanges analyseGeocoderDefinitionRange, KopplungTypes kopplungType)
		{
			// Every member dereferences Document, so a null document is rejected here.
			if (doc == null)
				throw new ArgumentNullException(nameof(doc));
			Document = doc;
			AnalyseGeocoderDefinitionRange = analyseGeocoderDefinitionRange;
			// The nested controller reads Document and the definition range through this back
			// reference when called, not at construction.
			m_kopplungController = new DocumentKopplungController(this, kopplungType);
		}

		public EMDocument Document { get; private set; }

		public AnalyseGeocoderDefinitionRanges AnalyseGeocoderDefinitionRange { get; private set; }

		/// <summary>
		/// Valid (not deleted, not hidden) data sources of the document.
		/// </summary>
		public virtual IEnumerable<object> GetTables()
		{
			if (Document.DataSources == null)
				return Enumerable.Empty<object>();
			// A document without data sources gives an empty sequence. The rest are filtered by
			// DocumentHelper.IsValidDataSource and cast to object for the editing interface.
			return Document.DataSources.Where(_ds => DocumentHelper.IsValidDataSource(_ds)).Cast<object>();
		}

		public IEnumerable<GeographicLayer> GetLayers()
		{
			// Public entry over the virtual InternalGetLayers, so an override there changes what
			// callers get here.
			return InternalGetLayers();
		}

		/// <summary>
		/// The geographic layers of the document that are not deleted.
		/// </summary>
		protected virtual IEnumerable<GeographicLayer> InternalGetLayers()
		{
			// Iterators are lazy, so the document is searched again on each enumeration.
			// Non-layers and deleted layers are skipped.
			foreach (var o in ((IObjectNavigator)Document).FindTypedObject(typeof(GeographicLayer), false))
			{
				var gl = o as GeographicLayer;
				if (gl != null && !gl.Deleted)
					yield return gl;
			}
		}

		public virtual IEnumerable<GeographicArea> GetMaps()
		{
			foreach (var o in ((IObjectNavigator)Document).FindTypedObject(typeof(GeographicArea), false))
			{
				var ga = o as GeographicArea;
				if (ga != null && !ga.Deleted)
					yield return ga;
			}
		}

		/// <summary>
		/// The visible columns of the table.
		/// </summary>
		public virtual IEnumerable<Column> GetColumns(IDataSource table, ColumnUsages columnUsage)
		{
			if (table == null)
				return Enumerable.Empty<Column>();
			// A null table gives an empty sequence; hidden columns are left out.
			return table.Columns.Cast<Column>().Where(_c => !_c.Hidden);
		}

		public virtual IEnumerable<IGeographicStructure> GetStructures()
		{
			return KopplungHelper.GetAllStructures(Document);
		}

		public IKopplungController KopplungController
		{
			get { return m_kopplungController; }
		}

		public IMatchCalculator MatchCalculator
		{
			get { return Document.MatchCalculator; }
		}

		public virtual object GetService(Type serviceType)
		{
			if (serviceType == null)
				return null;
			// The document is tested first, so a type both could satisfy returns the document.
			// Example: typeof(object) yields Document.
			if (serviceType.IsInstanceOfType(Document))
				return Document;
			if (serviceType.IsInstanceOfType(this))
				return this;
			return null;
		}

		/// <summary>
		/// The couplings of the document.
		/// </summary>
		private class DocumentKopplungController : IKopplungController
		{
			private readonly DefaultEditDataLayerController m_owner;

			public DocumentKopplungController(DefaultEditDataLayerController owner, KopplungTypes kopplungType)
			{
				m_owner = owner;
				KopplungType = kopplungType;
			}

			public IEnumerable<IStructuralKopplungDefinition> GetRowValues(IEMEditingController editingController)
			{
				// Reads all couplings of the owner's document through KopplungHelper.
				return KopplungHelper.GetAllKopplungItems(m_owner.Document);
			}

			public void AddRowValue(IStructuralKopplungDefinition rv)
			{
				KopplungHelper.AddKopplung(m_owner.Document, rv);
			}

			/// <summary>
			/// The map container of the active page.
			/// </summary>
			public WindowlessContainer GetPreferredContainer()
			{
				// Null when there is no active page or it has no map container.
				return m_owner.Document.ActivePage?.MapContainer?.Root;
			}

			public bool AllowKopplungFilter { get; set; }

			public KopplungTypes KopplungType { get; private set; }

			public AnalyseGeocoderDefinitionRanges GetAllowedKopplungTypes()
			{
				// The range given to the outer constructor.
				return m_owner.AnalyseGeocoderDefinitionRange;
			}
		}
	}
}
