/*
 * Tracks progress as a current value against a maximum plus a text, and raises ProgressChanged
 * with the whole-number percent and the text when they change. The value setters clamp to the
 * maximum and fire only when the floored percent moves, so small steps don't flood subscribers.
 * The two-argument SetProgressValue and EndProgress fire unconditionally, and SetProgressText
 * fires when the text differs.
 */
namespace BriveVik.BrinoVik
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class MGeoProgress
    {
        private string m_currentProgressText;
        private uint m_dwMaxProgressVal;
        private uint m_dwCurrentProgressVal;
        private ProgressChangedEventHandler m_progressChanged;

        public event ProgressChangedEventHandler ProgressChanged
        {
            // Synchronized add and remove lock on the instance, so concurrent subscriptions don't
            // lose each other's delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_progressChanged = (ProgressChangedEventHandler) Delegate.Combine(this.m_progressChanged, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_progressChanged = (ProgressChangedEventHandler) Delegate.Remove(this.m_progressChanged, value);
                GC.KeepAlive(this);
            }
        }

        [SpecialName]
        protected void raise_ProgressChanged(object value0, ProgressChangedEventArgs value1)
        {
            // Copying the delegate to a local first means a handler removed between the check and
            // the call can't leave a null to invoke.
            ProgressChangedEventHandler progressChangedEvent = this.m_progressChanged;
            if (progressChangedEvent != null)
            {
                progressChangedEvent(value0, value1);
            }
        }

        private void FireProgressChanged()
        {
            ProgressChangedEventHandler progressChangedEvent;
            // The percent is truncated to int, so 99.9 is reported as 99.
            ProgressChangedEventArgs e = new ProgressChangedEventArgs((int) this.Percent, this.m_currentProgressText);
            progressChangedEvent = this.m_progressChanged;
            if (progressChangedEvent != null)
            {
                progressChangedEvent(this, e);
            }
        }

        protected internal void SetProgressValue(uint dwVal)
        {
            float percent = this.Percent;
            this.m_dwCurrentProgressVal = dwVal;
            // Values at or above the maximum are clamped to it. With a maximum of 0, every value
            // becomes 0 and Percent stays 0, so no event fires.
            if (dwVal >= this.m_dwMaxProgressVal)
            {
                this.m_dwCurrentProgressVal = this.m_dwMaxProgressVal;
            }
            else
            {
                this.m_dwCurrentProgressVal = dwVal;
            }
            // Example: with max 200, moving the value from 2 to 3 takes Percent from 1 to 1.5, the
            // same floor, so no event fires; moving from 3 to 4 reaches 2 and fires.
            if (Module1.floorf(this.Percent) != Module1.floorf(percent))
            {
                this.FireProgressChanged();
            }
        }

        protected internal void SetProgressValue(uint dwMaxProgress, uint dwStartProgress)
        {
            this.m_dwMaxProgressVal = dwMaxProgress;
            // The start value is stored without clamping.
            this.m_dwCurrentProgressVal = dwStartProgress;
            this.FireProgressChanged();
        }

        protected internal void SetProgressText(string s)
        {
            string currentProgressText = this.m_currentProgressText;
            this.m_currentProgressText = s;
            if (s != currentProgressText)
            {
                this.FireProgressChanged();
            }
        }

        protected internal void IncrementProgressValue(uint dwInc)
        {
            float percent = this.Percent;
            uint newProgressVal = this.m_dwCurrentProgressVal + dwInc;
            this.m_dwCurrentProgressVal = newProgressVal;
            uint dwMaxProgressVal = this.m_dwMaxProgressVal;
            if (newProgressVal >= dwMaxProgressVal)
            {
                this.m_dwCurrentProgressVal = dwMaxProgressVal;
            }
            else
            {
                this.m_dwCurrentProgressVal = newProgressVal;
            }
            if (Module1.floorf(this.Percent) != Module1.floorf(percent))
            {
                this.FireProgressChanged();
            }
        }

        protected internal void EndProgress()
        {
            this.m_dwCurrentProgressVal = this.m_dwMaxProgressVal;
            this.FireProgressChanged();
        }

        protected internal uint GetProgress()
        {
            return this.m_dwCurrentProgressVal;
        }

        public string Text
        {
            get
            {
                return this.m_currentProgressText;
            }
        }

        public float Percent
        {
            get
            {
                uint dwMaxProgressVal = this.m_dwMaxProgressVal;
                // A maximum of 0 yields 0 instead of dividing by zero; otherwise a value of 50 out
                // of 200 gives 25.
                if (dwMaxProgressVal == 0)
                {
                    return 0f;
                }
                return (float) ((((float) this.m_dwCurrentProgressVal) * 100.0) / ((float) dwMaxProgressVal));
            }
        }
    }
}
