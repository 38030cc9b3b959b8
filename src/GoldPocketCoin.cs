/*
 * Animates one pooled gold-pocket coin to the collection point and pays for it on arrival. Drop
 * starts an endless spin plus a path chosen by state: Tap follows a random one of the given Bezier
 * point sets, End bursts out and curves into the effect parent. Despawn plays an explosion effect,
 * returns the coin to the default pool, credits the player and runs the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tangent.callerel.ui.game;

public class GoldPocketCoin : MonoBehaviour
{
    public Transform m_tran;

    List<GoldPocketController.Bezier> m_BezierPoints;
    Transform m_effectParent; //코인 파밍 위치
    System.Action m_callBack;
    GoldPocketController.State m_state;

    public void Drop(GoldPocketController.State state,Transform effectParent , System.Action callback, List<GoldPocketController.Bezier> bezierPoints = null)
    {
        m_BezierPoints = bezierPoints;
        m_effectParent = effectParent;
        m_callBack = callback;

        // Resets the coin to its parent's origin so each path starts from the spawn point.
        m_tran.localPosition = Vector3.zero;
        StartCoroutine(Rot());

        m_state = state;
        switch(state)
        {
            case GoldPocketController.State.Tap:
                StartCoroutine(Pos());
                break;
            case GoldPocketController.State.End:
                StartCoroutine(EndPos());
                break;
        }
    }

    public void End(Transform effectParent, System.Action callback)
    {
        m_effectParent = effectParent;
        m_callBack = callback;

        m_tran.localPosition = Vector3.zero;
        StartCoroutine(Rot());
        StartCoroutine(EndPos());
    }

    IEnumerator Rot()
    {
        while (true)
        {
            // Turns 10 degrees around y every frame, with no exit of its own.
            m_tran.Rotate(Vector3.up * 10f);
            yield return null;
        }
    }

    IEnumerator Pos()
    {
        // Requires bezierPoints; each set's fourth point is treated as the end of the path.
        int curveIndex = Random.Range(0, m_BezierPoints.Count);
        float elapsed = 0f;

        while (InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            // The curve parameter is the elapsed time in seconds.
            m_tran.position = Util.CalculateBezierCurve(elapsed += Time.deltaTime, m_BezierPoints[curveIndex].points);
            // A squared distance of 0.1 means within about 0.32 units of the end point.
            if ((m_tran.localPosition - m_BezierPoints[curveIndex].points[3].localPosition).sqrMagnitude <= 0.1f)
            {
                Despawn();
            }
            yield return new WaitForEndOfFrame();
        }

        // If play stops before arrival the coin still despawns and pays out.
        Despawn();
    }

    //시작 위치에서 임의 방향으로 튀어나와 도착지점(몸 중간)으로 이동
    IEnumerator EndPos()
    {
        // The control point is random within 10 units of the parent origin, so each coin arcs a
        // different way.
        Vector3 burstPoint = Random.insideUnitSphere * 10f; //어느정도 튀어나오게
        Vector3 originPos = m_tran.localPosition;
        float elapsed = 0f;

        while (InGameManager.Instance.GetState() == InGameManager.STATE.PLAYING)
        {
            m_tran.localPosition = Util.CalculateQuadraticBezierCurve(elapsed += Time.deltaTime, originPos, burstPoint, m_effectParent.localPosition);
            if ((m_tran.localPosition - m_effectParent.localPosition).sqrMagnitude <= 0.1f)
            {
                Despawn();
            }
            yield return new WaitForEndOfFrame();
        }

        Despawn();
    }

    IEnumerator DespawnTimer()
    {
        float time = 0f;
        while (true)
        {
            time += Time.deltaTime;
            if (time > 3f)
            {
                Despawn();
            }
            yield return null;
        }
    }

    void Despawn()
    {
        Transform t = EffectManager.Instance.effectPool.Spawn("FX_GoldPocket_Coin_Explosion");
        t.SetParent(m_effectParent);
        t.localPosition = Vector3.zero;
        EffectManager.Instance.Despawn(t.gameObject, 1.5f);

        DynamicPlatform.Instance.defaultPool.Despawn(m_tran);
        if (m_state == GoldPocketController.State.End)
        {
            // End coins each pay 5 percent of goldPocketCoin, truncated: 107 gives 5.
            GameUIManager.Instance.ObtainGoldPocketCoin((int)(TomInGameConfig.config.goldPocketCoin * 0.05f));
        }
        else
        {
            GameUIManager.Instance.ObtainCoin();
        }

        if (m_callBack != null)
        {
            // The controller passes its coin sound here.
            m_callBack();
        }
    }
}
