using System;

using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// WindowlessComponentEventArgs enthält Ereignistandardfunktionalität für WindowlessComponent.
    /// </summary>
    public class WindowlessComponentEventArgs : EventArgs
    {
        /// <summary>
        /// Enthält die inneren Ereignisargumente.
        /// </summary>
        protected EventArgs m_InnerEventArgs;
        /// <summary>
        /// Steuert, ob ein Event als Abgearbeitet markiert wird.
        /// </summary>
        bool m_Handled = false;
        /// <summary>
        /// Steuert, ob ein Ereignis abgefangen wird.
        /// </summary>
        private bool m_Catched;
        /// <summary>
        /// Steuert, ob Kindelemente verarbeitet werden.
        /// </summary>
        private bool m_ProcessChilds = true;


        /// <summary>
        /// Initialisiert die Instanz mit den gegebenen Werten. 
        /// </summary>
        /// <param name="innerEventArgs">Art und Quelle des auslösenden Ereignisses.</param>
        public WindowlessComponentEventArgs(EventArgs innerEventArgs)
        {
            // Kept so subclasses can transform the original event data and restore it later.
            m_InnerEventArgs = innerEventArgs;
        }


        /// <summary>
        /// Ruft die inneren Ereignisargumente ab.
        /// </summary>
        /// <value>Innere Ereignisargumente.</value>
        public EventArgs InnerEventArgs
        {
            get
            {
                return m_InnerEventArgs;
            }
        }


        /// <summary>
        /// Rechnet die Ereignisdaten in das Koordinatensystem des Zielobjektes um.
        /// </summary>
        /// <param name="target">Objekt, dessen Transformationsmatrix als Basis angenommen wird.</param>
        /// <param name="method">Art der Umrechnung.</param>
        public virtual void Transform(WindowlessComponent target, TransformMethod method)
        {
        }

        /// <summary>
        /// Versetzt das Ereignis zurück in den ursprünglichen Zustand.
        /// </summary>
        public virtual void Retransform()
        {
        }

        /// <summary>
        /// Steuert, ob das Ereignis als Abgearbeitet markiert wird oder
        /// ob dies bereits getan wurde.
        /// </summary>
        public virtual bool Handled
        {
            get
            {
                return m_Handled;
            }
            set
            {
                m_Handled = value;
            }
        }


        /// <summary>
        /// Steuert, ob ein Ereignis abgefangen wird und damit nicht 
        /// an höhere Ebenen weitergeleitet wird.
        /// </summary>
        public virtual bool Catched
        {
            get
            {
                return m_Catched;
            }
            set
            {
                m_Catched = value;
            }
        }


        public bool ProcessChilds
        {
            get
            {
                return m_ProcessChilds;
            }
            set
            {
                m_ProcessChilds = value;
            }
        }


        /// <summary>
        /// Per-container hook; the default ignores the container and returns ProcessChilds.
        /// </summary>
        public virtual bool ProcessChildsOf(WindowlessContainer container)
        {
            return this.ProcessChilds;
        }
    }


}
