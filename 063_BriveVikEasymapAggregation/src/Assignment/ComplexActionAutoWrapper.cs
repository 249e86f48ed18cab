/*
 * Ties a ComplexActionWrapper to a using block. When enabled, the constructor calls
 * BeforeMultiAssign, and Dispose calls AfterMultiAssign once and then drops the wrapper. Later
 * Dispose calls, or any Dispose after enabled was false, do nothing.
 */
using System;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Assignment;

public class ComplexActionAutoWrapper : IDisposable
{
    public ComplexActionAutoWrapper(EMDocument doc) : this(doc, null)
    {
    }


    public ComplexActionAutoWrapper(EMDocument doc, string? caption) : this(doc, caption, true)
    {
    }

    protected virtual void OnComplexActionWrapperCreated(ComplexActionWrapper caw)
    {
    }

    public ComplexActionAutoWrapper(EMDocument doc, string? caption, bool enabled)
    {
        if (enabled)
        {
            m_caw = new ComplexActionWrapper(doc, caption);
            // Runs before BeforeMultiAssign, so an override can still change the wrapper's flags.
            OnComplexActionWrapperCreated(m_caw);
            m_caw.BeforeMultiAssign();
        }
    }


    public void Dispose()
    {
        if (m_caw == null)
            return;
        m_caw.AfterMultiAssign();
        m_caw = null;
    }

    private ComplexActionWrapper? m_caw;
}
