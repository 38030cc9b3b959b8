/*
 * Reads pattern item rows from CSV and converts each into PatternItemData, turning the Type text
 * into a TomInGameObject.TYPE value.
 */
using System;

namespace tangent.callerel.data
{
    public class PatternItemDataCSV : CSV2ClassBase
    {
        public string PatternName { get; private set; }
        public string Type { get; private set; }
        public string PrefabName { get; private set; }
        public float posY { get; private set; }
    }

    public class PatternItemData
    {
        public string patternName;
        public TomInGameObject.TYPE type;
        public string prefabName;
        public float posY;

        public PatternItemData(PatternItemDataCSV csvInfo)
        {
            patternName = csvInfo.PatternName;
            // Enum.Parse throws if Type is not a member name, so that row fails to convert.
            type = (TomInGameObject.TYPE)Enum.Parse(typeof(TomInGameObject.TYPE), csvInfo.Type);
            prefabName = csvInfo.PrefabName;
            posY = csvInfo.posY;
        }
    }
}
