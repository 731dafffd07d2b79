/*
 * Serializable wrapper around an array of PieceOfStuffItem entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO {
    [Serializable]
    public class PieceOfStuffData {
        public PieceOfStuffItem[] items;
    }
}
