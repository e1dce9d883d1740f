using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on the ScrollRect of the character list. It centres one element of the content, marks it
/// selected and makes its player the active one where that player is unlocked. At the end of a
/// drag it snaps to the element nearest to the centre, which is how a character is picked.
/// </summary>
public class SnapScrollRect : MonoBehaviour, IEndDragHandler
{
    private ScrollRect scrollRect;
    private float targetX;
    private float speed;
    private bool snapping = false;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    /// <summary>
    /// Centres child index of the content within the given seconds; 0 moves at once.
    /// </summary>
    public void ScrollToIndex(int index, float seconds)
    {
        Transform content = scrollRect.content;
        if (index < 0 || index >= content.childCount)
            return;

        targetX = -content.GetChild(index).localPosition.x;
        float distance = Mathf.Abs(targetX - content.localPosition.x);
        snapping = seconds > 0 && distance > 0;
        if (snapping)
        {
            speed = distance / seconds;
        }
        else
        {
            content.localPosition = new Vector3(targetX, content.localPosition.y, content.localPosition.z);
        }

        for (int i = 0; i < content.childCount; i++)
        {
            UnlockableListElement element = content.GetChild(i).GetComponent<UnlockableListElement>();
            if (element == null)
                continue;

            element.SetSelected(i == index);
            if (i == index)
                PlayerModel.i.SetActivePlayer(element.unlockableId);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Transform content = scrollRect.content;
        int nearest = -1;
        float nearestDistance = 0;

        for (int i = 0; i < content.childCount; i++)
        {
            float distance = Mathf.Abs(content.GetChild(i).localPosition.x + content.localPosition.x);
            if (nearest == -1 || distance < nearestDistance)
            {
                nearest = i;
                nearestDistance = distance;
            }
        }

        ScrollToIndex(nearest, 0.2f);
    }

    void Update()
    {
        if (!snapping)
            return;

        Transform content = scrollRect.content;
        float x = Mathf.MoveTowards(content.localPosition.x, targetX, speed * Time.deltaTime);
        content.localPosition = new Vector3(x, content.localPosition.y, content.localPosition.z);
        snapping = x != targetX;
    }
}
