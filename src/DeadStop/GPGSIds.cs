// This file is auto-generated.  Do not modify.
namespace DeadStop {
    /// <summary>
    /// Leaderboard and achievement identifier constants, told apart only by their leaderboard_ or
    /// achievement_ prefix: seven leaderboards and twenty-three achievements, each with a distinct
    /// value. Because they are const, C# copies each value into every caller at compile time, so
    /// callers in other assemblies see an edited value only after they are rebuilt.
    /// </summary>
    public static class GPGSIds {
        /// <summary>
        /// Leaderboards and achievements are interleaved rather than grouped, so find an entry by
        /// its prefix, not by its position.
        /// </summary>
        public const string leaderboard_zombie_invaders = "LEADERBOARD_ZOMBIE_INVADERS_ID";
        public const string achievement_prepared = "ACHIEVEMENT_PREPARED_ID";
        public const string achievement_the_architect = "ACHIEVEMENT_THE_ARCHITECT_ID";
        /// <summary>
        /// The field name keeps the spelling invinsible; callers must use it exactly, and renaming
        /// it breaks each reference.
        /// </summary>
        public const string achievement_invinsible = "ACHIEVEMENT_INVINSIBLE_ID";
        public const string achievement_thug = "ACHIEVEMENT_THUG_ID";
        public const string achievement_the_master = "ACHIEVEMENT_THE_MASTER_ID";
        public const string achievement_its_a_trap = "ACHIEVEMENT_ITS_A_TRAP_ID";
        /// <summary>
        /// The three survival_ leaderboards, for camping, cemetery and city, are spread apart in
        /// this list.
        /// </summary>
        public const string leaderboard_survival_camping = "LEADERBOARD_SURVIVAL_CAMPING_ID";
        public const string achievement_i_saved_the_world_today = "ACHIEVEMENT_I_SAVED_THE_WORLD_TODAY_ID";
        public const string achievement_make_a_stand = "ACHIEVEMENT_MAKE_A_STAND_ID";
        public const string achievement_piggy_bank = "ACHIEVEMENT_PIGGY_BANK_ID";
        public const string leaderboard_survival_cemetery = "LEADERBOARD_SURVIVAL_CEMETERY_ID";
        public const string leaderboard_undead_defense = "LEADERBOARD_UNDEAD_DEFENSE_ID";
        public const string achievement_stuffed_wallet = "ACHIEVEMENT_STUFFED_WALLET_ID";
        public const string achievement_the_builder = "ACHIEVEMENT_THE_BUILDER_ID";
        public const string achievement_the_adept = "ACHIEVEMENT_THE_ADEPT_ID";
        public const string achievement_born_ready = "ACHIEVEMENT_BORN_READY_ID";
        public const string leaderboard_campaign_total = "LEADERBOARD_CAMPAIGN_TOTAL_ID";
        public const string achievement_stop_the_tide = "ACHIEVEMENT_STOP_THE_TIDE_ID";
        public const string leaderboard_grave_runners = "LEADERBOARD_GRAVE_RUNNERS_ID";
        public const string achievement_push_them_back = "ACHIEVEMENT_PUSH_THEM_BACK_ID";
        public const string leaderboard_survival_city = "LEADERBOARD_SURVIVAL_CITY_ID";
        public const string achievement_tweet_tweet = "ACHIEVEMENT_TWEET_TWEET_ID";
        public const string achievement_empty_silo = "ACHIEVEMENT_EMPTY_SILO_ID";
        public const string achievement_vandal = "ACHIEVEMENT_VANDAL_ID";
        public const string achievement_clear_conscience = "ACHIEVEMENT_CLEAR_CONSCIENCE_ID";
        public const string achievement_anarchist = "ACHIEVEMENT_ANARCHIST_ID";
        public const string achievement_the_craftsman = "ACHIEVEMENT_THE_CRAFTSMAN_ID";
        public const string achievement_maniac = "ACHIEVEMENT_MANIAC_ID";
        public const string achievement_the_tinker = "ACHIEVEMENT_THE_TINKER_ID";
    }
}
