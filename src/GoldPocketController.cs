using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tangent.callerel.sound;
using tangent.callerel.ui.game;

public class GoldPocketController : MonoBehaviour
{
    public Transform m_effectParent; //코인 파밍 위치
    public enum State
    {
        None,
        Tap,
        End
    }
    State m_state;
    /// <summary>
    /// Seconds between tap coins while in the Tap state.
    /// </summary>
    float dropTime = 2f;

    float coinPitchTimer; //마지막 코인 드랍 시간
    float coinPitch = 1.0f; //재생되는 코인드랍 사운드 pitch

    int endCoinCount = 4;
    [Serializable]
    public class Bezier
    {
        public Transform[] points;
    }
    public List<Bezier> controlPoints;
    Vector3 gizmosPosition;

    public void SetState(State state)
    {
        m_state = state;
        switch (state)
        {
            case State.Tap:
                StartCoroutine(TapCoin());
                break;
            case State.End:
                StartCoroutine(EndCoin());
                break;
        }
    }

    /// <summary>
    /// 인게임중 적을 밟았을 경우 생성
    /// </summary>
    public void CreateTapCoin()
    {
        CreateCoin().GetComponent<GoldPocketCoin>().Drop(State.Tap, m_effectParent, CoinSound, controlPoints);
    }

    /// <summary>
    /// 코인 컨트롤러가 On일때 인게임 클리어까지 생성
    /// </summary>
    IEnumerator TapCoin()
    {
        // Stops once the state leaves Tap or the game leaves PLAYING.
        while (m_state == State.Tap && InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            CreateCoin().GetComponent<GoldPocketCoin>().Drop(State.Tap, m_effectParent, CoinSound, controlPoints);

            yield return new WaitForSeconds(dropTime);
        }
    }

    IEnumerator EndCoin()
    {
        int count = 0;
        while (count < 20 && InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            // One coin per frame for up to 20 frames; the remainder below counts the coins dropped.
            CreateCoin().GetComponent<GoldPocketCoin>().Drop(State.End, m_effectParent, CoinSound);
            count++;
            yield return null;
        }

        yield return new WaitForSeconds(1f);
        // Each coin dropped gives 5 percent, truncated. The remainder is paid here. For example, 107
        // with all 20 dropped gives 5 per coin (100 total) plus 7 here.
        int score = (int)(TomInGameConfig.config.goldPocketCoin * 0.05f);
        int remain = TomInGameConfig.config.goldPocketCoin - score * count;
        GameUIManager.Instance.ObtainGoldPocketCoin(remain);
    }

    Transform CreateCoin()
    {

        Transform t = DynamicPlatform.Instance.defaultPool.Spawn("GoldPocket_Coin");
        // Spawned at this controller's position, then handed to the coin for its flight.
        t.SetParent(transform);
        t.localPosition = Vector3.zero;
        t.gameObject.SetActive(true);
        return t;
    }

    void CoinSound()
    {
        // Coins within 0.3 s of each other raise the pitch by 0.01 per coin, up to 1.5. A longer
        // gap resets it to 1.
        bool isQuickSuccession = (Time.time - coinPitchTimer < 0.3f);
        coinPitchTimer = Time.time;

        if (isQuickSuccession)
        {
            coinPitch = Mathf.Min(coinPitch+0.01f, 1.5f);
        }
        else
        {
            coinPitch = 1.0f;
        }

        SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Coin, coinPitch);
    }
}
