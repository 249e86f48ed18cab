/*
 * Defines class-level attributes that carry binding metadata, plus a small record type.
 * BoundPropertyAttribute may be placed several times on one class, each time naming a property and
 * a BindingType. BoundPropertyNode is a read-only triple of a source name, a target name and a
 * binding type. SingletonBindingAttribute holds at most one SingletonBindingTypes value per class
 * and refuses None. Its static lookups return None for a null type, a null binding, or a class
 * without the attribute.
 */
using System;
using System.Linq;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Doc.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BoundPropertyAttribute : Attribute
    {
        private string propertyName;
        private BindingType bindingType;

        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        public BindingType BindingType
        {
            get { return bindingType; }
            set { bindingType = value; }
        }

        public BoundPropertyAttribute(string propertyName, BindingType bindingType)
        {
            this.PropertyName = propertyName;
            this.BindingType = bindingType;
        }
    }

    public class BoundPropertyNode
    {
        private string fromName;
        private string toName;
        private BindingType bindingType;

        public string FromName
        {
            get { return fromName; }
        }
        public string ToName
        {
            get { return toName; }
        }
        public BindingType BindingType
        {
            get { return bindingType; }
        }

        /// <summary>
        /// All three values are fixed here; the node has no setters.
        /// </summary>
        public BoundPropertyNode(string fromName, string toName, BindingType bindingType)
        {
            this.fromName = fromName;
            this.toName = toName;
            this.bindingType = bindingType;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SingletonBindingAttribute : Attribute
    {
        public SingletonBindingAttribute(SingletonBindingTypes singletonBindingType)
        {
            // None is reserved as the "not marked" answer of the lookups below, so it cannot be
            // declared explicitly.
            if (singletonBindingType == SingletonBindingTypes.None)
            {
                throw new ArgumentException();
            }
            this.Type = singletonBindingType;
        }

        public SingletonBindingTypes Type { get; private set; }

        public static SingletonBindingTypes GetSingletonBindingType(Type t)
        {
            if (t == null)
            {
                return SingletonBindingTypes.None;
            }
            // Passing false reads only attributes declared on t itself, not those inherited from
            // base classes; AllowMultiple = false means at most one is found.
            var attr = t.GetCustomAttributes(typeof(SingletonBindingAttribute), false).Cast<SingletonBindingAttribute>().FirstOrDefault();
            if (attr == null)
            {
                return SingletonBindingTypes.None;
            }
            else
            {
                return attr.Type;
            }
        }

        /// <summary>
        /// Uses the binding's runtime type, so a subclass answers None unless it carries the
        /// attribute itself.
        /// </summary>
        public static SingletonBindingTypes GetSingletonBindingType(BriveVik.Easymap.App.DataBinding.IDataBinding bdg)
        {
            if (bdg == null)
            {
                return SingletonBindingTypes.None;
            }
            return GetSingletonBindingType(bdg.GetType());
        }
    }
}
