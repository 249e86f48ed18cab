/*
 * Wraps an EMSimpleReport for a property grid: each editable property reads and writes straight
 * through to the report. The hidden enumerator properties supply the choices for the sheet, map
 * and layer pickers, which find them by the names given in their WindowlessComponentEnumerator
 * attributes. The static constructor registers the type with LtPropertySpecTypeDescriptionProvider
 * once, before the first instance is created.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;

namespace BriveVik.Easymap.App.Reporting.UI.Surrogates
{
	/// <summary>
	/// "Steuerung" page of a map based report of the older kind: the sheet, the map and the layer
	/// whose elements drive the pages, edited on the report itself.
	/// </summary>
	[DefaultResourceClass(typeof(Report_Resources))]
	internal class SteuerungEinstellungen
	{
		/// <summary>
		/// Must not be null, since every member reads through it.
		/// </summary>
		private readonly EMSimpleReport m_sr;

		static SteuerungEinstellungen()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(SteuerungEinstellungen));
		}

		public SteuerungEinstellungen(EMSimpleReport sr)
		{
			m_sr = sr;
		}

		/// <summary>
		/// Hidden from the grid but found by name through the "MasterEnumerator" string in
		/// EditMaster's attribute, so renaming it breaks the sheet list.
		/// </summary>
		[Browsable(false)]
		public IEnumerable MasterEnumerator
		{
			get { return m_sr.MasterEnumerator; }
		}

		[Browsable(false)]
		public IEnumerable GeographicAreaEnumerator
		{
			get { return m_sr.GeographicAreaEnumerator; }
		}

		[Browsable(false)]
		public IEnumerable<ILTComponent> IterationControllerEnumerator
		{
			get { return m_sr.IterationControllerEnumerator; }
		}

		/// <summary>
		/// The sheet can only be chosen while the report is not hosted by a windowless component.
		/// </summary>
		private bool AllowEditMaster
		{
			// Read through the Condition string "AllowEditMaster" on EditMaster, so its name must
			// stay in step with that string.
			get { return m_sr.WindowlessComponent == null; }
		}

		[WindowlessComponentEnumerator("MasterEnumerator")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(WindowlessComponentTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(WindowlessTypedComponentConverter<Paper>))]
		[CategoryRes("Bezug")]
		[LTPropertyRes("Blatt", "", Order = 31, Condition = "AllowEditMaster")]
		public WindowlessContainer EditMaster
		{
			get { return m_sr.EditMaster; }
			set { m_sr.EditMaster = value; }
		}

		[WindowlessComponentEnumerator("GeographicAreaEnumerator")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(WindowlessComponentTypeEditor), typeof(UITypeEditor))]
		[CategoryRes("Bezug")]
		[LTPropertyRes("Karte", "", Order = 32)]
		[TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicArea>))]
		public GeographicArea EditMap
		{
			get { return m_sr.EditMap; }
			set { m_sr.EditMap = value; }
		}

		/// <summary>
		/// The choices come from the report's IterationControllerEnumerator, while the converter
		/// treats the chosen component as a GeographicLayer.
		/// </summary>
		[WindowlessComponentEnumerator("IterationControllerEnumerator")]
		[TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicLayer>))]
		[RefreshProperties(RefreshProperties.All)]
		[CategoryRes("Bezug")]
		[LTPropertyRes("SteuerndeEbene", "", Order = 33)]
		[Editor(typeof(WindowlessComponentTypeEditor), typeof(UITypeEditor))]
		public WindowlessComponent ControllingLayer
		{
			get { return m_sr.ControllingLayer; }
			set { m_sr.ControllingLayer = value; }
		}
	}
}
