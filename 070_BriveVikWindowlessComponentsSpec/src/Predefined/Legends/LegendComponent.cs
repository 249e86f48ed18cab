using System;
using System.Collections.Generic;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	/// <summary>
	/// A legend: a <see cref="HeaderedGrid"/> whose rows and cells are built by an
	/// <see cref="ILegendBuilder"/> from the description that an <see cref="ILegendDescriptionSource"/>
	/// delivers for the <see cref="LegendProvider"/> (a layer, an analysis, a diagram).
	/// The legend is rebuilt at the next layout pass whenever the provider, the source, the
	/// builder or the description changes.
	/// </summary>
	public class LegendComponent : HeaderedGrid, IScriptingContextProviderProperty, IBoundLegendVisibilityControllerProperty
	{
		#region Constructors

		public LegendComponent()
		{
			Caption = Properties.Resources.Legende;
			m_visibilityController = InternalCreateVisibilityController();
			if (m_visibilityController != null)
			{
				m_visibilityController.LegendComponent = this;
			}
			FontChanged += LegendComponent_FontChanged;
		}

		#endregion

		#region Events

		/// <summary>Raised before the builder rebuilds the legend.</summary>
		public event EventHandler BeginBuild;

		/// <summary>Raised after the builder rebuilt the legend (also after a failed build).</summary>
		public event EventHandler EndBuild;

		/// <summary>Raised by <see cref="CreateScriptingContext"/>; handlers may replace the context.</summary>
		public event ScriptingContextCreatingEventHandler ScriptingContextCreating;

		#endregion

		#region Provider, source and builder

		private ILTComponent m_legendProvider;

		/// <summary>
		/// The component the legend describes. It is handed on to the
		/// <see cref="LegendDescriptionSource"/> as its provider.
		/// </summary>
		public ILTComponent LegendProvider
		{
			get
			{
				return m_legendProvider;
			}
			set
			{
				if (ReferenceEquals(m_legendProvider, value))
					return;

				var old = m_legendProvider;
				if (old != null)
				{
					old.Changed -= LegendProvider_Changed;
				}
				m_legendProvider = value;
				if (m_legendProvider != null)
				{
					m_legendProvider.Changed += LegendProvider_Changed;
				}
				if (m_legendDescriptionSource != null)
				{
					m_legendDescriptionSource.Provider = m_legendProvider;
				}
				RaisePropertyChanged(nameof(LegendProvider), old, m_legendProvider);
				InvalidateLegend();
			}
		}

		private ILegendDescriptionSource m_legendDescriptionSource;

		/// <summary>
		/// Delivers the description the builder turns into rows and cells.
		/// </summary>
		public ILegendDescriptionSource LegendDescriptionSource
		{
			get
			{
				return m_legendDescriptionSource;
			}
			set
			{
				if (ReferenceEquals(m_legendDescriptionSource, value))
					return;

				var old = m_legendDescriptionSource;
				if (old != null)
				{
					old.LegendDescriptionChanged -= LegendDescriptionSource_LegendDescriptionChanged;
				}
				m_legendDescriptionSource = value;
				if (m_legendDescriptionSource != null)
				{
					m_legendDescriptionSource.Provider = m_legendProvider;
					m_legendDescriptionSource.LegendDescriptionChanged += LegendDescriptionSource_LegendDescriptionChanged;
				}
				RaisePropertyChanged(nameof(LegendDescriptionSource), old, m_legendDescriptionSource);
				InvalidateLegend();
			}
		}

		private ILegendBuilder m_legendBuilder;

		/// <summary>
		/// Builds the rows and cells of the legend from the current description.
		/// </summary>
		public ILegendBuilder LegendBuilder
		{
			get
			{
				return m_legendBuilder;
			}
			set
			{
				if (ReferenceEquals(m_legendBuilder, value))
					return;

				var old = m_legendBuilder;
				if (old != null)
				{
					old.RebuildRequired -= LegendBuilder_RebuildRequired;
					if (old.Legende == this)
					{
						old.Legende = null;
					}
				}
				m_legendBuilder = value;
				if (m_legendBuilder != null)
				{
					m_legendBuilder.Legende = this;
					m_legendBuilder.RebuildRequired += LegendBuilder_RebuildRequired;
				}
				RaisePropertyChanged(nameof(LegendBuilder), old, m_legendBuilder);
				InvalidateLegend();
			}
		}

		/// <summary>
		/// True when the builder can show the kind of description the current source delivers
		/// (directly or through one of the alternate description types).
		/// </summary>
		public bool CanUseBuilder(ILegendBuilder legendBuilder)
		{
			if (legendBuilder == null)
				return false;

			var type = LegendDescriptionSource?.GetLegendDescriptionType();
			if (type == null || type == DescriptionType.Invalid)
				return false;

			if (legendBuilder.IsSupported(type))
				return true;

			foreach (var alternate in GetAlternateDescriptionTypes())
			{
				if (legendBuilder.IsSupported(alternate))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Lets the builder take its defaults from the current description.
		/// </summary>
		public void InitBuilderDefaults(InitDefaultsModes mode)
		{
			var builder = LegendBuilder;
			if (builder == null)
				return;

			var type = LegendDescriptionSource?.GetLegendDescriptionType() ?? DescriptionType.Invalid;
			var description = GetCurrentLegendDescription(true, builder.GetInitDefaultsRequirements(type));
			builder.InitDefaults(description, mode);
			InvalidateLegend();
		}

		#endregion

		#region Description

		/// <summary>
		/// Returns the description for the current builder. When the builder cannot show the
		/// type the source delivers, the first alternate type it supports is asked for.
		/// </summary>
		public ILegendDescription GetCurrentLegendDescription(bool allowUseCache = true, LegendDescriptionRequirements requirements = LegendDescriptionRequirements.Default)
		{
			var source = LegendDescriptionSource;
			if (source == null)
				return null;

			var builder = LegendBuilder;
			if (builder != null)
			{
				var type = source.GetLegendDescriptionType();
				if (type != null && type != DescriptionType.Invalid && !builder.IsSupported(type))
				{
					foreach (var alternate in GetAlternateDescriptionTypes())
					{
						if (!builder.IsSupported(alternate))
							continue;
						var alternateDescription = GetAlternateDescription(alternate, requirements);
						if (alternateDescription != null)
							return alternateDescription;
					}
				}
			}

			return source.GetLegendDescription(new LegendDescriptionArgs(requirements, allowUseCache));
		}

		/// <summary>
		/// Returns a description of the given alternate type; null when the source cannot
		/// convert its description.
		/// </summary>
		protected virtual ILegendDescription GetAlternateDescription(DescriptionType alternateDescriptionType, LegendDescriptionRequirements requirements)
		{
			return null;
		}

		/// <summary>
		/// The description types this legend can convert its source's description into.
		/// </summary>
		protected virtual IEnumerable<DescriptionType> GetAlternateDescriptionTypes()
		{
			yield break;
		}

		/// <summary>
		/// Called with every description the legend fetched for a rebuild, before the builder
		/// uses it.
		/// </summary>
		protected virtual void OnGotNewDescription(ILegendDescription description, LegendDescriptionRequirements legendDescriptionRequirements)
		{
		}

		#endregion

		#region Building

		private bool m_bLegendInvalid = true;
		private bool m_bBuilding;

		/// <summary>
		/// Marks the legend for a rebuild at the next layout pass.
		/// </summary>
		protected void InvalidateLegend()
		{
			m_bLegendInvalid = true;
			if (Initializing)
				return;
			InvalidateLayout();
			Invalidate();
		}

		protected override bool OnPerformLayout()
		{
			if (m_bLegendInvalid && !m_bBuilding)
			{
				RebuildLegend();
			}
			return base.OnPerformLayout();
		}

		/// <summary>
		/// Fetches the description and lets the builder rebuild the rows and cells now. A failing
		/// build shows the error text in the legend instead.
		/// </summary>
		public void RebuildLegend()
		{
			m_bLegendInvalid = false;
			var builder = LegendBuilder;
			if (builder == null || m_bBuilding || Deleted)
				return;

			m_bBuilding = true;
			BeginBuild?.Invoke(this, EventArgs.Empty);
			try
			{
				var type = LegendDescriptionSource?.GetLegendDescriptionType() ?? DescriptionType.Invalid;
				var requirements = builder.GetRebuildRequirements(type);
				var description = GetCurrentLegendDescription(true, requirements);
				OnGotNewDescription(description, requirements);
				builder.Rebuild(description);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
				var errorBuilder = new ErrorLegendBuilder(ex.Message);
				errorBuilder.Legende = this;
				errorBuilder.Rebuild(null);
				errorBuilder.Legende = null;
			}
			finally
			{
				m_bBuilding = false;
				EndBuild?.Invoke(this, EventArgs.Empty);
			}
		}

		protected override void OnSortOrderChanged()
		{
			base.OnSortOrderChanged();
			LegendBuilder?.SortOrderChanged();
		}

		private void LegendComponent_FontChanged(object sender, EventArgs e)
		{
			LegendBuilder?.ParentFontChanged();
		}

		private void LegendBuilder_RebuildRequired(object sender, EventArgs e)
		{
			InvalidateLegend();
		}

		private void LegendDescriptionSource_LegendDescriptionChanged(object sender, LegendDescriptionChangedArgs e)
		{
			InvalidateLegend();
		}

		private void LegendProvider_Changed(object sender, LTComponentChangedEventArgs e)
		{
			m_visibilityController?.InformMasterChanged(e);
			if ((e.Category & ChangeCategory.DeleteStateChanged) == ChangeCategory.DeleteStateChanged)
			{
				Invalidate();
			}
		}

		public override void EndInit()
		{
			base.EndInit();
			if (m_bLegendInvalid && !Initializing)
			{
				InvalidateLayout();
			}
		}

		#endregion

		#region Scripting

		private Func<IScriptingContext> m_defaultContextProvider;

		/// <summary>
		/// Sets the factory for the legend's own scripting context (bound through
		/// <see cref="ScriptingContextProvider"/>).
		/// </summary>
		public void SetDefaultContextProvider(Func<IScriptingContext> contextFactory)
		{
			m_defaultContextProvider = contextFactory;
			ScriptingContextProvider = contextFactory == null ? null : new DefaultScriptingContextProvider(contextFactory);
		}

		/// <summary>
		/// The provider of the legend's own scripting context, used by the entry contexts.
		/// </summary>
		public IScriptingContextProvider ScriptingContextProvider { get; set; }

		/// <summary>
		/// Hands a freshly created entry context to the <see cref="ScriptingContextCreating"/>
		/// handlers, which may replace it, and returns the result.
		/// </summary>
		public IScriptingContext CreateScriptingContext(IScriptingContext scriptingContext)
		{
			var handler = ScriptingContextCreating;
			if (handler == null)
				return scriptingContext;

			var args = new ScriptingContextCreatingEventArgs(scriptingContext);
			handler(this, args);
			return args.ScriptingContext;
		}

		#endregion

		#region Visibility

		private readonly LegendComponentVisibilityController m_visibilityController;

		protected virtual LegendComponentVisibilityController InternalCreateVisibilityController()
		{
			return new LegendComponentVisibilityController();
		}

		BaseBoundLegendVisibilityController IBoundLegendVisibilityControllerProperty.GetBoundLegendVisibilityController()
		{
			return m_visibilityController;
		}

		protected override bool ForceHide()
		{
			bool ret = base.ForceHide();
			if (m_visibilityController != null)
				return m_visibilityController.ForceHide(ret);
			return ret;
		}

		#endregion

		#region Dispose

		public override void Dispose()
		{
			FontChanged -= LegendComponent_FontChanged;
			LegendProvider = null;
			LegendDescriptionSource = null;
			if (m_legendBuilder != null)
			{
				m_legendBuilder.RebuildRequired -= LegendBuilder_RebuildRequired;
			}
			BeginBuild = null;
			EndBuild = null;
			ScriptingContextCreating = null;
			base.Dispose();
		}

		#endregion

		#region IXmlSerializable

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteBaseClass(base.WriteXml);
			helper.Write("LegendBuilder", m_legendBuilder as System.Xml.Serialization.IXmlSerializable);
			helper.Write("LegendDescriptionSource", m_legendDescriptionSource as System.Xml.Serialization.IXmlSerializable);
			helper.Write("VisController", m_visibilityController, LTXmlWriterHelper.WriteOptions.OmitType());
		}

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			if (m_visibilityController != null)
			{
				helper.AddCustomHandler("VisController", m_visibilityController.ReadXml);
			}
			helper.ReadElements(base.ReadXml);

			var builder = helper.Read<ILegendBuilder>("LegendBuilder", null);
			if (builder != null)
			{
				LegendBuilder = builder;
			}
			var source = helper.Read<ILegendDescriptionSource>("LegendDescriptionSource", null);
			if (source != null)
			{
				LegendDescriptionSource = source;
			}
		}

		#endregion
	}
}
