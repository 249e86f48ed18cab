/*
 * Times a block of code. Construction records Environment.TickCount, and Dispose traces the
 * message with the elapsed milliseconds through TraceHelper.TraceVerbose, which writes only at
 * verbose level. Example: started at tick 1000 and disposed at 1250, it traces "message: 250".
 */
using System;

namespace BriveVik.Common.Logging
{
    public sealed class TraceWatch : IDisposable
    {
        private int _Time;
        private string _Message;

        public TraceWatch()
        {
            _Message = nameof(TraceWatch);
            _Time = Environment.TickCount;
        }

        public TraceWatch(string message) : this()
        {
            _Message = message;
        }

        public void Dispose()
        {
            TraceHelper.TraceVerbose($"{_Message}: {Environment.TickCount - _Time}");
        }
    }
}
