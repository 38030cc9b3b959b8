/*
 * Wraps the pool named Effect, spawning effects by name and despawning them at once or after a
 * delay.
 */
using UnityEngine;
using UnityEngine.Events;

using PathologicalGames;

//************************************************
//매니저 클래스
//: 주로 SpawnPool, Despawn 역할 담당
//
//************************************************


public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public SpawnPool effectPool { get { return PoolManager.Pools["Effect"]; } }

    public GameObject Spawn(string name, float destroyTime = 0f)
    {
        Transform t = effectPool.Spawn(name);

        // A destroyTime of 0 schedules nothing, so the caller must return the object with Despawn.
        if (destroyTime != 0)
        {
            effectPool.Despawn(t, destroyTime);
        }

        return t.gameObject;
    }

    public void Despawn(GameObject go, float time = 0f)
    {
        // Zero despawns immediately; any other time is passed to the pool as a delay.
        if (time == 0f)
        {
            effectPool.Despawn(go.transform);
            return;
        }
        effectPool.Despawn(go.transform, time);
    }
}
