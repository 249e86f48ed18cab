/*
 * Wizard page offering two command links, convert or open. Clicking either one records the choice
 * and finishes the wizard at once. The designer setup disables Back, Next and Finish, so the links
 * are the way to complete the page. Setting Konvertieren beforehand moves focus to the matching
 * link.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.Aggregation.Properties;
using Resources = BriveVik.Easymap.Aggregation.Properties.Resources;

namespace BriveVik.Easymap.Aggregation.Conversion;

public class PageAskDmpProjectMethod : WizardPage
{
    private IContainer components;
    private CommandLink btnKonvertieren;
    private CommandLink btnOeffnen;
    /// <summary>
    /// Defaults to true, so convert is the answer if the flag is read without a click.
    /// </summary>
    private bool m_bKonvertieren = true;

    public PageAskDmpProjectMethod()
    {
        InitializeComponent();
    }

    public bool Konvertieren
    {
        get => this.m_bKonvertieren;
        set
        {
            // Focus goes to the link for the chosen answer, so it is preselected for keyboard
            // users.
            if (value)
            {
                this.btnKonvertieren.Focus();
            }
            else
            {
                this.btnOeffnen.Focus();
            }

            this.m_bKonvertieren = value;
        }
    }

    private void btnKonvertieren_Click(object sender, EventArgs e)
    {
        // The flag is set before the finish event fires, so handlers reading Konvertieren see the
        // clicked choice.
        this.m_bKonvertieren = true;
        this.FireFinishPressed();
        this.ParentWizard.GoFinish();
    }

    private void btnOeffnen_Click(object sender, EventArgs e)
    {
        // Same sequence as the convert link, but records false.
        this.m_bKonvertieren = false;
        this.FireFinishPressed();
        this.ParentWizard.GoFinish();
    }

    /// <summary>
    /// Führen Sie nach Bedarf benutzerdefinierte Bereinigungsvorgänge für den verwendeten Code aus.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The component container is only disposed on an explicit dispose, not from a finalizer.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
        Justification = "Auto-Generated method")]
    private void InitializeComponent()
    {
        var resources = new ComponentResourceManager(typeof(PageAskDmpProjectMethod));
        this.btnKonvertieren = new CommandLink();
        this.btnOeffnen = new CommandLink();
        this.SuspendLayout();
        //
        // btnKonvertieren
        //
        resources.ApplyResources(this.btnKonvertieren, "btnKonvertieren");
        this.btnKonvertieren.Name = "btnKonvertieren";
        this.btnKonvertieren.Click += this.btnKonvertieren_Click;
        //
        // btnOeffnen
        //
        resources.ApplyResources(this.btnOeffnen, "btnOeffnen");
        this.btnOeffnen.Name = "btnOeffnen";
        this.btnOeffnen.Click += this.btnOeffnen_Click;
        //
        // PageAskDmpProjectMethod
        //
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.White;
        this.CanBack = false;
        this.CanFinish = false;
        this.CanNext = false;
        this.CaptionImage = Resources.DmpOeffnenAuswahl_big;
        this.Controls.Add(this.btnOeffnen);
        this.Controls.Add(this.btnKonvertieren);
        this.Name = "PageAskDmpProjectMethod";
        this.ResumeLayout(false);
    }

    #endregion
}
