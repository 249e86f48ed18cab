using System.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;

#nullable enable
namespace BriveVik.Easymap.Controls.WindowlessComponents;

/// <summary>
/// Paper sheet that cannot be hidden and is easier to hit with the mouse than its plain outline.
/// </summary>
[LTHelp("Blatt")]
[Editor(typeof(EMPaperEditor), typeof(WinformsPropertyPageEditor))]
public class EMPaper : Paper
{
    public EMPaper()
    {
        // Both settings are switched on for every new sheet.
        RespectCustomSignatureScalingController = true;
        IncludePaperPageSettings = true;
    }

    /// <summary>
    /// Das Papier lässt sich nicht ausschalten; nur das Einschalten wird übernommen.
    /// </summary>
    public override bool Visible
    {
        get => base.Visible;
        set
        {
            // Setting false is ignored, so the sheet stays visible once shown.
            if (value) {
                base.Visible = value;
            }
        }
    }

    public override bool HideSelection => true;

    /// <summary>
    /// Die Toleranz des Papierausschnitts wird um die minimale sensitive Breite vergrößert.
    /// </summary>
    public override ParallelogramF SensitveLocation
    {
        get
        {
            // Grows the hit area on every side by the minimum sensitive width, so thin edges of
            // the sheet can still be picked.
            float inflate = MinimumSensitiveLocationWorldWidth;
            ParallelogramF sl = base.SensitveLocation;
            ParallelogramF ret = sl.Inflate(inflate);
            return ret;
        }
    }

    public bool IncludePaperPageSettings { get; set; }

}
