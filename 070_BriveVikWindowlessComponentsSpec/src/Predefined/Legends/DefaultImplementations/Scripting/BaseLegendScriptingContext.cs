/*
 * Scripting context base for legend entries. It exposes the owning legend's own scripting context
 * under the names Legende and Legend, binding it lazily from the component's
 * ScriptingContextProvider.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Linq;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
[DefaultResourceClass(typeof(Scripting_Resources))]
public class BaseLegendScriptingContext : DefaultScriptingContext
{
    static BaseLegendScriptingContext()
    {
        // Runs once for the type, registering it with the property-spec type description provider
        // before first use.
        LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseLegendScriptingContext));
    }

    public IScriptingContext LegendeScriptingContext;

    protected BaseLegendScriptingContext(LegendComponent lc)
    {
        LegendComponent = lc;
    }

    protected LegendComponent LegendComponent
    {
        get;
        private set;
    }

    [CategoryThis]
    [LTPropertyRes("P_Legend", "P_Legend_Description")]
    [Syntax("Legende")]
    [SyntaxEn("Legend")]
    [CompileTimeTypeEvaluation]
    public IScriptingContext Legende
    {
        get
        {
            // A bound context is cached in the public field. With no component or no provider,
            // null is returned and binding is tried again on the next access.
            if (LegendeScriptingContext != null)
            {
                return LegendeScriptingContext;
            }

            var provider = LegendComponent?.ScriptingContextProvider;
            if (provider == null)
            {
                return null;
            }

            LegendeScriptingContext = provider.BindScriptingContext();
            return LegendeScriptingContext;
        }
    }

    ///<inheritdoc cref="Legende"/>
    [CompileTimeTypeEvaluation]
    public IScriptingContext Legend => Legende;
}
