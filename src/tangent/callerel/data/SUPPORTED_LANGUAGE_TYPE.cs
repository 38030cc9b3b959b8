namespace tangent.callerel.data
{
    /// <summary>
    /// Languages of the string tables; the names are the language names LocalizationManager uses
    /// and the columns of DisplayStringCSV.
    /// </summary>
    public enum SUPPORTED_LANGUAGE_TYPE
    {
        Korean = 0,
        English,
        Japanese,
        ChineseSimplified,
        ChineseTraditional,
        German,
        Italian,
        Spanish,
        French,
        Indonesian,
        Portuguese,
        Vietnamese,
        Turkish,
        Thai,
        Russian,
        Hindi,
    }
}
