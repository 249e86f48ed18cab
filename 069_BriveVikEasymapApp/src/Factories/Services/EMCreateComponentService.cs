using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.ComponentModel.Services;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Factories.Services
{
    /// <summary>
    /// Implementiert den Dienst zum Erzeugen neuer Komponenten.
    /// </summary>
    /// <remarks>
    /// Unterstützt die Erzeugung folgender Komponenten:
    /// - <see cref="BriveVik.WindowlessComponents.Special.Predefined.CompoundLayer"/>
    /// - <see cref="BriveVik.WindowlessComponents.Special.Predefined.CompoundLayerLight"/>
    /// </remarks>
    internal class EMCreateComponentService : ICreateComponentService
    {
        /// <summary>
        /// Erstellt einen neuen Dienst.
        /// </summary>
        /// <param name="document">Das zu bearbeitende Dokument.</param>
        public EMCreateComponentService(EMDocument document)
        {
            // The document is stored as given; the constructor does not check it for null.
            Document = document;
        }


        /// <summary>
        /// Das zu bearbeitende Dokument
        /// </summary>
        public EMDocument Document { get; private set; }


        /// <summary>
        /// Prüft ob es ein Fensterloses Component ist
        /// </summary>
        private static bool IsWindowlessComponent(CreateComponentArgs e)
        {
            // Derived types count too, so a subclass of WindowlessComponent takes the windowless
            // path.
            bool ok = typeof(WindowlessComponent).IsAssignableFrom(e.ComponentType);

            return ok;
        }

        /// <summary>
        /// Prüft ob ein Objekt dieses Typs erzeugt werden kann.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SupportsCreate(CreateComponentArgs e)
        {
            // Only windowless types can be supported; every other type is refused here and would
            // be rejected by CreateDefaultComponent.
            if (IsWindowlessComponent(e))
            {
                // A factory is built only to see whether the type is known, then disposed at once
                // if it implements IDisposable.
                var factory = this.GetElementFactory(e);
                if (factory == null) return false;
                var disposable = factory as IDisposable;
                disposable?.Dispose();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fordert die Erzeugung eines neuen Objektes an.
        /// </summary>
        public ILTComponent Create(CreateComponentArgs e)
        {
            if (IsWindowlessComponent(e))
            {
                return CreateWindowlessComponent(e);
            }
            else
            {
                return CreateDefaultComponent(e);
            }
        }

        /// <summary>
        /// Erstellt die ElementFactory anhand des Typs der Komponente.
        /// Null wenn eine ElementFactory für den Typ unbekannt ist.
        /// </summary>
        /// <param name="e">Argument der Komponente.</param>
        private ElementFactory GetElementFactory(CreateComponentArgs e)
        {
            // The type is compared exactly, so a subclass of CompoundLayer or CompoundLayerLight
            // gets no factory and is treated as unsupported.
            if (e.ComponentType == typeof(CompoundLayer))
            {
                return new EMCompoundLayerFactory();
            }
            else if (e.ComponentType == typeof(CompoundLayerLight))
            {
                return new EMCompoundLayerLightFactory(); //Schmaler ohne angebundene Quelle
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Erstellt ein Fensterloses Component.
        /// </summary>
        public WindowlessComponent CreateWindowlessComponent(CreateComponentArgs e)
        {
            var con = e.Container as WindowlessContainer;
            // The component is placed and inserted into this container below, so any other
            // container type is refused before any factory is built.
            if (con == null) { throw new ArgumentOutOfRangeException("36582906: e.Container muss vom Typ WindowlessContainer sein."); }

            // 36439292: EM: Kein dirtyFlag bei Neuerstellung EMCreateComponentService
            WindowlessComponentFactory factory = null;
            // The control's own factory is reused when the container sits in an
            // EasyMapContainerCtrl; otherwise a fresh default factory is used.
            if ((con.Control is BriveVik.Easymap.Controls.EasyMapContainerCtrl ctrl))
            {
                factory = ctrl.Factory;
            }
            else
            {
                factory = new WindowlessComponentFactory();
            }

            var elementFactory = this.GetElementFactory(e);
            if (elementFactory == null)
            {
                // Reached for windowless types that have no matching element factory, which
                // SupportsCreate already reports as false.
                throw new NotSupportedException(string.Format("658743291: Erzeugung einer Komponente vom Typ {0} wird nicht unterstützt.", e.ComponentType));
            }

            // 681013292: EM: CreateComponentService setzt Document immer auf leer.
            var emDocumentElementFactory = elementFactory as IEMDocumentProperty;
            // Only factories that carry a document receive it, and it must be set before Create,
            // since Create is the call that uses the factory.
            if (emDocumentElementFactory != null)
            {
                // Bei Einfügen aus der Toolbox wird this.Document gesetzt.
                // Bei Auswahl im ObjectInspeztor wird this.Document auf Default initialisiert.
                // this.Document ist dann der Container in dem das Objekt erstellt wird.
                emDocumentElementFactory.Document = this.Document;  
            }
            // A factory result that is not a WindowlessComponent is treated as a failed creation
            // rather than returned.
            var comp = elementFactory.Create(factory) as WindowlessComponent;
            if (comp == null)
            {
                throw new NotSupportedException(string.Format("658743292: Erzeugung einer Komponente vom Typ {0} fehlgeschlagen.", e.ComponentType));
            }

            // The new component starts with the container's current viewport as its location,
            // before it is inserted.
            comp.Location = con.Viewport;
            elementFactory.Insert(comp, con);

            return comp;
        }

        /// <summary>
        /// Always throws; only windowless components can be created by this service.
        /// </summary>
        public ILTComponent CreateDefaultComponent(CreateComponentArgs e)
        {
            // Die Erzeugung eines normalen Components ist hier nicht unterstützt.
            throw new NotSupportedException(string.Format("658743290: Erzeugung einer Komponente vom Typ {0} wird nicht unterstützt.", e.ComponentType));
        }
    }
}
