/*
 * Describes a map-based report. It holds a master container to be copied per page, the geographic
 * area whose view is iterated, a controller that enumerates elements, and an optional data source
 * with the column used to filter it per element. The reference-typed properties raise a
 * property-changed notification with the old and new values, and only when the value changes.
 * Display options cover how each element's surroundings are shown, scale, zooming and an indent
 * margin. Options, indent and filter column are persisted to XML with the base component state and
 * extended properties; master, area, controller and data source are not written here.
 */
using System;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	[DefaultResourceClass(typeof(Reporting_Resources))]
	public class SimpleReport : LTComponent, IMapBasedReportWithData, IIndentedReport
	{
		private WindowlessContainer m_master;
		private GeographicArea m_iterationArea;
		private IIterationController m_iterationController;

		private ILTComponent m_dataSource;
		private string m_dataFilterColumnName;

		public SimpleReport()
		{
			// Every new report gets a unique name from a fresh GUID.
			this.Name = Guid.NewGuid().ToString();
			this.Caption = Reporting_Resources.Report;
			this.UseInseldarstellung = SimpleReportUmgebungOptions.Hide;
			this.ScaleOptions = SimpleReportScaleOptions.UseMaxScale;
			this.ClipNoncartographicChilds = true;
			this.ClipAbweichendeInseldarstellungen = true;
			this.ZoomAfterInselChange = true;
			// The default controller has no layer, so IsValid returns false until a layer is
			// assigned.
			this.IterationController = new GeographicLayerIterationController();
			this.ExtendedProperties = new PropertyBag();
		}

		public WindowlessContainer Master
		{
			get { return this.m_master; }
			set
			{
				if (this.Master == value)
					return;

				WindowlessContainer oldValue = m_master;
				m_master = value;
				this.RaisePropertyChanged("Master", oldValue, this.m_master);
			}
		}

		public GeographicArea IterationArea
		{
			get
			{
				return this.m_iterationArea;
			}
			set
			{
				if (this.IterationArea == value)
					return;

				GeographicArea oldValue = this.m_iterationArea;
				this.m_iterationArea = value;
				this.RaisePropertyChanged("IterationArea", oldValue, this.m_iterationArea);
			}
		}

		public IIterationController IterationController
		{
			get
			{
				return this.m_iterationController;
			}
			set
			{
				if (this.IterationController == value)
					return;

				IIterationController oldValue = this.m_iterationController;
				this.m_iterationController = value;
				this.RaisePropertyChanged("IterationController", oldValue, this.m_iterationController);
			}
		}

		/// <summary>
		/// The base implementation includes every element. The generator combines this with the
		/// controller's displayability when it builds its page list.
		/// </summary>
		public virtual bool ContainsElement(uint index)
		{
			return true;
		}

		[CategoryRes("ReportBasisEigenschaften")]
		[LTPropertyRes("Umgebung")]
		public SimpleReportUmgebungOptions UseInseldarstellung { get; set; }

		[CategoryRes("ReportBasisEigenschaften")]
		[LTPropertyRes("Massstab")]
		public SimpleReportScaleOptions ScaleOptions { get; set; }

		[CategoryRes("ReportBasisEigenschaften")]
		[LTPropertyRes("ZoomNachInseldarstellung")]
		public bool ZoomAfterInselChange { get; set; }

		public bool ClipNoncartographicChilds { get; set; }

		public bool ClipAbweichendeInseldarstellungen { get; set; }

		[CategoryRes("Randzugabe")]
		[LTPropertyRes("Wert")]
		public float IndentValue { get; set; }

		[CategoryRes("Randzugabe")]
		[LTPropertyRes("Einheit")]
		public MarginUnit IndentUnit { get; set; }

		/// <summary>
		/// The generator reports zero pages and refuses to create any unless this returns true.
		/// </summary>
		public bool IsValid()
		{
			if (this.Master == null || this.Master.Deleted)
				return false;

			if (this.IterationArea == null || this.IterationArea.Deleted)
				return false;

			if (this.IterationController == null || !this.IterationController.IsValid)
				return false;

			return true;
		}

		public ILTComponent DataSource
		{
			get
			{
				return this.m_dataSource;
			}
			set
			{
				if (this.DataSource == value)
					return;

				ILTComponent oldValue = this.m_dataSource;
				this.m_dataSource = value;
				this.RaisePropertyChanged("DataSource", oldValue, this.m_dataSource);
			}
		}

		public string DataFilterColumnName
		{
			get { return this.m_dataFilterColumnName; }
			set
			{
				if (this.DataFilterColumnName == value)
					return;

				string oldValue = m_dataFilterColumnName;
				m_dataFilterColumnName = value;
				this.RaisePropertyChanged("DataFilterColumnName", oldValue, this.m_dataFilterColumnName);
			}
		}

		public PropertyBag ExtendedProperties
		{
			get;
			private set;
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);
			this.UseInseldarstellung = hlp.GetEnumValue<SimpleReportUmgebungOptions>("UseInseldarstellung", this.UseInseldarstellung);
			// ScaleOptions and IndentUnit are read without passing the current value as the
			// fallback.
			this.ScaleOptions = hlp.GetEnumValue<SimpleReportScaleOptions>("ScaleOptions");

			this.ZoomAfterInselChange = hlp.GetAttribute("ZoomAfterInselChange", this.ZoomAfterInselChange);
			this.IndentValue = hlp.GetAttribute("IndentValue", IndentValue);

			this.IndentUnit = hlp.GetEnumValue<MarginUnit>("IndentUnit");

			this.DataFilterColumnName = hlp.GetAttribute("DataFilterColumnName", this.DataFilterColumnName);

			// Base component state is read after the attributes and before ExtendedProperties,
			// matching the order WriteXml uses.
			hlp.ReadElements(base.ReadXml);

			this.ExtendedProperties = (hlp.Read("ExtendedProperties", this.ExtendedProperties) as PropertyBag);
		}

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);

			hlp.WriteEnumValue<SimpleReportUmgebungOptions>("UseInseldarstellung", this.UseInseldarstellung);
			
			hlp.WriteEnumValue<SimpleReportScaleOptions>("ScaleOptions", this.ScaleOptions);

			hlp.WriteAttributeString("ZoomAfterInselChange", this.ZoomAfterInselChange);
			hlp.WriteAttributeString("IndentValue", this.IndentValue);
			hlp.WriteEnumValue<MarginUnit>("IndentUnit", this.IndentUnit);

			hlp.WriteAttributeString("DataFilterColumnName", this.DataFilterColumnName);

			hlp.WriteBaseClass(base.WriteXml);

			if (this.ExtendedProperties.Count > 0)
				hlp.Write("ExtendedProperties", this.ExtendedProperties);
		}
	}
}
