/*
 * Holds one row of a display-string table: the phrase ID plus one text column per supported
 * language. GetStringByLanguage maps a SUPPORTED_LANGUAGE_TYPE value to the property of the same
 * name. DisplayStringManager calls it once per loaded language for each row.
 */
namespace tangent.callerel.data {
    public class DisplayStringCSV : CSV2ClassBase {
        /// <summary>
        /// Phrase key passed to LocalizationManager together with the category and the language
        /// name.
        /// </summary>
        public string ID { get; private set; }

        public string Korean { get; private set; }

        /// <summary>
        /// English is also the column returned by the default branch below.
        /// </summary>
        public string English { get; private set; }

        public string Japanese { get; private set; }

        public string ChineseSimplified { get; private set; }

        public string ChineseTraditional { get; private set; }

        public string German { get; private set; }

        public string Italian { get; private set; }

        public string Spanish { get; private set; }

        public string French { get; private set; }

        public string Indonesian { get; private set; }

        public string Portuguese { get; private set; }

        public string Vietnamese { get; private set; }

        public string Turkish { get; private set; }

        public string Thai { get; private set; }

        public string Russian { get; private set; }

        public string Hindi { get; private set; }

        /// <summary>
        /// Each case returns the column named after its language; any enum value without a case
        /// here gets the English text, e.g. an unlisted language reads English rather than null.
        /// </summary>
        public string GetStringByLanguage(SUPPORTED_LANGUAGE_TYPE _langugeType) {
            switch (_langugeType) {
                case SUPPORTED_LANGUAGE_TYPE.Korean:
                    return Korean;

                case SUPPORTED_LANGUAGE_TYPE.English:
                    return English;

                case SUPPORTED_LANGUAGE_TYPE.Japanese:
                    return Japanese;

                case SUPPORTED_LANGUAGE_TYPE.ChineseSimplified:
                    return ChineseSimplified;

                case SUPPORTED_LANGUAGE_TYPE.ChineseTraditional:
                    return ChineseTraditional;

                case SUPPORTED_LANGUAGE_TYPE.German:
                    return German;

                case SUPPORTED_LANGUAGE_TYPE.Italian:
                    return Italian;

                case SUPPORTED_LANGUAGE_TYPE.Spanish:
                    return Spanish;

                case SUPPORTED_LANGUAGE_TYPE.French:
                    return French;

                case SUPPORTED_LANGUAGE_TYPE.Indonesian:
                    return Indonesian;

                case SUPPORTED_LANGUAGE_TYPE.Portuguese:
                    return Portuguese;

                case SUPPORTED_LANGUAGE_TYPE.Vietnamese:
                    return Vietnamese;

                case SUPPORTED_LANGUAGE_TYPE.Turkish:
                    return Turkish;

                case SUPPORTED_LANGUAGE_TYPE.Thai:
                    return Thai;

                case SUPPORTED_LANGUAGE_TYPE.Russian:
                    return Russian;

                case SUPPORTED_LANGUAGE_TYPE.Hindi:
                    return Hindi;

                default:
                    return English;
            }
        }
    }
}
