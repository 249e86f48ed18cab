/*
 * Provides a type-descriptor context that carries a property descriptor and the object it belongs
 * to, so both can be passed to code that takes such a context. Container, Instance and
 * PropertyDescriptor are plain settable slots that the constructor fills, apart from Container.
 */
using System;
using System.ComponentModel;

using BriveVik.Data.Common.FormatSettings;
using BriveVik.Common.Logging;


namespace BriveVik.Easymap.Controls.GridControl
{
    public class GridControlTypeDescriptorContext : IBaseValueProvidingTypeDescriptorContext
    {
        public GridControlTypeDescriptorContext(PropertyDescriptor prop, Object instance)
        {
            Instance = instance;
            m_property = prop;
        }


        #region ITypeDescriptorContext Member

        IContainer m_container;
        public IContainer Container
        {
            get { return m_container; }
            set { m_container = value; }
        }



        object m_Instance;
        public object Instance
        {
            get { return m_Instance; }
            set { m_Instance = value; }
        }

        public bool OnComponentChanging()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnComponentChanged()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        PropertyDescriptor m_property;
        public PropertyDescriptor PropertyDescriptor
        {
            get { return m_property; }
            set { m_property = value; }
        }

        #endregion

        #region IServiceProvider Member

        /// <summary>
        /// No services are offered; every service type gets null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }

        #endregion

    }
}
