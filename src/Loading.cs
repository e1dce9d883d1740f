/*
 * Shows a persistent loading overlay with a spinning icon; the accessor creates one from the
 * Loading prefab in Resources when no instance exists yet.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

    public GameObject Container;
    public GameObject LoadingIcon;
    public float AnimationSpeed = 1.0F;

    private static GameObject instance;

    public static Loading i
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(Resources.Load("Prefabs/Loading")) as GameObject;
            }
            return instance.GetComponent<Loading>();
        }
    }

    void Awake ()
    {
        // Registers the first woken instance, so the accessor finds a scene-placed copy instead of
        // loading the prefab.
        if (instance == null)
        {
            instance = gameObject;
        }

        if (Container)
        {
            Container.SetActive(false);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void StartLoading()
    {
        if (Container && LoadingIcon)
        {
            Container.SetActive(true);
            // Turns the icon -720 degrees every AnimationSpeed seconds, repeating until
            // StopLoading cancels its tweens.
            LeanTween.rotateZ(LoadingIcon, -720, AnimationSpeed).setRepeat(-1);
        }
    }

    public void StopLoading()
    {
        if (Container && LoadingIcon)
        {
            Container.SetActive(false);
            LeanTween.cancel(LoadingIcon);
        }
    }
    
}
