/*
 * Applies the app's color scheme to Crownwood DotNetMagic controls that are themed outside the
 * generic ambient theming. The two Patch methods read GlobalColorScheme.Current and push its
 * colors into the Office 2007 color table and into a given DockingManager. InitCrownwoodTheming
 * registers per-type callbacks with AmbientColorTheming and excludes the library's namespaces,
 * this namespace and the welcome screen from theming. Each callback receives a control plus
 * ApplyColorSchemeArgs, whose ColorScheme supplies the colors.
 */
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using System.Drawing;
using System.Windows.Forms;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;

namespace BriveVik.Easymap.App.Theming.Crownwood;

public static class ThemingHelper {
    /// <summary>
    /// Set on the first InitCrownwoodTheming call, so any later call returns before registering
    /// callbacks and exclusions a second time.
    /// </summary>
    static bool s_runExceptCrownwoodTypesFromTheming;

    public static void PatchCrownwoodOfficeColorTable(VisualStyle usedStyle) {
        var scheme = GlobalColorScheme.Current;

        // Both title ends get the same caption background, so the active title shows one flat
        // color.
        LtOffice2007ColorTableMods.SetTitleActiveDark(usedStyle, scheme.CaptionBar.Default.Background);
        LtOffice2007ColorTableMods.SetTitleActiveLight(usedStyle, scheme.CaptionBar.Default.Background);

        //default caption bar active
        LtOffice2007ColorTableMods.SetCheckedActiveDark(scheme.CaptionBar.Focused.Background);
        LtOffice2007ColorTableMods.SetCheckedActiveLight(scheme.CaptionBar.Focused.Background);

        // The border takes the tab foreground color, not a background color.
        LtOffice2007ColorTableMods.SetBorderColor(usedStyle, scheme.Tabs.Default.Foreground);
    }

    public static void PatchCrownwoodDockingManager(DockingManager dm) {
        var scheme = GlobalColorScheme.Current;

        // Rebuilds the caption font at size 12, keeping its family and style.
        dm.CaptionFont = new(dm.CaptionFont.FontFamily, 12, dm.CaptionFont.Style);
        // Reads the caption font just replaced above, so auto-hide captions share its family and
        // style at size 9.
        dm.AutoHideCaptionFont = new(dm.CaptionFont.FontFamily, 9, dm.CaptionFont.Style);

        dm.BackColor = scheme.Control.Default.Background;
        // Each explicit color here is paired with its Default flag set to false.
        dm.DefaultBackColor = false;
        dm.InactiveTextColor = scheme.Control.Default.Foreground;
        dm.DefaultInactiveTextColor = false;

        dm.ActiveColor = scheme.CaptionBar.Focused.Background; //default caption bar active
        dm.ResizeBarColor = scheme.Splitter.Default.Background;
    }

    public static void InitCrownwoodTheming() {
        if (s_runExceptCrownwoodTypesFromTheming) 
            return;
        s_runExceptCrownwoodTypesFromTheming = true;

        AmbientColorTheming.SetCustomTheming(typeof(TabControl), ApplyColorsTabControl);
        AmbientColorTheming.SetCustomTheming(typeof(TreeControl), ApplyColorsTreeView);
        AmbientColorTheming.SetCustomTheming(typeof(ResizeBar), ApplyResizeBar);

        AmbientColorTheming.ExceptFromTheming("DotNetMagic.Controls");
        AmbientColorTheming.ExceptFromTheming("DotNetMagic.Docking");
        AmbientColorTheming.ExceptFromTheming("BriveVik.Easymap.App.Theming.Crownwood");
        AmbientColorTheming.ExceptFromTheming(typeof(WelcomeScreenControl), true);
    }

    static void ApplyColorsTreeView(Control c, ApplyColorSchemeArgs args) {
        // Any control that is not a TreeControl is left unchanged.
        if (c is not TreeControl cc) 
            return;
        var scheme = args.ColorScheme;

        cc.GroupNodesSelectable = false;
        cc.BorderStyle = TreeBorderStyle.FixedSingle;

        // When ApplyColors is false, only the selection and hover colors are refreshed, mixed from
        // the tree's current BackColor.
        if (args.ApplyColors) {
            cc.BackColor = scheme.TreeView.Default.Background;
            cc.ForeColor = scheme.TreeView.Default.Foreground;
            cc.SelectedNoFocusBackColor = scheme.Control.Focused.Background;
            // BackColor was assigned above, so this mix uses the scheme's tree background; the
            // else branch uses 25 instead of 20.
            cc.SelectedBackColor = scheme.Highlight.Background.Mix(cc.BackColor, 20);
            cc.SelectedForeColor = cc.ForeColor;
            cc.GroupColoring = GroupColoring.GlobalColors;
            cc.GroupGradientBack = false;
            cc.GroupBackColor = scheme.CaptionBar.Default.Background.Extremize(10);
            cc.GroupForeColor = scheme.CaptionBar.Default.Foreground;
            // Selected, unfocused-selected and hot group states all reuse the plain group colors,
            // so group rows look the same in every state.
            cc.GroupSelectedBackColor = cc.GroupBackColor;
            cc.GroupSelectedForeColor = cc.GroupForeColor;
            cc.GroupSelectedNoFocusBackColor = cc.GroupBackColor;
            cc.GroupHotBackColor = cc.GroupBackColor;
            cc.GroupHotForeColor = cc.GroupForeColor;
            cc.GroupFont = new Font("Segoe UI", 11, FontStyle.Regular, GraphicsUnit.Point);
            cc.GroupExtraLeft = 5;
            cc.HotBackColor = scheme.Highlight.Background.Mix(cc.BackColor, 12);
            cc.HotForeColor = cc.ForeColor;
            cc.HotFontStyle = FontStyle.Regular;
        }
        else {
            cc.SelectedBackColor = scheme.Highlight.Background.Mix(cc.BackColor, 25);
            cc.SelectedForeColor = cc.ForeColor;
            cc.HotBackColor = scheme.Highlight.Background.Mix(cc.BackColor, 12);
            cc.HotForeColor = cc.ForeColor;
        }
        // Repaints the tree so new colors show in both branches.
        cc.Invalidate();
    }

    static void ApplyColorsTabControl(Control c, ApplyColorSchemeArgs args) {
        if (c is not TabControl cc) 
            return;
        var scheme = args.ColorScheme;

        cc.BackColor = scheme.Tabs.Default.Background;
        cc.ForeColor = scheme.Tabs.Default.Foreground;
    }

    static void ApplyResizeBar(Control c, ApplyColorSchemeArgs args) {
        // No type check here, so this colors whatever control the callback is registered for.
        c.BackColor = args.ColorScheme.CaptionBar.Focused.Background;
    }
}
