/*
 * Wraps a WindowlessComponent so it can be edited on a property page, with the properties it
 * inherits from WindowlessComponent hidden. The constructor attaches a type description provider
 * to this one component instance, and Release detaches it, so Release must be called when editing
 * ends or the filtering stays on that component. Most interface members forward to the wrapped
 * component and return null where it lacks an optional interface. Change events are passed on with
 * the wrapper as sender, and XML reading and writing throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using System.ComponentModel;
using System.Xml.Serialization;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Easymap.Controls;
using System.Xml.Schema;

namespace BriveVik.Easymap.Controls.MapViewHelper.EditPropertiesHelper
{
	[Editor(typeof(ExtendendedWCStubEditor), typeof(WinformsPropertyPageEditor))]
	public class ExtendendedWCStub : IPropertyPageAdditionalInfos, IEditingMetaDescription, ILTComponent, IXmlSerializable, IDisposable, ICommandSupport, IIconProvider, IWindowlessComponentWrapper, ILTHelpAttributeProvider
	{
		private WindowlessComponent m_wc;
		private TypeDescriptionProvider m_temporaryDescriptionProvider;
		/// <summary>
		/// Subscribers to ILTComponent.Changed; the wrapper hooks the component's own Changed event
		/// only while this list is non-empty.
		/// </summary>
		private List<LTComponentChangedEventHandler> _ChangedListeners = new List<LTComponentChangedEventHandler>();
		
		public ExtendendedWCStub(WindowlessComponent wc)
		{
			m_wc = wc;
			// The provider is built for the component's runtime type, but passing the instance to
			// AddProvider limits it to this object rather than every object of that type.
			m_temporaryDescriptionProvider = new HideWcCommonPropertiesTypeDescriptionProvider(wc.GetType());
			TypeDescriptor.AddProvider(m_temporaryDescriptionProvider, wc);
		}

		#region IWindowlessComponentWrapper-Implementierung
		
		public WindowlessComponent WindowlessComponent { get { return m_wc; }}

		/// <summary>
		/// Removes the instance-level provider added in the constructor; the field is not cleared,
		/// so a later call hands the same provider to RemoveProvider again.
		/// </summary>
		public void Release()
		{
			if (m_temporaryDescriptionProvider != null)
				TypeDescriptor.RemoveProvider(m_temporaryDescriptionProvider, m_wc);
		} 
		#endregion

		#region IEditingMetaDescription-Implementierung

		public string ObjectDescription
		{
			get { return ((IEditingMetaDescription)m_wc).ObjectDescription; }
		}

		public string EditHints
		{
			get { return ((IEditingMetaDescription)m_wc).EditHints; }
		} 
		#endregion
		
		#region IIconProvider members

		public IImage GetIcon(IconProviderArgs args)
		{
			// The optional interface is probed with as, so a component that lacks it yields null
			// instead of an exception; GetHeader and GetFooter follow the same pattern.
			IIconProvider iconProvider = m_wc as IIconProvider;
			if (iconProvider != null)
				return iconProvider.GetIcon(args);
			else
				return null;
		}
		#endregion

		#region ILTHelpAttributeProvider Members

		LTHelpAttribute ILTHelpAttributeProvider.GetHelpAttribute()
		{
			return LTHelpAttribute.GetHelpAttribute(m_wc);
		}

		#endregion

		#region IPropertyPageAdditionalInf Members

		public Control GetHeader()
		{
			IPropertyPageAdditionalInfos additionalInfos = m_wc as IPropertyPageAdditionalInfos;
			if (additionalInfos == null) return null;
			return additionalInfos.GetHeader();
		}

		public Control GetFooter()
		{
			IPropertyPageAdditionalInfos additionalInfos = m_wc as IPropertyPageAdditionalInfos;
			if (additionalInfos == null) return null;
			return additionalInfos.GetFooter();
		}

		#endregion

        #region ICommandSupport-Implementierung

        public CommandCollection Commands { get { return m_wc.Commands; } }
        
        #endregion

		#region ILTComponent members

		string ILTComponent.Name
		{
			get
			{
				return m_wc.Name;
			}
			set
			{
				m_wc.Name = value;
			}
		}

		string ILTComponent.Caption
		{
			get
			{
				return m_wc.Caption;
			}
			set
			{
				m_wc.Caption = value;
			}
		}

		bool ILTComponent.Deleted
		{
			get
			{
				return m_wc.Deleted;
			}
			set
			{
				m_wc.Deleted = value;
			}
		}

		bool ILTComponent.IsDisposed
		{
			get
			{
				// A missing wrapped component is reported as disposed.
				return m_wc == null || m_wc.IsDisposed;
			}
		}

		event LTComponentChangedEventHandler ILTComponent.Changed
		{
			add
			{
				// Only the first subscriber attaches a handler to the component, so it holds one
				// subscription however many listeners the wrapper has.
				if (_ChangedListeners.Count == 0 && m_wc != null)
					m_wc.Changed += WrappedWc_Changed;
				_ChangedListeners.Add(value);
			}

			remove
			{
				_ChangedListeners.Remove(value);
				// Once the last listener is gone the single handler is detached; removing a
				// handler that was never added leaves the count unchanged.
				if (_ChangedListeners.Count == 0 && m_wc != null)
					m_wc.Changed -= WrappedWc_Changed;               
			}
		}

		private void WrappedWc_Changed(object sender, LTComponentChangedEventArgs e)
		{ 
			// Iterates a copy so a handler may unsubscribe during the callback, and passes the
			// wrapper, not the component, as sender.
			foreach (LTComponentChangedEventHandler handler in _ChangedListeners.ToArray())
				handler(this, e);
		} 
		#endregion

        public event EventHandler Disposed;

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            throw new NotSupportedException();
        }
        
        void IDisposable.Dispose()
        {
        }
	}

	/// <summary>
	/// Type description provider that hides every property whose name also exists publicly on
	/// WindowlessComponent, leaving only members added by derived types.
	/// </summary>
	public class HideWcCommonPropertiesTypeDescriptionProvider : LtPropertySpecTypeDescriptionProvider
	{
		public HideWcCommonPropertiesTypeDescriptionProvider(System.Type t)
			: base(t)
		{ }

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// The descriptor from the base provider is wrapped, so this filtering runs on top of
			// the default description.
			return new HideWcCommonPropertiesSpecTypeDescriptor(this, _baseProvider.GetTypeDescriptor(objectType, instance), objectType);
		}

		/// <summary>
		/// Unlike the stub's constructor, this registers for the whole type, so every instance of t
		/// is filtered.
		/// </summary>
		public static void Register(Type t)
		{
			TypeDescriptor.AddProvider(new HideWcCommonPropertiesTypeDescriptionProvider(t), t);
		}

		private class HideWcCommonPropertiesSpecTypeDescriptor : LtPropertySpecTypeDescriptor
		{
			private static Type s_tWc = typeof(WindowlessComponent);

			public HideWcCommonPropertiesSpecTypeDescriptor(LtPropertySpecTypeDescriptionProvider provider, ICustomTypeDescriptor descriptor, Type objectType)
				: base(provider, descriptor, objectType)
		{ }


			protected override bool CheckShowProperty(System.ComponentModel.PropertyDescriptor pd)
			{
				if (!base.CheckShowProperty(pd))
					return false;

				// The match is by name only: a subclass property that redeclares, for example,
				// Name or Caption is hidden as well.
				if (s_tWc.GetProperty(pd.Name) != null)
					return false;

				return true;
			}
		}
	}
}
