/*
 * Extends the RTF text element so that script tags in the displayed RTF are replaced by evaluated
 * values. The ScriptingSupport object built in the constructor does the evaluation and is disposed
 * before the base element.
 */
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Scripting;
using BriveVik.GDI.Rtf;
using BriveVik.Common.Graphics;
using BriveVik.Common.Undo;
using BriveVik.Drawing;
using System.Drawing.Design;
using BriveVik.Data.Common;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable
{
    public class ScriptableRTFTextElement : RTFTextElement, IScriptingContextProviderProperty
    {
        public ScriptableRTFTextElement()
        {
            _scriptingSupport = new ScriptingSupport(this);
        }

        public override void Dispose()
        {
            _scriptingSupport.Dispose();
            base.Dispose();
        }

        public IScriptingContextProvider ScriptingContextProvider  { get; set; }
        ScriptingSupport _scriptingSupport { get; set; }

        protected override string GetDisplayRTFText()
        {
            List<KeyValuePair<string, string>> lst = new List<KeyValuePair<string, string>>();
            // The replacement list always starts by unescaping RTF braces, and when scripting is
            // not ready only these two apply. Otherwise tags are found in the RTF's plain text,
            // and each tag's text maps to its value formatted with string.Format, so a null value
            // becomes an empty string.
            lst.Add(new KeyValuePair<string, string>(@"\{", "{"));
            lst.Add(new KeyValuePair<string, string>(@"\}", "}"));
            if (!_scriptingSupport.Ready)
                return RTFRenderer.ReplaceTags(RTFText, lst);

            var plainText = RTFRenderer.GetPlainText(RTFText);
            var vars = _scriptingSupport.EvalTags(plainText);
            foreach (var kv in vars)
                lst.Add(new KeyValuePair<string, string>(kv.Key.TagText, string.Format("{0}", kv.Value)));

            return RTFRenderer.ReplaceTags(RTFText, lst);
        }
    }
}
