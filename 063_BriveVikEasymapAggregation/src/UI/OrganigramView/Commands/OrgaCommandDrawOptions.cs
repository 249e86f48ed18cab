/*
 * Base for organigram toggles, each bound to one DrawOptions flag of the tree view. The check mark
 * shows whether that flag is set, and executing flips it. Subclasses supply only the caption and
 * the flag.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal abstract class OrgaCommandDrawOptions : XamlCommand
    {
        protected abstract string GetText();

        protected abstract OrganigrammTreeView.DrawOptions GetDrawOption();

        public OrgaCommandDrawOptions(OrganigrammTreeView tv) : base(string.Empty)
        {
            // GetText is a virtual call from the base constructor. Overrides therefore run before
            // a subclass constructor body and must not rely on subclass fields.
            base.Text = this.GetText();
            this.m_tv = tv;
            base.CheckOnClick = true;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            base.CheckState = (this.m_tv.DrawOption & this.GetDrawOption()) == this.GetDrawOption() ? CheckState.Checked : CheckState.Unchecked;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
            if (base.CheckState == CheckState.Checked)
            {
                OrganigrammTreeView tv = this.m_tv;
                // Example: with DrawName and DrawKey set and this flag being DrawKey, the item
                // shows as checked. Executing clears DrawKey and leaves DrawName set.
                tv.DrawOption = (OrganigrammTreeView.DrawOptions)(((ushort)tv.DrawOption) & ~(ushort)this.GetDrawOption());
                return;
            }
            this.m_tv.DrawOption |= this.GetDrawOption();
        }

        private OrganigrammTreeView m_tv;
    }
}
