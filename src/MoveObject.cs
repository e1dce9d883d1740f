/*
 * Tweens the object by (MoveX, MoveY) over MoveSpeed seconds and, with Reverse, back again,
 * looping through StartMovement when Repeat is set; both targets set z to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveObject : MonoBehaviour {

    public float MoveX;
    public float MoveY;
    public float MoveSpeed = 1.0F;
    public bool Repeat = true;
    public bool Reverse = true;
    public LeanTweenType easing = LeanTweenType.linear;

    void Start ()
    {
        StartMovement();
    }

    void StartMovement ()
    {
        LTDescr movement = LeanTween.move(gameObject, new Vector3(transform.position.x + MoveX, transform.position.y + MoveY, 1), MoveSpeed).setEase(easing);

        if (Reverse)
        {
            // Both targets use the position at call time; the delay starts the return as the
            // outward tween ends.
            LTDescr reverse = LeanTween.move(gameObject, new Vector3(transform.position.x, transform.position.y, 1), MoveSpeed).setEase(easing).setDelay(MoveSpeed);
            if (Repeat)
            {
                reverse.setOnComplete(StartMovement);
            }
        } else if (Repeat)
        {
            // Without Reverse each loop starts where the last ended, so MoveX 2 from x 0 drifts to
            // 2, 4, 6.
            movement.setOnComplete(StartMovement);
        }
    }
	
}
