using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Charts;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Easymap.App.ControlUI.WindowlessHost;
using BriveVik.Maps.Layout.Winforms; 

namespace BriveVik.Easymap.App.ControlUI.ContentLegends
{
    /// <summary>
    /// In der Komponentendesigner-Sicht soll die Legende Eigenschaften haben,
    /// die den richtigen Layer beeinflussen, aber nicht das Vorbild ist,
    /// das die Eigenschaften zum Beispiel in der Baumansicht zeigt.
    /// 
    /// Aus diesem Grund muss vor der Steuerungsfenstersicht die Sicht gekapselt, aktualisiert werden.
    /// </summary>
    public static class ContentLegendEditHelper
    {
        /// <summary>
        /// Only components hosted by WindowlessComponentHostProxy get wrapped. Everything else,
        /// including null, is returned as is.
        /// </summary>
        public static ILTComponent GetEditComponent(ILTComponent c)
        {
            WindowlessComponent wc = c as WindowlessComponent;
            if (wc?.Control is WindowlessComponentHostProxy)
                return new ContentLegendEditWrapper(wc);
            else
                return c;
        }
    }

}
