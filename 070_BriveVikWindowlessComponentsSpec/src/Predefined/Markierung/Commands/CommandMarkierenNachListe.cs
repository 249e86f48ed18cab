using System.Collections.Generic;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Markierung.Commands
{
    /// <summary>
    /// Markiert die Elemente einer Schicht, deren Schlüssel in einer Liste stehen. Schicht und
    /// Schlüssel liefert die abgeleitete Klasse.
    /// </summary>
    public abstract class CommandMarkierenNachListe : MarkierungCommand
    {
        protected abstract GeographicLayer GetMarkDefiningLayer();
        protected abstract IEnumerable<object> GetMarkDefiningKeys();

        public CommandMarkierenNachListe(IWindowlessHost whc)
            : base(whc, Resources.Markieren)
        {
            OriginalDescription = Text;
        }

        /// <summary>
        /// Beschreibung ohne Angabe der Schicht.
        /// </summary>
        public string OriginalDescription { get; private set; }

        /// <summary>
        /// Zeigt im Text die Schicht an, nach deren Schlüsseln markiert wird.
        /// </summary>
        protected virtual void OnUpdateDescription()
        {
            GeographicLayer layer = GetMarkDefiningLayer();
            if (layer == null || string.IsNullOrEmpty(layer.Caption))
                Text = OriginalDescription;
            else
                Text = string.Format("{0} ({1})", OriginalDescription, layer.Caption);
        }

        protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs)
        {
            if (Control == null)
                return false;

            GeographicLayer layer = GetMarkDefiningLayer();
            if (layer == null)
                return false;

            IEnumerable<object> keys = GetMarkDefiningKeys();
            // A null key list cancels, while an empty list clears the marking.
            if (keys == null)
                return false;

            List<WindowlessComponent> range = new List<WindowlessComponent>();
            foreach (object key in keys)
            {
                WindowlessComponent wc = layer.GetChildByKey(key);
                if (wc != null && !range.Contains(wc))
                    range.Add(wc);
            }

            if (!Control.LockSelectionTarget)
                Control.SelectionTarget = layer;
            // SelectRange hebt die bisherige Markierung auf und meldet die Änderung.
            Control.SelectRange(range);
            return true;
        }
    }
}
