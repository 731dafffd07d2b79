/*
 * Eight members, Mouche_001 as 0 through Mouche_008 as 7, so each suffix is the value plus one.
 */
namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public enum MouchesEnum
    {
        Mouche_001,
        Mouche_002,
        Mouche_003,
        Mouche_004,
        Mouche_005,
        Mouche_006,
        Mouche_007,
        Mouche_008
    };
}
