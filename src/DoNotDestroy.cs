/*
 * Keeps its GameObject alive across scene loads by marking it on wake.
 */
using UnityEngine;

public class DoNotDestroy : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
