/*
 * A diagnostic command that opens and at once closes a ComplexActionWrapper on the bound document,
 * so the wrapper's before and after steps run with no assignment between them; it is enabled only
 * while a document is set.
 */
using BriveVik.Common.CommandSupport; 
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Assignment
{
    public class CommandTestComplexActionAutoWrapper : XamlCommand
    {
        public CommandTestComplexActionAutoWrapper(EMDocument document) : 
            base("Diagnose: ComplexActionWrapper beginnen und beenden")
        {
            Document = document;
        }

        public EMDocument Document { get; set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            this.Enabled = Document != null;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Built without an undo caption, unlike the wrapper in AssignByFunction.
            var w = new ComplexActionWrapper(this.Document);
            w.BeforeMultiAssign();
            w.AfterMultiAssign();
        }
    }
}
