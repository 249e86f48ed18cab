/*
 * Evaluates text containing placeholders through an owned ScriptingManager against a context
 * provider. It reports through ReadyStateChanged whenever the combined availability of provider
 * and manager changes. An explicit provider set via SetScriptingContextProvider takes precedence
 * over the host's ScriptingContextProviderProperty. Manager invalidations are forwarded to the
 * overridable OnScriptingInvalidated.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel.ReadyStatePattern;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Common.Scripting.Helper;

/// <summary>
/// Hilfsklasse, um Text auszuwerten.
/// Der Text kann Platzhalter haben, die durch Ausdrücke ersetzt werden.
/// </summary>
public class ScriptedTextSupport : IDisposable, IReadyState
{
    public ScriptedTextSupport()
    {
        // This instance owns the manager: Dispose unsubscribes this handler and disposes it.
        Manager = new ScriptingManager();
        Manager.Invalidated += ScriptingManager_Invalidated;
        Manager.CheckLastContextValidity = true;
    }

    public ScriptedTextSupport(IScriptingContextProviderProperty host)
        : this()
    {
        // A host is required here so the fallback provider lookup in ContextProvider has a source.
        if (host == null)
            throw new ArgumentNullException(nameof(host));

        ScriptingContextProviderProperty = host;
    }

    public virtual void Dispose()
    {
        // Ready is captured before teardown so the event fires only if disposal really changes it,
        // for example true before and false once Manager is null.
        var readyStateBefore = Ready;
        IsDisposed = true;
        if (Manager != null)
        {
            Manager.Invalidated -= ScriptingManager_Invalidated;
            Manager.Dispose();
        }
        Manager = null;
        ScriptingContextProviderProperty = null;
        RaiseReadyStateChanged(readyStateBefore);
    }

    private IScriptingContextProvider _explicitScriptingContextProvider;
    public ScriptingManager Manager { get; private set; }
    public IScriptingContextProvider ContextProvider
    {
        get
        {
            if (_explicitScriptingContextProvider != null)
                return _explicitScriptingContextProvider;
            return ScriptingContextProviderProperty?.ScriptingContextProvider;
        }
    }
    public void SetScriptingContextProvider(IScriptingContextProvider scriptingContextProvider)
    {
        var readyStateBefore = Ready;
        _explicitScriptingContextProvider = scriptingContextProvider;
        RaiseReadyStateChanged(readyStateBefore);
    }

    public IScriptingContextProviderProperty ScriptingContextProviderProperty { get; set; }
    public bool IsDisposed { get; private set; }

    public string Eval(string s)
    {
        string output;
        // Without a provider, or after disposal, the text is only passed through
        // RemoveEscapedBrakets and is not evaluated.
        if (ContextProvider == null || Manager == null)
        {
            output = ScriptingManager.RemoveEscapedBrakets(s);
            return output;
        }
        // The shared manager's Expression is set just before evaluating, so these two calls must
        // stay together.
        Manager.Expression = s;
        output = Manager.Eval(ContextProvider);
        return output;
    }

    public KeyValuePair<ScriptingTag, object>[] EvalTags(string s)
    {
        if (ContextProvider == null || Manager == null)
        {
            // Returns an empty array, never null, when not ready.
            return new KeyValuePair<ScriptingTag, object>[0];
        }
        Manager.Expression = s;
        var output = Manager.EvalTags(ContextProvider);
        return output;
    }

    protected virtual void OnScriptingInvalidated()
    {
    }

    void ScriptingManager_Invalidated(object sender, EventArgs e)
    {
        OnScriptingInvalidated();
    }

    public bool Ready => ContextProvider != null && Manager != null;

    public event EventHandler ReadyStateChanged;

    private void RaiseReadyStateChanged(bool readyStateBefore)
    {
        // Raised only when there are subscribers and Ready actually differs from the captured
        // value.
        if (ReadyStateChanged != null && readyStateBefore != Ready)
            ReadyStateChanged(this, EventArgs.Empty);
    }
}
