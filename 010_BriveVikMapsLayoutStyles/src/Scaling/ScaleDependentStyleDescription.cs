/*
 * Wraps a scale-dependent style so that changes to its scale range or visibility go through this
 * object. Each change calls the optional before handler, applies the value to the wrapped style,
 * then calls the optional after handler. Setting an unchanged value skips both handlers. Name,
 * Caption and Category come from the wrapped style, which must also implement IStyle.
 */
using BriveVik.Maps.Providers.SpecialSupports;
using System;

namespace BriveVik.Maps.Layout.Styles.Scaling
{
	public class ScaleDependentStyleDescription : IScaleDependentStyleDescription, IScaleDependentStyle
	{
		private readonly IScaleDependentStyle m_sds;
		private ScaleDependentStyleDescriptionUpdateHandler m_beforeUpdateAction;
		private ScaleDependentStyleDescriptionUpdateHandler m_afterUpdateAction;

		/// <summary>
		/// Throws ArgumentNullException for null sds and ArgumentException when sds is not an
		/// IStyle. Name falls back to the style's ToString when its Name is null.
		/// </summary>
		public ScaleDependentStyleDescription(IScaleDependentStyle sds)
		{
			if (sds == null)
				throw new ArgumentNullException();
			m_sds = sds;

			if (Style == null)
				throw new ArgumentException("sds muss IStyle implementieren.");
			Name = Style.Name;
			if (Name == null)
				Name = Style.ToString();
		}

		public ScaleDependentStyleDescription(IScaleDependentStyle sds, ScaleDependentStyleDescriptionUpdateHandler beforeUpdateAction, ScaleDependentStyleDescriptionUpdateHandler afterUpdateAction) : this(sds)
		{
			BeforeUpdateAction = beforeUpdateAction;
			AfterUpdateAction = afterUpdateAction;
		}

		public ScaleDependentStyleDescription(IScaleDependentStyle sds, ScaleDependentStyleDescriptionUpdateHandler beforeUpdateAction, ScaleDependentStyleDescriptionUpdateHandler afterUpdateAction, object tag) : this(sds, beforeUpdateAction, afterUpdateAction)
		{
			Tag = tag;
		}

		public IStyle Style
		{
			get { return m_sds as IStyle; }
		}

		#region IScaleDependentStyleDescription Members

		public object Tag { get; set; }

		public ScaleDependentStyleDescriptionUpdateHandler BeforeUpdateAction
		{
			get { return m_beforeUpdateAction; }
			set { m_beforeUpdateAction = value; }
		}

		public ScaleDependentStyleDescriptionUpdateHandler AfterUpdateAction
		{
			get { return m_afterUpdateAction; }
			set { m_afterUpdateAction = value; }
		}
		
		public string Name { get; internal set; }

		public string Caption
		{
			get { return Name; }
		}

		/// <summary>
		/// The checks run in this order, so a style implementing several of these interfaces gets
		/// the first match; any other style is Unknown.
		/// </summary>
		public ScaleDependentStyleCategories Category
		{
			get
			{
				if (Style is ILinearStyle)
					return ScaleDependentStyleCategories.Linear;
				else if (Style is IPunctiformStyle)
					return ScaleDependentStyleCategories.Punctiform;
				else if (Style is ITextualStyle)
					return ScaleDependentStyleCategories.Textual;
				else
					return ScaleDependentStyleCategories.Unknown;
			}
		}

		private void BeforeUpdate()
		{
			if (BeforeUpdateAction != null)
				BeforeUpdateAction(this, EventArgs.Empty);
		}
		private void AfterUpdate()
		{
			if (AfterUpdateAction != null)
				AfterUpdateAction(this, EventArgs.Empty);
		}

		#endregion

		#region IScaleDependentStyle Members

		public int ScaleDenominatorMin
		{
			get
			{
				return m_sds.ScaleDenominatorMin;
			}
			set
			{
				// An equal value returns early, so the handlers run only on a real change.
				if (m_sds.ScaleDenominatorMin == value)
					return;
				BeforeUpdate();
				m_sds.ScaleDenominatorMin = value;
				AfterUpdate();
			}
		}

		public int ScaleDenominatorMax
		{
			get
			{
				return m_sds.ScaleDenominatorMax;
			}
			set
			{
				if (m_sds.ScaleDenominatorMax == value)
					return;
				BeforeUpdate();
				m_sds.ScaleDenominatorMax = value;
				AfterUpdate();
			}
		}

		#endregion

		#region IStyleWithVisibility Members

		/// <summary>
		/// Virtual, so a subclass can report visibility support differently from the wrapped style.
		/// </summary>
		public virtual bool VisibilitySupported { get { return m_sds is IStyleWithVisibility; } }

		public bool Visible
		{
			get
			{
				IStyleWithVisibility sv = m_sds as IStyleWithVisibility;
				// A style without visibility support counts as visible. Setting Visible on such a
				// style does nothing and fires no handler.
				return sv == null || sv.Visible;
			}
			set
			{
				IStyleWithVisibility sv = m_sds as IStyleWithVisibility;
				if (sv != null && sv.Visible != value)
				{
					BeforeUpdate();
					sv.Visible = value;
					AfterUpdate();
				}
			}
		}
		#endregion
	}
}
