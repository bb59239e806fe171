using UnityEngine;

public class garterexDontDestroyOnLoad : MonoBehaviour
{
    static garterexDontDestroyOnLoad g;
    void Awake()
    {
        // The first instance is kept across scene loads, and any copy in a reloaded scene is
        // destroyed at once.
        if (g)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            g = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
