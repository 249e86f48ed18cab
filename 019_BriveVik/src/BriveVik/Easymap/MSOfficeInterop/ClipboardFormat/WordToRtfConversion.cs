/*
 * Converts a Word document into a temporary RTF file by automating Word over COM, and reports the
 * page's printable size in centimetres. The main SaveToTmpRtf registers a temporary path, starts
 * Word, opens the document, reads page size minus margins and saves as RTF. It then closes the
 * document, quits Word only when no document remains open, and releases each COM reference. On an
 * exception it traces the error, closes the document without saving, quits under the same rule and
 * returns null. On success it returns the temporary path. The one-argument overload discards the
 * size.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using Microsoft.Office.Interop.Word;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.MSOfficeInterop.ClipboardFormat
{
    public static class WordToRtfConversion
    {

        /// <summary>
        /// Passed by ref for every optional Word argument, so Word uses its own default for each.
        /// </summary>
        private static object vtMissing = Missing.Value;

        public static string SaveToTmpRtf(string filename)
        {
            SizeF pageSize = new SizeF();
            return SaveToTmpRtf(filename, ref pageSize);
        }
        /// <summary>
        /// Accepts null so the cleanup paths can release references that were never obtained.
        /// </summary>
        static void ReleaseComObject(object obj)
        {
            if (obj != null)
            {
                Marshal.ReleaseComObject(obj);
            }
        }

        public static string SaveToTmpRtf(string filename, ref SizeF pageSize)
        {
            var res = FileCopyManager.GenerateAndRegisterTempFile("tmp.rtf", false);
            Microsoft.Office.Interop.Word.Application wrdApp = null;
            Microsoft.Office.Interop.Word.Document wrdDoc = null;

            try
            {

                object _filename = filename;
                var _save = res;

                //Launch Word
                var type = Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046"));
                wrdApp = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(type);

                //Открытие
                wrdDoc = wrdApp.Documents.Open(
                    ref _filename, ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing,
                    ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing,
                    ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing);

                //Сохранение
                object oFileNameToSave = _save;
                object oSaveFormat = WdSaveFormat.wdFormatRTF;
                var pages = wrdDoc.PageSetup;
                // Printable width is page width minus both side margins, converted from points.
                // E.g. a 595-point page with 72-point margins gives 451 points, about 15.9 cm.
                pageSize.Width = wrdApp.PointsToCentimeters(pages.PageWidth - pages.LeftMargin - pages.RightMargin);
                pageSize.Height = wrdApp.PointsToCentimeters(pages.PageHeight - pages.TopMargin - pages.BottomMargin);

                // Released right after the sizes are read, like every COM object taken here, so no
                // reference is held when Word is told to quit.
                ReleaseComObject(pages);
                pages = null;

                wrdDoc.SaveAs(ref oFileNameToSave, ref oSaveFormat,
                            ref vtMissing, ref vtMissing, ref vtMissing,
                            ref vtMissing, ref vtMissing, ref vtMissing,
                            ref vtMissing, ref vtMissing, ref vtMissing,
                            ref vtMissing, ref vtMissing, ref vtMissing,
                            ref vtMissing, ref vtMissing);

                //Закрытие
                ((_Document)wrdDoc).Close(ref vtMissing, ref vtMissing, ref vtMissing);
                ReleaseComObject(wrdDoc);
                wrdDoc = null;

                int count = wrdApp.Documents.Count;

                // Word is quit only when no document remains open in that instance.
                if (count == 0)
                {
                    ((_Application)wrdApp).Quit(ref vtMissing, ref vtMissing, ref vtMissing);
                }

                ReleaseComObject(wrdApp);
                wrdApp = null;

                // Get rid of these two statements and the word process will be left
                // behind even after all COM references where cleaned up
                GC.Collect();
                GC.WaitForPendingFinalizers();

                return res;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);

                // Cleanup follows the success path, but each Word call has its own try, so a
                // second failure is traced and the references are still released.
                if (wrdDoc != null)
                {
                    try
                    {
                        object doNotSave = false; // == wdDoNotSaveChanges
                        ((_Document)wrdDoc).Close(ref doNotSave, ref vtMissing, ref vtMissing);
                    }
                    catch (Exception closeEx)
                    {
                        TraceHelper.TraceError(closeEx, true);
                    }
                    ReleaseComObject(wrdDoc);
                    wrdDoc = null;
                }

                if (wrdApp != null)
                {
                    try
                    {
                        if (wrdApp.Documents.Count == 0)
                        {
                            ((_Application)wrdApp).Quit(ref vtMissing, ref vtMissing, ref vtMissing);
                        }
                    }
                    catch (Exception quitEx)
                    {
                        TraceHelper.TraceError(quitEx, true);
                    }
                    ReleaseComObject(wrdApp);
                    wrdApp = null;
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            // Reached only after an exception; Create treats a null or empty result as a failed
            // conversion.
            return null;
        }

    }
}
