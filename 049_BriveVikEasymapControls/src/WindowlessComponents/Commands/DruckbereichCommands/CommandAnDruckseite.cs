/*
 * Commands that change the location of a print area (EMDruckbereich). DruckbereichCommandBase
 * holds the target, enables itself only while one is set, and passes execution to the subclass's
 * parameterless OnExecute. One subclass scales the area to the inner bounds of the enclosing
 * Paper's page. The other sets the area to the visible client area of its control, mapped into the
 * parent's coordinates.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Text;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Controls;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.Printing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.DruckbereichCommands
{
	[BriveVik.Common.CommandSupport.CommandImportance(10)]
    public class AnDruckseiteAnpassenCommand : DruckbereichCommandBase
	{
        public AnDruckseiteAnpassenCommand(EMDruckbereich db)
            : base(db, WindowlessComponents_Resources.DruckbereichAnDruckseiteAnpassen)
		{ }
		
		protected override void OnExecute()
		{
            // Walks up the parents to the nearest Paper; if there is none, the command does
            // nothing.
            WindowlessComponent p = Druckbereich;
            while (p != null && !(p is Paper)) p = p.Parent;
            if (p == null) return;

            Paper paper = (Paper)p;

            // The physical page settings combined with the logical margins give the inner bounds
            // used as the target size.
            DeviceIndependentPageSettings ps = (DeviceIndependentPageSettings)paper.PhysicalPageSettings.Clone();
            ps.Margins = paper.LogicalPageSettings.Margins;
               
            ParallelogramF r = Druckbereich.Location;
            // Each axis is scaled on its own: an area 100×50 fitted to inner bounds 180×270 gets
            // factors 1.8 and 5.4, so the aspect ratio is not kept.
            ParallelogramF r2 = r.Scale(ps.InnerBounds.Width / r.Width, ps.InnerBounds.Height / r.Height);

            Druckbereich.Location = r2;
		}
    }
    [BriveVik.Common.CommandSupport.CommandImportance(10)]
    public class AufBildschirmausschnittSetzenCommand : DruckbereichCommandBase
	{
		public AufBildschirmausschnittSetzenCommand(EMDruckbereich db)
			: base(db, WindowlessComponents_Resources.DruckbereichAufBildschirmausschnittSetzen)
		{ }

		protected override void OnExecute()
		{
			Control c = Druckbereich.Control as Control;
			if (c == null) return;
			// The hosting control's client rectangle in pixels, starting at 0,0.
			BriveVik.Drawing.RectangleF r = new BriveVik.Drawing.RectangleF(0, 0, c.Width, c.Height);
			ParallelogramF pr = new ParallelogramF(r);
			// The inverse of the parent's composite transform maps these screen pixels into the
			// parent's coordinate space, in which Location is set.
			pr = pr.Transform(Druckbereich.Parent.InverseCompositeTransform);
			Druckbereich.Location = pr;
		}
	}

    public abstract class DruckbereichCommandBase : XamlCommand
	{
		protected abstract void OnExecute();

		public DruckbereichCommandBase(EMDruckbereich db, string text)
			: base(text)
		{ Druckbereich = db; }

        public EMDruckbereich Druckbereich { get; set; }

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			// The command is enabled exactly when a target is set.
			Enabled = Druckbereich != null;
		}

		protected sealed override void OnExecute(BriveVik.Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			// The check is repeated here because the public setter can clear Druckbereich after
			// the last update.
			if (Druckbereich == null) return;
			this.OnExecute();
		}
	}

}
