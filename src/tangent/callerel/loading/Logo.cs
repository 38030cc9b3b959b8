/*
 * Runs the splash sequence and then starts loading. Start hides both logos and the warning, and
 * PlayLogoWarning waits on each nested coroutine in turn. So the logos show for i_fLogoShowTime,
 * then GetMCC is called and the warning shows for i_fShowTime, and only then does
 * Loading.StartLoading run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using tangent.callerel.data;

namespace tangent.callerel.loading
{
    public class Logo : MonoBehaviour
    {

        public GameObject i_objTangentLogo;
        public GameObject i_objElrerenLogo;
        public GameObject i_objWarning;


        public Loading i_objLoading;

        public float i_fLogoShowTime = 1f;
        public float i_fShowTime = 0.5f;




        // Use this for initialization
        void Start()
        {
            i_objTangentLogo.SetActive(false);
            i_objElrerenLogo.SetActive(false);
            i_objWarning.SetActive(false);

            StartCoroutine(PlayLogoWarning());
        }





        IEnumerator PlayLogoWarning()
        {
            yield return StartCoroutine(ShowTangentLogo());
            yield return StartCoroutine(ShowWarning());

            i_objLoading.StartLoading();


        }
        IEnumerator ShowTangentLogo()
        {
            i_objTangentLogo.SetActive(true);
            i_objElrerenLogo.SetActive(true);
            yield return new WaitForSeconds(i_fLogoShowTime);

            i_objTangentLogo.SetActive(false);
            i_objElrerenLogo.SetActive(false);
        }



        IEnumerator ShowWarning()
        {
            // Called before the warning shows and ahead of Loading.StartLoading, which reads
            // SharedData.currentMCC.
            CountryDataManager.Instance.GetMCC();

            i_objWarning.SetActive(true);
            yield return new WaitForSeconds(i_fShowTime);
            i_objWarning.SetActive(false);

        }


    }
}
