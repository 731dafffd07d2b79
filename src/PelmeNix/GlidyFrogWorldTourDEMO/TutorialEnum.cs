/*
 * NONE is 0, so it is the default of any unset field of this type; BASICS is 1.
 */
namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public enum TutorialEnum
    {
        NONE,
        BASICS
    };
}
