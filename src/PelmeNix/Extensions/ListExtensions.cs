/*
 * Extension methods that shuffle any IList in place using a swap helper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelmeNix.Extensions
{
    public static class ListExtensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            System.Random rng = new System.Random();
            // Fisher-Yates: each position i gets a random element from i to the end, because the
            // upper bound of Next is exclusive.
            for (int i = 0; i < list.Count; i++)
                list.Swap(i, rng.Next(i, list.Count));
        }
    
        public static void Swap<T>(this IList<T> list, int i, int j)
        {
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
