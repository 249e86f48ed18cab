using BriveVik.Common.Logging;
using BriveVik.Projection;
using System;
using System.Collections;
using System.Linq;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Stellt Hilfsmethoden bereit, um mit verschiedenen Darstellungen eines Koordinatenbezugssystems zu arbeiten.
    /// Früher war, wenn von SpatialReferenceEncoding die Rede ist, der semikolon-getrennte String gemeint.
    /// Seit OpenSDE 9 jedoch ist die WKT-Darstellung hinzugekommen.
    /// </summary>
    public static class SpatialReferenceEncoding
    {
        /// <summary>
        /// Konvertiert eine Zeichenkette einer bestimmten Kodierung in eine Zeichenkette mit einer anderen Kodierung.
        /// </summary>
        public static string Transform(string spatialReference, SpatialReferenceEncodings source, SpatialReferenceEncodings destination)
        {
            // A null input stays null whatever the encodings. An empty string passes through and
            // is converted like any other value.
            if (spatialReference == null) return null;

            // Kommen zwei mal die gleiche Kodierung, nix tun...
            if (source == destination)
                return spatialReference;

            string result = spatialReference;

            // The legacy form swaps ';' for '&' and '=' for '#'. For example, "a=1;b=2" becomes
            // "a#1&b#2". Text that already contains these characters does not round-trip cleanly.
            if (source == SpatialReferenceEncodings.SemicolonSeparated && destination == SpatialReferenceEncodings.LegacyConnectionStrings)
                result = spatialReference.Replace(';', '&').Replace('=', '#');
            else if (source == SpatialReferenceEncodings.LegacyConnectionStrings && destination == SpatialReferenceEncodings.SemicolonSeparated)
                result = spatialReference.Replace('&', ';').Replace('#', '=');
            else if (destination == SpatialReferenceEncodings.ProjWkt)
            {
                // Any source is first normalised to the semicolon form. This ends the recursion,
                // because semicolon-to-semicolon and legacy-to-semicolon never reach this branch
                // again.
                var intermediate = Transform(spatialReference, source, SpatialReferenceEncodings.SemicolonSeparated); // recursion
                var temp = BriveVik.Common.Strings.ArgumentParser.Parse(intermediate);
                SpatialReference temp2 = temp;
                return temp2.WktString;
            }
            else if (source == SpatialReferenceEncodings.ProjWkt)
            {
                SpatialReference temp = SpatialReference.FromWktString(spatialReference);
                var temp2 = (Hashtable)temp;
                // If the cast yields null, the WKT text itself is passed on as if it were in
                // semicolon form.
                var intermediate = temp2 != null ? BriveVik.Common.Strings.ArgumentParser.StringRepresentation(temp2) : spatialReference;
                var target = Transform(intermediate, SpatialReferenceEncodings.SemicolonSeparated, destination); // recursion
                return target;
            }
            else
                throw new NotImplementedException();

            return result;
        }

        /// <summary>
        /// Konvertiert eine SpatialReference in die angegebene Kodierung.
        /// </summary>
        public static string FromSpatialReference(SpatialReference spatialReference, SpatialReferenceEncodings resultEncoding)
        {
            if (spatialReference == null) return null;

            switch (resultEncoding)
            {
                case SpatialReferenceEncodings.ProjWkt:
                    var temp = spatialReference.WktString;
                    return temp;
                case SpatialReferenceEncodings.SemicolonSeparated:
                    string temp2 = BriveVik.Common.Strings.ArgumentParser.StringRepresentation(spatialReference);
                    // Source and destination are both semicolon form here, so this call returns
                    // temp2 unchanged.
                    return Transform(temp2, SpatialReferenceEncodings.SemicolonSeparated, resultEncoding);
                case SpatialReferenceEncodings.LegacyConnectionStrings:
                    var temp3 = FromSpatialReference(spatialReference, SpatialReferenceEncodings.SemicolonSeparated);
                    return Transform(temp3, SpatialReferenceEncodings.SemicolonSeparated, SpatialReferenceEncodings.LegacyConnectionStrings);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Ermittelt aus einer Zeichenkette einer bestimmten Kodierung eine SpatialReference.
        /// </summary>
        public static SpatialReference GetSpatialReference(string spatialReference, SpatialReferenceEncodings encoding)
        {
            // Empty and null both give null. Transform, by contrast, passes an empty string on.
            if (String.IsNullOrEmpty(spatialReference))
                return null;

            switch (encoding)
            {
                case SpatialReferenceEncodings.ProjWkt:
                    SpatialReference temp = SpatialReference.FromWktString(spatialReference);
                    return temp;
                case SpatialReferenceEncodings.SemicolonSeparated:
                    return SpatialReference.FromSemicolonSeparatedString(spatialReference);
                case SpatialReferenceEncodings.LegacyConnectionStrings:
                    string temp3 = Transform(spatialReference, SpatialReferenceEncodings.LegacyConnectionStrings, SpatialReferenceEncodings.SemicolonSeparated);
                    return SpatialReference.FromSemicolonSeparatedString(temp3);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Trägt ggf. auf, den '#'-Wert zu ersetzen und gibt ihn zurück.
        /// </summary>
        /// <remarks>
        /// Ursprünglich hatte ich das Ersetzen im pmfReader vorgenommen, das war aber nicht geschickt,
        /// da die Ersetzen nach der ersten Nutzung wieder von der provider-Factory gecacht wurden, d.h. die
        /// Nutzung wie z.B. eine Suche über eine Metaplanmap wurden verworfen. Logischerweise kann es nur hier
        /// angetragen sein.
        /// </remarks>
        public static string HandleLegacyEncoding(string projectionSettings, System.Xml.XmlReader readerForErrorState)
        {
            if (projectionSettings == null)
                return null;

            // A '#' is taken as proof of the legacy encoding. Text without one is returned as is.
            if (!projectionSettings.Contains('#'))
                return projectionSettings;

            var newSetting = Transform(projectionSettings, SpatialReferenceEncodings.LegacyConnectionStrings, SpatialReferenceEncodings.SemicolonSeparated);
            var tracemsg = @"Das CRS " + projectionSettings + " liegt in einer veralteten Kodierung vor und wird umgeformt in " + newSetting;
            // Reports the conversion both to the trace and, as a warning, to the XML reader's
            // status info, so that the document being read records the upgrade.
            TraceHelper.Assert(false, tracemsg, false);

            var helper = new Common.Xml.LTXmlReaderHelper(readerForErrorState);
            helper.AddStatusInfo(Common.Xml.XmlStatusInfoType.Warning, "Upgrade-Problem", tracemsg);

            return newSetting;
        }
    }
}
