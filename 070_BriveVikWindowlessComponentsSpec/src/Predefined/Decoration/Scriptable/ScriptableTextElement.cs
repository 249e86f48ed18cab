/*
 * Plain text element whose displayed text is its Text run through ScriptingSupport.Eval; the
 * ScriptingSupport object is created in the constructor and disposed before the base element.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Scripting;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable
{
    public class ScriptableTextElement : TextElement, IScriptingContextProviderProperty
    {
        public ScriptableTextElement()
        {
            _scriptingSupport = new ScriptingSupport(this);
        }

        public override void Dispose()
        {
            _scriptingSupport.Dispose();
            base.Dispose();
        }

        public IScriptingContextProvider ScriptingContextProvider { get; set; }
        ScriptingSupport _scriptingSupport { get; set; }

        public override string GetDisplayText()
        {
            return _scriptingSupport.Eval(Text);
        }
    }
}
