/*
 * Holds per-call timer state: an enabled flag, three text values, a Timer and a Stopwatch,
 * starting as false, empty or null.
 */
using System.Threading;
using System.Diagnostics;


namespace TelServer
{
    class CallTimerState
    {
        public bool nTimerEnabled;
        public string nSendLine;
        public string nOrderSeq;
        public string nCID;
        public Timer nTimer;
        public Stopwatch nStopWatch;

        public CallTimerState()
        {
            nTimerEnabled = false;
            nSendLine = string.Empty;
            nOrderSeq = string.Empty;
            nCID = string.Empty;
            nTimer = null;
            nStopWatch = null;
        }

        /// <summary>
        /// Sets every field back to the constructor's values so one instance can be reused for
        /// another call.
        /// </summary>
        public void Init()
        {
            nTimerEnabled = false;
            nSendLine = string.Empty;
            nOrderSeq = string.Empty;
            nCID = string.Empty;
            nTimer = null;
            nStopWatch = null;
        }
    }
}
