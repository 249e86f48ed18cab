/*
 * Wraps the base provider's type descriptor in a ScriptingTypeDescriptor that also remembers the
 * described instance. When properties are requested, the ordinary ones are merged with entries
 * produced for public instance methods. A method carrying ScriptingCustomTypeDescriptorAttribute
 * contributes whatever its custom descriptor returns. A method carrying LTPropertyResAttribute
 * becomes a read-only MethodPropertyDescriptor wrapped in an LtPropertySpecPropertyDescriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Data.Common.Scripting.UI;

/// <summary>
/// Bindet an Methoden, die mit dem Attribut ScriptingCustomTypeDescriptorAttribute markiert sind,
/// eine Property-Methode an. In der Methode bietet das Programm dann der Oberfläche Eigenschaften an,
/// die dann die Methode aufrufen. 
/// Kann auch Methoden an, die mit LTPropertyResAttribute markiert sind.
/// </summary>
internal class ScriptingTypeDescriptionProvider : LtPropertySpecTypeDescriptionProvider
{
    public ScriptingTypeDescriptionProvider(Type t)
        : base(t) { }

    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
        // _baseProvider comes from the base class; the instance is kept so custom descriptors can
        // build entries for the actual object.
        LtPropertySpecTypeDescriptor descriptor = new ScriptingTypeDescriptor(this, _baseProvider.GetTypeDescriptor(objectType, instance), objectType, instance);
        return descriptor;
    }

    internal class ScriptingTypeDescriptor : LtPropertySpecTypeDescriptor
    {
        protected object _Instance;

        public ScriptingTypeDescriptor(LtPropertySpecTypeDescriptionProvider provider, ICustomTypeDescriptor descriptor, Type objectType, object instance)
            : base(provider, descriptor, objectType)
        {
            _Instance = instance;
        }

        protected override PropertyDescriptorCollection InternalGetProperties(Attribute[] attributes)
        {
            // Ordinary properties come first, method entries after them in the order GetMethods
            // returns.
            PropertyDescriptorCollection baseProperties = base.InternalGetProperties(attributes);
            List<PropertyDescriptor> l = new List<PropertyDescriptor>();
            l.AddRange(baseProperties.Cast<PropertyDescriptor>());

            MethodInfo[] mi = _objectType.GetMethods(BindingFlags.Instance | BindingFlags.Public);
            foreach (MethodInfo method in mi)
            {
                // Lookup includes inherited attributes. The custom attribute wins, so a method
                // carrying both attributes is handled only through its custom descriptor, and a
                // null result adds nothing.
                ScriptingCustomTypeDescriptorAttribute p = method.GetCustomAttributes(typeof(ScriptingCustomTypeDescriptorAttribute), true).Cast<ScriptingCustomTypeDescriptorAttribute>().FirstOrDefault();
                if (p != null)
                {
                    IScriptingCustomTypeDescriptor customDescriptor = p.GetDescriptor();
                    var customProperties = customDescriptor.GetProperties(_Instance, method);
                    if (customProperties != null)
                        l.AddRange(customProperties);
                }
                else
                {
                    LTPropertyResAttribute r = method.GetCustomAttributes(typeof(LTPropertyResAttribute), true).Cast<LTPropertyResAttribute>().FirstOrDefault();
                    if (r != null)
                    {
                        // The double wrapping lets the entry pass the
                        // LtPropertySpecPropertyDescriptor filter in GenerateItems, while
                        // InsertScriptingExpressionItem detects the inner MethodPropertyDescriptor
                        // and treats the entry as a method.
                        MethodPropertyDescriptor mpd = new MethodPropertyDescriptor(method);
                        LtPropertySpecPropertyDescriptor lpd = new LtPropertySpecPropertyDescriptor(mpd);
                        l.Add(lpd);
                    }
                }
            }
            return new PropertyDescriptorCollection(l.ToArray());
        }

        /// <summary>
        /// Presents a method as a read-only property: name and attributes come from the method, the
        /// property type from its return type, and the component type from its declaring type.
        /// </summary>
        internal class MethodPropertyDescriptor : PropertyDescriptor
        {
            MethodInfo _MethodInfo;
            public MethodPropertyDescriptor(MethodInfo methodInfo)
                : base(methodInfo.Name, methodInfo.GetCustomAttributes(true).Cast<Attribute>().ToArray())
            {
                _MethodInfo = methodInfo;
            }

            public MethodInfo MethodInfo
            {
                get { return _MethodInfo; }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get { return _MethodInfo.DeclaringType; }
            }

            public override object GetValue(object component)
            {
                // The method is never invoked here; reading the value always gives null.
                return null;
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return _MethodInfo.ReturnType; }
            }

            public override void ResetValue(object component)
            {
                // Reset and set are unsupported, consistent with IsReadOnly returning true.
                throw new NotSupportedException();
            }

            public override void SetValue(object component, object value)
            {
                throw new NotSupportedException();
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
