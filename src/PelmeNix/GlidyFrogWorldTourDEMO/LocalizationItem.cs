/*
 * A single key and its translated text, filled by JsonUtility.
 */
using System;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    [Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }
}
