/*
 * Describes a sprite with movement limits: read-only minimum and maximum X and Y bounds, a bounds
 * setter whose arguments all have defaults so it can be called with none, and a writable eaten
 * flag.
 */
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO 
{
  public interface ISpriteMoveLimited
	{
        float minX { get; }
        float maxX { get; }
        float minY { get; }
        float maxY { get; }

        void SetScreenBounds(
            GameObject uiBarPanel = null,
            GameObject bonusBarPanel = null,
            GameObject glidyFrog = null,
            bool isDegagezLesMouchesStage = false);


        bool isEaten { get; set; }
    }
}
