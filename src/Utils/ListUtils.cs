/*
 * Removes matching items in place, scanning from the end so that each RemoveAt leaves the indices
 * still to be visited unchanged.
 */
using System.Collections.Generic;

namespace Utils {
    public static class ListUtils {
        public static void RemoveAll<T>(List<T> list, System.Predicate<T> predicate) {
            for (int i = list.Count - 1; i >= 0; i--) {
                if (predicate(list[i])) {
                    list.RemoveAt(i);
                }
            }
        }
    }
}
