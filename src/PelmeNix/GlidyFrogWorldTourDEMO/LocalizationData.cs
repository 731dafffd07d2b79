/*
 * JsonUtility root: the array of key/value entries from one language file.
 */
using System;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    [Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items;
    }
}
