/*
 * Base for connectors that watch a map component and build legend descriptions from it. Assigning
 * Provider runs a fixed sequence. First OnSetNewProvider may reject the value. Then
 * BeforeSetNewRoot unhooks the old provider, the field is swapped, AfterSetNewRoot hooks the new
 * one, and a change is raised. Each raised change increments a counter that consumers can poll
 * through GetChangeTrackId. Changed events from the provider reach subclasses through
 * OnStructuralChange. Invalidated events raise a change only when both ListenToInvalidatedEvent
 * and RaiseChangeAtInvalidation are true.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors
{
	/// <summary>
	/// Implementation des Legend-Connectors für Layer, die Legenden haben. </summary>
	public abstract class GenericMapLegendConnector : ILegendDescriptionSource, IXmlSerializable
	{
		public ILTComponent Provider
		{
			get
			{
				return _provider;
			}
			set
			{
				// Assigning the current provider again does nothing, so no handlers move and no
				// change is raised.
				if(Provider == value)
					return;

				// The order matters: BeforeSetNewRoot must still see the old _provider and
				// AfterSetNewRoot the new one.
				OnSetNewProvider(value);
				BeforeSetNewRoot();
				_provider = value;
				AfterSetNewRoot();
				RaiseDescriptionChanged();
			}
		}

		protected virtual void OnSetNewProvider(ILTComponent provider)
		{
		}

		/// <summary>
		/// Meistens hört man auf die Invalidated-Events, für bestimmte Themen jedoch muss ein Nicht-Invalidated-
		/// Event abgebildet werden.
		/// </summary>
		/// <returns>false, wenn man nicht auf Invalidated hören will</returns>
		protected virtual bool ListenToInvalidatedEvent
		{
			get
			{
				return true;
			}
		}

		protected virtual void BeforeSetNewRoot()
		{
			// Only providers that are WindowlessComponents get event hooks.
			// ListenToInvalidatedEvent must return the same value here as in AfterSetNewRoot, or
			// an Invalidated handler stays attached.
			var old = GetProviderWindowlessComponent();

			if(old != null)
			{
				if(ListenToInvalidatedEvent)
					old.Invalidated -= new InvalidateEventHandlerF(this.m_ga_Invalidated);
				old.Changed -= new LTComponentChangedEventHandler(this.ga_Changed);
			}
		}

		protected virtual void AfterSetNewRoot()
		{
			var newG = GetProviderWindowlessComponent();
			if(newG != null)
			{
				if(ListenToInvalidatedEvent)
					newG.Invalidated += new InvalidateEventHandlerF(this.m_ga_Invalidated);
				newG.Changed += new LTComponentChangedEventHandler(this.ga_Changed);
			}
		}

		/// <summary>
		/// Wird für <see cref="ILegendDescriptionSource.GetLegendDescription"/> als
		/// Hilfsmethode zum einfachen Nachrüsten weiterer Eigenschaften genutzt.
		/// </summary>
		protected virtual void AppendCommonProperties(ILegendDescription legendDescription)
		{
			if(legendDescription == null)
				return;
			// A null description is ignored, so callers may pass on a null result from
			// GetLegendDescription.
			LegendDescriptionExtensions.AddProviderInfos(legendDescription, this.Provider);
		}

		protected WindowlessComponent GetProviderWindowlessComponent()
		{
			return _provider as WindowlessComponent;
		}

		private ILTComponent _provider;

		public abstract DescriptionType GetLegendDescriptionType();
		public abstract ILegendDescription GetLegendDescription(LegendDescriptionArgs args);
		public event LegendDescriptionChangedEventHandler LegendDescriptionChanged;

		protected void RaiseDescriptionChanged()
		{
			// The counter advances even with no listener, so a caller polling GetChangeTrackId
			// still notices the change.
			_changeTrackId++;
			if(this.LegendDescriptionChanged == null)
				return;
			var args = new LegendDescriptionChangedArgs();
			this.LegendDescriptionChanged(this, args);
		}

		ulong _changeTrackId;

		public ulong GetChangeTrackId()
		{
			return _changeTrackId;
		}

		private bool m_gaInvalidating = false;

		private void m_ga_Invalidated(object sender, InvalidateEventArgsF e)
		{
			// Guards against re-entry: if the raised change causes another Invalidated on the
			// provider, that call returns at once instead of recursing.
			if(m_gaInvalidating == true)
				return;
			if(!RaiseChangeAtInvalidation) // v9.1.0: raisen verhindern
				return;
			// The assert is reached whenever a subclass leaves RaiseChangeAtInvalidation at its
			// default of true; both derived connectors here set it to false.
			TraceHelper.Assert(false, "Am Besten sollten Ableitungen immer RaiseChangeAtInvalidation=false setzen. Ist das hier wirklich nötig???", false);
			m_gaInvalidating = true;
			try
			{
				this.RaiseDescriptionChanged();
			}
			finally
			{
				m_gaInvalidating = false;
			}
		}

		private void ga_Changed(object sender, LTComponentChangedEventArgs e)
		{
			// Every Changed event is forwarded; subclasses filter by category in
			// OnStructuralChange.
			OnStructuralChange(e);
		}

		protected virtual void OnStructuralChange(LTComponentChangedEventArgs e)
		{
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Neither XML method is virtual; both delegate to the shared reader and writer helpers.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			helper.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteBaseClass(null);
		}

		/// <summary>
		/// True by default and read only by the Invalidated handler.
		/// </summary>
		[DefaultValue(true)]
		protected bool RaiseChangeAtInvalidation { get; set; } = true;
	}
}
