// Stand-in for Unity: UnityEngine.Events (UnityEvent) and UnityEngine.UI (Graphic, Text, Image, RawImage, Button, CanvasScaler).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // An inspector-wired call: the method (any access) on the components of target, with an optional argument
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string methodName;
        public string argument;
        public bool hasArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() => persistentCalls.Count;
        internal void InvokePersistent()
        {
            foreach (var p in persistentCalls.ToList())
                if (!Object.IsNull(p.target))
                    Engine.SendMessage(p.target, p.methodName, p.argument, p.hasArgument, true);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        // Persistent calls first, then runtime listeners; a throwing listener is logged and the rest still run
        public void Invoke()
        {
            InvokePersistent();
            foreach (var c in calls.ToList())
                try { c(); } catch (Exception e) { Engine.WriteException(e); }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (var c in calls.ToList())
                try { c(arg0); } catch (Exception e) { Engine.WriteException(e); }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public RectTransform rectTransform => (RectTransform)gameObject.GetComponent(typeof(RectTransform));
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get; set; } = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public bool resizeTextForBestFit { get; set; }
    }

    public enum ImageType { Simple, Sliced, Tiled, Filled }

    public class Image : MaskableGraphic
    {
        [SerializeField] float m_PreferredWidth = -1;
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
        // Unity: the sprite's pixel width (at 100 pixels per unit); a prefab may give it directly
        public virtual float preferredWidth
        {
            get => m_PreferredWidth >= 0 ? m_PreferredWidth : sprite == null ? 0 : sprite.rect.width * 100f / sprite.pixelsPerUnit;
            private set => m_PreferredWidth = value;
        }
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] Image m_TargetGraphic;
        public bool interactable { get; set; } = true;
        // The target graphic; by default the Image on the same object
        public Image image
        {
            get => m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = gameObject.GetComponent<Image>());
            set => m_TargetGraphic = value;
        }
        public Graphic targetGraphic { get => image; set => image = value as Image; }
        public bool IsInteractable() => interactable && enabled;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        // A tap: the host's way of clicking (only when active, enabled and interactable, as Unity)
        public void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
        public bool IsActive() => gameObject.activeInHierarchy && enabled;
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ScaleWithScreenSize;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : UIBehaviour { }
}
