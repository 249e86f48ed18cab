/*
 * Carries the data for painting one map area: a styling context, the area's key, index and bounds,
 * plus a pen and brush that a handler may set for the raiser to use. Key, index and bounds sit
 * behind delegates. The second constructor lets the raiser defer computing them until a handler
 * reads them, while the first wraps fixed values in closures. Each property read calls its
 * delegate again, and nothing is cached.
 */
using System;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers
{
    public class AreaPaintEventArgs : EventArgs
    {
        public AreaPaintEventArgs(IStylingContext stylingContext, object areaKey, uint areaIndex, RectangleF areaBounds)
        {
            this.StylingContext = stylingContext;

            // The key is converted to a string on every read of AreaKey, not once here; a key for
            // which IsNullOrDBNull holds yields null.
            _retrieveAreaKey = () => ToStringSpecial(areaKey);
            _retrieveAreaIndex = () => areaIndex;
            _retrieveAreaBounds = () => areaBounds;
        }

        static string ToStringSpecial(object obj)
        {
            if (obj.IsNullOrDBNull())
                return null;

            return obj.ToString();
        }

        public AreaPaintEventArgs(IStylingContext stylingContext, Func<string> retrieveAreaKey, Func<uint> retrieveAreaIndex, Func<RectangleF> retrieveAreaBounds)
        {
            this.StylingContext = stylingContext;

            _retrieveAreaKey = retrieveAreaKey;
            _retrieveAreaIndex = retrieveAreaIndex;
            _retrieveAreaBounds = retrieveAreaBounds;
        }


        public IStylingContext StylingContext { get; private set; }

        public Drawing.Pen Pen { get; set; }

        public Brush Brush { get; set; }


        #region Backing fields for lazy evaluation of the EventArgs properties

        private Func<string> _retrieveAreaKey;

        private Func<uint> _retrieveAreaIndex;

        private Func<RectangleF> _retrieveAreaBounds;

        #endregion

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

        public RectangleF AreaBounds
        {
            get 
            {
                var result = _retrieveAreaBounds();
                return result;
            }
        }

        /// <summary>
        /// A plain flag; nothing in this class reads it.
        /// </summary>
        public bool ShouldDisposeObjects { get; set; }
    }
}
