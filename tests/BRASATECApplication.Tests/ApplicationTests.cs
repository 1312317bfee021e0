/*
 * Exercises three concurrency helpers from the application library and the memory figures one of
 * them relies on. TaskQueue is handed overlapping async jobs and checked for serial, ordered
 * execution with results returned to each caller. AsyncActionQueue is paused, filled, released
 * with a completion callback, then shut down while an action is running. MemoryInfo is compared
 * against /proc/meminfo before ThreadPool is given jobs that fit in memory and one that cannot.
 * Each test builds its own queue or pool, so the tests share no state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRASATEC.Application;
using Xunit;

namespace BRASATEC.Application.Tests
{
    public class ApplicationTests
    {
        [Fact]
        public async Task TaskQueueRunsTasksOneAtATimeInOrder()
        {
            var queue = new TaskQueue();
            // running counts job bodies in progress at once and most keeps its peak, so a final
            // value of 1 shows that no two bodies overlapped.
            int running = 0, most = 0;
            var order = new ConcurrentQueue<int>();
            // All five jobs are enqueued before any result is awaited, so only the queue keeps
            // them apart; each job returns the square of its number, so job 3 yields 9.
            var tasks = Enumerable.Range(1, 5).Select(i => queue.Enqueue(async () =>
            {
                most = Math.Max(most, Interlocked.Increment(ref running));
                await Task.Delay(20);
                order.Enqueue(i);
                Interlocked.Decrement(ref running);
                return i * i;
            })).ToArray();
            // WhenAll returns results in enqueue order, so the squares show that each caller got
            // its own job's result.
            Assert.Equal(new[] { 1, 4, 9, 16, 25 }, await Task.WhenAll(tasks));
            Assert.Equal(1, most);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, order);
            // The overload taking a Func<Task> with no result must also complete once it reaches
            // the front of the queue.
            await queue.Enqueue(() => Task.Delay(1));
        }

        [Fact]
        public void AsyncActionQueuePausesReleasesAndShutsDown()
        {
            var ran = new ConcurrentQueue<string>();
            int workerThread = -1;
            var done = new ManualResetEventSlim();
            var queue = new AsyncActionQueue();
            // Pausing before anything is enqueued keeps all four actions from starting; the sleeps
            // give the worker time to run anything it should not.
            queue.PauseQueue();
            Thread.Sleep(300);
            queue.Enqueue(() => { workerThread = Thread.CurrentThread.ManagedThreadId; ran.Enqueue("a"); });
            // A null action still counts in QueueCount, which is 4 below, but adds nothing to ran.
            queue.Enqueue(null);
            queue.Enqueue(() => throw new InvalidOperationException("a failing action")); // the queue goes on past it
            queue.Enqueue(() => ran.Enqueue("b"));
            Thread.Sleep(400);
            Assert.Empty(ran);
            Assert.Equal(4, queue.QueueCount);
            // Releasing runs the queued actions in order and then the callback, which sets done so
            // the test can wait without polling.
            queue.ReleaseQueue(() => { ran.Enqueue("post"); done.Set(); });
            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { "a", "b", "post" }, ran);
            // The actions ran on the queue's own worker thread, not on the thread that enqueued
            // them.
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workerThread);
            Assert.Equal(0, queue.QueueCount);

            // a shutdown while an action runs lets it finish and discards the queued ones
            var started = new ManualResetEventSlim();
            // The busy-wait holds the worker on this action for about 400 ms; once started is set,
            // ShutDown is sure to arrive while the action runs.
            queue.Enqueue(() => { started.Set(); var w = System.Diagnostics.Stopwatch.StartNew(); while (w.ElapsedMilliseconds < 400) { } ran.Enqueue("busy"); });
            queue.Enqueue(() => ran.Enqueue("queued 1"));
            queue.Enqueue(() => ran.Enqueue("queued 2"));
            Assert.True(started.Wait(5000));
            queue.ShutDown();
            // Enqueue after ShutDown does not throw, yet its action never shows up in ran.
            queue.Enqueue(() => ran.Enqueue("late"));
            Thread.Sleep(300);
            Assert.Equal(new[] { "a", "b", "post", "busy" }, ran);
        }

        /// <summary>
        /// Takes the line that begins with the key and a colon, for example "MemTotal: 2048 kB",
        /// splits it on spaces and colons, and returns the second token, 2048, as a kilobyte count;
        /// callers multiply by 1024 to get bytes.
        /// </summary>
        static long MeminfoKb(string key) =>
            long.Parse(File.ReadLines("/proc/meminfo").First(l => l.StartsWith(key + ":")).Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries)[1]);

        [Fact]
        public void ThreadPoolRunsJobsThatFitAndHoldsOneThatDoesNot()
        {
            Assert.Equal(MeminfoKb("MemTotal") * 1024, MemoryInfo.TotalPhysicalMemory);
            Assert.Equal((MeminfoKb("MemTotal") + MeminfoKb("SwapTotal")) * 1024, MemoryInfo.TotalVirtualMemory);
            // Available memory changes between the two reads, so only a band of 80 to 120 percent
            // of MemAvailable is required.
            Assert.InRange(MemoryInfo.AvailablePhysicalMemory, MeminfoKb("MemAvailable") * 1024 * 8 / 10, MeminfoKb("MemAvailable") * 1024 * 12 / 10);
            Assert.True(MemoryInfo.AvailableVirtualMemory >= MemoryInfo.AvailablePhysicalMemory);

            var pool = new ThreadPool();
            var done = new CountdownEvent(3);
            for (int i = 0; i < 3; i++)
                pool.QueueWork(1024 * 1024, () => done.Signal());
            Assert.True(done.Wait(10000));
            Thread.Sleep(200); // workers leave their pass: a worker between its memory check and its dequeue would take the next item unchecked

            bool held = false;
            // Four times the total virtual memory can never be available, so the pool keeps this
            // job queued, and the 2.5 s wait gives the workers time to recheck it and refuse it
            // again.
            pool.QueueWork(MemoryInfo.TotalVirtualMemory * 4, () => held = true);
            Thread.Sleep(2500);
            Assert.False(held);
            Assert.Equal(1, pool.QueueLength);
            // ShutDown discards the held job, which brings QueueLength down to zero.
            pool.ShutDown();
            Assert.Equal(0, pool.QueueLength);
        }
    }
}
