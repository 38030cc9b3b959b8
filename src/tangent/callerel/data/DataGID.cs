/*
 * Groups integer IDs for data sets into three enums: general game data, in-game data and display
 * strings. For StringDataGID, the integer value is the resource name DisplayStringManager loads,
 * so TIP is read from "StringData/1210375186". Changing a value therefore changes which file is
 * loaded.
 */
namespace tangent.callerel.data {
public class DataGID
{
    public enum GameDataGID
    {        
        CHARACTER = 0,
        COSTUME = 1786411910,
        VEHICLE = 1107150586,
        ITEM = 2002607933,
        INSTANT_ITEM_DURATION = 1425593076,
        DAILY_MISSION = 502841161,
        DAILY_MISSION_REWARD = 1873096908,
        MISSIONSET = 1891393097,
        MISSION = 282804844,
        ACHIEVEMENT = 1930809870,
        WEEKLY_EVENT = 1662693836,
        PRODUCT = 2058892670,
        MYSTERY_BOX = 1070308443,
        SUPER_MYSTERY_BOX = 962682540,
        ETC_CONFIG = 1683585220,
        EARN_COIN = 596576910,
        TOY = 1525214013,
        MAX = int.MaxValue
    }

    public enum InGameDataGID
    {
        PLATFORM_DATA = 0,
        PATTERNITEM_DATA = 637830684,
        CONFING = 1072829231,
        MAX = int.MaxValue
    }

    public enum StringDataGID
    {
        CHARACTER_NAME = 0,
        COSTUME_NAME = 590907350,
        VEHICLE_NAME = 1986664788,
        EARLY_UI = 1908812550,
        UI = 1787357625,
        TIP = 1210375186,
        MISSION = 1876436624,
        ACHIEVEMENT = 821677808,
        PRODUCT = 1841404433,
        ITEM = 2030112969,
        COUNTRY = 110851459,
        MAX = int.MaxValue
    }
}
}
