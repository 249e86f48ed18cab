/*
 * Keeps a process-wide list of image handlers and returns the first one, in registration order,
 * that claims a given file name or stream. WFImage's factory methods fall back to plain
 * System.Drawing loading when no handler claims the input.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Drawing.Winforms
{
    public static class WFImageHandlers
    {
        private static List<BriveVik.Drawing.Winforms.IWFImageHandler> _Handlers = new List<BriveVik.Drawing.Winforms.IWFImageHandler>();

        public static void RegisterHandler(BriveVik.Drawing.Winforms.IWFImageHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            // Duplicates are not checked, and handlers registered earlier are tried first.
            WFImageHandlers._Handlers.Add(handler);
        }

        public static BriveVik.Drawing.Winforms.IWFImageHandler GetHandlerForFilename(string filename)
        {
            foreach (BriveVik.Drawing.Winforms.IWFImageHandler _handler in WFImageHandlers._Handlers)
            {
                if (_handler.CanHandleFile(filename))
                {
                    return _handler;
                }
            }
            return null;
        }

        public static BriveVik.Drawing.Winforms.IWFImageHandler GetHandlerForStream(System.IO.Stream stream)
        {
            foreach (BriveVik.Drawing.Winforms.IWFImageHandler _handler in WFImageHandlers._Handlers)
            {
                // A null result tells the caller to use the default decoder.
                if (_handler.CanHandleStream(stream))
                {
                    return _handler;
                }
            }
            return null;
        }
    }
}
