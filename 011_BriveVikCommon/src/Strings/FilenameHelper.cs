/*
 * Cleans and reshapes file names and paths. It removes characters that Path reports as invalid,
 * inserts text or a subdirectory into a path, turns path errors from UrlPath into more descriptive
 * exceptions and strips surrounding quotes. Path splitting and joining go through UrlPath.
 */
using System;
using System.IO;
using System.Linq;
using BriveVik.Common.IO;

namespace BriveVik.Common.Strings
{
    public static class FilenameHelper
    {
        /// <summary>
        /// Null or empty input is returned untouched. The invalid file-name set includes '/', so
        /// separators are replaced too: "a/b.txt" with "_" becomes "a_b.txt". Pass a bare name, not
        /// a path.
        /// </summary>
        public static string ReplaceInvalidCharactersFilenameWithoutPathOnly( string fileName, string replaceWith, bool bTrim )
        {
            if ( string.IsNullOrEmpty( fileName ) )
                return fileName;
            if ( bTrim )
                fileName = fileName.Trim();
            fileName = Path.GetInvalidFileNameChars()
                .Aggregate( fileName, ( current, c ) => current.Replace( c.ToString(), replaceWith ) );
            fileName = Path.GetInvalidPathChars()
                .Aggregate( fileName, ( current, c ) => current.Replace( c.ToString(), replaceWith ) );

            return fileName;
        }

        /// <summary>
        /// Trims surrounding whitespace before replacing.
        /// </summary>
        public static string ReplaceInvalidCharactersFilenameWithoutPathOnly( this string fileName, string replaceWith )
        {
            return ReplaceInvalidCharactersFilenameWithoutPathOnly( fileName, replaceWith, true );
        }

        /// <summary>
        /// Removes invalid characters outright, after trimming.
        /// </summary>
        public static string ReplaceInvalidCharactersFilenameWithoutPathOnly( string fileName )
        {
            return ReplaceInvalidCharactersFilenameWithoutPathOnly( fileName, string.Empty );
        }


        /// <summary>
        /// Only path-invalid characters are replaced across the whole string, so separators
        /// survive. The file-name part is then filtered again with the stricter file-name set and
        /// rejoined with its directory.
        /// </summary>
        public static string ReplaceInvalidCharactersFullPathMustIncludeFilename( this string fileName, string replaceWith )
        {
            if ( string.IsNullOrEmpty( fileName ) )
                return fileName;
            fileName = fileName.Trim();
            fileName = Path.GetInvalidPathChars()
                .Aggregate( fileName, ( current, c ) => current.Replace( c.ToString(), replaceWith ) );
            string p = UrlPath.GetDirectoryName( fileName );
            string f = UrlPath.GetFileName( fileName );
            string filtered = Path.GetInvalidFileNameChars().Aggregate( f, ( current, c ) => current.Replace( c.ToString(), replaceWith ) );
            // The comparison of the name before and after filtering goes to TraceHelper.Assert;
            // the returned path is built from the filtered name.
            BriveVik.Common.Logging.TraceHelper.Assert( f == filtered, false );
            return UrlPath.Combine( p, filtered );
        }

        public static string InsertTextBeforeExtension( string currentFileName, string additionalText )
        {
            // The inserted text is cleaned without trimming, so its spaces stay.
            additionalText = ReplaceInvalidCharactersFilenameWithoutPathOnly( additionalText, string.Empty, false );
            // Text goes before the last extension only: "a.tar.gz" with "_x" gives "a.tar_x.gz".
            var gefiltertConform = Path.GetFileNameWithoutExtension( currentFileName ) + additionalText + Path.GetExtension( currentFileName );
            var target = UrlPath.Combine( UrlPath.GetDirectoryName( currentFileName ), gefiltertConform );
            return target;
        }

        public static string InsertSubdirectoryBeforeFilename( string currentFileName, string subdirectory )
        {
            // An empty subdirectory leaves the path unchanged; otherwise "dir/f.txt" with "sub" is
            // rebuilt from dir, sub and f.txt via UrlPath.Combine.
            if ( string.IsNullOrEmpty( subdirectory ) )
                return currentFileName;
            var target = UrlPath.Combine( UrlPath.GetDirectoryName( currentFileName ), subdirectory, Path.GetFileName( currentFileName ) );
            return target;
        }

        /// <summary>
        /// Only the exceptions from UrlPath.GetDirectoryName matter here; its result is discarded.
        /// </summary>
        public static void ThrowIfPathTooLong( this string pathName )
        {
            if ( string.IsNullOrEmpty( pathName ) )
                return;
            try
            {
                // ReSharper disable once UnusedVariable
                var tmp = UrlPath.GetDirectoryName( pathName );
            }
            catch ( PathTooLongException ex )
            {
                // Rethrown with the path and its length in the message and the original exception
                // as the inner one.
                var msg = string.Format( "{0}\nPath-Name:{1}\nPath-Name-Length:{2}", ex.Message, pathName, pathName.Length );
                throw new PathTooLongException( msg, ex );
            }
            catch ( ArgumentException ex )
            {
                //https://connect.microsoft.com/VisualStudio/feedback/details/334136/stream-throws-misleading-what-appears-to-be-unrelated-exception-if-directory-name-is-wrong
                throw new IOException( string.Format( Properties.Resources.PathInvalid, pathName ), ex );
            }
        }

        /// <summary>
        /// Grundsätzlich werden Dateinamen gewünscht die direkt an eine Methode übergeben werden können.
        /// Daher soll vor allem nichts entfernt werden, was nicht direkt an der angegebenen Relle steht.
        /// </summary>
        public static string TrimFilename( string pathName )
        {
            // Any text holding two double quotes matches the pattern, but Trim only strips quotes
            // at the ends. A fully quoted name loses both quotes and keeps its inner spaces, while
            // a name with quotes only in the middle is left as is.
            if ( pathName == null )
                return null;
            pathName = pathName.Trim();
            var qte = new System.Text.RegularExpressions.Regex( "\".*\"" );
            if ( qte.IsMatch( pathName ) )
            {
                pathName = pathName.Trim( '"' );
            }
            return pathName;
        }
    }
}
