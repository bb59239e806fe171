/*
 * Keeps the first object with this component alive across scene loads and destroys any later copy
 * at once.
 */
using UnityEngine;

public class garterexDontDestroyOnLoad : MonoBehaviour
{
    static garterexDontDestroyOnLoad instance;
    void Awake()
    {
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
