/*
 * Placeholder panel that creates its real editing control lazily: the first Realize call asks a
 * RealizeRequested handler for the control, docks it to fill the panel and adds it as a child.
 * Until then size queries answer from the panel itself; afterwards MinimumSize, MaximumSize,
 * preferred size and the scroll-free minimum size are forwarded to the child. When the child is a
 * UserControl, the panel's AutoSize and AutoSizeMode are copied onto it both at creation and
 * whenever the panel's AutoSize changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
    /// <summary>
    /// Benutzt man wenn man zuerst ein anderes Objekt braucht (z.B. die Hintergrundklassifizierung)
    /// </summary>
    internal class KlassifizierungControlProxy : Panel, IMinimumSizeEx
    {
        public Control KlassifizierungControl { get; private set; }

        public Func<Klassifizierung, Klassifizierung> KlassifizierungConverter { get; set; }
        public Func<Type, Type> DataTypeConverter { get; set; }

        /// <summary>
        /// After one success, later calls return ReturnedExisting without raising the event again.
        /// With no handler, or a handler that leaves the control null, it throws, and the next call
        /// asks again.
        /// </summary>
        public RealizeResults Realize()
        {
            if (KlassifizierungControl != null)
                return RealizeResults.ReturnedExisting;

            if (RealizeRequested != null)
            {
                var args = new KlassifizierungControlProxyRealizeEventArgs();
                RealizeRequested(this, args);
                KlassifizierungControl = args.KlassifizierungControl;
            }
            if (KlassifizierungControl == null)
                throw new InvalidOperationException(
                    "1743925492: Verzögerte Erstellung eines Steuerelements für die Bearbeitung der Klassifizierung fehlgeschlagen.");
            SuspendLayout();
            KlassifizierungControl.SuspendLayout();
            KlassifizierungControl.Dock = System.Windows.Forms.DockStyle.Fill;

            var tmpUserControl = KlassifizierungControl as UserControl;
            if (tmpUserControl != null)
            {
                tmpUserControl.AutoSize = AutoSize;
                tmpUserControl.AutoSizeMode = AutoSizeMode;
            }

            Controls.Add(KlassifizierungControl);
            KlassifizierungControl.ResumeLayout();
            ResumeLayout(true);
            return RealizeResults.CreatedNew;
        }
        public event KlassifizierungControlProxyRealizeEventHandler RealizeRequested;

        /// <summary>
        /// Once a child exists the getter reports the child's value, so what was assigned through
        /// the setter is no longer returned.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                if (KlassifizierungControl != null)
                    return KlassifizierungControl.MinimumSize;
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
            }
        }
        public override Size MaximumSize
        {
            get
            {
                if (KlassifizierungControl != null)
                    return KlassifizierungControl.MaximumSize;
                return base.MaximumSize;
            }
            set
            {
                base.MaximumSize = value;
            }
        }
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (KlassifizierungControl != null)
                return KlassifizierungControl.GetPreferredSize(proposedSize);
            return base.GetPreferredSize(proposedSize);
        }
        //Würde den Nutzer bei jedem Aufruf von PerformLayout() überrumpeln. Daher als Explizite Implementierung versteckt.
        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            var tmp = KlassifizierungControl as IMinimumSizeEx;
            if (tmp != null)
                return tmp.GetScrollFreeMinimumSize();
            return MinimumSize;
        }

        /// <summary>
        /// Keeps a realized UserControl child's AutoSize and AutoSizeMode in step with the panel,
        /// as Realize does on creation.
        /// </summary>
        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);
            var tmpUserControl = KlassifizierungControl as UserControl;
            if (tmpUserControl != null)
            {
                tmpUserControl.AutoSize = AutoSize;
                tmpUserControl.AutoSizeMode = AutoSizeMode;
            }
        }
    }

    /// <summary>
    /// Filled in by a RealizeRequested handler; Realize reads KlassifizierungControl back after the
    /// event returns.
    /// </summary>
    public class KlassifizierungControlProxyRealizeEventArgs
    {
        public Control KlassifizierungControl { get; set; }
    }
}
