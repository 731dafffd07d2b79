/*
 * Holds the hardcore mode best score leaderboard identifier as a constant.
 */
namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public static class GPGSIds
    {
        public const string leaderboard_hardcore_mode_best_score = "LEADERBOARD_ID_PLACEHOLDER";
    }
}
