// Stand-in for Unity's UI and EventSystems: components that hold their state and draw nothing; no pointer and no raycaster.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        private float alpha = 1;
        public float GetAlpha() => this.alpha;
        public void SetAlpha(float alpha) => this.alpha = alpha;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();

        /// <summary>Nothing is drawn, so the fade lands at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.canvasRenderer.SetAlpha(alpha);
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public Transition transition = Transition.ColorTint;
        public SpriteState spriteState;
        public Image image;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        /// <summary>
        /// This is a plain field, with no clamping to a minimum or maximum and no onValueChanged
        /// event, unlike the property on Unity's Slider.
        /// </summary>
        public float value;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 normalizedPosition;
    }

    public class GridLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem
    {
        /// <summary>
        /// This is always one non-null instance, while in Unity current is null until an
        /// EventSystem component is enabled in the scene.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject(int pointerId) => false;
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }
}
