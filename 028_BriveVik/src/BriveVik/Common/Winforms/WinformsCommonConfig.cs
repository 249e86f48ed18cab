/*
 * Supplies the WinForms versions of the common configuration: the application object, the registry
 * provider and the XML serializer registration. Each one is created on first access and then
 * cached in its field, so later reads return the same object.
 */
using BriveVik.Common.Registry;
using BriveVik.Common.Winforms.Registry;
using BriveVik.Common.Winforms.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.Common.Winforms
{
    public class WinformsCommonConfig : ICommonConfig
    {
        IApplication _Application = null;
        IRegistryProvider _Registry = null;
        IXmlSerializerRegistry _XmlSerializerRegistration = null;

        public IApplication Application { get {
                if (_Application == null)
                {
                    _Application = new WinformsApplication();
                }
                return _Application;
            } }

        public IRegistryProvider Registry { get {
                if (_Registry == null)
                {
                    // This reuses the shared WinFormsRegistryProvider.Default instead of creating
                    // a provider of its own.
                    _Registry = WinFormsRegistryProvider.Default;
                }
                return _Registry;
            } }

        public IXmlSerializerRegistry XmlSerializerRegistration
        {
            get
            {
                if (_XmlSerializerRegistration == null)
                {
                    _XmlSerializerRegistration = new XmlSerializerRegistration();
                }
                return _XmlSerializerRegistration;
            }
        }
    }
}
