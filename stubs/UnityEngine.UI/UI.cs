// Stand-in for Unity's uGUI (UnityEngine.UI): Graphic, Text, Image, Selectable, Button, Toggle, ScrollRect,
// Scrollbar and BaseVertexEffect. Nothing is drawn or laid out; they keep the values set on them. A click is
// the host or a test invoking `onClick` (or calling OnPointerClick). Not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color graphicColor = Color.white;
        private Material graphicMaterial;

        public virtual Color color { get { return graphicColor; } set { graphicColor = value; } }

        // Each graphic gets its own blank material until one is set.
        public virtual Material material
        {
            get
            {
                if (graphicMaterial == null) graphicMaterial = new Material { name = "Default UI Material" };
                return graphicMaterial;
            }
            set { graphicMaterial = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string textValue = "";

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp(value, 0f, 1f); }
        }

        // Sprites carry no pixel size here, so the rect keeps its size.
        public virtual void SetNativeSize() { }
    }

    public class Selectable : UIBehaviour
    {
        private bool isInteractable = true;
        private Graphic target;

        public bool interactable { get { return isInteractable; } set { isInteractable = value; } }

        // Unity sets the target graphic to the object's own Graphic when the component is added in the editor.
        public Graphic targetGraphic
        {
            get { return target != null ? target : GetComponent<Graphic>(); }
            set { target = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { target = value; }
        }

        public Animator animator { get { return GetComponent<Animator>(); } }

        public virtual bool IsInteractable() { return isInteractable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        // What a tap does: nothing unless the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();

        // A change calls onValueChanged with the new value.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (onValueChanged != null) onValueChanged.Invoke(on);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float barValue;
        private float barSize = 0.2f;

        public float value { get { return barValue; } set { barValue = Mathf.Clamp(value, 0f, 1f); } }

        public float size { get { return barSize; } set { barSize = Mathf.Clamp(value, 0f, 1f); } }
    }

    public class ScrollRect : UIBehaviour
    {
        private bool scrollHorizontal = true;
        private bool scrollVertical = true;
        private float deceleration = 0.135f;
        private Vector2 normalizedPosition;

        public bool horizontal { get { return scrollHorizontal; } set { scrollHorizontal = value; } }

        public bool vertical { get { return scrollVertical; } set { scrollVertical = value; } }

        public float decelerationRate { get { return deceleration; } set { deceleration = value; } }

        public float horizontalNormalizedPosition
        {
            get { return normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
        }
    }

    public abstract class BaseVertexEffect : UIBehaviour
    {
        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
