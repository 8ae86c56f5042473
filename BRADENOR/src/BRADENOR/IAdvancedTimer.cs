/*
 * Timer abstraction: InitTimer sets the interval, handler and auto-reset; StartTimer and StopTimer
 * run and halt it.
 */
using System;

namespace BRADENOR
{
    public interface IAdvancedTimer
    {
        void InitTimer(int interval, EventHandler e, bool autoReset);
        void StartTimer();
        void StopTimer();
        bool IsTimerEnabled { get; }
        int Interval { get; set; }
    }
}
