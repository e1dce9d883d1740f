// Stand-in for Unity's UnityEngine.UI (Graphic, Image, Text, Selectable, Button, Toggle, ScrollRect,
// InputField), written for this project. Nothing is drawn; the values are held, CrossFadeAlpha
// animates the CanvasRenderer's alpha over the frames, and the events fire as in Unity.
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        protected Color m_Color = Color.white;
        [System.NonSerialized] Coroutine fade;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        /// <summary>Fades the CanvasRenderer's alpha to alpha over duration seconds (scaled time unless
        /// ignoreTimeScale; at once when the object is inactive).</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer cr = canvasRenderer;
            if (fade != null) { StopCoroutine(fade); fade = null; }
            if (cr.GetAlpha() == alpha) return;
            if (!gameObject.activeInHierarchy) cr.SetAlpha(alpha);
            else fade = StartCoroutine(Fade(cr, cr.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(CanvasRenderer cr, float from, float to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0f; elapsed < duration; )
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                yield return null;
            }
            cr.SetAlpha(to);
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() => interactable;
        public virtual void Select() { var es = EventSystem.current; if (es != null) es.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        /// <summary>Setting a different value invokes onValueChanged with it.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    /// <summary>A drag (StandIn.Drag) moves the content by its delta on the allowed axes.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        [System.NonSerialized] bool dragging;

        public virtual void OnBeginDrag(PointerEventData eventData) => dragging = true;
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || content == null) return;
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
        }
        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;
    }

    public class InputField : Selectable
    {
        [System.Serializable] public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; Select(); }
        /// <summary>Ends editing: onEndEdit gets the text.</summary>
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(text); }
    }
}
