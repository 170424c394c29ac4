/*
 * Limits how many asynchronous calculations run at once. Each Run call waits on one shared
 * semaphore, whose size defaults to the processor count, then awaits the supplied task. It
 * releases its slot in a finally block, so a task that throws still frees it for the next waiter.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace BelviNia.Model.Calculation
{
    public class CalculationQueue
    {
        private SemaphoreSlim Semaphore { get; }

        public CalculationQueue() : this(Environment.ProcessorCount)
        {

        }

        /// <summary>
        /// n is the number of calculations allowed to run at the same time. With zero, every Run
        /// waits indefinitely, since nothing else releases the semaphore.
        /// </summary>
        public CalculationQueue(int n)
        {
            Semaphore = new SemaphoreSlim(n);
        }

        public async Task<T> Run<T>(Func<Task<T>> task)
        {
            await Semaphore.WaitAsync();
            try
            {
                return await task();
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public async Task Run(Func<Task> task)
        {
            await Semaphore.WaitAsync();
            try 
            { 
                await task();
            }
            finally
            {
                Semaphore.Release();
            }
        }
    }
}
