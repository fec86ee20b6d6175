using System.Collections.Generic;
using System.Threading;

/// <summary>
/// A thread-safe queue: Submit adds and wakes a waiter, GetItem waits while the queue is empty.
/// </summary>
public class MyBlockingQueue<T>
{
    private Queue<T> queue = new Queue<T>();

    public void Submit(T item)
    {
        lock (queue)
        {
            queue.Enqueue(item);
            Monitor.Pulse(queue);
        }
    }

    public T GetItem()
    {
        lock (queue)
        {
            while (queue.Count == 0)
            {
                Monitor.Wait(queue);
            }
            return queue.Dequeue();
        }
    }
}
