/*
 * Serializable record for one item: a key, a category, a display name and description, a cost and
 * a visibility flag. The empty constructor leaves every field at its default, and the other
 * constructor sets all six.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PelmeNix.GlidyFrogWorldTourDEMO {
    [Serializable]
    public class PieceOfStuffItem {
        public string key;
        public StuffCategoryEnum category;
        public string name;
        public string description;
        public int cost;
        public bool visible;

        public PieceOfStuffItem() {}

        public PieceOfStuffItem(string key, StuffCategoryEnum category, string name, string description, int cost, bool visible) {
            this.key = key;
            this.category = category;
            this.name = name;
            this.description = description;
            this.cost = cost;
            this.visible = visible;
        }
    }
}
