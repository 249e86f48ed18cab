using System;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using SelectTreeItem = BriveVik.Easymap.App.Dialogs.SelectTreeItem;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using PointF = BriveVik.Drawing.PointF;
using SizeF = BriveVik.Drawing.SizeF;
using RectangleF = BriveVik.Drawing.RectangleF;

namespace BriveVik.Easymap.App.Factories
{
	/// <summary>
	/// Base of the program's element factories: creates an element of ElementType (or of the type
	/// chosen for this run), gives it its control UI of ControlUIType in the document, places it in
	/// the container and, once inserted, applies the program's defaults (pen, fill, ...).
	/// </summary>
	public abstract class EMElementFactory<ElementType, ControlUIType> : ElementFactory, IEMDocumentProperty, IIconProvider, BriveVik.WindowlessComponents.Special.Special.Factories.IAddPropertySetter
		where ElementType : WindowlessComponent, new()
		where ControlUIType : IControlUI, new()
	{
		/// <summary>
		/// Type to create in this run instead of ElementType; cleared by ResetType.
		/// </summary>
		protected Type m_typeCreate;

		/// <summary>
		/// The control UI made for the element of the current run.
		/// </summary>
		protected ControlUIType m_ControlUI;

		/// <summary>
		/// Set by factories whose elements get no control UI of their own (the UI is made elsewhere
		/// or not at all).
		/// </summary>
		protected bool m_DoNotCreateControlUI;

		private object m_InnerObject;

		public EMDocument Document { get; set; }

		#region Hooks

		/// <summary>
		/// The type of the element to create.
		/// </summary>
		protected virtual Type GetTypeForCreation()
		{
			return m_typeCreate ?? typeof(ElementType);
		}

		protected void ResetType()
		{
			m_typeCreate = null;
		}

		/// <summary>
		/// Border given to new elements; null keeps the element's own.
		/// </summary>
		protected virtual Pen DefaultBorderPen
		{
			get { return null; }
		}

		/// <summary>
		/// Fill given to new elements; null keeps the element's own.
		/// </summary>
		protected virtual Brush DefaultFill
		{
			get { return null; }
		}

		protected virtual ControlUIType CreateControlUI()
		{
			return new ControlUIType();
		}

		/// <summary>
		/// Applies the program's defaults to a new element.
		/// </summary>
		protected virtual void InitWithAppDefaults(WindowlessComponent wc)
		{
			if (wc == null)
				return;
			Pen pen = DefaultBorderPen;
			// The settings' pen widths are points; the border takes them in its parent's coordinates, as
			// EMGeographicLayerFactory does.
			if (pen != null)
				wc.Border = LayoutMetricHelper.GetPointPenInCoords(pen, wc.Parent);
			Brush fill = DefaultFill;
			if (fill != null)
				wc.Fill = (Brush)fill.Clone();
		}

		/// <summary>
		/// Icon of the element type; null when the factory has none.
		/// </summary>
		protected virtual IImage InternalGetIcon(IconProviderArgs args)
		{
			return null;
		}

		public IImage GetIcon(IconProviderArgs args)
		{
			return InternalGetIcon(args);
		}

		#endregion

		#region Element selection

		/// <summary>
		/// Dialog to pick the document's object (of the given type) that the new element refers
		/// to.
		/// </summary>
		protected SelectTreeItem CreateElementSelectorDialog(Type type, string caption, string description, string title)
		{
			return CreateElementSelectorDialog(Document, new Type[] { type }, caption, description, title);
		}

		protected SelectTreeItem CreateElementSelectorDialog(EMDocument document, Type[] types, string caption, string description, string title)
		{
			return InitSelector(new SelectTreeItem(types, document), caption, description, title);
		}

		protected SelectTreeItem CreateElementSelectorDialog(IObjectNavigator navigator, Type[] types, string caption, string description, string title)
		{
			return InitSelector(new SelectTreeItem(types, navigator), caption, description, title);
		}

		private SelectTreeItem InitSelector(SelectTreeItem dlg, string caption, string description, string title)
		{
			dlg.Caption = caption;
			dlg.Description = description;
			dlg.Text = title;
			dlg.CaptionImageIconProvider = this;
			dlg.CurrentContainer = Document?.ActivePage?.MapContainer?.Root;
			return dlg;
		}

		#endregion

		private readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> m_propertySetters =
			new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>>();

		/// <summary>
		/// Records a value that each created element gets for the named property (e.g. the text of a
		/// pasted text element).
		/// </summary>
		public void AddPropertySetter(string propertyName, object value)
		{
			if (string.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException(nameof(propertyName));
			m_propertySetters.Add(new System.Collections.Generic.KeyValuePair<string, object>(propertyName, value));
		}

		private void ApplyPropertySetters(WindowlessComponent wc)
		{
			if (m_propertySetters.Count == 0)
				return;
			var props = System.ComponentModel.TypeDescriptor.GetProperties(wc);
			foreach (var setter in m_propertySetters)
			{
				var pd = props[setter.Key];
				if (pd == null || pd.IsReadOnly)
					continue;
				object value = setter.Value;
				if (value != null && !pd.PropertyType.IsInstanceOfType(value) && pd.Converter != null && pd.Converter.CanConvertFrom(value.GetType()))
					value = pd.Converter.ConvertFrom(value);
				pd.SetValue(wc, value);
			}
		}

		#region ElementFactory

		public override object Create(WindowlessComponentFactory factory)
		{
			Type t = GetTypeForCreation();
			WindowlessComponent wc = factory?.Create(t);
			if (wc == null)
				wc = (WindowlessComponent)Activator.CreateInstance(t);

			ApplyPropertySetters(wc);

			m_ControlUI = m_DoNotCreateControlUI ? default(ControlUIType) : CreateControlUI();
			if (m_ControlUI != null)
			{
				m_ControlUI.Document = Document;
				m_ControlUI.ControlName = wc.Name;
				Document?.ControlUIManager.ControlUIs.Add(m_ControlUI);
				if (Document != null)
					m_ControlUI.Bind(wc);
			}
			m_InnerObject = wc;
			return wc;
		}

		public override bool CanInsertInto(WindowlessContainer ce)
		{
			return ce != null;
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
		{
			return Insert(wc, ce, GetDefaultRootLocation(ce));
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin)
		{
			// A frame dragged in the insert mode (InsertNewObjectMode) places the element, not the point of the drop.
			if (UseInitialLocationOnly)
				Origin = InitalRootLocation.Location;
			SizeF size = UseInitialSizeOnly ? InitalRootLocation.Size : GetDefaultRootSize(ce);
			return Insert(wc, ce, new ParallelogramF(new RectangleF(Origin, size)));
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, ParallelogramF Rect)
		{
			if (wc == null || ce == null || !CanInsertInto(ce))
				return false;
			// Added with the rectangle (AddChild without one needs a location set), then placed in
			// root coordinates.
			ce.AddChild(wc, Rect);
			wc.RootLocation = Rect;
			return true;
		}

		public override bool CreateAndInsert(WindowlessContainer ce)
		{
			return CreateAndInsert(ce, GetDefaultRootLocation(ce));
		}

		public override bool CreateAndInsert(WindowlessContainer ce, PointF Origin)
		{
			if (ce == null || ce.Control == null)
				return false;
			WindowlessComponent wc = Create(ce.Control.Factory) as WindowlessComponent;
			if (wc == null)
				return false;
			// Inserted at the point, so factories that place their element themselves get it.
			return InsertAndFinish(wc, ce, () => Insert(wc, ce, Origin));
		}

		public override bool CreateAndInsert(WindowlessContainer ce, ParallelogramF par)
		{
			if (ce == null || ce.Control == null)
				return false;
			WindowlessComponent wc = Create(ce.Control.Factory) as WindowlessComponent;
			if (wc == null)
				return false;
			return InsertAndFinish(wc, ce, () => Insert(wc, ce, par));
		}

		/// <summary>
		/// Inserts, places, finishes and lays out the element (a legend builds its rows and cells at
		/// its layout) in one component action, recorded as one undo step "... einfügen" (as
		/// GeographicLayerFactory inserts a map, and AnalyseFactory an analysis): its undo deletes the
		/// element whole and its redo brings it back as it was, so the steps within are dropped.
		/// </summary>
		private bool InsertAndFinish(WindowlessComponent wc, WindowlessContainer ce, Func<bool> insert)
		{
			IInteractiveWindowlessHost host = ce.Control as IInteractiveWindowlessHost;
			host?.BeginComponentAction(EasyMapContainerCtrlUI.GetInsertUndoText(wc));
			try
			{
				host?.BeginComponentAction(null);
				try
				{
					if (!insert())
						return false;
					Finish(new object[] { wc });
					ce.Control.DoPerformLayout();
				}
				finally
				{
					host?.CancelComponentAction();
				}
				Document?.UndoManager?.AddUndoDirect(new UndoItems.CreateUndo(Document, wc, wc.Parent, false));
				return true;
			}
			finally
			{
				host?.EndComponentAction();
			}
		}

		/// <summary>
		/// Applies the program's defaults to the inserted elements.
		/// </summary>
		public override void Finish(object[] createdObjects)
		{
			base.Finish(createdObjects);
			if (createdObjects == null)
				return;
			foreach (object o in createdObjects)
			{
				WindowlessComponent wc = o as WindowlessComponent;
				if (wc != null && wc.GetType() == GetTypeForCreation())
					InitWithAppDefaults(wc);
			}
		}

		public override Type GetInnerType()
		{
			return GetTypeForCreation();
		}

		public override object InnerObject
		{
			get { return m_InnerObject; }
			set { m_InnerObject = value; }
		}

		#endregion
	}
}
