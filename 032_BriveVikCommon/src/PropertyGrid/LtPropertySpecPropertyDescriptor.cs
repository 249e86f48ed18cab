/*
 * Wraps an existing property descriptor so a property grid shows names, descriptions and
 * categories from LTProperty and CategoryRes attributes on the wrapped descriptor, and falls back
 * to the wrapped descriptor's own values when those attributes are absent. GetValue drives the
 * read-only logic. Each uncached read recomputes the state through CalcReadOnly, and IsReadOnly
 * reports that state and records it as the last one reported. A later CalcReadOnly that finds a
 * different state raises the value-changed handler for the component. Values are cached per
 * component when the LTProperty asks for it, and SetValue clears that cache.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using BriveVik.Common.Translation;
using System.Drawing.Design;

namespace BriveVik.Common.PropertyGrid
{
	[DebuggerDisplay(@"{GetType().Name} '{Name}'")]
	public class LtPropertySpecPropertyDescriptor : PropertyDescriptor
	{
		public LtPropertySpecPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
			: base(basePropertyDescriptor)
		{
			this.basePropertyDescriptor = basePropertyDescriptor;
		}

		protected PropertyDescriptor basePropertyDescriptor;
		public PropertyDescriptor BasePropertyDescriptor
		{
			get { return this.basePropertyDescriptor; }
		}

		public override AttributeCollection Attributes
		{
			get { return basePropertyDescriptor.Attributes; }
		}

		public override bool CanResetValue(object component)
		{
			return this.basePropertyDescriptor.CanResetValue(component);
		}

		public override Type ComponentType
		{
			get { return this.basePropertyDescriptor.ComponentType; }
		}

		/// <summary>
		/// Returns the first attribute that TypeHelpers.MatchType pairs with LTProperty, cast with
		/// as, so a match that is not really an LTProperty yields null just like no match.
		/// </summary>
		protected internal LTProperty GetLtProperty()
		{
			foreach (Attribute att in basePropertyDescriptor.Attributes)
			{
				if (Utilities.TypeHelpers.MatchType(att.GetType(), typeof(LTProperty)))
				{
					return att as LTProperty;
				}
			}

			return null;
		}

		internal static CategoryRes GetCategoryRes(AttributeCollection attribs)
		{
			foreach (Attribute att in attribs)
			{

				if (Utilities.TypeHelpers.MatchType(att.GetType(), typeof(CategoryRes)))
				{
					return att as CategoryRes;
				}
			}

			return null;
		}

		protected internal CategoryRes GetCategoryRes()
		{
			return GetCategoryRes(basePropertyDescriptor.Attributes);
		}

		public override string DisplayName
		{
			get
			{
				LTProperty ltProperty = GetLtProperty();
				if (ltProperty == null)
				{
					return this.basePropertyDescriptor.DisplayName;
				}
				
				return ltProperty.GetUserDisplayName(ComponentType);
			}
		}

		protected internal void InitCategory()
		{
			string s = this.Category;		
		}

		/// <summary>
		/// Precedence is a CategoryRes attribute first, then a non-empty LTProperty.Category, then
		/// the wrapped descriptor's category; an empty string counts as unset.
		/// </summary>
		public override string Category
		{
			get
			{
				CategoryRes categoryRes = this.GetCategoryRes();

				if (categoryRes != null)
				{
					return categoryRes.GetCategory(this.ComponentType);
				}

				LTProperty p = GetLtProperty();

				if (p == null || p.Category == null || p.Category.Length == 0)
				{
					return this.basePropertyDescriptor.Category;
				}
				else
				{
					return p.Category;
				}
			}
		}

		public override string Description
		{
			get
			{
				LTProperty ltProperty = GetLtProperty();
				if (ltProperty == null)
				{
					return this.basePropertyDescriptor.Description;
				}
				return ltProperty.GetUserDisplayDescription(ComponentType);
			}
		}
		public int Order
		{
			get
			{
				LTProperty ltProperty = this.GetLtProperty();
				if (ltProperty == null)
				{
					return 0;
				}
				return ltProperty.Order;
			}
		}

		public bool CacheValues
		{
			get
			{
				LTProperty ltProperty = this.GetLtProperty();
				if (ltProperty == null)
				{
					return false;
				}
				else
				{
					return ltProperty.CacheValues;
				}
			}
		}

		/// <summary>
		/// m_bReadOnly is the state last computed by CalcReadOnly; m_bReadOnlyPrev is what
		/// IsReadOnly last reported and stays null until IsReadOnly is first read, so no change
		/// event fires before a state has been reported.
		/// </summary>
		private bool m_bReadOnly;
		private bool? m_bReadOnlyPrev;

		// Zusatzabfragen für ReadOnly-States:
		public void CalcReadOnly(object component)
		{
			// only set the state if instance is not null.
			if (component == null)
				return;

			LTProperty ltProperty = GetLtProperty();

			// GetProperty by name throws AmbiguousMatchException when several properties share the
			// name; the empty catch then leaves m_bReadOnly at its previous value.
			try
			{
				// Base-ReadOnly
				PropertyInfo pInfo = component.GetType().GetProperty(Name);

				if (pInfo != null && pInfo.CanWrite == false)
					m_bReadOnly = true;
				else
					m_bReadOnly = false;
			}
			catch
			{
			}


			// LTProperty ReadOnly:
			if (ltProperty != null && ltProperty.Condition != null && m_bReadOnly == false)
			{
				// The condition is evaluated only when reflection found the property writable, and
				// any state other than WriteAble makes it read-only.
				LTProperty.PropertyStates states = LTProperty.CheckCondition(ltProperty, component);
				if (states == LTProperty.PropertyStates.WriteAble)
					m_bReadOnly = false;
				else
					m_bReadOnly = true;
			}


			// The event fires only on a change from the last reported state, for example when
			// IsReadOnly last returned false and the condition now yields read-only.
			if (m_bReadOnlyPrev.HasValue && m_bReadOnlyPrev.Value != m_bReadOnly)
			{
				// Fire ValueChanged Event:
				EventHandler eh = GetValueChangedHandler(component);

				if (eh != null)
				{
					eh(component, EventArgs.Empty);
				}
			}
		}

		private object m_LastComponent;
		private object m_LastValue;

		public void InvalidateLastValue()
		{
			m_LastComponent = null;
			m_LastValue = null;
		}

		public override object GetValue(object component)
		{
			if (component == null)
			{
				return null;
			}


			// The cache matches by reference, and a hit also skips CalcReadOnly, so the read-only
			// state is not refreshed while the same component keeps being read.
			if (CacheValues && component != null && component == m_LastComponent)
			{
				return m_LastValue;
			}

			// CheckReadOnly
			this.CalcReadOnly(component);

			// Get Value
			object value = basePropertyDescriptor.GetValue(component);

			if (CacheValues)
			{
				this.m_LastComponent = component;
				m_LastValue = value;
			}
			else
			{
				this.m_LastComponent = null;
				m_LastValue = null;
			}

			return value;
		}

		public override bool IsReadOnly
		{
			get
			{
				if (this.basePropertyDescriptor.IsReadOnly == true)
				{
					return true;
				}
				else
				{
					this.m_bReadOnlyPrev = this.m_bReadOnly;
					return this.m_bReadOnly;

				}
			}
		}

		public override string Name
		{
			get
			{
				return basePropertyDescriptor.Name;
			}
		}

		public override Type PropertyType
		{
			get
			{
				return basePropertyDescriptor.PropertyType;
			}
		}

		public override void ResetValue(object component)
		{
			basePropertyDescriptor.ResetValue(component);
		}

		public override bool ShouldSerializeValue(object component)
		{
			if (component == null)
			{
				return false;
			}
			return basePropertyDescriptor.ShouldSerializeValue(component);
		}

		public override void SetValue(object component, object value)
		{
			// Clearing before and after the write means a value cached by a GetValue call made
			// during the wrapped SetValue is discarded too.
			this.InvalidateLastValue();

			basePropertyDescriptor.SetValue(component, value);
			this.InvalidateLastValue();
		}

		public override string ToString()
		{
			LTProperty ltProperty = this.GetLtProperty();
			if (ltProperty == null)
			{
				return base.ToString();
			}
			return string.Format("PropertyDescriptor '{0}'", new object[] { ltProperty.UserDisplayName });
		}
	}
}
