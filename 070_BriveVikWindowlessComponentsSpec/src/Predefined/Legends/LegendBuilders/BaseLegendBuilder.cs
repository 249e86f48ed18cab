/*
 * Provides the shared base for legend builders, which fill a LegendComponent's grid of rows,
 * columns and child elements from a legend description. Subclasses supply the support check, the
 * requirements, Rebuild and InitDefaults. The base does several things: assigning a different
 * legend runs InitializeLegend; a flag makes sure a run of invalidations raises RebuildRequired
 * once; font changes resize rows and columns; and property-change events are forwarded.
 * InsertError replaces the whole grid with a single error cell, marks the children valid and then
 * asks the legend to rebuild.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders
{
	/// <summary>
	/// Bauen der Childs einer Legende. Diese Klasse ist die Basisklasse für alle neuen LegendBuilder. </summary>
	public abstract class BaseLegendBuilder : ILegendBuilder, INotifyPropertyChanging, INotifyPropertyChanged, IXmlSerializable, IBuilderTransformedDescriptionProvider
	{
		/// <summary>
		/// Assigning the legend it already holds does nothing; any other value, null included, is
		/// stored first and only then is InitializeLegend run, so overrides see the new legend
		/// through this property.
		/// </summary>
		public LegendComponent Legende
		{
			get
			{
				return _legende;
			}
			set
			{
				if(value == this.Legende)
					return;
				_legende = value;
				this.InitializeLegend();
			}
		}

		public abstract bool IsSupported(DescriptionType legendDescriptionTypes);

		/// <summary>
		/// Gibt zurück was ein builder zum Rebuild eines Descriptions benötigt.
		/// </summary>
		public abstract LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType);

		/// <summary>
		/// übergib hier alle Childs incl. Makros usw.
		/// </summary>
		public abstract void Rebuild(ILegendDescription description);

		/// <summary>
		/// <para>
		/// erzeuge passende/ind. Descriptions.
		/// versuche zu typisieren.
		/// </para>
		/// <para>
		/// hier kommt auch legende parameter rein wie zb anzahl category (aggregattypes)
		/// </para>
		/// </summary>
		public abstract void InitDefaults(ILegendDescription description, InitDefaultsModes mode);

		/// <summary>
		/// Unless overridden, initializing defaults asks for no statistics.
		/// </summary>
		public virtual LegendDescriptionRequirements GetInitDefaultsRequirements(DescriptionType legendDescriptionTypes)
		{
			return LegendDescriptionRequirements.NoStatistics;
		}

		public event EventHandler RebuildRequired;

		/// <summary>
		/// The builder is the sender and the arguments are empty; with no handler attached nothing
		/// happens.
		/// </summary>
		protected void RaiseRebuildRequired()
		{
			if(this.RebuildRequired != null)
				this.RebuildRequired(this, EventArgs.Empty);
		}

		/// <summary>
		/// Zeilenhöhen und Spaltenabstände werden an die Schrift angepasst.
		/// </summary>
		public virtual void ParentFontChanged()
		{
			// Legende must be set, since it is dereferenced without a check. Example: with a font
			// size of 10 every row prefers height 10 and every column gets a right padding of 5.
			foreach(GridRow row in this.Legende.Rows)
			{
				row.PreferredHeight = this.Legende.Font.Size;
			}
			foreach(GridColumn col in this.Legende.Columns)
			{
				col.PaddingRight = this.Legende.Font.Size / 2.0f;
			}
		}

		public virtual void SortOrderChanged()
		{
		}

		/// <summary>
		/// Icons,Drawings usw einfügen
		/// </summary>
		protected virtual void InitializeLegend()
		{
		}

		public event PropertyChangingEventHandler PropertyChanging;

		protected void RaisePropertyChanging(string propertyName)
		{
			this.RaisePropertyChanging(this, propertyName);
		}

		/// <summary>
		/// This overload lets a builder report a change on one of its parts, which then becomes the
		/// event sender instead of the builder.
		/// </summary>
		protected void RaisePropertyChanging(object changedComponent, string propertyName)
		{
			if(this.PropertyChanging == null)
				return;
			var args = new PropertyChangingEventArgs(propertyName);
			this.PropertyChanging(changedComponent, args);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			this.RaisePropertyChanged(this, propertyName);
		}

		protected void RaisePropertyChanged(object changedComponent, string propertyName)
		{
			if(this.PropertyChanged == null)
				return;
			var args = new PropertyChangedEventArgs(propertyName);
			this.PropertyChanged(changedComponent, args);
		}

		/// <summary>
		/// Returning null follows the IXmlSerializable convention of not supplying a schema here.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			// Virtual together with WriteXml, whose base version writes nothing, so derived
			// builders can persist their own settings.
			var helper = new Common.Xml.LTXmlReaderHelper(reader);
			helper.ReadElements(null);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
		}

		/// <summary>
		/// Backing field; assign through Legende so that InitializeLegend runs.
		/// </summary>
		private LegendComponent _legende;

		/// <summary>
		/// Until SetChildElementsValid is called, further invalidations return here, so three
		/// changes in a row raise RebuildRequired only once.
		/// </summary>
		protected void InvalidateChildElements()
		{
			if(this.ChildElementsAreInvalid)
				return;
			this.ChildElementsAreInvalid = true;
			this.RaiseRebuildRequired();
		}

		protected void SetChildElementsValid()
		{
			this.ChildElementsAreInvalid = false;
		}

		/// <summary>
		/// Only InvalidateChildElements and SetChildElementsValid change this; a builder clears it
		/// after refilling the legend, as InsertError does.
		/// </summary>
		protected bool ChildElementsAreInvalid
		{
			get;
			private set;
		}

		public string ErrorText
		{
			get; set;
		}

		protected virtual void InsertError()
		{
			// Without a legend there is no grid to show the error in.
			if(this.Legende == null)
				return;
			((WindowlessComponent)this.Legende).BeginInit();
			// The grid changes sit between BeginInit and EndInit, with EndInit in finally so the
			// legend leaves init mode even if a step throws.
			try
			{
				// At least one column is needed for the error cell at row 0, column 0; all
				// existing rows are discarded and one fresh row is added.
				this.Legende.EnsureColumnCount(1);
				this.Legende.Rows.Clear();
				bool isNew;
				var r = new GridRow();
				this.Legende.Rows.Add(r);
				LegendErrorElement c;
				// Obtains the error element for cell (0,0) and fills it with the builder's text,
				// the legend font and a brush in the legend's text color.
				c = this.Legende.GetSubItem<LegendErrorElement>(0, 0, out isNew);
				c.ErrorText = this.ErrorText;
				c.Font = this.Legende.Font;
				c.TextBrush = new SolidBrush(this.Legende.TextColor);
				this.Legende.SetChild(0, 0, c);
				// Starting at 1 keeps column 0, which holds the error, visible; with 3 columns,
				// columns 1 and 2 are hidden.
				for(int i = 1; i < this.Legende.Columns.Count; i++)
					this.Legende.Columns[i].Visible = false;
			}
			finally
			{
				((WindowlessComponent)this.Legende).EndInit();
			}

			// The children are marked valid before Legende.Rebuild, so the error layout counts as
			// the current content and a later InvalidateChildElements can raise RebuildRequired
			// again.
			SetChildElementsValid();
			Legende.Rebuild();
		}

		/// <summary>
		/// Damit man den Eindruck hat, das Original ist transformiert
		/// </summary>
		protected virtual ILegendDescription GetTransformedDescription(ILegendDescription originalDescription)
		{
			return originalDescription;
		}

		/// <summary>
		/// Explicit implementation, so interface callers reach the overridable protected method,
		/// which by default returns the original unchanged.
		/// </summary>
		ILegendDescription IBuilderTransformedDescriptionProvider.GetTransformedDescription(ILegendDescription originalDescription)
		{
			return GetTransformedDescription(originalDescription);
		}

		/// <summary>
		/// Returns null when the child does not implement ILegendEntryHitInfo, so callers must
		/// treat null as no hit; otherwise the child works out the hit info for the point.
		/// </summary>
		protected LegendBuilderHitInfo DelegateGetHitInfosForPointToChild(PointF pt, WindowlessComponent child)
		{
			var hi = child as ILegendEntryHitInfo;
			if(hi != null)
				return hi.GetHitInfosForPoint(pt);
			return null;
		}
	}
}
