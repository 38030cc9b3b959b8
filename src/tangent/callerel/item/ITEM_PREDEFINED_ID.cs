namespace tangent.callerel.item
{
    /// <summary>
    /// Item IDs the code names. The numbers are stored in preferences ("ItemList", "EquipBoneID")
    /// and used by the data tables, and the names are parsed from the tables, so neither may change.
    /// Names given to the same number are the same item.
    /// </summary>
    public enum ITEM_PREDEFINED_ID
    {
        NULL = 0,

        // Currencies (Mission.SkipType DIA = 1 and COIN = 2 are cast to these)
        PEANUT = 1,
        COIN = 2,
        CASH = 3,
        S_MULTIPLY_SCORE = 4,

        // Ride: the ride ticket, the running ride state and the ride slot of the HUD share one ID
        T_USE_RIDE = 5,
        T_USER_RIDE = T_USE_RIDE,
        USE_RIDE = T_USE_RIDE,

        // Game start-up items
        T_MEGA_HEAD_START = 6,
        T_20M_MEGA_HEADSTART = 7,
        T_2X_OBTAIN_START = 8,
        T_RIDE_TIME_BOOSTER = 9,
        T_RIDE_COOLTIME_REDUCER = 10,

        // Sub mission skip tickets: SKIP_TICKET_1 + Mission.Index, so 11 to 13
        SKIP_TICKET_1 = 11,

        T_RANDOM_BOX = 14,
        B_COMMON_MYSTERYBOX = T_RANDOM_BOX,

        // Instant items (Item.GetInstantItemStartIndex, 4 items); keep T_2X_SCORE first and
        // T_INVINCIBILITY last, GameUIManager.ObtainItem tests that range
        T_2X_SCORE = 15,
        T_SCORE_MULTIPLY_INSTANT = T_2X_SCORE,
        II_2X_OBTAIN = T_2X_SCORE,
        USE_SUPER_JUMP = 16,
        T_VACCUM_CLEANER = 17,
        T_INVINCIBILITY = 18,
        ANGEL_MODE = T_INVINCIBILITY,

        // Upgrades (Item.GetUpgradeItemStartIndex): same order as the instant items above
        U_2X_OBTAIN = 19,
        U_SHOES = 20,
        U_VACUUM_CLEANER = 21,
        U_BOOSTER = 22,

        T_SUPER_RANDOM_BOX = 23,
        MYSTERY_BOX = 24,

        WEEKLY = 25,
        WEEKLY_EVENT_ITEM = WEEKLY,

        T_SHARP_SHOES = 26,
        COIN_2X_OBTAIN = 27,

        // Dog toys (DT_BONE1 is the default "EquipBoneID")
        DT_BONE1 = 28,

        DICE = 29,
        T_LOGIN_FACEBOOK = 30,

        // User task targets: PREDEFINED_LUCKY_BAG_SMALL to PREDEFINED_LUCKY_BAG_LARGE is one range
        PREDEFINED_COIN = 31,
        PREDEFINED_RANDO_MBOX = 32,
        PREDEFINED_LUCKY_BAG_SMALL = 33,
        PREDEFINED_LUCKY_BAG_LARGE = 34,
    }
}
