/*
 * Adds a ForEach extension that runs an action on each element of a sequence in order, throwing
 * ArgumentNullException if the action is null.
 */
using System;
using System.Collections.Generic;

namespace Valrozo.Document.Presentation
{
    public static class LinqHelpers
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action", "Parameter cannot be null.");
            }

            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
