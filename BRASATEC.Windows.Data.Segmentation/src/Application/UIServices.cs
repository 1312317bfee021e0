/*
 * Shows the wait cursor for work on the UI thread and clears it once the dispatcher reaches idle
 * priority, that is, after the queued work has run.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace BRASATEC.Windows.Application
{
    public static class UIServices
    {
        private static bool _isBusy;

        /// <summary>
        /// Shows the wait cursor until the application is idle again.
        /// </summary>
        public static void SetBusyState()
        {
            // While busy, further calls do nothing, so only one timer clears the cursor.
            if (_isBusy)
                return;
            _isBusy = true;
            Mouse.OverrideCursor = Cursors.Wait;
            // A zero-interval timer at ApplicationIdle priority ticks only after pending
            // higher-priority dispatcher work, and it stops itself after its first tick.
            var timer = new DispatcherTimer(TimeSpan.Zero, DispatcherPriority.ApplicationIdle, (sender, e) =>
            {
                _isBusy = false;
                Mouse.OverrideCursor = null;
                ((DispatcherTimer)sender).Stop();
            }, Dispatcher.CurrentDispatcher);
            timer.Start();
        }
    }
}
