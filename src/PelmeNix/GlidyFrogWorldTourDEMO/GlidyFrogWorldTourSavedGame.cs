/*
 * Serializable save record of scores, level, stars and unlocks; bonuses, equipment, colors and
 * unlock lists are each held as a single string.
 */
using System;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    [Serializable]
    public class GlidyFrogWorldTourSavedGame
    {
        public int hardcoreBestScore;
        public int currentGameType;
        public int currentLevel;
        public string bonuses;
        public int currentHardcoreScore;
        public int nbStars;
        public string equipment;
        public string equipmentColors;
        public string unlockedPiecesOfStuff;
        public string unlockedLevels;
    }
}
