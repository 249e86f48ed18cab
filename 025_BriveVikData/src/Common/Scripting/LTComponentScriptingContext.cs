using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Data.Common.Scripting
{
    /// <summary>
    /// Scripting context of one component (a table, a map element) inside another context: it
    /// offers the component's caption and hands service requests on to the outer context. The
    /// component may be null; the caption is then empty.
    /// </summary>
    [DefaultResourceClass("BriveVik.Data.Common.Scripting.Resources")]
    public class LTComponentScriptingContext : DefaultScriptingContext
    {
        static LTComponentScriptingContext()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LTComponentScriptingContext));
        }

        public LTComponentScriptingContext(IScriptingContext parentContext, ILTComponent element)
        {
            ParentContext = parentContext;
            Element = element;
            ServiceProvider = parentContext as IServiceProvider;
        }

        /// <summary>The context this one belongs to.</summary>
        protected IScriptingContext ParentContext { get; private set; }

        /// <summary>The component the context stands for.</summary>
        protected ILTComponent Element { get; private set; }

        [CategoryThis]
        [LTPropertyRes("P_Caption", "P_Caption_Description")]
        [Syntax("Bezeichnung")]
        [SyntaxEn("Caption")]
        public string Bezeichnung => Element?.Caption ?? string.Empty;

        ///<inheritdoc cref="Bezeichnung"/>
        public string Caption => Bezeichnung;

        public override void Dispose()
        {
            ParentContext = null;
            Element = null;
            base.Dispose();
        }
    }
}
