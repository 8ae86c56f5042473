/*
 * Adds List<T> helpers built on a plain foreach: ConvertAll and FindAll fill new lists through
 * ForEach, and Find returns the first entry the predicate accepts.
 */
using System;
using System.Collections.Generic;

namespace System.Collections.Generic {
    public static class ListExt {

        public static List<U> ConvertAll<T, U>(this List<T> tCollection, Func<T, U> convertor) {
            List<U> result = new List<U>();
            tCollection.ForEach(i => result.Add(convertor(i)));
            return result;
        }

        public static List<T> FindAll<T>(this List<T> tCollection, Func<T, bool> predicate) {
            List<T> result = new List<T>();
            tCollection.ForEach(i => { if (predicate(i)) result.Add(i); });
            return result;
        }

        public static void ForEach<T>(this List<T> tCollection, Action<T> action) {
            foreach (T t in tCollection) {
                action(t);
            }
        }

        public static T Find<T>(this List<T> tCollection, Func<T, bool> predicate) {
            foreach (T t in tCollection) {
                if (predicate(t))
                    return t;
            }
            // When nothing matches, including on an empty list, the result is default(T), so null
            // for reference types and zero for numbers.
            return default(T);
        }
    }

}
