/*
 * Maps host objects to their add-in wrapper types and builds those wrappers. CreateWrapper first
 * reuses a wrapper already attached to the object. It then tries document, sheet and command
 * types, then the windowless-component, data and analysis helpers in that order, and finally layer
 * elements, reports and generic components. Every new wrapper is built by WrapperFromType, which
 * sets the wrapped object and its context. The static generic CreateWrapper<T> skips the type
 * lookup and builds the requested type directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Easymap.AddIn.Common
{
	internal sealed class Creator
	{
		/// <summary>
		/// Shared instance created on first read of Current; the private constructor leaves Current
		/// as the only way to get one.
		/// </summary>
		private static Creator m_Current = null;
		private Creator()
		{
		}

		public static Creator Current
		{
			get
			{
				if (m_Current == null) m_Current = new Creator();
				return m_Current;
			}
		}
		/// <summary>
		/// Passing true lets Activator use a non-public parameterless constructor, such as the
		/// internal ones the wrappers declare. The cast throws InvalidCastException if the type is
		/// not a Wrapper. Object is assigned before WrapperContext.
		/// </summary>
		static Wrapper WrapperFromType(Type wrapperType, object objectToWrap, object wrapperContext)
		{
			var w = (Wrapper)Activator.CreateInstance(wrapperType, true);
			w.Object = objectToWrap;
			w.WrapperContext = wrapperContext;
			return w;
		}
		static T WrapperFromType<T>(object objectToWrap, object wrapperContext) where T : Wrapper
		{
			return (T)(object)WrapperFromType(typeof(T), objectToWrap, wrapperContext);
		}


		/// <summary>
		/// Wraps lazily as the enumeration advances, with one context for all items. A null
		/// component yields null. An item whose wrapper is not a T throws InvalidCastException when
		/// reached. An unrecognised one throws InvalidOperationException, because throwIfNotFound
		/// keeps its default of true.
		/// </summary>
		public IEnumerable<T> CreateWrappers<T>(IEnumerable<object> components, object context) where T : Wrapper
		{
			foreach (var component in components)
			{
				yield return (T)CreateWrapper(component, context);
			}
		}

		/// <summary>
		/// Null input gives null. Checks run from specific to general and the first match wins, so
		/// a branch for a subtype must sit before any branch for its base type. When nothing
		/// matches, it throws InvalidOperationException, or returns null if throwIfNotFound is
		/// false.
		/// </summary>
		public object CreateWrapper(object component, object context = null, bool throwIfNotFound = true)
		{
			if (component == null) return null;
			object result;


			// An object that already carries a wrapper gets that same wrapper back, so repeated
			// calls create no duplicates. The context is filled in only when the wrapper has none,
			// so an existing context is kept.
			if (component is BriveVik.Common.ComponentModel.IWrapperObject && ((BriveVik.Common.ComponentModel.IWrapperObject)component).Wrapper != null)
			{
				var w = ((BriveVik.Common.ComponentModel.IWrapperObject)component).Wrapper;
				if (w is IWrapperContext && ((IWrapperContext)w).WrapperContext == null)
				{
					((IWrapperContext)w).WrapperContext = context;
				}
				return w;
			}
			if (component is BriveVik.Easymap.App.Doc.EMDocument)
			{
				return WrapperFromType<Document>(component, context);
			}
			if (component is BriveVik.Easymap.Controls.MapView)
			{
				return WrapperFromType<Sheet>(component, context);
			}
			if (component is BriveVik.Easymap.App.EMRegisteredCommand)
			{
				return WrapperFromType<Command>(component, context);
			}

			// Each helper returns null for components it does not recognise, so control falls
			// through to the next group.
			result = CreateWindowlessComponentWrapper(component, context);
			if (result != null) return result;
			result = CreateDataWrapper(component, context);
			if (result != null) return result;
			result = CreateAnalysisWrapper(component, context);
			if (result != null) return result;


			if (component is BriveVik.Maps.Providers.ILayerElement)
			{
				var ret = WrapperFromType<Mapping.LayerElement>(component, context);
				ret.UseWeakReference = false;
				return ret;
			}

			if (component is BriveVik.Easymap.App.Reporting.EMReportComponent)
				return WrapperFromType<Reports.Report>(component, context);

			if (component is BriveVik.Common.ComponentModel.ILTComponent)
			{
				return WrapperFromType<LTComponent>(component, context);
			}

			if (throwIfNotFound)
			{
				throw new InvalidOperationException();
			}
			return null;
		}


		/// <summary>
		/// Specific element, map, layer and legend types come first, and the WindowlessComponent
		/// base type is the final catch-all. Null comes back only for objects outside that
		/// hierarchy.
		/// </summary>
		private object CreateWindowlessComponentWrapper(object component, object context)
		{
			//in some cases the component is contained in a document but the context is sheet - normally the sheet will be the context
			// but some times it is not the case - so we fix the context
			if (component is BriveVik.WindowlessComponents.WindowlessComponent &&
					context is Document)
			{
				// Example: a component hosted on a sheet but passed with its Document as context
				// gets that Sheet as context instead. If no sheet is found, the ?? keeps the
				// Document.
				context = FindSheetForWindowlessComponent((Document)context, component as BriveVik.WindowlessComponents.WindowlessComponent) ?? context;
			}

			if (component is BriveVik.WindowlessComponents.Special.Predefined.Paper)
				return WrapperFromType<Elements.Paper>(component, context);

			if (component is BriveVik.Easymap.Controls.WindowlessComponents.EMTextElement)
			{
				return WrapperFromType<Elements.TextElement>(component, context);
			}
			if (component is BriveVik.Easymap.Controls.WindowlessComponents.EMDruckbereich)
			{
				return WrapperFromType<Elements.PrintArea>(component, context);
			}
			if (component is BriveVik.WindowlessComponents.Special.Predefined.Decoration.ImageElement)
			{
				return WrapperFromType<Elements.ImageElement>(component, context);
			}
			if (component is BriveVik.WindowlessComponents.Special.Predefined.Decoration.Arrow)
			{
				return WrapperFromType<Elements.Line>(component, context);
			}
			if (component is BriveVik.WindowlessComponents.Special.Predefined.Decoration.ScaleBar)
			{
				return WrapperFromType<Elements.ScaleBar>(component, context);
			}
			if (component is BriveVik.WindowlessComponents.Special.Predefined.Decoration.NorthernArrow)
			{
				return WrapperFromType<Elements.NorthArrow>(component, context);
			}
			if (component is BriveVik.WindowlessComponents.Special.Predefined.Lupe)
			{
				return WrapperFromType<Elements.InsetMap>(component, context);
			}

			if (component is BriveVik.Easymap.Controls.WindowlessComponents.EMSpecialRasterLayer)
				return WrapperFromType<Mapping.TileSetLayer>(component, context);

			if ((component as BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.GeographicLegendComponent) is var mapLeg && mapLeg != null)
			{
				HandleContentLegend(mapLeg, context);
				return WrapperFromType<Elements.Legend>(component, context);
			}
			if ((component as BriveVik.Maps.Analysis.LegendComponents.AnalysisLegendComponent) is var anaLeg && anaLeg != null)
			{
				HandleContentLegend(anaLeg, context);
				return WrapperFromType<Elements.AnalysisLegend>(component, context);
			}
			if (component is BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent)
			{
				return WrapperFromType<Elements.ReportElement>(component, context);
			}

			if (component is BriveVik.WindowlessComponents.Special.Predefined.GeographicArea)
			{
				return WrapperFromType<Mapping.Map>(component, context);
			}

			// IAnalysisLayer is tested before GeographicLayer, so an object matching both gets an
			// AnalysisLayer wrapper.
			if (component is BriveVik.Maps.Analysis.Layers.IAnalysisLayer)
			{
				return WrapperFromType<Analyse.AnalysisLayer>(component, context);
			}

			if (component is BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer)
			{
				return WrapperFromType<Mapping.MapLayer>(component, context);
			}

			if (component is BriveVik.WindowlessComponents.Special.Predefined.MapObjectWrapper)
			{
				return WrapperFromType<Mapping.LayerElementComponent>(component, context);
			}

			if (component is BriveVik.WindowlessComponents.WindowlessComponent)
			{
				return WrapperFromType<WindowlessComponent>(component, context);
			}

			return null;
		}

		/// <summary>
		/// Acts only on components without a Control. The document comes from a Document context or
		/// from a Sheet's Document. Any other context, or a component that is not in the content
		/// container, makes the method return without doing anything.
		/// </summary>
		private void HandleContentLegend(BriveVik.WindowlessComponents.WindowlessComponent wc, object context)
		{
			//inhaltslegenden muessen innerhalb eines WindowlessHostControl sein sonst funktionieren sie nicht richtig
			//Es kann zwar sein das der Kontext nicht die Karte ist sondern der Koponent in der Toolbox oder Component-Manager
			// gleitet wird und da ist er nicht in einem WHC. Das haben wir nun geloest in diesem Fall wird einfach ein WHC erstellt aber ohen Karte
			// notwendig fuer Reporting
			if (wc.Control != null)
				return;
			Document w = null;
			if (context is Document) w = (Document)context;
			if (context is Sheet) w = ((Sheet)context).Document;
			if (w == null) return;

			// The returned host proxy is discarded; the call is made only for its effect.
			if (w.EMDocument.NodeManager.ContentContainer.Items.Contains(wc))
			{
				//wired das das ueberhaupt funktioniert. soll ja eigentlich intern sein.
				w.EMDocument.NodeManager.ContentContainer.GetWindowlessHostProxyForComponent(wc, w.EMDocument.Form);
			}
		}


		/// <summary>
		/// Concrete data-source and provider types are tested before DataSourceBase and
		/// IDataProvider, so a specific provider gets its own wrapper instead of the generic
		/// DataProvider. Anything unmatched goes on to the display-format checks.
		/// </summary>
		private object CreateDataWrapper(object component, object context)
		{
			if (component is BriveVik.Data.Common.Views.IView)
				return WrapperFromType<Data.View>(component, context);
			if (component is BriveVik.Easymap.App.DataManager.EMDataSource)
				return WrapperFromType<Data.TableDataSource>(component, context);
			if (component is BriveVik.Data.Common.Views.IViewProperty)
				return WrapperFromType<Data.ViewDataSource>(component, context);
			if (component is BriveVik.Data.Common.DataSourceBase)
				return WrapperFromType<Data.DataSource>(component, context);
			if (component is BriveVik.Data.Common.Column)
				return WrapperFromType<Data.Column>(component, context);

			if (component is BriveVik.Data.Providers.ExcelDataProvider.ExcelDataProvider)
			{
				return WrapperFromType<Data.Provider.ExcelDataProvider>(component, context);
			}
			if (component is BriveVik.Data.Providers.AccessDataProvider.AccessDataProvider)
			{
				return WrapperFromType<Data.Provider.AccessDataProvider>(component, context);
			}
			if (component is BriveVik.Data.Providers.TextDataProvider.TextDataProvider)
			{
				return WrapperFromType<Data.Provider.TextDataProvider>(component, context);
			}
			if (component is BriveVik.Data.Providers.ClipboardDataProvider.ClipboardDataProvider)
			{
				return WrapperFromType<Data.Provider.ClipboardDataProvider>(component, context);
			}
			if (component is BriveVik.Data.Providers.ODBCDataProvider.ODBCDataProvider)
			{
				return WrapperFromType<Data.Provider.ODBCDataProvider>(component, context);
			}
			if (component is BriveVik.Data.Providers.SQLServerDataProvider.SQLServerDataProvider)
			{
				return WrapperFromType<Data.Provider.MSSQLDataProvider>(component, context);
			}
			if (component is BriveVik.Data.IDataProvider)
			{
				return WrapperFromType<Data.Provider.DataProvider>(component, context);
			}


			var result = CreateDisplayFormatWrapper(component, context);
			if (result != null) return result;

			return null;
		}

		/// <summary>
		/// Number and key settings get dedicated wrappers. Any other IFormatSetting, and any
		/// TypeConverter, gets the generic DisplayFormat wrapper.
		/// </summary>
		private object CreateDisplayFormatWrapper(object component, object context)
		{
			if (component is BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting)
			{
				return WrapperFromType<Data.DisplayFormat.NumberDisplayFormat>(component, context);
			}

			if (component is BriveVik.Data.FormatSettings.KeyFormatSetting)
			{
				return WrapperFromType<Data.DisplayFormat.KeyDisplayFormat>(component, context);
			}

			if (component is BriveVik.Data.IFormatSetting ||
				component is System.ComponentModel.TypeConverter)
			{
				return WrapperFromType<Data.DisplayFormat.DisplayFormat>(component, context);
			}

			return null;
		}

		/// <summary>
		/// The map-based and record-based symbol analyses share one SymbolAnalysis wrapper. The
		/// Analysis base type is the last fallback.
		/// </summary>
		private object CreateAnalysisWrapper(object component, object context)
		{
			if (component is BriveVik.Maps.Analysis.Common.IDiagramAnalysis)
			{
				return WrapperFromType<Analyse.ChartAnalysis>(component, context);
			}

			if (component is BriveVik.Maps.Analysis.Mapbased.Flaechenfaerbung)
			{
				return WrapperFromType<Analyse.AreaShadingAnalysis>(component, context);
			}
			if (component is BriveVik.Maps.Analysis.Mapbased.Symbolanalyse ||
				component is BriveVik.Maps.Analysis.Recordbased.Symbolanalyse)
			{
				return WrapperFromType<Analyse.SymbolAnalysis>(component, context);
			}

			if (component is BriveVik.Maps.Analysis.Analysis)
			{
				return WrapperFromType<Analyse.Analysis>(component, context);
			}
			return null;
		}

		/// <summary>
		/// Builds exactly a T without the type lookup. An attached wrapper is reused only when it
		/// already is a T. Unlike the instance method, this leaves the reused wrapper's context
		/// untouched.
		/// </summary>
		public static T CreateWrapper<T>(object objectToWrap, object context) where T : Wrapper
		{
			if (objectToWrap == null) return null;
			if (objectToWrap is BriveVik.Common.ComponentModel.IWrapperObject && ((BriveVik.Common.ComponentModel.IWrapperObject)objectToWrap).Wrapper != null)
			{
				var w = ((BriveVik.Common.ComponentModel.IWrapperObject)objectToWrap).Wrapper;
				if (w is T) return (T)(object)w;
			}
			return (T)(object)WrapperFromType(typeof(T), objectToWrap, context);
		}

		/// <summary>
		/// A PaperBasedContainerCtrl carrying a non-null Wrapper answers directly, and that wrapper
		/// must be a Sheet or the cast throws. Otherwise each sheet's MapContainer is compared by
		/// reference with the Control. Null results when the component, its Control or the document
		/// is null, or when no sheet matches.
		/// </summary>
		internal Sheet FindSheetForWindowlessComponent(Document document, BriveVik.WindowlessComponents.WindowlessComponent windowlessComponent)
		{
			if (windowlessComponent == null) return null;
			if (windowlessComponent.Control == null) return null;
			if ((windowlessComponent.Control as BriveVik.WindowlessComponents.Special.Special.PaperBasedContainerCtrl)?.Wrapper is object wrapper) return (Sheet)wrapper;

			//Wenn kein Sheet uebergeben wurde, dann koennen wir nach dem Sheet im du
			if (document == null) return null;
			foreach (Sheet sheet in document.Sheets)
			{
				if (sheet.MapView.MapContainer == windowlessComponent.Control)
					return sheet;
			}
			return null;

		}
	}
}
