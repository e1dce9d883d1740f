/*
 * Hides its own GameObject as soon as the object wakes.
 */
using UnityEngine;

public class DeactivateOnAwake : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
