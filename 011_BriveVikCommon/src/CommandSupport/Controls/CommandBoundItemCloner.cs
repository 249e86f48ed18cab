/*
 * Copies tool strip items into another collection as new items of a chosen type that share each
 * source item's command. Separators are recreated rather than shared.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Common.CommandSupport.Controls {
    public static class CommandBoundItemCloner {
        public static TDst Clone< TDst >(ICommandBoundToolstripItem src)
            where TDst : ToolStripItem, ICommandBoundToolstripItem {
            // TDst needs a public parameterless constructor. Only Command is carried over, and no
            // other property of src is copied.
            var rv = Activator.CreateInstance< TDst >();
            rv.Command = src.Command;

            return rv;
        }

        public static void CopyItems< TDst >(ToolStripItemCollection dst, ToolStripItemCollection src)
            where TDst : ToolStripItem, ICommandBoundToolstripItem {
            var lst = new List< ToolStripItem >();
            foreach( var item in src ) {
                // Each separator gets a fresh instance, so no separator object ends up in both
                // collections.
                if( item is ToolStripSeparator ) {
                    lst.Add(new ToolStripSeparator());
                } else {
                    var cmd = item as ICommandBoundToolstripItem;
                    // Items that are neither separators nor command bound are dropped from the
                    // copy.
                    if( cmd != null ) {
                        var nitem = Clone< TDst >(cmd);
                        lst.Add(nitem);
                    }
                }
            }
            // Appended after any items already in dst, because dst is not cleared first.
            dst.AddRange(lst.ToArray());
        }
    }
}
