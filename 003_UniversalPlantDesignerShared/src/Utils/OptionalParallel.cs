/*
 * Runs loop bodies either sequentially or through Parallel, switched by one global flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UniversalPlantDesignerShared.Utils
{
    public static class OptionalParallel
    {
        /// <summary>
        /// The flag is read on every call and defaults to false. When it is true, bodies run
        /// concurrently and in no fixed order, so they must tolerate that.
        /// </summary>
        public static bool EnableThreads = false;

        public static void For(int fromInclusive, int toExclusive, Action<int> body)
        {
            if (EnableThreads)
            {
                Parallel.For(fromInclusive, toExclusive, body);
            }
            else
            {
                // Sequential mode runs on the calling thread in ascending index order.
                for (int i = fromInclusive; i < toExclusive; ++i)
                {
                    body(i);
                }
            }
        }

        public static void ForEach<T>(IEnumerable<T> items, Action<T> body)
        {
            if (EnableThreads)
            {
                Parallel.ForEach(items, body);
            }
            else
            {
                foreach (T item in items)
                {
                    body(item);
                }
            }
        }
    }
}
