/*
 * Keeps one persistent instance across scene loads, renames it and destroys any later copy.
 */
using UnityEngine;

public class Will_GameManager : MonoBehaviour
{
    public static Will_GameManager Instance;

    public bool isShenHeBao;

    void Awake()
    {
        // A second object is destroyed and returns before it can replace Instance or be renamed.
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        transform.name = "Will_GameManager";
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
}
