/*
 * Two languages in declaration order: fr is 0 and en is 1.
 */
namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public enum LanguagesEnum
    {
        fr,
        en
    };
}
