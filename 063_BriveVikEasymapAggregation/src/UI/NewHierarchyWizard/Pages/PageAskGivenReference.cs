/*
 * Runs one wizard page that decides how the districts of the current level (EbenenID) link to the
 * next finer level, or to the root structure at level 0: by a hierarchical key
 * (rbHierAutoSchluessel), by a free reference table (rbFreieZuordnung), or with no data
 * (rbKeineDaten). OnEnterPage loads the stored StructureCreationInfo into the controls, computes
 * the allowed key-length ranges in InitHierarchicalKeys and then lets EnableControls show the
 * panel for the chosen option. Picking a table in cbTables fills both column combos, picks likely
 * from/to columns and feeds the match statistics. OnExitPage writes the choices back and calls
 * ResetFutureSettings when any key-relevant value changed. m_cannotUseHierarchicalKey,
 * m_bHierKeyLensAlreadyDefined and LaengenkontrolleAktiviert carry state between these steps.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Common.Winforms;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Indexing;
using BriveVik.Data.List;
using BriveVik.Data.Matching;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Factories;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Matching;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Maps.DistanceMatrix;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages;

/// <summary>
/// Reads and writes the wizard state for one level through the base page's EbenenID, CreationInfo,
/// ThisStructureCreationInfo and ParentWizard.
/// </summary>
public class PageAskGivenReference : NewHierarchyStrutureWizardPage
{
    /// <summary>
    /// Result of the last InitHierarchicalKeys run. Enabled means the hierarchical option may be
    /// offered; any other value names the range check that failed, and ToErrorString maps it to a
    /// message.
    /// </summary>
    private HierarchicalKeysEnableModes m_cannotUseHierarchicalKey;

    /// <summary>
    /// Each Disabled_ value matches one early return in InitHierarchicalKeys.
    /// </summary>
    private enum HierarchicalKeysEnableModes
    {
        Enabled,
        Disabled_KeyTypeBreak,
        Disabled_EmptyBaseKeyLenRange,
        Disabled_EmptyKeyLenRange,
        Disabled_EmptyFixedKeyLenConflict
    }

    private static Column s_DummyNotGivenColumn = new Column();
    private bool m_bAllowOnlyTableMode;
    /// <summary>
    /// Base CanFinish captured on entering the page; CanFinish is then kept at this value AND
    /// CanNext.
    /// </summary>
    private bool m_bDefCanFinish;
    /// <summary>
    /// Set on exit to whether the hierarchical panel was visible. When true, InitHierarchicalKeys
    /// restores the stored lengths instead of computing defaults; ResetSettings clears it.
    /// </summary>
    private bool m_bHierKeyLensAlreadyDefined;
    /// <summary>
    /// Inverse of btnLaengekontrolle.Checked. While true, key lengths found in the data cap the
    /// base-key range and pin the hierarchical length.
    /// </summary>
    public bool LaengenkontrolleAktiviert = true;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolTip toolTip1;
    protected System.Windows.Forms.Label label2;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelFeldVon;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelFeldNach;
    protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbTables;
    protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnFrom;
    protected BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbColumnTo;
    protected System.Windows.Forms.GroupBox groupBox1;
    protected System.Windows.Forms.RadioButton rbAccessByCopy;
    protected System.Windows.Forms.RadioButton rbUseByView;
    protected System.Windows.Forms.Panel panelGivenReferenceData;
    protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;
    protected System.Windows.Forms.Panel panelGrundentscheidung;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelErklaerungMehrfachzuordnung;
    protected System.Windows.Forms.CheckBox cbMehrfachzuordnung;
    protected System.Windows.Forms.RadioButton rbHierAutoSchluessel;
    protected System.Windows.Forms.RadioButton rbFreieZuordnung;
    protected System.Windows.Forms.RadioButton rbKeineDaten;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelFrage;
    protected System.Windows.Forms.Panel panelHierSchluessel;
    protected BriveVik.Common.Controls.Textfields.FormattableRtfLabel labelHierKeyBeispiel;
    protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanelHierKey2;
    protected System.Windows.Forms.Label labelHierKeyLen2;
    protected System.Windows.Forms.NumericUpDown tbHierKeyLen;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelHierKeyLen3;
    protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanelHierKey1;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelMaxHierKeyLen;
    protected System.Windows.Forms.NumericUpDown tbBaseKeyLen;
    protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelRbHierAutoSchluessel;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelRbFreieZuordnung;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelRbKeineDaten;
    protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector1;
    protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector2;
    protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector3;
    protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector4;
    protected BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.TmpDataDropDownButton
        btnCreateDataSource;
    protected System.Windows.Forms.Panel panelSonstigeAktionen;
    protected BriveVik.Common.Controls.Textfields.FormattableLabel labelLeereDistrikteLoeschen;
    protected System.Windows.Forms.CheckBox cbDeleteEmptyAggregates;
    protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule2;
    protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector5;
    protected BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik matchStatistikNach;
    protected BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik matchStatistikVon;
    protected System.Windows.Forms.LinkLabel linkLabelDetailsNach;
    protected System.Windows.Forms.LinkLabel linkLabelDetailsVon;
    private System.Windows.Forms.CheckBox btnLaengekontrolle;
    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextHierSchluesselNichtVerwendbar;

    private BriveVik.Common.Controls.Localization.LocalizedText localizedTextPreferredZuordnungTableName;

    private BriveVik.Data.Matching.ReferenceMatchStatistik referenceMatchStatistik1;
    protected System.Windows.Forms.LinkLabel linkLabelDetailsMehrfachzuordnung;
    private BriveVik.Data.Matching.VorschauDropDown vorschau1;
    protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule3;
    private BriveVik.Common.Controls.Buttons.XamlImageButton btnListeErfassen;

    /// <summary>
    /// Outside the designer, the page height is cut to the bottom of panelGivenReferenceData plus
    /// 20 px. AllowChangeMehrfachzuordnung and RespectDistrictData start as true.
    /// </summary>
    public PageAskGivenReference()
    {
        InitializeComponent();
        TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode, false);
        if (!DesignMode)
        {
            Size = new Size(Size.Width, panelGivenReferenceData.Bounds.Bottom + 20);
        }

        AllowChangeMehrfachzuordnung = true;

        // Must follow InitializeComponent, because it rewrites the label texts loaded from
        // resources.
        FixXPFontIssue();

        RespectDistrictData = true;

        this.ApplyAutoScaleModeFont(typeof(PageAskGivenReference));
    }

    /// <summary>
    /// Keeps the arrow character if the current font has a glyph for it. If the font lacks the
    /// glyph, or the glyph check throws, the three option labels get "-&gt;" instead.
    /// </summary>
    private void FixXPFontIssue()
    {
        try
        {
            if (Font.DoesGlyphExist('→'))
            {
                return;
            }
        }
        catch
        {
        }

        labelRbFreieZuordnung.Text = labelRbFreieZuordnung.Text.Replace("→", "->");
        labelRbHierAutoSchluessel.Text = labelRbHierAutoSchluessel.Text.Replace("→", "->");
        labelRbKeineDaten.Text = labelRbKeineDaten.Text.Replace("→", "->");
    }

    /// <summary>
    /// The button image is set before base.OnLoad so the button already carries it when the page
    /// loads.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        SetImageLängenkontrolle();

        base.OnLoad(e);
    }

    /// <summary>
    /// Sizes the bitmap to the button minus half its padding and a DPI-scaled 5 px inset. Example:
    /// width 30, horizontal padding 4 and inset 5 give 30 - 2 - 5 = 23. The XAML resource is
    /// rendered through XamlImageCache and converted to a GDI bitmap.
    /// </summary>
    private void SetImageLängenkontrolle()
    {
        int inset = this.GetDpiAware(5);

        BriveVik.Drawing.Size size = new BriveVik.Drawing.Size(btnLaengekontrolle.Width - btnLaengekontrolle.Padding.Horizontal / 2 - inset,
            btnLaengekontrolle.Height - btnLaengekontrolle.Padding.Vertical / 2 - inset);
        btnLaengekontrolle.ImageAlign = ContentAlignment.MiddleCenter;
        btnLaengekontrolle.Image =
            XamlImageCache.Instance.GetBitmap(BriveVik.Easymap.Aggregation.Properties.Resources.LaengenkontrolleAktivierenBlueXaml, size).ToGDI();
    }

    /// <summary>
    /// When true, OnEnterPage skips InitHierarchicalKeys and forces the free-assignment option.
    /// </summary>
    public bool AllowOnlyTableMode
    {
        get { return m_bAllowOnlyTableMode; }
        set { m_bAllowOnlyTableMode = value; }
    }

    /// <summary>
    /// Also decides whether OnEnterPage may enlarge the wizard to fit panelSonstigeAktionen.
    /// </summary>
    public bool ShowSonstigeEinstellungen
    {
        get { return panelSonstigeAktionen.Visible; }
        set { panelSonstigeAktionen.Visible = value; }
    }

    /// <summary>
    /// With LaengenkontrolleAktiviert and district data on this level, a true value pins the
    /// hierarchical key length to the data's key length in InitHierarchicalKeys.
    /// </summary>
    public bool RespectDistrictData { get; set; }

    /// <summary>
    /// EbenenID 0 is the level directly above the root structure.
    /// </summary>
    private bool IsFeinsteDistriktebene
    {
        get { return (EbenenID == 0); }
    }

    /// <summary>
    /// A positive InformationalHierarchicalKeyLen on an aggregation root marks its keys as
    /// hierarchical.
    /// </summary>
    private bool BasedOnHierarchicalRoot
    {
        get
        {
            EMAggregationStructureComponent emAS = CreationInfo.RootStructure as EMAggregationStructureComponent;
            return (emAS != null && emAS.InformationalHierarchicalKeyLen > 0);
        }
    }

    /// <summary>
    /// True for any root that is not an EMAggregationStructureComponent, including a null root.
    /// </summary>
    private bool BasedOnNonaggregationRoot
    {
        get { return (CreationInfo.RootStructure is not EMAggregationStructureComponent); }
    }

    /// <summary>
    /// True in three cases: above level 1 when the wizard already chose hierarchical keys, above
    /// level 0 when the root keys were made hierarchical, or on any level over a hierarchical root.
    /// OnEnterPage then disables the two other options, and ResetSettings leaves
    /// UseInternalReference untouched.
    /// </summary>
    protected virtual bool ForceHierarchical
    {
        get
        {
            if (EbenenID > 1 && ParentWizard.CreationInfo.KeyType == KeyTypes.Hierarchical)
            {
                return true;
            }

            if (EbenenID > 0 && CreationInfo.RootKeysAreHierarchical)
            {
                return true;
            }

            if (BasedOnHierarchicalRoot)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Counterpart of ForceHierarchical: above level 1 it follows a non-hierarchical wizard
    /// KeyType, and a negative InformationalHierarchicalKeyLen marks a root with free keys.
    /// </summary>
    protected virtual bool ForbidHierarchical
    {
        get
        {
            if (EbenenID > 1 && ParentWizard.CreationInfo.KeyType == KeyTypes.NonHierarchical)
            {
                return true;
            }

            EMAggregationStructureComponent emAS = CreationInfo.RootStructure as EMAggregationStructureComponent;
            if (emAS != null && emAS.InformationalHierarchicalKeyLen < 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Only here can tbBaseKeyLen be edited. In every other case InitHierarchicalKeys pins its
    /// range to BaseKeyLen and makes it read-only. GetDefaultBaseKeyLen, called only when this is
    /// true, requires EbenenID 1.
    /// </summary>
    private bool IsBaseKeyLenEditable
    {
        get { return (HierarchieLevel == 1) && (!BasedOnHierarchicalRoot) && (BasedOnNonaggregationRoot) && (!CreationInfo.RootKeysAreHierarchical); }
    }

    /// <summary>
    /// Lets the hierarchical key be as long as the base key, instead of at least one shorter, in
    /// InitHierarchicalKeys.
    /// </summary>
    private bool AllowEqualKeyLengthAsBaseKey
    {
        get { return (HierarchieLevel == 0) && (!BasedOnHierarchicalRoot) && (BasedOnNonaggregationRoot) && (!CreationInfo.RootKeysAreHierarchical); }
    }

    /// <summary>
    /// The next finer level's info; it is only meaningful for EbenenID &gt; 0.
    /// </summary>
    internal StructureCreationInfo FeinereStructureCreationInfo
    {
        get { return CreationInfo.GetStructureInfo(EbenenID - 1); }
    }

    /// <summary>
    /// Clamps d into [min, max]. Example: Force(7, 2, 5) = 5 and Force(1, 2, 5) = 2. It throws when
    /// min &gt; max, so callers must pass a consistent range.
    /// </summary>
    private static Decimal Force(Decimal d, Decimal min, Decimal max)
    {
        if (min > max)
        {
            throw new ArgumentException("min > max");
        }

        return Math.Min(Math.Max(d, min), max);
    }

    /// <summary>
    /// Recurses from ebene to the coarsest level and adds 1 per level. Each level also takes the
    /// maximum with GetMaxValueLen of its district key column. Example with 3 levels and no
    /// district data: level 2 gives 0, level 1 gives 1, level 0 gives 2. If level 1 has keys of
    /// length 5, level 1 gives 5 and level 0 gives 6.
    /// </summary>
    private int GetMaxKeyLenGroebereEbenen(int ebene)
    {
        int val = 0;
        if (ebene < ParentWizard.CreationInfo.StructureCreationInfos.Count - 1)
        {
            val = GetMaxKeyLenGroebereEbenen(ebene + 1) + 1;
        }

        StructureCreationInfo sci = ParentWizard.CreationInfo.StructureCreationInfos[ebene];
        if (sci.DistrictDataDataSource != null)
        {
            val = Math.Max(val, GetMaxValueLen(sci.DistrictDataDataSource.Columns[sci.DistrictDataKeyColumn]));
        }

        return val;
    }

    /// <summary>
    /// The three range failures share one localized message, KeyTypeBreak has its own fixed text,
    /// and Enabled maps to null.
    /// </summary>
    private String ToErrorString(HierarchicalKeysEnableModes hkem)
    {
        switch (hkem)
        {
            case HierarchicalKeysEnableModes.Disabled_KeyTypeBreak:
                return "Eine Gebietsstruktur mit hierarchischem Schlüssel darf nicht auf einer Gebietsstruktur mit freiem Schlüssel aufsetzen.";

            case HierarchicalKeysEnableModes.Disabled_EmptyBaseKeyLenRange:
                return localizedTextHierSchluesselNichtVerwendbar.Value;

            case HierarchicalKeysEnableModes.Disabled_EmptyKeyLenRange:
                return localizedTextHierSchluesselNichtVerwendbar.Value;

            case HierarchicalKeysEnableModes.Disabled_EmptyFixedKeyLenConflict:
                return
                    localizedTextHierSchluesselNichtVerwendbar
                        .Value;

            default:
                return null;
        }
    }

    private bool EnableHierarchicalKeys(HierarchicalKeysEnableModes hkem)
    {
        return hkem == HierarchicalKeysEnableModes.Enabled;
    }

    /// <summary>
    /// Computes the allowed ranges for tbBaseKeyLen (key length of the finer level) and
    /// tbHierKeyLen (key length of this level). If any range is empty, it records the reason in
    /// m_cannotUseHierarchicalKey and returns before touching the spin boxes.
    /// btnLaengekontrolle_CheckedChanged runs it again.
    /// </summary>
    protected virtual void InitHierarchicalKeys()
    {
        // Reset first, so a failure from an earlier run does not survive a re-run.
        m_cannotUseHierarchicalKey = HierarchicalKeysEnableModes.Enabled;

        EMAggregationStructureComponent emAS = CreationInfo.RootStructure as EMAggregationStructureComponent;
        if (emAS != null && emAS.InformationalHierarchicalKeyLen < 0)
        {
            m_cannotUseHierarchicalKey = HierarchicalKeysEnableModes.Disabled_KeyTypeBreak;
            return;
        }

        int minHierKeyLen = 2;

        int maxHierKeyLen = 500;
        int minBaseKeyLen = 1;
        int maxBaseKeyLen = 500;

        // Needs at least one character per remaining level. Example: 3 levels at EbenenID 1 give 3
        // - 1 + 1 = 3, so minHierKeyLen becomes 2.
        minBaseKeyLen = ParentWizard.CreationInfo.StructureCreationInfos.Count - EbenenID + 1;

        minHierKeyLen = minBaseKeyLen - 1;

        if (AllowEqualKeyLengthAsBaseKey)
        {
            minBaseKeyLen--;
        }

        // The key must also exceed every coarser level's key length, as derived by
        // GetMaxKeyLenGroebereEbenen.
        minHierKeyLen = Math.Max(minHierKeyLen, GetMaxKeyLenGroebereEbenen(EbenenID));

        // Maximum aus dem aktuellen Level und weiter unten
        StructureCreationInfo sructureCreationInfoBasis = (IsFeinsteDistriktebene) ? null : CreationInfo.StructureCreationInfos[EbenenID - 1];
        // -1 means no base data was found. Otherwise this holds the longer of the finer level's
        // district key and reference "to" values.
        int maxDbBaseKeyLen = -1;
        if (sructureCreationInfoBasis != null && sructureCreationInfoBasis.DistrictDataDataSource != null)
        {
            maxDbBaseKeyLen = Math.Max(maxDbBaseKeyLen, GetMaxValueLen(sructureCreationInfoBasis.DistrictDataDataSource.Columns[sructureCreationInfoBasis.DistrictDataKeyColumn]));
        }

        if (sructureCreationInfoBasis != null && sructureCreationInfoBasis.ReferenceDataSource != null)
        {
            maxDbBaseKeyLen = Math.Max(maxDbBaseKeyLen, GetMaxValueLen(sructureCreationInfoBasis.ReferenceDataSource.Columns[sructureCreationInfoBasis.ReferenceToColumn]));
        }

        // Base keys already present in the data must fit, so their length raises the minimum.
        if (maxDbBaseKeyLen >= 0)
            minBaseKeyLen = Math.Max(minBaseKeyLen, maxDbBaseKeyLen);


        // Pins both bounds to BaseKeyLen. If BaseKeyLen lies outside the range found so far, the
        // range becomes empty and the check below disables the option.
        if (!IsBaseKeyLenEditable)
        {
            minBaseKeyLen = Math.Max(minBaseKeyLen, BaseKeyLen);
            maxBaseKeyLen = Math.Min(maxBaseKeyLen, BaseKeyLen);
        }

        // Here this only tracks whether data lengths exist; btnLaengekontrolle is enabled only
        // then.
        Boolean baseKeyLenEditable = false;


        if (LaengenkontrolleAktiviert) // Option: Ziel-Schlüssel längengeprüft zuordnen
        {
            // The minimum was already raised to maxDbBaseKeyLen, so capping the maximum too
            // collapses the range to exactly that length, or leaves it empty.
            if (maxDbBaseKeyLen >= 0)
                maxBaseKeyLen = Math.Min(maxBaseKeyLen, maxDbBaseKeyLen);
        }

        baseKeyLenEditable |= maxDbBaseKeyLen >= 0;

        if (minBaseKeyLen > maxBaseKeyLen)
        {
            m_cannotUseHierarchicalKey = HierarchicalKeysEnableModes.Disabled_EmptyBaseKeyLenRange;
            return;
        }

        if (minHierKeyLen > maxHierKeyLen)
        {
            m_cannotUseHierarchicalKey = HierarchicalKeysEnableModes.Disabled_EmptyKeyLenRange;
            return;
        }

        // The hierarchical key must be at least one shorter than the longest base key, unless
        // equal lengths are allowed. Example: with maxBaseKeyLen 6, minHierKeyLen may be at most
        // 5.
        if (minHierKeyLen > maxBaseKeyLen - (AllowEqualKeyLengthAsBaseKey ? 0 : 1))
        {
            m_cannotUseHierarchicalKey = HierarchicalKeysEnableModes.Disabled_EmptyFixedKeyLenConflict;
            return;
        }

        // The spin-box ranges are written only after all checks pass.
        tbBaseKeyLen.Minimum = minBaseKeyLen;
        tbBaseKeyLen.Maximum = maxBaseKeyLen;

        // The Maximum of tbHierKeyLen is not set here; tbBaseKeyLen_ValueChanged derives it
        // whenever the base value changes.
        tbHierKeyLen.Minimum = minHierKeyLen;

        if (LaengenkontrolleAktiviert) // Option: Ziel-Schlüssel längengeprüft zuordnen
        {
            if (ThisStructureCreationInfo?.DistrictDataDataSource != null && RespectDistrictData)
            {
                // Pins the hierarchical length to the district data's key length, but never above
                // the current Maximum.
                tbHierKeyLen.Minimum =
                    Math.Min(tbHierKeyLen.Maximum,
                        GetMaxValueLen(ThisStructureCreationInfo.DistrictDataDataSource
                            .Columns[ThisStructureCreationInfo.DistrictDataKeyColumn]));
                tbHierKeyLen.Maximum = tbHierKeyLen.Minimum;
            }
        }

        baseKeyLenEditable |= ThisStructureCreationInfo?.DistrictDataDataSource != null && RespectDistrictData;

        // A fixed base length, or one chosen on an earlier visit, is kept. Otherwise a default
        // sampled from the data is clamped into the new range.
        if (!IsBaseKeyLenEditable || m_bHierKeyLensAlreadyDefined)
        {
            tbBaseKeyLen.Value = BaseKeyLen;
        }
        else
        {
            tbBaseKeyLen.Value = Force(GetDefaultBaseKeyLen(), tbBaseKeyLen.Minimum, tbBaseKeyLen.Maximum);
        }

        tbBaseKeyLen.ReadOnly = !IsBaseKeyLenEditable;
        // The length-check toggle only makes sense when the base length is editable and data
        // lengths exist.
        btnLaengekontrolle.Enabled = !tbBaseKeyLen.ReadOnly & baseKeyLenEditable;

        // On a repeat visit the stored HierarchicalKeyLen is clamped into range. Otherwise the
        // default is the longest length the base range allows.
        if (m_bHierKeyLensAlreadyDefined)
        {
            tbHierKeyLen.Value = Force(ThisStructureCreationInfo.HierarchicalKeyLen, tbHierKeyLen.Minimum, tbHierKeyLen.Maximum);
        }
        else
        {
            tbHierKeyLen.Value = Force(tbBaseKeyLen.Maximum, tbHierKeyLen.Minimum, tbHierKeyLen.Maximum);
        }
    }

    /// <summary>
    /// Prefers the finer level's district data over its reference data; GetBaseKeyColumnName uses
    /// the same order so list and key column stay paired. Returns null if neither exists.
    /// </summary>
    private ITypedList GetBaseList()
    {
        if (EbenenID == 0)
        {
            return CreationInfo.RootStructure.GetTypedList();
        }
        else if (CreationInfo.StructureCreationInfos[EbenenID - 1].DistrictDataDataSource != null)
        {
            return CreationInfo
                .StructureCreationInfos[EbenenID - 1]
                .DistrictDataDataSource
                .GetWithLTKeyComparerIndexDefault();
        }
        else if (CreationInfo.StructureCreationInfos[EbenenID - 1].ReferenceDataSource != null)
        {
            return CreationInfo
                .StructureCreationInfos[EbenenID - 1]
                .ReferenceDataSource
                .GetWithLTKeyComparerIndexDefault();
        }
        else
        {
            return null;
        }
    }

    private String GetBaseKeyColumnName()
    {
        if (EbenenID == 0)
        {
            return CreationInfo.RootStructure.ToDataSource().GetKeyColumnName();
        }
        else if (CreationInfo.StructureCreationInfos[EbenenID - 1].DistrictDataDataSource != null)
        {
            return CreationInfo.StructureCreationInfos[EbenenID - 1].DistrictDataKeyColumn;
        }
        else if (CreationInfo.StructureCreationInfos[EbenenID - 1].ReferenceDataSource != null)
        {
            return CreationInfo.StructureCreationInfos[EbenenID - 1].ReferenceToColumn;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Hidden from designer serialization. EnableControls uses it to enable cbMehrfachzuordnung,
    /// except when a hierarchical key above the finest level locks that box.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AllowChangeMehrfachzuordnung { get; set; }

    /// <summary>
    /// Returns false for a null source, a null or missing key column, or no rows. It returns true
    /// for two or more rows, or for one row whose key is not DBNull.
    /// </summary>
    private bool TableEnthaeltEchteDistrikte(DataSource ds, String keyColumn)
    {
        if (ds == null)
        {
            return false;
        }

        if (keyColumn == null || !ds.Columns.Contains(keyColumn))
        {
            return false;
        }

        if (ds.Count > 1)
        {
            return true;
        }

        if (ds.Count == 1 && !(ds[keyColumn, 0] is DBNull))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The order matters: statistics targets first, then the table list, the option choice, the key
    /// ranges and the access mode, and EnableControls last.
    /// </summary>
    protected override void OnEnterPage()
    {
        // The state of the Ctrl key at the moment the page is entered sets
        // AllowVerknuepfteDatenForEditableTables.
        AllowVerknuepfteDatenForEditableTables = (ModifierKeys & Keys.Control) == Keys.Control;

        base.OnEnterPage();

        cbMehrfachzuordnung.Checked = ThisStructureCreationInfo.UseMehrfachzuordnung;
        cbDeleteEmptyAggregates.Checked = ThisStructureCreationInfo.DeleteEmptyDistricts;
        // Captured after base.OnEnterPage, so the base decision is the upper bound for CanFinish.
        m_bDefCanFinish = base.CanFinish;

        // The "Von" statistic matches the selected table against the finer level's (or root's)
        // keys.
        matchStatistikVon.MatchCalculator = ParentWizard?.Document?.MatchCalculator;
        matchStatistikVon.TargetTable = GetBaseList();
        matchStatistikVon.TargetKeyColumnName = GetBaseKeyColumnName();

        matchStatistikVon.Enabled = matchStatistikVon.TargetKeyColumnName != null &&
                                    matchStatistikVon.TargetKeyColumnName != null;

        // The "Nach" statistic matches the selected table against this level's own district data.
        matchStatistikNach.MatchCalculator = ParentWizard?.Document?.MatchCalculator;

        matchStatistikNach.TargetTable = ThisStructureCreationInfo.DistrictDataDataSource
            .GetWithLTKeyComparerIndexDefault();
        matchStatistikNach.TargetKeyColumnName = ThisStructureCreationInfo.DistrictDataKeyColumn;

        // The "Nach" statistic and its details link appear only when the district data holds real
        // districts.
        bool visNach = false;
        if (matchStatistikNach.TargetKeyColumnName != null && matchStatistikNach.TargetKeyColumnName != null)
        {
            visNach = TableEnthaeltEchteDistrikte(ThisStructureCreationInfo.DistrictDataDataSource,
                ThisStructureCreationInfo.DistrictDataKeyColumn);
        }

        matchStatistikNach.Visible = visNach;
        linkLabelDetailsNach.Visible = visNach;

        // Filling the table list comes before the option choice, because selecting a table fires
        // cbTables_SelectedIndexChanged, which picks the columns.
        FillTables();

        // Initial option: hierarchical if the wizard already uses hierarchical keys above the
        // finest level, or if root keys are hierarchical at the finest level. Otherwise "no data"
        // when the internal reference is used, and free assignment in every other case.
        if ((ParentWizard.CreationInfo.KeyType == KeyTypes.Hierarchical) && (!IsFeinsteDistriktebene))
        {
            rbHierAutoSchluessel.Checked = true;
        }
        else if (ParentWizard.CreationInfo.RootKeysAreHierarchical && IsFeinsteDistriktebene)
        {
            rbHierAutoSchluessel.Checked = true;
        }
        else if (ThisStructureCreationInfo.UseInternalReference)
        {
            rbKeineDaten.Checked = true;
        }
        else
        {
            rbFreieZuordnung.Checked = true;
        }

        // A forced hierarchical key disables the two other options and checks the hierarchical
        // one.
        Boolean bHierEnabled = !ForceHierarchical;

        rbFreieZuordnung.Enabled = bHierEnabled;
        rbKeineDaten.Enabled = bHierEnabled;

        if (!bHierEnabled)
        {
            rbHierAutoSchluessel.Checked = true;
        }

        Boolean hierEnabled = !ForbidHierarchical;

        rbHierAutoSchluessel.Enabled = hierEnabled;

        if (!rbHierAutoSchluessel.Enabled && rbHierAutoSchluessel.Checked)
        {
            rbKeineDaten.Checked = true;
        }

        // Restores the stored table and columns. The stored column names override what the
        // table-change handler picked.
        if (ThisStructureCreationInfo.ReferenceDataSource != null)
        {
            cbTables.SelectedItem = ThisStructureCreationInfo.ReferenceDataSource;
            UIHelper.SetSelectedColumnName(cbColumnFrom, ThisStructureCreationInfo.ReferenceFromColumn);
            UIHelper.SetSelectedColumnName(cbColumnTo, ThisStructureCreationInfo.ReferenceToColumn);
        }

        Boolean tableAllowed = !AllowOnlyTableMode;

       btnLaengekontrolle.Enabled = true;
        if (tableAllowed)
        {
           
            // Skipped in table-only mode, which leaves the spin boxes unconfigured.
            InitHierarchicalKeys();

            // Empty key-length ranges also disable the hierarchical option, and the page then
            // falls back to "no data".
            rbHierAutoSchluessel.Enabled = EnableHierarchicalKeys(m_cannotUseHierarchicalKey) && !ForbidHierarchical;
            if (rbHierAutoSchluessel.Checked && !rbHierAutoSchluessel.Enabled)
            {
                rbKeineDaten.Checked = true;
            }
        }

        // Plural name of the finer level, or of the root at level 0, shown in the "from" column
        // label.
        String nextPluralName = (EbenenID == 0) ? CreationInfo.RootStructure.GetEntityName(EntityNameArgs.Plural) : CreationInfo.StructureCreationInfos[EbenenID - 1].PluralEntityName;

        labelFeldVon.SetParameters(nextPluralName);
        labelFeldNach.SetParameters(ThisStructureCreationInfo.PluralEntityName);

        // Muss nach InitHierarchicalKeys bedient werden
        SelectExternalReferenceAccessMode();

        // Rest
        if (AllowOnlyTableMode)
        {
            // Table-only mode always ends with free assignment checked.
            rbKeineDaten.Enabled = false;
            rbHierAutoSchluessel.Enabled = tableAllowed;
            rbFreieZuordnung.Checked = true;
        }

        cbDeleteEmptyAggregates.Checked = ThisStructureCreationInfo.DeleteEmptyDistricts;

        // Deleting empty districts is offered only when the property store is not wrapped and the
        // structure type is not ReferenceOnly; otherwise the box is unchecked and locked.
        Boolean enableRemove = true;
        enableRemove &= !(ThisStructureCreationInfo.ExternalPropertyStoreAccessMode == CreateSelectedPropertyStoreCopyOps.CreateWrapper);
        enableRemove &= !(ParentWizard.StructureType == BriveVik.Maps.Aggregation.Physical.AggregationStructure.AggregationStructureTypes.ReferenceOnly);
        if (!enableRemove)
        {
            cbDeleteEmptyAggregates.Checked = false;
            cbDeleteEmptyAggregates.Enabled = false;
            labelLeereDistrikteLoeschen.Enabled = false;
        }
        else
        {
            cbDeleteEmptyAggregates.Enabled = true;
            labelLeereDistrikteLoeschen.Enabled = true;
        }

        labelFrage.SetParameters(BasePluralName, ThisStructureCreationInfo.PluralEntityName);
        labelRbFreieZuordnung.SetParameters(BasePluralName, ThisStructureCreationInfo.PluralEntityName);
        labelRbHierAutoSchluessel.SetParameters(BasePluralName, ThisStructureCreationInfo.PluralEntityName, BasePluralName);
        labelRbKeineDaten.SetParameters(BasePluralName, ThisStructureCreationInfo.PluralEntityName);

        labelErklaerungMehrfachzuordnung.SetParameters(BaseSingularName, DistrictNaming.Instance.GetDativPlural(ThisStructureCreationInfo.PluralEntityName));

        labelMaxHierKeyLen.SetParameters(BasePluralName);
        labelHierKeyLen3.SetParameters(BasePluralName, ThisStructureCreationInfo.PluralEntityName);
        labelLeereDistrikteLoeschen.SetParameters(ThisStructureCreationInfo.PluralEntityName);

        // Runs after every radio button is settled, so panel visibility, Mehrfachzuordnung and
        // CanNext reflect the final choice.
        EnableControls();


        // kompatibilität wahren - ggf. kleiner 
        if (panelSonstigeAktionen.Visible && panelSonstigeAktionen.Bottom > Height)
        {
            // Grows the wizard by the overflow. Example: panel bottom 480 and page height 450 add
            // 30.
            ParentWizard.Height += panelSonstigeAktionen.Bottom - Height;
        }
    }

    /// <summary>
    /// Clears the stored reference and sets HierarchicalKeyLen to -1. It also clears
    /// m_bHierKeyLensAlreadyDefined, so the next entry recomputes defaults. The spin ranges are
    /// widened so later Value assignments fit before InitHierarchicalKeys narrows them again.
    /// </summary>
    protected override void ResetSettings()
    {
        base.ResetSettings();

        if (!ForceHierarchical)
        {
            ThisStructureCreationInfo.UseInternalReference = true;
        }

        ThisStructureCreationInfo.ReferenceDataSource = null;
        ThisStructureCreationInfo.HierarchicalKeyLen = -1;

        if (IsFeinsteDistriktebene && BasedOnNonaggregationRoot)
        {
            ParentWizard.CreationInfo.RootKeysAreHierarchical = false;
        }

        m_bHierKeyLensAlreadyDefined = false;

        tbBaseKeyLen.Minimum = 0;
        tbBaseKeyLen.Maximum = Decimal.MaxValue;
        tbHierKeyLen.Minimum = 0;
        tbHierKeyLen.Maximum = Decimal.MaxValue;
    }

    protected String BasePluralName => (EbenenID == 0) ? ParentWizard.CreationInfo.RootStructure.GetEntityName(EntityNameArgs.Plural) : FeinereStructureCreationInfo.PluralEntityName;

    protected String BaseSingularName => (EbenenID == 0) ? ParentWizard.CreationInfo.RootStructure.GetEntityName(EntityNameArgs.Singular) : FeinereStructureCreationInfo.SingularEntityName;

    /// <summary>
    /// At the finest level this is the longest root key from StructuralTree.GetLongestKey. Above
    /// it, it is the finer level's HierarchicalKeyLen, which OnExitPage writes from tbBaseKeyLen.
    /// </summary>
    protected int BaseKeyLen => (!IsFeinsteDistriktebene) ? FeinereStructureCreationInfo.HierarchicalKeyLen : StructuralTree.GetLongestKey(ParentWizard.CreationInfo.RootStructure);

    protected override bool OnCheckCanExitPage(bool allowUI)
    {
        return base.OnCheckCanExitPage(allowUI);
    }

    /// <summary>
    /// Writes the page back into the creation info and tracks in bKeysChanged whether any
    /// key-relevant value differs from its state on entry.
    /// </summary>
    protected override void OnExitPage(ExitPageModes m)
    {
        base.OnExitPage(m);

        Boolean bKeysChanged = false;

        // Snapshots taken before any write, for comparison at the end.
        Boolean bWillUseInternalReference = ThisStructureCreationInfo.UseInternalReference;
        Boolean bWillRootKeysAreHierarchical = ParentWizard.CreationInfo.RootKeysAreHierarchical;
        Boolean bUseInternalReference = ThisStructureCreationInfo.UseInternalReference;

        ThisStructureCreationInfo.UseMehrfachzuordnung = cbMehrfachzuordnung.Checked;

        ThisStructureCreationInfo.DeleteEmptyDistricts = cbDeleteEmptyAggregates.Checked;
        // Both flags follow the same checkbox.
        ThisStructureCreationInfo.ResetExistingDistricts = cbDeleteEmptyAggregates.Checked;

        // At the finest level over a non-aggregation root, the choice is stored in
        // RootKeysAreHierarchical; otherwise it is stored in the wizard's KeyType. In both cases
        // UseInternalReference stays true unless free assignment is chosen.
        if (IsFeinsteDistriktebene && BasedOnNonaggregationRoot)
        {
            ThisStructureCreationInfo.UseInternalReference = true;

            ParentWizard.CreationInfo.RootKeysAreHierarchical = false;
            if (rbHierAutoSchluessel.Checked)
            {
                ParentWizard.CreationInfo.RootKeysAreHierarchical = true;
            }
            else if (rbFreieZuordnung.Checked)
                ThisStructureCreationInfo.UseInternalReference = false;
        }
        else
        {
            ThisStructureCreationInfo.UseInternalReference = true;

            ParentWizard.CreationInfo.KeyType = KeyTypes.NonHierarchical;
            if (rbHierAutoSchluessel.Checked)
            {
                ParentWizard.CreationInfo.KeyType = KeyTypes.Hierarchical;
            }
            else if (rbFreieZuordnung.Checked)
                ThisStructureCreationInfo.UseInternalReference = false;
        }

        // Reference table, columns and access mode are kept only for free assignment with a
        // selected table; otherwise they are cleared. A changed "to" column counts as a key
        // change.
        if (rbFreieZuordnung.Checked && cbTables.SelectedItem != null)
        {
            bKeysChanged |= ThisStructureCreationInfo.ReferenceToColumn !=
                            UIHelper.GetSelectedColumnName(cbColumnTo);

            ThisStructureCreationInfo.ReferenceDataSource = GetDataSource(cbTables.SelectedItem);
            ThisStructureCreationInfo.ReferenceFromColumn = UIHelper.GetSelectedColumnName(cbColumnFrom);
            ThisStructureCreationInfo.ReferenceToColumn = UIHelper.GetSelectedColumnName(cbColumnTo);

            if (rbAccessByCopy.Checked)
            {
                ThisStructureCreationInfo.ExternalReferenceAccessMode =
                    CreateSelectedRefTableCopyOps.CreateCopy;
            }
            else
            {
                ThisStructureCreationInfo.ExternalReferenceAccessMode =
                    CreateSelectedRefTableCopyOps.CreateWrapper;
            }
        }
        else
        {
            ThisStructureCreationInfo.ReferenceDataSource = null;
            ThisStructureCreationInfo.ReferenceFromColumn = null;
            ThisStructureCreationInfo.ReferenceToColumn = null;
        }

        bKeysChanged |= !(bWillUseInternalReference == ThisStructureCreationInfo.UseInternalReference);
        bKeysChanged |= !(bWillRootKeysAreHierarchical == ParentWizard.CreationInfo.RootKeysAreHierarchical);
        bKeysChanged |= !(bUseInternalReference == ThisStructureCreationInfo.UseInternalReference);

        // The comparisons run before the new lengths are stored. The base length is compared
        // against the finer level only above the finest level.
        if (rbHierAutoSchluessel.Checked)
        {
            bKeysChanged |= !((int)tbHierKeyLen.Value == ThisStructureCreationInfo.HierarchicalKeyLen);
            ThisStructureCreationInfo.HierarchicalKeyLen = (int)tbHierKeyLen.Value;
            if (!IsFeinsteDistriktebene)
            {
                bKeysChanged |= !(FeinereStructureCreationInfo.HierarchicalKeyLen == (int)tbBaseKeyLen.Value);
            }
        }

        // Remembers whether lengths were shown, so the next entry restores them instead of
        // recomputing defaults.
        m_bHierKeyLensAlreadyDefined = panelHierSchluessel.Visible;

        if (!IsFeinsteDistriktebene)
        {
            // Written whatever option is chosen, so the finer level's HierarchicalKeyLen always
            // follows tbBaseKeyLen above the finest level.
            FeinereStructureCreationInfo.HierarchicalKeyLen = (int)tbBaseKeyLen.Value;
        }

        // ResetFutureSettings is called only when a key-relevant value changed.
        if (bKeysChanged)
        {
            ResetFutureSettings();
        }
    }

    /// <summary>
    /// Free assignment cannot continue without a selected table. Virtual, so derived pages can
    /// change the rule.
    /// </summary>
    protected virtual bool AllowCanNext
    {
        get
        {
            if (SelectedDataSource == null && rbFreieZuordnung.Checked)
            {
                return false;
            }

            foreach (Control c in Controls)
            {
                if (c is RadioButton && ((RadioButton)c).Checked)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Fills the table list from ValidStructualDataSources. Without a stored external reference, it
    /// preselects a table and then tries the localized preferred names, split at ';'. CanNext and
    /// CanFinish are recomputed because they depend on the selection.
    /// </summary>
    private void FillTables()
    {
        cbTables.Descriptor = TableUIDescriptor.Default;
        cbTables.DataSource = ValidStructualDataSources;

        if (ThisStructureCreationInfo.UseInternalReference || ThisStructureCreationInfo.ReferenceDataSource == null)
        {
            cbTables.SelectedItem = GetPreselectedTable(cbTables.DataSource);
            UIHelper.SelectColumnWithName(cbTables, localizedTextPreferredZuordnungTableName.Value.Split(';'));
        }
        else
        {
            cbTables.SelectedItem = ThisStructureCreationInfo.ReferenceDataSource;
        }

        CanNext = AllowCanNext;
        CanFinish = m_bDefCanFinish & CanNext;
    }

    /// <summary>
    /// Resolved anew on each access from the current combo item.
    /// </summary>
    private DataSource SelectedDataSource => GetDataSource(cbTables.SelectedItem);

    /// <summary>
    /// Wired to cbTables.SelectedItemChanged. It points both statistics and the reference statistic
    /// at the new table and refills both column combos. If the table is null it stops after
    /// clearing them.
    /// </summary>
    private void cbTables_SelectedIndexChanged(object sender, EventArgs e)
    {
        matchStatistikVon.SourceTable = SelectedDataSource?.GetWithLTKeyComparerIndexDefault();
        matchStatistikNach.SourceTable = SelectedDataSource?.GetWithLTKeyComparerIndexDefault();
        referenceMatchStatistik1.List = SelectedDataSource;

        cbColumnFrom.Descriptor = TableUIDescriptor.Default;
        cbColumnFrom.DataSource = SelectedDataSource?.VisibleConvertibleColumns().GetOrdered();
        cbColumnTo.Descriptor = TableUIDescriptor.Default;
        cbColumnTo.DataSource = SelectedDataSource?.VisibleConvertibleColumns().GetOrdered();

        if (SelectedDataSource == null)
            return;

        // From-column priority: the stored column if this table is already the reference; at level
        // 0, the best match to the root; then the finer level's key column if it lives in this
        // table; then the best match to that column elsewhere; finally the first column.
        if (!ThisStructureCreationInfo.UseInternalReference &&
            ThisStructureCreationInfo.ReferenceDataSource == SelectedDataSource)
        {
            cbColumnFrom.SelectedItem = SelectedDataSource.Columns[ThisStructureCreationInfo.ReferenceFromColumn];
        }
        else if (EbenenID == 0)
        {
            UIHelper.SelectBestMatchingColumn(cbColumnFrom, CreationInfo.RootStructure);
        }
        else if (!FeinereStructureCreationInfo.UseInternalDistrictData &&
                 FeinereStructureCreationInfo.DistrictDataDataSource == SelectedDataSource)
        {
            cbColumnFrom.SelectedItem = SelectedDataSource.Columns[FeinereStructureCreationInfo.DistrictDataKeyColumn];
        }
        else if (!FeinereStructureCreationInfo.UseInternalReference &&
                 FeinereStructureCreationInfo.ReferenceDataSource == SelectedDataSource)
        {
            cbColumnFrom.SelectedItem = SelectedDataSource.Columns[FeinereStructureCreationInfo.ReferenceToColumn];
        }
        else if (!FeinereStructureCreationInfo.UseInternalDistrictData &&
                 FeinereStructureCreationInfo.DistrictDataDataSource != null &&
                 FeinereStructureCreationInfo.DistrictDataKeyColumn != null)
        {
            cbColumnFrom.SelectedItem = GetBestMatchingColumn(SelectedDataSource,
                FeinereStructureCreationInfo.DistrictDataDataSource.Columns[
                    FeinereStructureCreationInfo.DistrictDataKeyColumn]);
        }
        else if (!FeinereStructureCreationInfo.UseInternalReference &&
                 FeinereStructureCreationInfo.ReferenceDataSource != null &&
                 FeinereStructureCreationInfo.ReferenceToColumn != null)
        {
            cbColumnFrom.SelectedItem = GetBestMatchingColumn(SelectedDataSource,
                FeinereStructureCreationInfo.ReferenceDataSource.Columns[
                    FeinereStructureCreationInfo.ReferenceToColumn]);
        }
        else if (SelectedDataSource.Columns.Count > 0)
        {
            cbColumnFrom.SelectedItem = SelectedDataSource.Columns.FirstOrDefault();
        }

        // To-column priority: the stored reference column, then this level's district key if it
        // lives in this table, then the best match to that key, then the scoring heuristic.
        if (!ThisStructureCreationInfo.UseInternalReference &&
            ThisStructureCreationInfo.ReferenceDataSource == SelectedDataSource)
        {
            cbColumnTo.SelectedItem = SelectedDataSource.Columns[ThisStructureCreationInfo.ReferenceToColumn];
        }
        else if (!ThisStructureCreationInfo.UseInternalDistrictData &&
                 ThisStructureCreationInfo.DistrictDataDataSource == SelectedDataSource)
        {
            cbColumnTo.SelectedItem =
                SelectedDataSource.Columns[ThisStructureCreationInfo.DistrictDataKeyColumn];
        }
        else if (!ThisStructureCreationInfo.UseInternalDistrictData &&
                 ThisStructureCreationInfo.DistrictDataDataSource != null &&
                 ThisStructureCreationInfo.DistrictDataKeyColumn != null)
        {
            // ThreadedCalculation is switched off while the selection changes, because the change
            // handler calls CalcMatch and MatchedRecords is read right after. It is then restored,
            // and zero matches fall back to the heuristic.
            bool oldTc = matchStatistikNach.ThreadedCalculation;
            matchStatistikNach.ThreadedCalculation = false;
            cbColumnTo.SelectedItem = GetBestMatchingColumn(SelectedDataSource,
                ThisStructureCreationInfo.DistrictDataDataSource.Columns[
                    ThisStructureCreationInfo.DistrictDataKeyColumn]);
            matchStatistikNach.ThreadedCalculation = oldTc;
            if (matchStatistikNach.MatchedRecords == 0)
            {
                cbColumnTo.SelectedItem = GetBestRefernceToColumn();
            }
        }
        else
        {
            cbColumnTo.SelectedItem = GetBestRefernceToColumn();
        }

        vorschau1.DataSource = SelectedDataSource;
        SelectExternalReferenceAccessMode();
    }

    /// <summary>
    /// Lets MatchCalculatorHelper pick the key column, limited by the predicate to visible
    /// convertible column names. The returned name is mapped back to the first column with that
    /// name, or null.
    /// </summary>
    private Column GetBestMatchingColumn(DataSource ds, Column matchTo)
    {
        ILookup<String, Column> lkpVisCncColNames = ds.VisibleConvertibleColumns().ToLookup(c => c.Name);
        String bestCol = MatchCalculatorHelper.CalcBestKeyColumn(ds, matchTo.DataSource, matchTo.Name,
            _cn => lkpVisCncColNames.Contains(_cn), Document.MatchCalculator);

        return (bestCol != null) ? ds.Columns.Where(_c => _c.Name == bestCol).FirstOrDefault() : null;
    }

    /// <summary>
    /// An empty string parses as false here; the scoring code accepts empty values separately.
    /// </summary>
    private static Boolean IsGanzzahl(String s)
    {
        Int64 i64;
        return Int64.TryParse(s, out i64);
    }

    private static String MakeGanzzahl(String s)
    {
        Double dbl;
        if (!Double.TryParse(s, out dbl))
        {
            return String.Empty;
        }

        if (dbl != Math.Ceiling(dbl))
        {
            return String.Empty;
        }

        return XmlConvert.ToString(dbl);
    }

    /// <summary>
    /// Linking by view is possible only when building a new table and CheckVerknuepfteDatenErlaubt
    /// accepts the selected source.
    /// </summary>
    private Boolean ViewAllowed
    {
        get
        {
            if (ThisStructureCreationInfo.UpdateMode != UpdateModes.NewTable)
            {
                return false;
            }

            return CheckVerknuepfteDatenErlaubt(SelectedDataSource);
        }
    }

    /// <summary>
    /// Samples 30 rows at index * Count / 30 and returns the longest non-DBNull value as text.
    /// Example: Count 300 reads rows 0, 10, …, 290. Without usable data the default is three
    /// characters per level, so 4 levels give 12. It throws unless EbenenID is 1.
    /// </summary>
    private int GetDefaultBaseKeyLen()
    {
        if (EbenenID != 1)
        {
            throw new InvalidOperationException();
        }

        StructureCreationInfo sci = FeinereStructureCreationInfo;

        if (!sci.UseInternalDistrictData && sci.DistrictDataDataSource != null)
        {
            int i = 0;
            for (int index = 0; index < 30; index++)
            {
                object o = sci.DistrictDataDataSource[sci.DistrictDataKeyColumn,
                    index * sci.DistrictDataDataSource.Count / 30];
                if (!(o is DBNull))
                {
                    i = Math.Max(i, o.ToString().Length);
                }
            }

            return i;
        }
        else if (!sci.UseInternalReference && sci.ReferenceDataSource != null)
        {
            int i = 0;
            for (int index = 0; index < 30; index++)
            {
                object o = sci.ReferenceDataSource[sci.ReferenceToColumn,
                    index * sci.ReferenceDataSource.Count / 30];
                if (!(o is DBNull))
                {
                    i = Math.Max(i, o.ToString().Length);
                }
            }

            return i;
        }
        else
        {
            return ParentWizard.CreationInfo.StructureCreationInfos.Count * 3;
        }
    }

    private Int32 GetDefaultKeyLen()
    {
        // Berechnung der KeyLen
        if (!ThisStructureCreationInfo.UseInternalDistrictData &&
            ThisStructureCreationInfo.DistrictDataDataSource != null)
        {
            int i = 0;
            for (int index = 0; index < 30; index++)
            {
                object o =
                    ThisStructureCreationInfo.DistrictDataDataSource[
                        ThisStructureCreationInfo.DistrictDataKeyColumn,
                        index * ThisStructureCreationInfo.DistrictDataDataSource.Count / 30];
                if (!(o is DBNull))
                {
                    i = Math.Max(i, o.ToString().Length);
                }
            }

            return i;
        }
        else
        {
            return (Int32)tbBaseKeyLen.Value + 1;
        }
    }

    private Int32 GetBestRefernceToColumnScore(Column c)
    {
        return GetBestRefernceToColumnScore(c, this);
    }

    /// <summary>
    /// Samples about 100 rows, every max(rows/100, 1)-th one. Non-IConvertible columns score
    /// -20000. An all-integer or empty sample adds 100, more than 3 distinct values add 100 -
    /// 100·distinct/rows, a caption containing the singular entity name adds 200, and a primary key
    /// adds 20. Example: 50 integer rows with 10 distinct values score 100 + 80 = 180.
    /// </summary>
    internal static Int32 GetBestRefernceToColumnScore(Column c, NewHierarchyStrutureWizardPage wp)
    {
        PropertyDescriptor pd = c.PropertyDescriptor;
        Int32 rows = c.DataSource.Rows.Count;
        // Example: 1000 rows give a step of 10; fewer than 200 rows give a step of 1.
        Int32 multfactor = Math.Max(rows / 100, 1);

        Int32 i = 0;
        List<String> ali = new List<String>();
        while (i < rows)
        {
            ali.Add(pd.GetValue(c.DataSource.Rows[i]).ToString());
            i += multfactor;
        }

        if (!pd.PropertyType.MatchType(typeof(IConvertible)))
        {
            return -20000;
        }

        Int32 score = 0;

        Boolean b = ali.TrueForAll(s => s.Length == 0 || IsGanzzahl(s));
        if (b)
        {
            score += 100;
        }

        Int32 diffCount = ali.Distinct().Count();

        // maximal viele Ziffern
        if (diffCount > 3)
        {
            score += 100 - 100 * diffCount / rows;
        }

        // sofern Company, dann muß Skore groß sein.
        if (wp.ThisStructureCreationInfo.SingularEntityName != null && c.Caption != null &&
            c.Caption.ToUpper().Contains(wp.ThisStructureCreationInfo.SingularEntityName.ToUpper()))
        {
            score += 200;
        }

        if (c.DataSource != null && c.DataSource.IsPrimaryKey(c.Name))
        {
            score += 20;
        }

        return score;
    }

    /// <summary>
    /// Takes the highest score; on a tie the first column wins. The current from-column loses one
    /// point, so an equally good other column becomes the to-column. Without visible convertible
    /// columns, the first column is returned.
    /// </summary>
    private Column GetBestRefernceToColumn()
    {
        Int32 maxscore = Int32.MinValue;
        Column maxColumn = null;
        foreach (Column c in SelectedDataSource.VisibleConvertibleColumns())
        {
            Int32 val = GetBestRefernceToColumnScore(c);

            // im geviseten Vorschlag nicht den ersten nehmen
            if (UIHelper.GetSelectedColumnName(cbColumnFrom) != null && c.Name == UIHelper.GetSelectedColumnName(cbColumnFrom))
            {
                val--;
            }

            if (val > maxscore)
            {
                maxscore = val;
                maxColumn = c;
            }
        }

        if (maxColumn == null && SelectedDataSource.Columns.Count > 0)
        {
            maxColumn = SelectedDataSource.Columns[0];
        }

        return maxColumn;
    }

    /// <summary>
    /// Static and kept in the registry as 0/1, so the last choice between view and copy carries
    /// over to later pages and sessions. A missing value reads as false.
    /// </summary>
    public static Boolean LastAccessModeView
    {
        get
        {
            Int32 val = BriveVik.Common.Registry.Registry.Default.ReadValue("DistrictManager", "UseReferenveView", 0);
            return (val > 0);
        }
        set { BriveVik.Common.Registry.Registry.Default.WriteValue("DistrictManager", "UseReferenveView", (value) ? 1 : 0); }
    }

    /// <summary>
    /// Enables the view option from ViewAllowed even without a table. With a table, copy is forced
    /// when a view is not allowed; otherwise the remembered mode is restored.
    /// </summary>
    private void SelectExternalReferenceAccessMode()
    {
        rbUseByView.Enabled = ViewAllowed;

        if (SelectedDataSource == null)
        {
            return;
        }

        if (!rbUseByView.Enabled)
        {
            rbAccessByCopy.Checked = true;
        }
        else if (rbUseByView.Enabled)
        {
            if (LastAccessModeView)
            {
                rbUseByView.Checked = true;
            }
            else
            {
                rbAccessByCopy.Checked = true;
            }
        }
    }

    /// <summary>
    /// Shows only the panel of the chosen option; "no data" shows neither. Both panels share one
    /// location, and panelSonstigeAktionen moves 10 px below the visible one, e.g. Bottom 300 gives
    /// Top 310. CanNext and CanFinish are recomputed.
    /// </summary>
    private void EnableControls()
    {
        panelGivenReferenceData.Visible = rbFreieZuordnung.Checked;
        panelHierSchluessel.Visible = rbHierAutoSchluessel.Checked;

        panelHierSchluessel.Location = panelGivenReferenceData.Location;

        if (panelHierSchluessel.Visible)
        {
            panelSonstigeAktionen.Top = panelHierSchluessel.Bottom + 10;
        }
        else
        {
            panelSonstigeAktionen.Top = panelGivenReferenceData.Bottom + 10;
        }

        // Zuordnung bei Umkehren nicht mehr möglich
        if (rbHierAutoSchluessel.Checked && !IsFeinsteDistriktebene)
        {
            // Multiple assignment is switched off and locked for a hierarchical key above the
            // finest level.
            cbMehrfachzuordnung.Checked = false;
            cbMehrfachzuordnung.Enabled = false;
        }
        else
        {
            cbMehrfachzuordnung.Enabled = AllowChangeMehrfachzuordnung;
        }

        CanNext = AllowCanNext;
        CanFinish = m_bDefCanFinish & CanNext;
    }

    /// <summary>
    /// All three option handlers route through EnableControls.
    /// </summary>
    private void rbKeineDaten_CheckedChanged(object sender, EventArgs e)
    {
        EnableControls();
    }

    private void rbFreieZuordnung_CheckedChanged(object sender, EventArgs e)
    {
        EnableControls();
    }

    private void rbHierAutoSchluessel_CheckedChanged(object sender, EventArgs e)
    {
        EnableControls();
    }

    /// <summary>
    /// Repeats the digits 1 to 9. Example: n = 12 gives "123456789123".
    /// </summary>
    private String GetSampleString(decimal n)
    {
        StringBuilder sb = new StringBuilder();
        for (decimal i = 0; i < n; i++)
        {
            sb.Append(Convert.ToChar('1' + ((int)i % 9)));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Builds a sample key of the base length and shortens it by base minus hierarchical length
    /// through HierarchicalKeyBinding.Cut from the right. A negative difference gives an empty
    /// short sample.
    /// </summary>
    private void UpdateSample()
    {
        try
        {
            String sample = GetSampleString((Int32)tbBaseKeyLen.Value);
            int len = (int)tbBaseKeyLen.Value - (int)tbHierKeyLen.Value;

            String shortendSample =
                (len < 0)
                    ? String.Empty
                    : HierarchicalKeyBinding
                        .Cut(sample, len, HierarchicalKeyBinding.CutSides.CutRight)
                        .ToString();

            labelHierKeyBeispiel.SetParameters(BaseSingularName, sample, ThisStructureCreationInfo.SingularEntityName,
                shortendSample);
        }
        catch (Exception exc)
        {
        }
    }

    /// <summary>
    /// Keeps the hierarchical length below the base length: the Maximum becomes base - 1, or the
    /// base itself at level 0 over a non-aggregation root. Example: base 8 gives maximum 7. The
    /// value is lowered first, and a rejected value is reported through TraceHelper.
    /// </summary>
    private void tbBaseKeyLen_ValueChanged(object sender, EventArgs e)
    {
        UpdateSample();

        Boolean baseBorderWithNotAggregationLevel = (EbenenID == 0 && BasedOnNonaggregationRoot);

        decimal casenNach = tbBaseKeyLen.Value - (!baseBorderWithNotAggregationLevel ? 1 : 0);
        try
        {
            tbHierKeyLen.Value = Math.Min(tbHierKeyLen.Value, casenNach);
        }
        catch (Exception exc)
        {
            TraceHelper.DisplayError(this.ToIWindow(), exc, true);
        }

        tbHierKeyLen.Maximum = casenNach;

        // With length checking and district data, the minimum is pinned to the data length, but
        // never above the new maximum.
        if (LaengenkontrolleAktiviert && ThisStructureCreationInfo != null &&
            ThisStructureCreationInfo.DistrictDataDataSource != null)
        {
            tbHierKeyLen.Minimum = Math.Min(casenNach,
                GetMaxValueLen(ThisStructureCreationInfo.DistrictDataDataSource
                    .Columns[ThisStructureCreationInfo.DistrictDataKeyColumn]));
        }
    }

    private void tbHierKeyLen_ValueChanged(object sender, EventArgs e)
    {
        UpdateSample();
    }

    /// <summary>
    /// A checked view is remembered as the preferred mode.
    /// </summary>
    private void rbUseByView_CheckedChanged(object sender, EventArgs e)
    {
        if (rbUseByView.Checked)
        {
            LastAccessModeView = true;
        }

        EnableControls();
    }

    private void rbAccessByCopy_CheckedChanged(object sender, EventArgs e)
    {
        // Copy is remembered only while a view is possible, so a forced copy leaves the stored
        // preference alone.
        if (rbAccessByCopy.Checked && rbUseByView.Enabled)
        {
            LastAccessModeView = false;
        }

        EnableControls();
    }

    /// <summary>
    /// A newly created data source is added to the list and selected.
    /// </summary>
    private void btnCreateDataSource_DataSourceAdded(object sender,
        TmpDataDropDownButton.DataSourceAddedEventArgs e)
    {
        if (e.DataSource != null)
        {
            FillTables();
            cbTables.SelectedItem = e.DataSource;
        }
    }

    /// <summary>
    /// Recomputes the "Von" statistic and hands the from-column name to referenceMatchStatistik1.
    /// </summary>
    private void cbColumnFrom_SelectedItemChanged(object sender, EventArgs e)
    {
        Column c = cbColumnFrom.SelectedItem as Column;
        matchStatistikVon.SourceKeyColumnName = (c == null) ? null : c.Name;
        matchStatistikVon.CalcMatch();

        referenceMatchStatistik1.FromColumn = matchStatistikVon.SourceKeyColumnName;
    }

    /// <summary>
    /// Same for the "Nach" statistic and the to-column.
    /// </summary>
    private void cbColumnTo_SelectedItemChanged(object sender, EventArgs e)
    {
        Column c = cbColumnTo.SelectedItem as Column;
        matchStatistikNach.SourceKeyColumnName = (c == null) ? null : c.Name;
        matchStatistikNach.CalcMatch();

        referenceMatchStatistik1.ToColumn = matchStatistikNach.SourceKeyColumnName;
    }

    /// <summary>
    /// At level 0 it uses the root as a logical layer, or else the first logical layer of its
    /// physical layer, and a compound layer is replaced by its main child when MainChildIndex &gt;=
    /// 0. Above level 0 it wraps the selected from-column.
    /// </summary>
    private ILogicalLayer GetBaseLayerForMatching()
    {
        if (EbenenID == 0)
        {
            ILogicalLayer logl = CreationInfo.RootStructure as ILogicalLayer;

            if (logl == null)
            {
                logl = CreationInfo
                    .RootStructure
                    .PhysicalLayer
                    .GetLogicalLayers(EnumerateLogicalLayerArgs.Default)
                    .FirstOrDefault();

                if (logl == null)
                {
                    return null;
                }
            }

            ILogicalCompoundLayer lcl = logl as ILogicalCompoundLayer;
            if (lcl != null)
            {
                if (lcl.MainChildIndex >= 0)
                {
                    logl = lcl.Layers.ElementAt(lcl.MainChildIndex);
                }
            }

            return logl;
        }
        else
        {
            ColumnWrapperLayer l = new ColumnWrapperLayer(cbColumnFrom.SelectedItem as Column);
            return l;
        }
    }

    /// <summary>
    /// Shows how the selected table's from-column matches the base layer.
    /// </summary>
    private void linkLabelDetailsVon_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        using MatchViewDialog dialog = new MatchViewDialog();
        ILogicalLayer l = GetBaseLayerForMatching();

        dialog.Struktur = l;
        dialog.Table = SelectedDataSource;
        dialog.ColumnName = matchStatistikVon.SourceKeyColumnName;
        dialog.VisibleAreasOnly = false;

        dialog.ShowDialog(this);
    }

    /// <summary>
    /// Returns without a dialog when this level has no district data or key column. The name column
    /// is wrapped only when one is set.
    /// </summary>
    private void linkLabelDetailsNach_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        if (ThisStructureCreationInfo.DistrictDataDataSource == null ||
            ThisStructureCreationInfo.DistrictDataKeyColumn == null)
        {
            return;
        }

        Column c = ThisStructureCreationInfo.DistrictDataDataSource.Columns[
            ThisStructureCreationInfo.DistrictDataKeyColumn];
        if (c == null)
        {
            return;
        }

        Column nameCol = null;
        if (ThisStructureCreationInfo.DistrictDataNameColumn != null)
        {
            nameCol = ThisStructureCreationInfo.DistrictDataDataSource.Columns[
                ThisStructureCreationInfo.DistrictDataNameColumn];
        }

        using MatchViewDialog dialog = new MatchViewDialog();
        dialog.Struktur = new ColumnWrapperLayer(c, nameCol);
        dialog.Table = SelectedDataSource;
        dialog.ColumnName = matchStatistikNach.SourceKeyColumnName;
        dialog.VisibleAreasOnly = false;

        dialog.ShowDialog(this);
    }

    /// <summary>
    /// A checked button turns length checking off. The ranges are recomputed and then the current
    /// values are clamped into them.
    /// </summary>
    private void btnLaengekontrolle_CheckedChanged(object sender, EventArgs e)
    {
        LaengenkontrolleAktiviert = !btnLaengekontrolle.Checked;

        var oldBaseKeyLen = tbBaseKeyLen.Value;
        var oldHierKeyLen = tbHierKeyLen.Value;
        InitHierarchicalKeys();
        if (!tbBaseKeyLen.ReadOnly)
        {
            tbBaseKeyLen.Value = Force(tbBaseKeyLen.Value, tbBaseKeyLen.Minimum, tbBaseKeyLen.Maximum);
        }

        if (!tbHierKeyLen.ReadOnly)
        {
            tbHierKeyLen.Value = Force(tbHierKeyLen.Value, tbHierKeyLen.Minimum, tbHierKeyLen.Maximum);
        }
    }

    /// <summary>
    /// Hosts the details page in a WizardDialog without navigation. If the table or either column
    /// is missing, it returns before showing the dialog.
    /// </summary>
    private void linkLabelDetailsMehrfachzuordnung_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        using var wd = new WizardDialog();
        wd.UsePageCaptionAsTitle = true;
        wd.CaptionImage = CaptionImage;
        wd.ApplyPageImage = false;
        wd.WizardMode = WizardModes.NoNavigation;

        ReferenceMatchStatistikDetails rmsd = new ReferenceMatchStatistikDetails();
        rmsd.List = SelectedDataSource;
        rmsd.FromColumn = UIHelper.GetSelectedColumnName(cbColumnFrom);
        rmsd.ToColumn = UIHelper.GetSelectedColumnName(cbColumnTo);

        if (rmsd.List == null || rmsd.FromColumn == null || rmsd.ToColumn == null)
        {
            return;
        }

        wd.Pages.Add(rmsd);

        wd.ShowDialog(this);
    }

    private void btnCreateDataSource_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Only ILTComponent sources can be removed, by their Name.
    /// </summary>
    private void DeleteTemporaryResult(object ds)
    {
        ILTComponent ltc = ds as ILTComponent;
        if (ltc != null)
        {
            ParentWizard.DeleteTemporaryDataSource(ltc.Name);
        }
    }

    /// <summary>
    /// Runs only for free assignment with a selected table and when temporary data sources are
    /// supported. It creates a temporary result source and runs the list command on it. If the
    /// command is unavailable or does not end with OK, the temporary source is deleted again. On
    /// success the result is selected with its first column as "from" and its second as "to".
    /// </summary>
    private async void btnListeErfassen_Click(object sender, EventArgs e)
    {
        if (!rbFreieZuordnung.Checked)
        {
            return;
        }

        if (cbTables.SelectedItem == null)
        {
            return;
        }

        if (ParentWizard?.CreateTemporaryDataSourceSupported == false)
        {
            return;
        }


        var cmd = new BriveVik.Easymap.Aggregation.Commands.Tabellen.CommandZuordnungslisteErfassen();
        cmd.Document = Document;
        cmd.DataSource = GetDataSource(cbTables.SelectedItem);
        cmd.ColFromName = UIHelper.GetSelectedColumnName(cbColumnFrom);
        cmd.ColToName = UIHelper.GetSelectedColumnName(cbColumnTo);
        cmd.LogicalLayer = GetBaseLayerForMatching();
        cmd.ResultDataSource = ParentWizard.AddTemporaryDataSource(true);
        TraceHelper.Assert(Document.DataSources.Contains(cmd.ResultDataSource), false);

        // Update decides Visible and Enabled for the given context before execution.
        cmd.Update(this);

        if (!(cmd.Visible && cmd.Enabled))
        {
            DeleteTemporaryResult(cmd.ResultDataSource);
            return;
        }

        await cmd.ExecuteAsync(this, false);

        if (cmd.Result != DialogResult.OK)
        {
            DeleteTemporaryResult(cmd.ResultDataSource);
            return;
        }

        FillTables();

        cbTables.SelectedItem = cmd.ResultDataSource;
        cbColumnFrom.SelectedItem = cbColumnFrom.DataSource.Cast<object>().FirstOrDefault();
        cbColumnTo.SelectedItem = cbColumnTo.DataSource.Cast<object>().Skip(1).FirstOrDefault();

        TraceHelper.Assert(Document.DataSources.Contains(cmd.ResultDataSource), false);
        TraceHelper.Assert(ValidStructualDataSources.Contains(cmd.ResultDataSource), false);
    }

    /// <summary>
    /// Disposes the components container that owns the tooltip, connectors and localized texts.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree from resources with layout suspended. rbKeineDaten and
    /// rbAccessByCopy start checked. cbTables.SelectedItemChanged is wired to
    /// cbTables_SelectedIndexChanged. Each ControlLabelConnector pairs an option control with its
    /// explanatory label.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskGivenReference));
        this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
        this.btnLaengekontrolle = new System.Windows.Forms.CheckBox();
        this.rbKeineDaten = new System.Windows.Forms.RadioButton();
        this.labelRbKeineDaten = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.rbFreieZuordnung = new System.Windows.Forms.RadioButton();
        this.labelRbFreieZuordnung = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.rbHierAutoSchluessel = new System.Windows.Forms.RadioButton();
        this.labelRbHierAutoSchluessel = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.panelHierSchluessel = new System.Windows.Forms.Panel();
        this.labelHierKeyBeispiel = new BriveVik.Common.Controls.Textfields.FormattableRtfLabel();
        this.flowLayoutPanelHierKey2 = new System.Windows.Forms.FlowLayoutPanel();
        this.labelHierKeyLen2 = new System.Windows.Forms.Label();
        this.tbHierKeyLen = new System.Windows.Forms.NumericUpDown();
        this.labelHierKeyLen3 = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.flowLayoutPanelHierKey1 = new System.Windows.Forms.FlowLayoutPanel();
        this.labelMaxHierKeyLen = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.tbBaseKeyLen = new System.Windows.Forms.NumericUpDown();
        this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
        this.panelGrundentscheidung = new System.Windows.Forms.Panel();
        this.labelErklaerungMehrfachzuordnung = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.cbMehrfachzuordnung = new System.Windows.Forms.CheckBox();
        this.labelFrage = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.panelGivenReferenceData = new System.Windows.Forms.Panel();
        this.btnListeErfassen = new BriveVik.Common.Controls.Buttons.XamlImageButton();
        this.vorschau1 = new BriveVik.Data.Matching.VorschauDropDown();
        this.linkLabelDetailsMehrfachzuordnung = new System.Windows.Forms.LinkLabel();
        this.referenceMatchStatistik1 = new BriveVik.Data.Matching.ReferenceMatchStatistik();
        this.linkLabelDetailsNach = new System.Windows.Forms.LinkLabel();
        this.linkLabelDetailsVon = new System.Windows.Forms.LinkLabel();
        this.matchStatistikNach = new BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik();
        this.matchStatistikVon = new BriveVik.Maps.Analysis.Common.UI.MiniMatchStatistik();
        this.btnCreateDataSource = new BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.TmpDataDropDownButton();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.rbUseByView = new System.Windows.Forms.RadioButton();
        this.rbAccessByCopy = new System.Windows.Forms.RadioButton();
        this.label2 = new System.Windows.Forms.Label();
        this.labelFeldVon = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.cbColumnTo = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
        this.labelFeldNach = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.cbColumnFrom = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
        this.cbTables = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
        this.horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
        this.horizontalRule3 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
        this.panelSonstigeAktionen = new System.Windows.Forms.Panel();
        this.labelLeereDistrikteLoeschen = new BriveVik.Common.Controls.Textfields.FormattableLabel();
        this.cbDeleteEmptyAggregates = new System.Windows.Forms.CheckBox();
        this.horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
        this.controlLabelConnector1 = new BriveVik.Common.Controls.Connectors.ControlLabelConnector(this.components);
        this.controlLabelConnector2 = new BriveVik.Common.Controls.Connectors.ControlLabelConnector(this.components);
        this.controlLabelConnector3 = new BriveVik.Common.Controls.Connectors.ControlLabelConnector(this.components);
        this.controlLabelConnector4 = new BriveVik.Common.Controls.Connectors.ControlLabelConnector(this.components);
        this.controlLabelConnector5 = new BriveVik.Common.Controls.Connectors.ControlLabelConnector(this.components);
        this.localizedTextHierSchluesselNichtVerwendbar = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.localizedTextPreferredZuordnungTableName = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.panelHierSchluessel.SuspendLayout();
        this.flowLayoutPanelHierKey2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.tbHierKeyLen)).BeginInit();
        this.flowLayoutPanelHierKey1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.tbBaseKeyLen)).BeginInit();
        this.panelGrundentscheidung.SuspendLayout();
        this.panelGivenReferenceData.SuspendLayout();
        this.groupBox1.SuspendLayout();
        this.panelSonstigeAktionen.SuspendLayout();
        this.SuspendLayout();
        // 
        // btnLaengekontrolle
        // 
        resources.ApplyResources(this.btnLaengekontrolle, "btnLaengekontrolle");
        this.btnLaengekontrolle.Name = "btnLaengekontrolle";
        this.toolTip1.SetToolTip(this.btnLaengekontrolle, resources.GetString("btnLaengekontrolle.ToolTip"));
        this.btnLaengekontrolle.UseVisualStyleBackColor = true;
        this.btnLaengekontrolle.CheckedChanged += new System.EventHandler(this.btnLaengekontrolle_CheckedChanged);
        // 
        // rbKeineDaten
        // 
        resources.ApplyResources(this.rbKeineDaten, "rbKeineDaten");
        this.rbKeineDaten.Checked = true;
        this.rbKeineDaten.Name = "rbKeineDaten";
        this.rbKeineDaten.TabStop = true;
        this.rbKeineDaten.UseVisualStyleBackColor = true;
        this.rbKeineDaten.CheckedChanged += new System.EventHandler(this.rbKeineDaten_CheckedChanged);
        // 
        // labelRbKeineDaten
        // 
        resources.ApplyResources(this.labelRbKeineDaten, "labelRbKeineDaten");
        this.labelRbKeineDaten.Name = "labelRbKeineDaten";
        // 
        // rbFreieZuordnung
        // 
        resources.ApplyResources(this.rbFreieZuordnung, "rbFreieZuordnung");
        this.rbFreieZuordnung.Name = "rbFreieZuordnung";
        this.rbFreieZuordnung.UseVisualStyleBackColor = true;
        this.rbFreieZuordnung.CheckedChanged += new System.EventHandler(this.rbFreieZuordnung_CheckedChanged);
        // 
        // labelRbFreieZuordnung
        // 
        resources.ApplyResources(this.labelRbFreieZuordnung, "labelRbFreieZuordnung");
        this.labelRbFreieZuordnung.Name = "labelRbFreieZuordnung";
        // 
        // rbHierAutoSchluessel
        // 
        resources.ApplyResources(this.rbHierAutoSchluessel, "rbHierAutoSchluessel");
        this.rbHierAutoSchluessel.Name = "rbHierAutoSchluessel";
        this.rbHierAutoSchluessel.UseVisualStyleBackColor = true;
        this.rbHierAutoSchluessel.CheckedChanged += new System.EventHandler(this.rbHierAutoSchluessel_CheckedChanged);
        // 
        // labelRbHierAutoSchluessel
        // 
        resources.ApplyResources(this.labelRbHierAutoSchluessel, "labelRbHierAutoSchluessel");
        this.labelRbHierAutoSchluessel.Name = "labelRbHierAutoSchluessel";
        // 
        // panelHierSchluessel
        // 
        resources.ApplyResources(this.panelHierSchluessel, "panelHierSchluessel");
        this.panelHierSchluessel.Controls.Add(this.labelHierKeyBeispiel);
        this.panelHierSchluessel.Controls.Add(this.flowLayoutPanelHierKey2);
        this.panelHierSchluessel.Controls.Add(this.flowLayoutPanelHierKey1);
        this.panelHierSchluessel.Controls.Add(this.horizontalRule1);
        this.panelHierSchluessel.Name = "panelHierSchluessel";
        // 
        // labelHierKeyBeispiel
        // 
        resources.ApplyResources(this.labelHierKeyBeispiel, "labelHierKeyBeispiel");
        this.labelHierKeyBeispiel.ConvertSimpleHtmlTags = true;
        this.labelHierKeyBeispiel.Name = "labelHierKeyBeispiel";
        // 
        // flowLayoutPanelHierKey2
        // 
        this.flowLayoutPanelHierKey2.Controls.Add(this.labelHierKeyLen2);
        this.flowLayoutPanelHierKey2.Controls.Add(this.tbHierKeyLen);
        this.flowLayoutPanelHierKey2.Controls.Add(this.labelHierKeyLen3);
        resources.ApplyResources(this.flowLayoutPanelHierKey2, "flowLayoutPanelHierKey2");
        this.flowLayoutPanelHierKey2.Name = "flowLayoutPanelHierKey2";
        // 
        // labelHierKeyLen2
        // 
        resources.ApplyResources(this.labelHierKeyLen2, "labelHierKeyLen2");
        this.labelHierKeyLen2.Name = "labelHierKeyLen2";
        // 
        // tbHierKeyLen
        // 
        resources.ApplyResources(this.tbHierKeyLen, "tbHierKeyLen");
        this.tbHierKeyLen.Name = "tbHierKeyLen";
        this.tbHierKeyLen.ValueChanged += new System.EventHandler(this.tbHierKeyLen_ValueChanged);
        // 
        // labelHierKeyLen3
        // 
        this.labelHierKeyLen3.AutoEllipsis = true;
        resources.ApplyResources(this.labelHierKeyLen3, "labelHierKeyLen3");
        this.labelHierKeyLen3.Name = "labelHierKeyLen3";
        // 
        // flowLayoutPanelHierKey1
        // 
        resources.ApplyResources(this.flowLayoutPanelHierKey1, "flowLayoutPanelHierKey1");
        this.flowLayoutPanelHierKey1.Controls.Add(this.labelMaxHierKeyLen);
        this.flowLayoutPanelHierKey1.Controls.Add(this.tbBaseKeyLen);
        this.flowLayoutPanelHierKey1.Controls.Add(this.btnLaengekontrolle);
        this.flowLayoutPanelHierKey1.Name = "flowLayoutPanelHierKey1";
        // 
        // labelMaxHierKeyLen
        // 
        resources.ApplyResources(this.labelMaxHierKeyLen, "labelMaxHierKeyLen");
        this.labelMaxHierKeyLen.Name = "labelMaxHierKeyLen";
        // 
        // tbBaseKeyLen
        // 
        resources.ApplyResources(this.tbBaseKeyLen, "tbBaseKeyLen");
        this.tbBaseKeyLen.Name = "tbBaseKeyLen";
        this.tbBaseKeyLen.ValueChanged += new System.EventHandler(this.tbBaseKeyLen_ValueChanged);
        // 
        // horizontalRule1
        // 
        resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
        this.horizontalRule1.Name = "horizontalRule1";
        // 
        // panelGrundentscheidung
        // 
        this.panelGrundentscheidung.Controls.Add(this.labelRbHierAutoSchluessel);
        this.panelGrundentscheidung.Controls.Add(this.labelRbFreieZuordnung);
        this.panelGrundentscheidung.Controls.Add(this.labelRbKeineDaten);
        this.panelGrundentscheidung.Controls.Add(this.labelErklaerungMehrfachzuordnung);
        this.panelGrundentscheidung.Controls.Add(this.cbMehrfachzuordnung);
        this.panelGrundentscheidung.Controls.Add(this.rbHierAutoSchluessel);
        this.panelGrundentscheidung.Controls.Add(this.rbFreieZuordnung);
        this.panelGrundentscheidung.Controls.Add(this.rbKeineDaten);
        this.panelGrundentscheidung.Controls.Add(this.labelFrage);
        resources.ApplyResources(this.panelGrundentscheidung, "panelGrundentscheidung");
        this.panelGrundentscheidung.Name = "panelGrundentscheidung";
        // 
        // labelErklaerungMehrfachzuordnung
        // 
        resources.ApplyResources(this.labelErklaerungMehrfachzuordnung, "labelErklaerungMehrfachzuordnung");
        this.labelErklaerungMehrfachzuordnung.AutoEllipsis = true;
        this.labelErklaerungMehrfachzuordnung.Name = "labelErklaerungMehrfachzuordnung";
        // 
        // cbMehrfachzuordnung
        // 
        resources.ApplyResources(this.cbMehrfachzuordnung, "cbMehrfachzuordnung");
        this.cbMehrfachzuordnung.Name = "cbMehrfachzuordnung";
        this.cbMehrfachzuordnung.UseVisualStyleBackColor = true;
        // 
        // labelFrage
        // 
        resources.ApplyResources(this.labelFrage, "labelFrage");
        this.labelFrage.Name = "labelFrage";
        // 
        // panelGivenReferenceData
        // 
        this.panelGivenReferenceData.Controls.Add(this.btnListeErfassen);
        this.panelGivenReferenceData.Controls.Add(this.vorschau1);
        this.panelGivenReferenceData.Controls.Add(this.linkLabelDetailsMehrfachzuordnung);
        this.panelGivenReferenceData.Controls.Add(this.referenceMatchStatistik1);
        this.panelGivenReferenceData.Controls.Add(this.linkLabelDetailsNach);
        this.panelGivenReferenceData.Controls.Add(this.linkLabelDetailsVon);
        this.panelGivenReferenceData.Controls.Add(this.matchStatistikNach);
        this.panelGivenReferenceData.Controls.Add(this.matchStatistikVon);
        this.panelGivenReferenceData.Controls.Add(this.btnCreateDataSource);
        this.panelGivenReferenceData.Controls.Add(this.groupBox1);
        this.panelGivenReferenceData.Controls.Add(this.label2);
        this.panelGivenReferenceData.Controls.Add(this.labelFeldVon);
        this.panelGivenReferenceData.Controls.Add(this.cbColumnTo);
        this.panelGivenReferenceData.Controls.Add(this.labelFeldNach);
        this.panelGivenReferenceData.Controls.Add(this.cbColumnFrom);
        this.panelGivenReferenceData.Controls.Add(this.cbTables);
        this.panelGivenReferenceData.Controls.Add(this.horizontalRuleDaten);
        this.panelGivenReferenceData.Controls.Add(this.horizontalRule3);
        resources.ApplyResources(this.panelGivenReferenceData, "panelGivenReferenceData");
        this.panelGivenReferenceData.Name = "panelGivenReferenceData";
        // 
        // btnListeErfassen
        // 
        resources.ApplyResources(this.btnListeErfassen, "btnListeErfassen");
        this.btnListeErfassen.Name = "btnListeErfassen";
        this.toolTip1.SetToolTip(this.btnListeErfassen, resources.GetString("btnListeErfassen.ToolTip"));
        this.btnListeErfassen.UseVisualStyleBackColor = true;
        this.btnListeErfassen.XamlImageDefinition = BriveVik.Common.Resources.ListeErfassen;
        this.btnListeErfassen.Click += new System.EventHandler(this.btnListeErfassen_Click);
        // 
        // vorschau1
        // 
        resources.ApplyResources(this.vorschau1, "vorschau1");
        this.vorschau1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.vorschau1.Name = "vorschau1";
        // 
        // linkLabelDetailsMehrfachzuordnung
        // 
        resources.ApplyResources(this.linkLabelDetailsMehrfachzuordnung, "linkLabelDetailsMehrfachzuordnung");
        this.linkLabelDetailsMehrfachzuordnung.Name = "linkLabelDetailsMehrfachzuordnung";
        this.linkLabelDetailsMehrfachzuordnung.TabStop = true;
        this.linkLabelDetailsMehrfachzuordnung.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDetailsMehrfachzuordnung_LinkClicked);
        // 
        // referenceMatchStatistik1
        // 
        resources.ApplyResources(this.referenceMatchStatistik1, "referenceMatchStatistik1");
        this.referenceMatchStatistik1.Name = "referenceMatchStatistik1";
        this.referenceMatchStatistik1.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // linkLabelDetailsNach
        // 
        resources.ApplyResources(this.linkLabelDetailsNach, "linkLabelDetailsNach");
        this.linkLabelDetailsNach.Name = "linkLabelDetailsNach";
        this.linkLabelDetailsNach.TabStop = true;
        this.linkLabelDetailsNach.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDetailsNach_LinkClicked);
        // 
        // linkLabelDetailsVon
        // 
        resources.ApplyResources(this.linkLabelDetailsVon, "linkLabelDetailsVon");
        this.linkLabelDetailsVon.Name = "linkLabelDetailsVon";
        this.linkLabelDetailsVon.TabStop = true;
        this.linkLabelDetailsVon.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDetailsVon_LinkClicked);
        // 
        // matchStatistikNach
        // 
        resources.ApplyResources(this.matchStatistikNach, "matchStatistikNach");
        this.matchStatistikNach.AutoSizeAmpel = true;
        this.matchStatistikNach.IgnoreDBNullAreaKey = true;
        this.matchStatistikNach.MaximumMillis = 5000;
        this.matchStatistikNach.Name = "matchStatistikNach";
        this.matchStatistikNach.QuickTest = false;
        this.matchStatistikNach.TargetKeyColumnName = null;
        this.matchStatistikNach.ThreadedCalculation = true;
        this.matchStatistikNach.VisibleAreasOnly = false;
        this.matchStatistikNach.VisualMode = true;
        // 
        // matchStatistikVon
        // 
        resources.ApplyResources(this.matchStatistikVon, "matchStatistikVon");
        this.matchStatistikVon.AutoSizeAmpel = true;
        this.matchStatistikVon.IgnoreDBNullAreaKey = true;
        this.matchStatistikVon.MaximumMillis = 5000;
        this.matchStatistikVon.Name = "matchStatistikVon";
        this.matchStatistikVon.QuickTest = false;
        this.matchStatistikVon.TargetKeyColumnName = null;
        this.matchStatistikVon.ThreadedCalculation = true;
        this.matchStatistikVon.VisibleAreasOnly = false;
        this.matchStatistikVon.VisualMode = true;
        // 
        // btnCreateDataSource
        // 
        resources.ApplyResources(this.btnCreateDataSource, "btnCreateDataSource");
        this.btnCreateDataSource.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
        this.btnCreateDataSource.Name = "btnCreateDataSource";
        this.btnCreateDataSource.Page = this;
        this.btnCreateDataSource.ShowImportClipboard = false;
        this.btnCreateDataSource.DataSourceAdded += new System.EventHandler<BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Controls.TmpDataDropDownButton.DataSourceAddedEventArgs>(this.btnCreateDataSource_DataSourceAdded);
        this.btnCreateDataSource.Load += new System.EventHandler(this.btnCreateDataSource_Load);
        // 
        // groupBox1
        // 
        resources.ApplyResources(this.groupBox1, "groupBox1");
        this.groupBox1.Controls.Add(this.rbUseByView);
        this.groupBox1.Controls.Add(this.rbAccessByCopy);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.TabStop = false;
        // 
        // rbUseByView
        // 
        resources.ApplyResources(this.rbUseByView, "rbUseByView");
        this.rbUseByView.AutoEllipsis = true;
        this.rbUseByView.Name = "rbUseByView";
        this.rbUseByView.TabStop = true;
        this.rbUseByView.UseVisualStyleBackColor = true;
        this.rbUseByView.CheckedChanged += new System.EventHandler(this.rbUseByView_CheckedChanged);
        // 
        // rbAccessByCopy
        // 
        resources.ApplyResources(this.rbAccessByCopy, "rbAccessByCopy");
        this.rbAccessByCopy.AutoEllipsis = true;
        this.rbAccessByCopy.Checked = true;
        this.rbAccessByCopy.Name = "rbAccessByCopy";
        this.rbAccessByCopy.TabStop = true;
        this.rbAccessByCopy.UseVisualStyleBackColor = true;
        this.rbAccessByCopy.CheckedChanged += new System.EventHandler(this.rbAccessByCopy_CheckedChanged);
        // 
        // label2
        // 
        this.label2.BackColor = System.Drawing.Color.Transparent;
        resources.ApplyResources(this.label2, "label2");
        this.label2.Name = "label2";
        // 
        // labelFeldVon
        // 
        resources.ApplyResources(this.labelFeldVon, "labelFeldVon");
        this.labelFeldVon.AutoEllipsis = true;
        this.labelFeldVon.Name = "labelFeldVon";
        // 
        // cbColumnTo
        // 
        resources.ApplyResources(this.cbColumnTo, "cbColumnTo");
        this.cbColumnTo.Name = "cbColumnTo";
        this.cbColumnTo.SelectedItemChanged += new System.EventHandler(this.cbColumnTo_SelectedItemChanged);
        // 
        // labelFeldNach
        // 
        resources.ApplyResources(this.labelFeldNach, "labelFeldNach");
        this.labelFeldNach.AutoEllipsis = true;
        this.labelFeldNach.Name = "labelFeldNach";
        // 
        // cbColumnFrom
        // 
        resources.ApplyResources(this.cbColumnFrom, "cbColumnFrom");
        this.cbColumnFrom.Name = "cbColumnFrom";
        this.cbColumnFrom.SelectedItemChanged += new System.EventHandler(this.cbColumnFrom_SelectedItemChanged);
        // 
        // cbTables
        // 
        resources.ApplyResources(this.cbTables, "cbTables");
        this.cbTables.Name = "cbTables";
        this.cbTables.SelectedItemChanged += new System.EventHandler(this.cbTables_SelectedIndexChanged);
        // 
        // horizontalRuleDaten
        // 
        resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
        this.horizontalRuleDaten.Name = "horizontalRuleDaten";
        // 
        // horizontalRule3
        // 
        resources.ApplyResources(this.horizontalRule3, "horizontalRule3");
        this.horizontalRule3.Name = "horizontalRule3";
        // 
        // panelSonstigeAktionen
        // 
        resources.ApplyResources(this.panelSonstigeAktionen, "panelSonstigeAktionen");
        this.panelSonstigeAktionen.Controls.Add(this.labelLeereDistrikteLoeschen);
        this.panelSonstigeAktionen.Controls.Add(this.cbDeleteEmptyAggregates);
        this.panelSonstigeAktionen.Controls.Add(this.horizontalRule2);
        this.panelSonstigeAktionen.Name = "panelSonstigeAktionen";
        // 
        // labelLeereDistrikteLoeschen
        // 
        this.labelLeereDistrikteLoeschen.AutoEllipsis = true;
        resources.ApplyResources(this.labelLeereDistrikteLoeschen, "labelLeereDistrikteLoeschen");
        this.labelLeereDistrikteLoeschen.Name = "labelLeereDistrikteLoeschen";
        // 
        // cbDeleteEmptyAggregates
        // 
        resources.ApplyResources(this.cbDeleteEmptyAggregates, "cbDeleteEmptyAggregates");
        this.cbDeleteEmptyAggregates.Name = "cbDeleteEmptyAggregates";
        this.cbDeleteEmptyAggregates.UseVisualStyleBackColor = true;
        // 
        // horizontalRule2
        // 
        resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
        this.horizontalRule2.Name = "horizontalRule2";
        // 
        // controlLabelConnector1
        // 
        this.controlLabelConnector1.Control = this.rbKeineDaten;
        this.controlLabelConnector1.Label = this.labelRbKeineDaten;
        // 
        // controlLabelConnector2
        // 
        this.controlLabelConnector2.Control = this.rbFreieZuordnung;
        this.controlLabelConnector2.Label = this.labelRbFreieZuordnung;
        // 
        // controlLabelConnector3
        // 
        this.controlLabelConnector3.Control = this.rbHierAutoSchluessel;
        this.controlLabelConnector3.Label = this.labelRbHierAutoSchluessel;
        // 
        // controlLabelConnector4
        // 
        this.controlLabelConnector4.Control = this.cbMehrfachzuordnung;
        this.controlLabelConnector4.Label = this.labelErklaerungMehrfachzuordnung;
        // 
        // controlLabelConnector5
        // 
        this.controlLabelConnector5.Control = this.cbDeleteEmptyAggregates;
        this.controlLabelConnector5.Label = this.labelLeereDistrikteLoeschen;
        // 
        // localizedTextHierSchluesselNichtVerwendbar
        // 
        resources.ApplyResources(this.localizedTextHierSchluesselNichtVerwendbar, "localizedTextHierSchluesselNichtVerwendbar");
        // 
        // localizedTextPreferredZuordnungTableName
        // 
        resources.ApplyResources(this.localizedTextPreferredZuordnungTableName, "localizedTextPreferredZuordnungTableName");
        // 
        // $this
        // 
        resources.ApplyResources(this, "$this");
        this.Controls.Add(this.panelGivenReferenceData);
        this.Controls.Add(this.panelSonstigeAktionen);
        this.Controls.Add(this.panelHierSchluessel);
        this.Controls.Add(this.panelGrundentscheidung);
        this.LtHelpProviderEntry = "PageAskGivenReference";
        this.Name = "PageAskGivenReference";
        this.panelHierSchluessel.ResumeLayout(false);
        this.panelHierSchluessel.PerformLayout();
        this.flowLayoutPanelHierKey2.ResumeLayout(false);
        this.flowLayoutPanelHierKey2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.tbHierKeyLen)).EndInit();
        this.flowLayoutPanelHierKey1.ResumeLayout(false);
        this.flowLayoutPanelHierKey1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.tbBaseKeyLen)).EndInit();
        this.panelGrundentscheidung.ResumeLayout(false);
        this.panelGrundentscheidung.PerformLayout();
        this.panelGivenReferenceData.ResumeLayout(false);
        this.panelGivenReferenceData.PerformLayout();
        this.groupBox1.ResumeLayout(false);
        this.panelSonstigeAktionen.ResumeLayout(false);
        this.panelSonstigeAktionen.PerformLayout();
        this.ResumeLayout(false);

    }
}
