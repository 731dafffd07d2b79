/*
 * Serializable list of string key/value pairs, stored as an item array rather than a dictionary.
 */
using System;
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    [Serializable]
    public class DictionaryData
    {
        public DictionaryItem[] items;
    }

    [Serializable]
    public class DictionaryItem
    {
        public string key;
        public string value;
    }
}
