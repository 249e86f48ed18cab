using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl; 
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.DataBinding.GenericBinding
{
	/// <summary>
	/// Bindet eine Eigenschaft (Property) der from-Komponente, die eine andere Komponente referenziert, auf die referenzierte Komponente.
	/// </summary>
	[BoundProperty("BindFrom", BindingType.forceDeletion)]
	[BoundProperty("BindTo", BindingType.normal)]
	[System.Diagnostics.DebuggerDisplay("Objekt={Component.Caption}, Property={BindFromPropertyName}, Type={GetType()}")]
	[Obsolete]
	public class ObjectReferencePropertyBinding : NodeGenericForceFromBinding
	{
		/// <summary>
		/// Counts nested Bind/UnBind calls on the base; while above zero, Component_Changed ignores
		/// change events raised by that base work.
		/// </summary>
		private int nIgnoreChanged;
		/// <summary>
		/// Counts Bind calls minus UnBind calls; the Changed handler is attached only on the first
		/// Bind and detached when the count drops back to zero.
		/// </summary>
		private int nBindStack;

		/// <summary>
		/// True until BindTo has been derived from the referenced component, set explicitly, or
		/// loaded from XML; Bind derives it only while this is set.
		/// </summary>
		private bool m_bMustUpdateBindTo = true;

		/// <summary>
		/// Standartkonstructor
		/// </summary>
		public ObjectReferencePropertyBinding()
		{
		}

		/// <summary>
		/// Konstructor
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="componentName"></param>
		/// <param name="propertyName"></param>
		public ObjectReferencePropertyBinding(EMDocument doc, string componentName, string propertyName)
			: base(componentName, propertyName, null, null)
		{
			Document = doc;
		}

		/// <summary>
		/// Konstructor
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="component"></param>
		/// <param name="propertyName"></param>
		public ObjectReferencePropertyBinding(EMDocument doc, ILTComponent component, string propertyName)
			: this(doc, component.Name, propertyName)
		{
		}

		/// <summary>
		/// A null BindTo is legal here because the referencing property may hold no component, and
		/// UpdateBindTo then stores null.
		/// </summary>
		protected override bool AllowBindToIsNull
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Updates the internal <see cref="BindTo" /> property and its backing fields.
		/// </summary>
		protected void UpdateBindTo()
		{
			ILTComponent referencedComponent = ReferencedComponent;
			string newBindTo = referencedComponent == null ? null : referencedComponent.Name;

			// BindTo is assigned only on a real change, so setting the same name twice raises no
			// extra setter work.
			if (!Equals(newBindTo, BindTo))
			{
				BindTo = newBindTo;
			}

			m_bMustUpdateBindTo = false;
		}

		/// <summary>
		/// Explicitly changes BindTo to the given component name.
		/// </summary>
		/// <param name="componentName"></param>
		public void ForceBindTo(string componentName)
		{
			BindTo = componentName;
			m_bMustUpdateBindTo = false;
		}

		/// <summary>
		/// Event Handler für Changed in Node und für Changed in EMDocument
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Component_Changed(object? sender, LTComponentChangedEventArgs e)
		{
			// Changes raised while base.Bind or base.UnBind runs come from the binding itself and
			// must not re-derive BindTo.
			if (nIgnoreChanged > 0)
			{
				return;
			}

			string? propertyName = e.GetChangedProperty();

			// Only a change of the watched reference property can alter the target; every other
			// property change is ignored.
			if (propertyName == null || propertyName != BindFromPropertyName)
			{
				return;
			}

			UpdateBindTo();
		}

		/// <summary>
		/// Die ReferenzierendeKomponente.
		/// </summary>
		protected ILTComponent? Component
		{
			get
			{
				return Document.FindNamedObject(BindFrom);
			}
		}

		/// <summary>
		/// Die referenzierte Komponente.
		/// </summary>
		protected ILTComponent? ReferencedComponent
		{
			get
			{
				// Throws when BindFrom names no object, when the property is missing, or when it
				// holds a non-ILTComponent; null only means no reference is set.
				ILTComponent? component = Component;

				if (component == null)
				{
					throw new ObjectBindingException(BindFrom, "ObjectReferencePropertyBinding: Component");
				}

				var propInfoReferencedComponent = component.GetType().GetProperty(BindFromPropertyName);

				if (propInfoReferencedComponent == null)
				{
					throw new InvalidOperationException($"Die referenzierende Komponente {component.Caption} hat keine Property {BindFromPropertyName}.");
				}

				object? refObject = propInfoReferencedComponent.GetValue(component, null);

				if (refObject != null && !(refObject is ILTComponent))
				{
					throw new InvalidOperationException($"Die referenzierte Komponente {refObject.GetType()} hat den falschen Typ (kein LTComponent).");
				}

				return refObject as ILTComponent;
			}
		}

		/// <summary>
		/// Does the binding for fromInnermost and toInnermost.
		/// </summary>
		public override void Bind()
		{
			// Derives BindTo before base.Bind so the base binds to the component currently
			// referenced, not to a stale name.
			if (m_bMustUpdateBindTo)
			{
				UpdateBindTo();
			}

			nIgnoreChanged++;

			try
			{
				base.Bind();
			}
			finally
			{
				nIgnoreChanged--;
			}

			// Attaching only at depth zero keeps repeated Bind calls from subscribing the handler
			// more than once.
			if (nBindStack == 0)
			{
				if (Component != null)
				{
					Component.Changed += Component_Changed;
				}
			}

			++nBindStack;
		}

		/// <summary>
		/// Löst die Binding wieder auf.
		/// </summary>
		public override void UnBind()
		{
			// Decrements first, so the handler is detached by the UnBind that balances the first
			// Bind; an extra UnBind drives the count below zero and never detaches.
			--nBindStack;

			if (nBindStack == 0)
			{
				if (Component != null)
				{
					Component.Changed -= Component_Changed;
				}
			}

			nIgnoreChanged++;

			try
			{
				base.UnBind();
			}
			finally
			{
				nIgnoreChanged--;
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			// The loaded BindTo is taken as is; without clearing the flag, the next Bind would
			// replace it with a name derived from the live property.
			m_bMustUpdateBindTo = false;

			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			helper.ReadElements(base.ReadXml);
		}

		/// <summary>
		/// Freigabe unverwalteter Ressourcen.
		/// </summary>
		public override void Dispose()
		{
			// Detaches without looking at nBindStack; removing a handler that is not attached does
			// nothing.
			if (Component != null)
			{
				Component.Changed -= Component_Changed;
			}

			base.Dispose();
		}
	}

	/// <summary>
	/// Wie <see cref="ObjectReferencePropertyBinding" />, aber mit einigen Schutzmechanismen der Systembindungen ausgeschaltet.
	/// </summary>
	[BoundProperty("BindFrom", BindingType.normal)]
	[BoundProperty("BindTo", BindingType.normal)]
	[Obsolete]
	public class ObjectReferencePropertyFreeBinding : ObjectReferencePropertyBinding
	{
		/// <summary>
		/// Standartkonstructor
		/// </summary>
		public ObjectReferencePropertyFreeBinding()
		{
		}

		/// <summary>
		/// Konstructor
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="component"></param>
		/// <param name="propertyName"></param>
		public ObjectReferencePropertyFreeBinding(EMDocument doc, ILTComponent component, string propertyName)
			: base(doc, component, propertyName)
		{
		}
	}
}
