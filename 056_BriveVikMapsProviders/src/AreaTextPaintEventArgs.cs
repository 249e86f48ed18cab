/*
 * Carries the key and index of an area label to paint, and lets a handler supply replacement text
 * through Text. Key and index are held as delegates, so the raiser can pass fixed values or
 * compute them only when they are read.
 */
using System;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Argumente für das Zeichnen einer Flächenbeschriftung.
    /// </summary>
    public class AreaTextPaintEventArgs : EventArgs
    {
        /// <summary>
        /// Standard-Konstruktor.
        /// </summary>
        public AreaTextPaintEventArgs(string areaKey, uint areaIndex)
        {
            _retrieveAreaKey = () => areaKey;
            _retrieveAreaIndex = () => areaIndex;
        }

        public AreaTextPaintEventArgs(Func<string> retrieveAreaKey, Func<uint> retrieveAreaIndex)
        {
            _retrieveAreaKey = retrieveAreaKey;
            _retrieveAreaIndex = retrieveAreaIndex;
        }

        #region Backing fields for lazy evaluation of the EventArgs properties

        private Func<string> _retrieveAreaKey;

        private Func<uint> _retrieveAreaIndex;

        #endregion

        /// <summary>
        /// Calls the delegate on each read, so a lazy retriever runs once per access rather than
        /// once per event.
        /// </summary>
        public string AreaKey
        {
            get
            {
                var result = _retrieveAreaKey();
                return result;
            }
        }

        public uint AreaIndex
        {
            get 
            {
                var result = _retrieveAreaIndex();
                return result;
            }
        }

        /// <summary>
        /// Wenn nicht null, wird als Text statt der normalen Beschriftung gezeichnet.
        /// </summary>
        public string Text { get; set; }
    }
}
