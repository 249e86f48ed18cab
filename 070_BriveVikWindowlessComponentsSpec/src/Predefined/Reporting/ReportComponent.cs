/*
 * Ties a master container to an iteration controller and persists both, together with a bag of
 * extended properties. Setting the controller rewires a property-change adapter, so property
 * changes on the controller resurface as foreign property changes of this component, and
 * subclasses can react through OnIterationControllerChanged. IsValid requires a master that is
 * neither null nor deleted and a valid controller. The XML methods handle the base data first,
 * then the extended properties, then the controller.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Projection;
using BriveVik.Common.PropertyGrid;
using BriveVik.Geometry;
using BriveVik.Common.Collections;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	[DefaultResourceClass(typeof(Reporting_Resources))]
	public class ReportComponent : LTComponent, IReport
	{
		WindowlessContainer m_master;
		IIterationController m_iterationController;

		public ReportComponent() : base()
		{
			// A new GUID as the name keeps each newly created report's name distinct from the
			// others.
			Name = Guid.NewGuid().ToString();
			Caption = Reporting_Resources.Report;
			IterationController = new InseldarstellungIterationController();
			ExtendedProperties = new PropertyBag();
		}
		public static IImage GetStaticIcon(IconProviderArgs args)
		{
			return IconHelper.GeticonFromXamlDef(typeof(ReportComponent).FullName, Properties.Resources.ReportXaml, args.Size, args.BackColor);
		}
		public WindowlessContainer Master
		{
			get
			{
				return m_master;
			}
			set
			{
				if (Master == value)
					return;
				var o = m_master;
				m_master = value;
				RaisePropertyChanged(nameof(Master), o, m_master);
			}
		}
		[LtNestedObject]
		public IIterationController IterationController
		{
			get
			{
				return m_iterationController;
			}
			set
			{
				if (IterationController == value)
					return;

				// The old adapter is unhooked and disposed before the swap, so changes on the old
				// controller no longer reach this component.
				if (m_psa != null)
				{
					m_psa.PropertyChanged -= OnIterationControllerPropertyChanged;
					m_psa.Dispose();
				}

				var o = m_iterationController;
				m_iterationController = value;

				// The hook runs after the field holds the new controller but before the change
				// notification goes out.
				OnIterationControllerChanged();

				RaisePropertyChanged(nameof(IterationController), o, m_iterationController);

				if (m_iterationController != null)
				{
					TraceHelper.Assert(m_iterationController is INotifyPropertyChanging, m_iterationController.GetType() + " implementiert INotifyPropertyChanging nicht! Somit können Eigneschaftsänderungen nicht überwacht werden.");
					TraceHelper.Assert(m_iterationController is INotifyPropertyChanged, m_iterationController.GetType() + " implementiert INotifyPropertyChanged nicht! Somit können Eigneschaftsänderungen nicht überwacht werden.");
				}
				// The adapter is recreated even when the new controller is null.
				m_psa = new PropertyChangeAdapter(m_iterationController);
				m_psa.PropertyChanged += OnIterationControllerPropertyChanged;

			}
		}
		private void OnIterationControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaiseForeignPropertyChanged(sender, e.PropertyName, null, null);
		}
		protected virtual void OnIterationControllerChanged()
		{
		}
		/// <summary>
		/// Every element index counts as contained unless a subclass narrows it.
		/// </summary>
		public virtual bool ContainsElement(uint index)
		{
			return true;
		}
		public bool IsValid()
		{
			if (Master.IsNullOrDeleted())
				return false;
			// A null controller counts as invalid.
			if (!(IterationController?.IsValid ?? false))
				return false;
			return true;
		}
		PropertyChangeAdapter m_psa;

		public PropertyBag ExtendedProperties { get; private set; }
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);
			xrh.ReadElements(base.ReadXml);
			ExtendedProperties = xrh.Read(nameof(ExtendedProperties), ExtendedProperties) as PropertyBag;
			// Assigned through the property, so the change adapter gets hooked to the loaded
			// controller.
			IterationController = xrh.Read(nameof(IterationController)) as IIterationController;
		}
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);
			xwh.WriteBaseClass(base.WriteXml);
			// An empty bag is not written at all.
			if (ExtendedProperties.Count > 0)
				xwh.Write(nameof(ExtendedProperties), ExtendedProperties);
			// A controller that does not implement IXmlSerializable is not persisted.
			var xml = IterationController as IXmlSerializable;
			if (xml != null)
				xwh.Write(nameof(IterationController), xml);
		}

	}
}
