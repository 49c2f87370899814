using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace XamarinFramework.Controls
{
    public class TimerWatch : Label
    {
        private System.Threading.Timer timer;

        private TimeSpan totalTime = new TimeSpan(0,0,0);

        public int Tick { get; set; } = 1000;

        public void Start()
        {
            // Restarting drops the old timer, but totalTime is kept, so a second Start continues
            // counting.
            if (timer != null) timer.Dispose();
            // Due time 0 fires at once, so the first text shown is one Tick, e.g. 00:00:01 at 1000
            // ms.
            timer = new System.Threading.Timer((sender) => {

                    totalTime = totalTime.Add(TimeSpan.FromMilliseconds(Tick));

                    // The timer callback runs off the UI thread; the label text must be set on the
                    // main thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Text = totalTime.ToString();
                    });

            },
            null,
            0,
            Tick);
        }

        /// <summary>
        /// Clears the elapsed time, after any tick under way has ended; the label keeps the last
        /// text until the next tick.
        /// </summary>
        public void Stop()
        {
            if (timer != null) {
                using (var done = new System.Threading.ManualResetEvent(false))
                    if (timer.Dispose(done)) done.WaitOne();
                totalTime = TimeSpan.Zero;
            }
        }
    }
}
