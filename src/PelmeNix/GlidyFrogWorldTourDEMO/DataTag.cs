/*
 * Component that stores five internal strings on a GameObject for other scripts to set and read.
 */
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class DataTag : MonoBehaviour
    {
        internal string value1;
        internal string value2;
        internal string value3;
        internal string value4;
        internal string value5;
    }
}
