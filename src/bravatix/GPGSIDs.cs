/*
 * Holds named string constants for one best-scores leaderboard identifier and nine achievement
 * identifiers, so callers refer to each by field name instead of repeating the literal.
 */
namespace bravatix
{
    public static class GPGSIDs
    {
        /// <summary>
        /// Because these are const, each value is copied into calling code at compile time, so
        /// changing one means rebuilding every assembly that reads it.
        /// </summary>
        public const string leaderboard_best_scores = "YOUR_LEADERBOARD_ID_BEST_SCORES";
        public const string achievement_singularity = "YOUR_ACHIEVEMENT_ID_SINGULARITY";
        public const string achievement_hacker = "YOUR_ACHIEVEMENT_ID_HACKER";
        public const string achievement_wizard = "YOUR_ACHIEVEMENT_ID_WIZARD";
        public const string achievement_expert = "YOUR_ACHIEVEMENT_ID_EXPERT";
        public const string achievement_novice = "YOUR_ACHIEVEMENT_ID_NOVICE";
        public const string achievement_master = "YOUR_ACHIEVEMENT_ID_MASTER";
        public const string achievement_god = "YOUR_ACHIEVEMENT_ID_GOD";
        public const string achievement_aimbot = "YOUR_ACHIEVEMENT_ID_AIMBOT";
        public const string achievement_rookie = "YOUR_ACHIEVEMENT_ID_ROOKIE";
    }
}
