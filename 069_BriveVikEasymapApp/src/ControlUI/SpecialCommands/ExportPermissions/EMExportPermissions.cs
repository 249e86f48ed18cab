using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Document.Licenses;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.Kartenexport;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Properties;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.ExportPermissions
{
	/// <summary>
	/// Decides per layer whether it may be exported, combining feature licences, the export format
	/// and the conversion rights of the underlying geography.
	/// </summary>
	class EMExportPermissions : IExportPermissions, IExportPermissions2
	{
		/// <summary>
		/// Filled once by the static constructor; stays null if creating the sample creator fails.
		/// </summary>
		static Type s_typeMelraniaCreator = null;
		static Type s_typeLttCreator = null;
		/// <summary>
		/// Evaluated on first use only, so the licence is read once per process.
		/// </summary>
		protected static Lazy<bool> s_allowMelraniaExport = new Lazy<bool>(
			() => FeatureLicenses.Current.IsFeatureLicensed("Kartenexport MELRANIA"));
		public static string SolidCaption = "Kartenexport";

		static EMExportPermissions()
		{
			// Finde raus, mit welchem Kartenexporttyp wir es zu tun haben.
			try
			{
				// A throwaway creator is built only to learn its runtime type, which is later
				// compared against the creator passed in.
				using (var creator = MelraniaFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(null)))
				{
					s_typeMelraniaCreator = creator.GetType();
				}
			}
			catch (Exception exc)
			{
				exc.TraceAndReportError();
			}
			try
			{
				using (var creator = LttFileFormat.Instance.CreateMapCreator(new MapCreatorCreationArgs(null)))
				{
					s_typeLttCreator = creator.GetType();
				}
			}
			catch (Exception exc)
			{
				exc.TraceAndReportError();
			}
		}

		bool m_bIsDmEdition;

		public EMExportPermissions(EMDocument doc)
		{
			var licinfo = EMApplication.Current.GetLicenseInfo(doc);
			m_bIsDmEdition = licinfo.Edition == EMApplication.EMEdition.DistrictManager;
		}

		private static bool IsNonMelraniaExport(IPhysicalMapCreator mapCreator)
		{
			// If both cached types are null and the creator is null, the types compare equal, so a
			// null creator then counts as an MELRANIA export.
			if (mapCreator?.GetType() == s_typeMelraniaCreator
				|| mapCreator?.GetType() == s_typeLttCreator
				)
			{
				return false;
			}
			return true;
		}

		private static bool IsMelraniaExport(IPhysicalMapCreator mapCreator)
		{
			if (mapCreator?.GetType() == s_typeMelraniaCreator
				|| mapCreator?.GetType() == s_typeLttCreator
				)
			{
				return true;
			}
			return false;
		}

		public bool IsAllowed(GeographicLayer gl, IPhysicalMapCreator mapCreator)
		{
			// Extended editing overrides every other rule below.
			if (AssemblyGlobalProperties.AllowExtendedEditing())
			{
				return true;
			}
			if (IsMelraniaExport(mapCreator) && !s_allowMelraniaExport.Value)
			{
				return false;
			}
			// Wenn es sich um eine MELRANIA-Ebene handelt, dann ergibt sich, ob eine Editierbar ist anhand der
			// Editierbarkeit der zugrundeliegenden Geogrundlage
			if (gl.LogicalLayer is MelraniaLogicalLayer ebene)
			{
				// Exporting an MELRANIA layer to a non-MELRANIA format needs EditableBausteine rights; a
				// missing geography blocks it.
				if (IsNonMelraniaExport(mapCreator))
				{
					if (ebene.Geographie == null
						|| ebene.Geographie.GetConversionRights() != BrinoVik.ConversionRights.EditableBausteine
						) return false;
				}
			}
			// Wenn es sich um eine Aggregationsebene handelt, dann ergibt sich, ob sie editierbar ist anhand der Editierbarkeit der Kartengrundlage
			if (gl.LogicalLayer is AggregationBaseLayer irgendwas)
			{
				IGeographicStructure gs = irgendwas.Structure == null ? null : irgendwas.Structure.RootLayer;
				if (gs is MelraniaLogicalLayer rootEbene)
				{
					// Aggregation layers are stricter only against EditableNichts, so any other
					// rights allow a non-MELRANIA export.
					if (IsNonMelraniaExport(mapCreator))
					{
						if (rootEbene.Geographie == null
							|| rootEbene.Geographie.GetConversionRights() == BrinoVik.ConversionRights.EditableNichts)
							return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// True when the area key resolves to exactly one root area, i.e. the district has a single
		/// base element.
		/// </summary>
		private static bool BestehtAusEinemGrundbaustein(AggregationStructure ast, object key)
		{
			return AggregationStructure.GetRootAreaKeysIn(ast, key,
				AggregationStructure.CheckAreaInFlags.CheckKeys | AggregationStructure.CheckAreaInFlags.CheckBefore)
				.Cast<object>()
				.Count()
				== 1;
		}

		private bool AggregatErfuelltExportbedingung(AggregationStructure ast)
		{
			if (ast == null)
			{
				return false;
			}
			// DBNull keys are skipped; an empty structure passes because All on no elements is
			// true.
			bool alleDistrikteHabenNachbarn = ast.Elements.Cast<ILayerElement>().Select(lel => lel.Key)
				.Where(key => !(key is System.DBNull))
				.All(key => !BestehtAusEinemGrundbaustein(ast, key));
			return alleDistrikteHabenNachbarn;
		}

		private object GetFirst1To1Key(AggregationStructure ast)
		{
			// Gives null when no such key exists; used only to name an example in the message.
			return ast.Elements.Cast<ILayerElement>().Select(lel => lel.Key)
				.Where(key => !(key is System.DBNull))
				.Where(key => BestehtAusEinemGrundbaustein(ast, key))
				.FirstOrDefault();
		}

		/// <summary>
		/// Second check, applied only when the root geography grants EditableDistrikte and the
		/// target is not MELRANIA.
		/// </summary>
		bool IExportPermissions2.IsAllowed(IWin32Window parent, GeographicLayer gl, IPhysicalMapCreator mapCreator)
		{
			if (!(gl.LogicalLayer is AggregationBaseLayer baseLayer))
				return true;
			if (!(baseLayer.Structure?.RootLayer is MelraniaLogicalLayer rootLayer))
				return true;
			// Beim MELRANIA-Export bestehen keine Exportbeschränkungen
			if (IsMelraniaExport(mapCreator))
				return true;

			if (rootLayer.Geographie == null
				|| rootLayer.Geographie.GetConversionRights() != BrinoVik.ConversionRights.EditableDistrikte)
				return true;

			// Bedingung prüfen, nämlich dass kein Distrikt nur aus einem Grundbaustein bestehen darf
			if (!AggregatErfuelltExportbedingung(baseLayer.Structure))
			{
				var key = GetFirst1To1Key(baseLayer.Structure);
				string message = string.Format(
					"Ebene kann nicht exportiert werden. Jeder Distrikt muss mindestens aus 2 Grundbausteinen bestehen.\n" +
					"(z.B. {0} {1} umfasst nur einen Grundbaustein)",
					baseLayer.GetEntityName(EntityNameArgs.Default), key);
				// Without a parent window there is nowhere to show the message, so the caller gets
				// an exception instead of false.
				if (parent == null)
				{
					throw new InvalidOperationException(message);
				}
				TraceHelper.DisplayHarmlessError(parent.ToIWindow(), message, SolidCaption);
				return false;
			}
			return true;
		}
	}
}
