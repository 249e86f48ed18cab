/*
 * Listens to INotifyPropertyChanging and INotifyPropertyChanged on one supervised object and turns
 * each changing/changed pair into a single PropertyChanged event carrying the old and new value.
 * The old value is read by reflection when the change starts and kept on a stack until the
 * matching change arrives. Filter drops unwanted property names, and the two optional delegates
 * are told of each change, under ChangedPropertyName if that is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.EventHandlers;
using System.Linq;
using System.Collections;
using System.Reflection;

namespace BriveVik.Common.ComponentModel
{
	public class PropertyChangeAdapter : IDisposable
	{
		private class _OldPropValue
		{
			public string PropertyName { get; set; }
			public object PropertyValue { get; set; }
		}

		private object m_supervisedObject;
		Stack<_OldPropValue> m_oldPropertyValues = new Stack<_OldPropValue>();

		public PropertyChangeAdapter()
		{
		}

		public PropertyChangeAdapter(object supervisedObject)
		{
			this.SupervisedObject = supervisedObject;
		}

		/// <summary>
		/// These constructors only set handler and filter; listening starts once SupervisedObject
		/// is assigned.
		/// </summary>
		public PropertyChangeAdapter(LTPropertyChangedEventHandler handler, params object[] interstingProperties)
		{
			this.PropertyChanged += handler;
			// Contains compares the name against the given objects with Equals, so only string
			// entries can match.
			Filter = s => interstingProperties.Contains(s);
		}

		public PropertyChangeAdapter(LTPropertyChangedEventHandler handler, Predicate<string> filter)
		{
			this.PropertyChanged += handler;
			Filter = filter;
		}

		#region Dispose
		/// <summary>
		/// Assigning null detaches from the current object, so it no longer holds this adapter's
		/// handlers.
		/// </summary>
		public void Dispose()
		{
			this.SupervisedObject = null;
		}
		#endregion

		#region public
		public object SupervisedObject
		{
			get
			{
				return this.m_supervisedObject;
			}
			set
			{
				// Detach runs against the previous object before the new one is stored, so
				// handlers are not left on an old object, and reassigning the same object does not
				// add them twice.
				this.Detach();
				m_supervisedObject = value;
				this.Attach();
			}
		}

		public event LTPropertyChangedEventHandler PropertyChanged;

		public delegate void LTPropertyChangedEventHandler(object sender, LTPropertyChangedArgs args);

		public Predicate<string> Filter { get; set; }

		public delegate void RaisePropertyChangingDelegate(string propertyName);
		public RaisePropertyChangingDelegate DelegatePropertyChanging { get; set; }

		public delegate void RaisePropertyChangedDelegate(string propertyName);
		public RaisePropertyChangedDelegate DelegatePropertyChanged { get; set; }

		public string ChangedPropertyName { get; set; }

		#endregion

		private void Attach()
		{
			INotifyPropertyChanging pcg = m_supervisedObject as INotifyPropertyChanging;
			if (pcg != null)
			{
				pcg.PropertyChanging += pcg_PropertyChanging;
			}

			INotifyPropertyChanged pcd = m_supervisedObject as INotifyPropertyChanged;
			if (pcd != null)
			{
				pcd.PropertyChanged += pcd_PropertyChanged;
			}
		}

		private void Detach()
		{
			INotifyPropertyChanging pcg = m_supervisedObject as INotifyPropertyChanging;
			if (pcg != null)
			{
				pcg.PropertyChanging -= pcg_PropertyChanging;
			}

			INotifyPropertyChanged pcd = m_supervisedObject as INotifyPropertyChanged;
			if (pcd != null)
			{
				pcd.PropertyChanged -= pcd_PropertyChanged;
			}
		}

		/// <summary>
		/// Looks the property up by name on the runtime type of the sender and throws if it has
		/// none.
		/// </summary>
		private object GetValue(object sender, string property)
		{
			if (sender == null)
			{
				throw new ArgumentNullException("sender");
			}
			if (property == null)
			{
				throw new ArgumentNullException("property");
			}

			PropertyInfo pi = sender.GetType().GetProperty(property);
			if (pi == null)
			{
				throw new Exception(string.Format("112869538 Objekt vom Typ {0} hat keine Property {1}", sender.GetType().Name, property));
			}
			return pi.GetValue(sender, null);
		}

		private bool SkipChange(string property)
		{
			if (Filter == null)
			{
				return false;
			}
			return !Filter(property);
		}

		private void pcg_PropertyChanging(object sender, PropertyChangingEventArgs e)
		{
			if (SkipChange(e.PropertyName))
			{
				return;
			}

			// Old values are only recorded while PropertyChanged has subscribers, because only
			// that event carries them.
			if (this.PropertyChanged != null)
			{
				_OldPropValue oldPropValue = new _OldPropValue();
				oldPropValue.PropertyName = e.PropertyName;
				// An empty or null name stands for a change of several properties, so no single
				// value is read.
				oldPropValue.PropertyValue = string.IsNullOrEmpty(e.PropertyName) ? null : GetValue(sender, e.PropertyName);

				m_oldPropertyValues.Push(oldPropValue);
			}

			if (DelegatePropertyChanging != null)
			{
				DelegatePropertyChanging(ChangedPropertyName == null ? e.PropertyName : ChangedPropertyName);
			}
		}

		private void pcd_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (SkipChange(e.PropertyName))
			{
				return;
			}

			if (this.PropertyChanged != null)
			{
				object oldPropValue = null;
				object newPropValue = string.IsNullOrEmpty(e.PropertyName) ? null : GetValue(sender, e.PropertyName);

				// Without INotifyPropertyChanging nothing was pushed, and the old value stays
				// null.
				if (this.m_supervisedObject is INotifyPropertyChanging)
				{
					// Changes must finish in the reverse order of starting: A changing, B
					// changing, B changed, A changed works, while A changed before B changed
					// throws.
					_OldPropValue top = m_oldPropertyValues.Pop();
					if (!string.Equals(top.PropertyName, e.PropertyName))
					{
						throw new Exception("112869539 Unzulässig verschachtelte Aufrufe PropertyChanging / PropertyChanged");
					}

					oldPropValue = top.PropertyValue;
				}

				this.PropertyChanged(sender, new LTPropertyChangedArgs(e.PropertyName, oldPropValue, newPropValue));
			}

			if (DelegatePropertyChanged != null)
			{
				DelegatePropertyChanged(ChangedPropertyName == null ? e.PropertyName : ChangedPropertyName);
			}
		}
	}

}
