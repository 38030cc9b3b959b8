// Main's task panels: the mission popup and its list, the daily reward list, the achievement list, the weekly event popup,
// and the top banners, which the scene holds hidden above the screen until their turn.
using tangent.callerel.ui.common;
using tangent.callerel.ui.lobby.character_setting;
using tangent.callerel.ui.lobby.mission;
using tangent.callerel.ui.popup;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildMainTasks(PopupManager popups)
    {
        MissionPopup missionPopup = Child<MissionPopup>(popups, "MissionPopup");
        SubMissionList missionList = Child<SubMissionList>(missionPopup, "SubMissionList");
        // the list's children are its rows only: its texts sit beside it
        missionList.i_txtScoreMultiplier = Child<Text>(missionPopup, "ScoreMultiplier");
        missionList.i_txtMission = Child<Text>(missionPopup, "MissionTitle");
        for (int i = 0; i < 3; i++)
            Child<SubMissionItem>(missionList, "SubMission" + i).m_SubMissionList = missionList;
        Child<MissionProgressBar>(missionPopup, "MissionProgressBar");

        DailyChallengePopup dailyPopup = Child<DailyChallengePopup>(popups, "DailyChallengePopup");
        DailyRewardList rewardList = Child<DailyRewardList>(dailyPopup, "DailyRewardList");
        for (int i = 0; i < 5; i++)
            Child<DailyRewardItem>(rewardList, "Day" + (i + 1));

        GameObject achievementPopup = Hidden(popups, "AchievementPopup");
        AchievementList achievementList = Child<AchievementList>(achievementPopup.transform, "AchievementList");
        achievementList.i_tfmItemHolder = new GameObject("Holder").transform;
        achievementList.i_tfmItemHolder.SetParent(achievementList.transform, false);
        AchievementItem row = Child<AchievementItem>(achievementPopup.transform, "AchievementItem");
        row.i_imgStarOnIcon = new Image[] { Child<Image>(row, "Star1"), Child<Image>(row, "Star2"), Child<Image>(row, "Star3") };
        achievementList.i_objItem = row.gameObject;

        Child<WeeklyEvent>(popups, "WeeklyEvent");

        TopNotificationManager banners = Object.FindObjectOfType<TopNotificationManager>();
        banners.i_objMessageBox = Banner<MessageBox>(banners);
        banners.i_objDailyMissionWord = Banner<DailyMissionWord>(banners);
        banners.i_objCompleteDailyMission = Banner<CompleteDailyMission>(banners);
        banners.i_objCompleteSubMission = Banner<CompleteSubMission>(banners);
        banners.i_objCompleteMissionSet = Banner<CompleteMissionSet>(banners);
        banners.i_objCompleteSubAchievement = Banner<CompleteSubAchievement>(banners);
        banners.i_objCompleteWeeklyEvent = Banner<CompleteWeeklyEvent>(banners);
        banners.i_objReceiveReward = Banner<ReceiveReward>(banners);
        banners.i_objWeeklyRankingReward = Banner<WeeklyRankingReward>(banners);
    }

    /// <summary>A top banner: hidden above the screen, it slides down, waits, and slides back up.</summary>
    static T Banner<T>(Component parent) where T : TopNotification
    {
        T banner = Hidden(parent, typeof(T).Name).AddComponent<T>();
        banner.i_fTop_Y = 150f;
        banner.i_fMoveTime = 0.3f;
        banner.i_fWaitTime = 1.5f;
        return banner;
    }
}
