/*
 * Runs async work one task at a time: a semaphore with one slot admits a single caller, and the
 * generator is called only after the slot is taken, so its task cannot start early.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BRASATEC.Application
{
    public class TaskQueue
    {
        private SemaphoreSlim semaphore = new SemaphoreSlim(1);

        public async Task<T> Enqueue<T>(Func<Task<T>> taskgenerator)
        {
            await semaphore.WaitAsync();
            try
            {
                return await taskgenerator();
            }
            finally
            {
                // Released in finally, so a task that faults still frees the slot and its
                // exception reaches the caller.
                semaphore.Release();
            }
        }

        public async Task Enqueue(Func<Task> taskgenerator)
        {
            await semaphore.WaitAsync();
            try
            {
                await taskgenerator();
            }
            finally
            {
                semaphore.Release();
            }
        }
    }
}
