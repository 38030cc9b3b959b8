using System;
using UnityEngine;
using tangent.gamelib.localization;

namespace tangent.callerel.data {
    //해당 게임에서의 텍스트 리소스 관리
    public class DisplayStringManager : CSV2Class<DisplayStringCSV> {
        private static DisplayStringManager s_objSingleton;
                
        private SUPPORTED_LANGUAGE_TYPE[] m_languageListToLoad = null;

        /// <summary>
        /// Lazily created instance shared by every string loader.
        /// </summary>
        public static DisplayStringManager Instance {
            get {
                if (s_objSingleton == null) {
                    s_objSingleton = new DisplayStringManager();
                }

                return s_objSingleton;
            }
        }

        //초기 로딩에 필요한 StringData 타입
        private readonly DisplayStringDataLoader[] m_earlyLoaderList = {
            new DisplayStringDataLoader(DataGID.StringDataGID.TIP, DISPLAYSTRING_CATEGORY_TYPE.TIP),
            new DisplayStringDataLoader(DataGID.StringDataGID.EARLY_UI, DISPLAYSTRING_CATEGORY_TYPE.EARLY_UI),
            new DisplayStringDataLoader(DataGID.StringDataGID.UI, DISPLAYSTRING_CATEGORY_TYPE.UI)
        };

        public DisplayStringDataLoader[] EarlyLoaderList
        {
            get { return m_earlyLoaderList; }
        }

        //초기 로딩 시 설정해야함
        public void Setup(string _targetLanguage, bool _loadAllLanguage) {
            LocalizationManager.Instance.Clear();

            SUPPORTED_LANGUAGE_TYPE targetLanguageType = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), _targetLanguage);
            
            if (_loadAllLanguage)
            {
                //모든 언어를 로드한다
                Array allLanguageTypeArray = Enum.GetValues(typeof(SUPPORTED_LANGUAGE_TYPE));
                m_languageListToLoad = new SUPPORTED_LANGUAGE_TYPE[allLanguageTypeArray.Length];

                for (int i = 0; i < allLanguageTypeArray.Length; ++i)
                {
                    SUPPORTED_LANGUAGE_TYPE languageType = (SUPPORTED_LANGUAGE_TYPE)allLanguageTypeArray.GetValue(i);
                    m_languageListToLoad[i] = languageType;

                    LocalizationManager.Instance.AddLanguage(languageType.ToString());
                }
            }
            else
            {
                //선택된 언어만 로드한다
                LocalizationManager.Instance.AddLanguage(targetLanguageType.ToString());
                m_languageListToLoad = new SUPPORTED_LANGUAGE_TYPE[] { targetLanguageType};
            }

            LocalizationManager.Instance.SetLanguage(_targetLanguage);

            //로딩 스태틱 단계에서 먼저 로드해두어야 할 파일 로드해둠
            foreach (var each in m_earlyLoaderList)
            {
                // A missing resource gives null and csv.text throws.
                TextAsset csv = Resources.Load("StringData/" + ((int)each.DataGid).ToString()) as TextAsset;
                SetDataFromCSVString(each.CategoryType, csv.text);
            }
        }

        /// <summary>
        /// Setup must run first, since m_languageListToLoad is null until then.
        /// </summary>
        public void SetDataFromCSVString(DISPLAYSTRING_CATEGORY_TYPE _categoryType, string strCSV) {

            LocalizationManager.Instance.AddCategory(_categoryType.ToString());

            // Each call reloads the shared base list All with this sheet's rows.
            Load(strCSV);//CSV2Class<DisplayStringCSV> 상속받아서  Load(strCSV) 메서드 실행

            foreach (var each in All)//All 의 타입은 List<T> DisplayStringCSV
            {
                foreach (var language in m_languageListToLoad)
                {
                    //language.ToString은 Korean, English,Japanese 등 Enum에 저장된 리스트를 스트링화 해서 가져옴 
                    //each는 csv 파일에 들어간 텍스트 정보들 
                    //stirng GetStringByLanguage는 CSV로부터 넘겨 받은 가지고 스위치로 Key 값에 해당하는 텍스트를 처리
                    LocalizationManager.Instance.AddTextPhrase(language.ToString(), _categoryType.ToString(), each.ID, each.GetStringByLanguage(language));
                }
            }
        }
    }
}
