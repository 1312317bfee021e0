/*
 * Runs queued actions one at a time on a dedicated STA thread that the constructor starts. Callers
 * add actions under queuelock, and the worker empties the queue, then sleeps 100 ms before
 * checking again. PauseQueue holds the worker before its next pass, and ReleaseQueue lets it go
 * and may register a one-time follow-up for when the queue runs dry. ShutDown or Dispose stops the
 * thread and discards any actions still queued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace BRASATEC.Application
{
    public class AsyncActionQueue : IDisposable
    {
        /// <summary>
        /// Counts actions that were enqueued but have not finished, so it stays above zero while
        /// the last action is still running, unlike queue.Count.
        /// </summary>
        public int QueueCount { get; private set; } = 0;

        private Queue<Action> queue = new Queue<Action>();
        Thread threadManagement;
        bool bKeepManagementThreadRunning = true;
        bool bPause = false;
        readonly object queuelock = new object();
        Action postqueueaction = null;

        public AsyncActionQueue()
        {
            QueueCount = 0;
            threadManagement = new Thread(ManagementWorker);
            threadManagement.SetApartmentState(ApartmentState.STA);
            threadManagement.Start();
        }
        ~AsyncActionQueue()
        {
            Dispose();
        }

        public void Enqueue(Action action)
        {
            lock (queuelock)
            {
                queue.Enqueue(action);
                QueueCount++;
            }
        }
        public void PauseQueue()
        {
            lock (queuelock)
            {
                bPause = true;
            }
        }
        /// <summary>
        /// Replaces any earlier follow-up, even with null. The follow-up fires only when a finished
        /// action brings QueueCount to zero, so with three actions queued it runs after the third.
        /// If the queue is already empty, it waits for the next action to finish.
        /// </summary>
        public void ReleaseQueue(Action postqueueaction = null)
        {
            lock (queuelock)
            {
                this.postqueueaction = postqueueaction;
                bPause = false;
            }
        }
        public void ShutDown()
        {
            bKeepManagementThreadRunning = false;
            if (threadManagement != null)
            {
                // Interrupting ends the worker's sleep; the worker catches the interruption and
                // returns, so Join returns promptly. An action already running still runs to the end first.
                if (threadManagement.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    threadManagement.Interrupt();
                }
                threadManagement.Join();
                threadManagement = null;
            }
            queue.Clear();
        }
        private void ManagementWorker()
        {
            try
            {
            while (bKeepManagementThreadRunning)
            {
                // Pause is checked only here, so a pass already under way keeps going until the
                // queue is empty.
                while (bPause)
                {
                    Thread.Sleep(100);
                }
                try
                {
                    // A shutdown discards what is still queued once the running action ends.
                    while (bKeepManagementThreadRunning && queue.Count > 0)
                    {
                        Action action = null;
                        lock (queuelock)
                        {
                            // The action is invoked outside the lock, so Enqueue and the pause
                            // calls are not blocked while it runs.
                            action = queue.Dequeue();
                        }
                        if (action != null)
                        {
                            Trace.WriteLine("Work started on object " + action.ToString());
                            // A failing action is reported and counted down like any other, so the
                            // queue goes on; an interruption from ShutDown still ends the worker.
                            try
                            {
                                action.Invoke();
                            }
                            catch (Exception ex) when (!(ex is ThreadInterruptedException))
                            {
                                Trace.WriteLine("Work failed on object " + action.ToString() + ": " + ex.Message);
                            }
                            Trace.WriteLine("Work ended on object " + action.ToString());
                        }
                        else
                        {
                            Trace.WriteLine("Action was null!");
                        }
                        // A null action is uncounted too, so the count returns to zero.
                        lock (queuelock)
                        {
                            QueueCount--;
                            if (QueueCount < 0)
                            {
                                QueueCount = 0;
                                Trace.WriteLine("The queue count was less than zero somehow.");
                            }
                            // The follow-up runs on this thread with queuelock held, so other
                            // threads that call Enqueue or ReleaseQueue wait for it to return.
                            if (QueueCount == 0 && postqueueaction != null)
                            {
                                lock (queuelock)
                                {
                                    postqueueaction();
                                    postqueueaction = null;
                                    Trace.WriteLine("The post-queue action was executed.");
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Thread.Sleep(100);
                }
            }
            }
            catch (ThreadInterruptedException)
            {
                // ShutDown interrupted the worker's sleep: the worker ends.
            }
        }
        public void Dispose()
        {
            Trace.WriteLine($"{queue.Count} queue items remaining");
            ShutDown();
        }
    }
}
