// Stand-in for Unity: UnityEngine.Events (UnityEvent) and UnityEngine.UI (Graphic, Text, Image, RawImage, Button, CanvasScaler).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        // Runtime listeners in order; a throwing listener is logged and the rest still run
        public void Invoke()
        {
            foreach (var c in calls.ToList())
                try { c(); } catch (Exception e) { Engine.WriteException(e); }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public enum TextAnchor { MiddleCenter }

    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic
    {
        [SerializeField] float m_PreferredWidth = -1;
        public Sprite sprite { get; set; }
        // Unity: the sprite's pixel width (at 100 pixels per unit); a prefab may give it directly
        public virtual float preferredWidth
        {
            get => m_PreferredWidth >= 0 ? m_PreferredWidth : sprite == null ? 0 : sprite.rect.width * 100f / sprite.pixelsPerUnit;
            private set => m_PreferredWidth = value;
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] Image m_TargetGraphic;
        public bool interactable { get; set; } = true;
        // The target graphic; by default the Image on the same object
        public Image image
        {
            get => m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = gameObject.GetComponent<Image>());
            set => m_TargetGraphic = value;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}
