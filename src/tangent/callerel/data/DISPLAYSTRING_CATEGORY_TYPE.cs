namespace tangent.callerel.data
{
    /// <summary>
    /// Category of a string sheet; the name is the category ID in LocalizationManager.
    /// </summary>
    public enum DISPLAYSTRING_CATEGORY_TYPE
    {
        TIP = 0,
        EARLY_UI,
        UI,
    }
}
