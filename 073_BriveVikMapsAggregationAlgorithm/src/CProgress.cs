/*
 * Reports the progress of a long operation through the hierarchy's ProgressChanged event and
 * carries back cancel requests. Every setter updates the counters and then fires an event through
 * UpdateProgress. The handler's Cancel flag is stored per instance and also OR-ed into a static
 * flag shared by all instances. Both the constructor and BeginProgress clear that static flag.
 * IsCancelRequestedGlobal returns it and resets it in one step.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using BriveVik.Common.Interfaces;

using System;

public class CProgress
{
    private uint m_dwMaxProgressValue;
    private uint m_dwProgressValue;
    private string m_strText;
    private bool m_bFinished;
    private bool m_bCancelRequested;
    private static bool s_bCancelRequested;
    private MStructureHierarchy m_sh;
    private Guid m_actionID;

    public CProgress(MStructureHierarchy sh)
    {
        this.m_dwMaxProgressValue = 0;
        this.m_dwProgressValue = 0;
        this.m_sh = sh;
        this.m_actionID = Guid.NewGuid();
        m_bFinished = false;
        m_bCancelRequested = false;
        s_bCancelRequested = false;
    }

    public bool IsCancelRequested()
    {
        return this.m_bCancelRequested;
    }

    public static bool IsCancelRequestedGlobal()
    {
        var cr = s_bCancelRequested;
        s_bCancelRequested = false;
        return cr;
    }

    public void UpdateProgress()
    {
        var sh = this.m_sh;
        // Without a hierarchy or a subscribed event, nothing is reported, and the cancel flags
        // keep their previous values.
        if ((sh == null) || (sh.ProgressChanged == null))
            return;

        ProgressEventArgs e = null!;
        var m_ActivateCount = this.m_actionID;

        if (m_dwMaxProgressValue != 0)
        {
            // 25 done of a maximum of 200 gives 12.5 percent.
            var percDone = ((float)m_dwProgressValue) * 100.0f / ((float)m_dwMaxProgressValue);
            e = new ProgressEventArgs(sh, m_strText, percDone, m_bFinished, m_ActivateCount);
        }
        else
        {
            e = new ProgressEventArgs(sh, m_strText, 0, m_bFinished, m_ActivateCount);
            // A maximum of 0 gives no known total, so Percent is null instead of a division by
            // zero.
            e.Percent = null;
        }
        sh.ProgressChanged.Fire(sh, e);

        this.m_bCancelRequested = e.Cancel;
        s_bCancelRequested |= m_bCancelRequested;
    }

    public void BeginProgress(uint dwMaxProgressValue, uint dwParam = 0)
    {
        s_bCancelRequested = false;
        m_dwMaxProgressValue = dwMaxProgressValue;
        m_dwProgressValue = 0;
        m_bFinished = false;
        this.UpdateProgress();
    }

    public void SetProgressText(string? str)
    {
        m_bFinished = false;
        m_strText = str;
        this.UpdateProgress();
    }

    public void IncrementProgress(uint dwIncrement = 1, uint dwParam = 0)
    {
        m_bFinished = false;
        m_dwProgressValue += dwIncrement;
        this.UpdateProgress();
    }

    public void SetProgress(uint dwNewValue, uint dwParam = 0)
    {
        m_bFinished = false;
        m_dwProgressValue = dwNewValue;
        this.UpdateProgress();
    }

    public void SetMaxProgress(uint dwNewValue, uint dwParam = 0)
    {
        m_bFinished = false;
        m_dwMaxProgressValue = dwNewValue;
        // Clamps the current value so it never exceeds a lowered maximum; for example, 150 becomes
        // 120 when the maximum drops to 120.
        m_dwProgressValue = Math.Min(m_dwProgressValue, m_dwMaxProgressValue);
        this.UpdateProgress();
    }

    public void EndProgress(uint dwParam = 0)
    {
        m_bFinished = true;
        // Completion always reports the full maximum, even if fewer increments were made.
        m_dwProgressValue = m_dwMaxProgressValue;
        this.UpdateProgress();
    }

    public uint GetProgress()
    {
        return m_dwProgressValue;
    }
}
