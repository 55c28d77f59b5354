using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Common
{
    /// <summary>
    /// In-place shuffles.
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>Shuffles the array in place, every order equally likely.</summary>
        public static void randomize<T>(ref T[] array)
        {
            Shuffle(array);
        }

        /// <summary>Shuffles the list in place, every order equally likely.</summary>
        public static void randomizeList<T>(ref List<T> list)
        {
            Shuffle(list);
        }

        /// <summary>Fisher-Yates.</summary>
        private static void Shuffle<T>(IList<T> items)
        {
            for (int i = items.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T item = items[i];
                items[i] = items[j];
                items[j] = item;
            }
        }
    }
}
