namespace tangent.callerel.data
{
    /// <summary>
    /// Events that advance missions and achievements; the names are the EventType column of the
    /// mission and achievement tables, and the values index AchievementManager's 27 lists.
    /// </summary>
    public enum USERTASK_EVENT_TYPE
    {
        AWARD_HUNTER = 0,
        BEAT_FRIEND,
        BREAK_MY_TOP_SCORE,
        BUMP,
        BUMP_INTO,
        BUY,
        COLLECT_GOODS_COUNT,
        COMPLETE_DAILY_MISSION,
        COMPLETE_RUN,
        COMPLETE_SUB_MISSION,
        COMPLETE_USING_ITEM_FULL_DURATION,
        CONSUME,
        FACEBOOK_POKE,
        JUMP,
        JUMP_OVER,
        OBTAIN,
        OBTAIN_AT_RUNNING,
        OBTAIN_CHARACTER,
        OBTAIN_COIN_BY_VACCUM_CLEANER,
        OBTAIN_COIN_EXACTLY,
        OBTAIN_COSTUME,
        OBTAIN_FRIEND_COIN,
        OPEN_RANDOMBOX,
        ROLL,
        ROLL_UNDER,
        TRAVEL_KORTH_COUNT,
        USE_ITEM_CONSECUTIVE_MILLISECOND,
    }
}
