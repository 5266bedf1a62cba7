// Stand-in for Unity's UnityEngine.UI controls and layout (Selectable, Button, ScrollRect, Scrollbar, InputField,
// HorizontalLayoutGroup, LayoutRebuilder): they hold what is set on them; a click or a drag delivered to them
// does what Unity's does (Button raises onClick, ScrollRect moves its content with the pointer).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        public int right;

        public RectOffset()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;

        /// <summary>
        /// Always true in this stub, which exposes no interactable setter and checks no
        /// CanvasGroup; Unity's returns false when either turns interaction off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return _interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            _onClick.Invoke();
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float _value;
        private ScrollEvent _onValueChanged = new ScrollEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v != _value)
                {
                    _value = v;
                    _onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string _text = "";
        private OnChangeEvent _onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return _text; }
            // Stores the text as given, with no character limit or validation, unlike Unity's
            // InputField, which can trim or filter it first.
            set
            {
                string v = value ?? "";
                if (v != _text)
                {
                    _text = v;
                    _onValueChanged.Invoke(v);
                }
            }
        }
    }

    // Dragging moves the content by the pointer's travel since the drag began, along the allowed axes.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        private Vector2 _pointerStart;
        private Vector2 _contentStart;
        private bool _dragging;

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
            {
                return;
            }
            _pointerStart = eventData.position;
            _contentStart = content.anchoredPosition;
            velocity = Vector2.zero;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
            {
                return;
            }
            // Moves by raw screen travel with no bounds or elasticity, unlike Unity, which works
            // in the viewport's local space and limits the content by its movement type.
            Vector2 travel = eventData.position - _pointerStart;
            Vector2 pos = _contentStart + travel;
            Vector2 old = content.anchoredPosition;
            if (!horizontal)
            {
                pos.x = old.x;
            }
            if (!vertical)
            {
                pos.y = old.y;
            }
            if (pos != old)
            {
                content.anchoredPosition = pos;
                // Unity passes the normalized scroll position here instead of the anchored
                // position.
                _onValueChanged.Invoke(pos);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _dragging = false;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset _padding = new RectOffset();

        public RectOffset padding
        {
            get { return _padding; }
            set { _padding = value; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    // No layout pass runs here: the positions set on the children are the ones they keep.
    public static class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
