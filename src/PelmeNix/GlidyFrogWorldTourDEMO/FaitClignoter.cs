/*
 * Flips the target's active state every seventh frame. The counter climbs from 0 to 6 and toggles
 * on 6, so the blink speed depends on frame rate.
 */
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public class FaitClignoter : MonoBehaviour
    {
        public GameObject doitClignoter = null;

        private int counter = 0;

        private void Update()
        {
            if (counter == 6)
            {
                doitClignoter.SetActive(!doitClignoter.activeSelf);
                counter = 0;
            }
            else
            {
                counter++;
            }
        }
    }
}
