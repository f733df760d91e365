// Stand-in for Silverlight's System.Windows.Threading: timers tick only when the host runs them.
using System.Collections.Generic;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        static readonly List<DispatcherTimer> started = new List<DispatcherTimer>();

        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (!started.Contains(this))
            {
                started.Add(this);
            }
        }

        public void Stop()
        {
            started.Remove(this);
        }

        /// <summary>Host hook: lets n intervals pass, ticking every timer still started.</summary>
        public static void RunTicks(int n)
        {
            for (var i = 0; i < n; i++)
            {
                foreach (var timer in started.ToArray())
                {
                    if (started.Contains(timer))
                    {
                        timer.Tick?.Invoke(timer, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
