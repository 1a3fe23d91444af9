/*
 * Runs an action once, after a delay, on the WPF dispatcher of the calling thread, using a new
 * one-shot DispatcherTimer for each call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace FENRATRA.Talnedor.TourControl
{
    public static class DelayedExecutionService
    {
        // Keeps references to the pending timers.
        private static IList<DispatcherTimer> timers = new List<DispatcherTimer>();

        public static void DelayedExecute(Action action, int delayMs)
        {
            DispatcherTimer timer = new DispatcherTimer();
            // Each timer stays in this list until it fires. The handler unhooks the timer, stops
            // it and removes it before running the action, so the action can safely schedule
            // another call.
            timers.Add(timer);

            EventHandler handler = null;
            handler = (sender, e) =>
            {
                timer.Tick -= handler;
                timer.Stop();

                timers.Remove(timer);

                action();
            };

            timer.Tick += handler;
            timer.Interval = TimeSpan.FromMilliseconds(delayMs);
            timer.Start();		
        }
    }
}
