// Stand-in for the game engine's UI types: a plain replacement written for these scripts, not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each graphic lazily gets its own new Material here, whereas Unity's Graphic.material falls
    /// back to a shared default material when none is set.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        Material mat;
        public Material material => mat ??= new Material();
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Ignores parent CanvasGroups, which Unity's IsInteractable also checks.
        /// </summary>
        public bool IsInteractable() => interactable && enabled;
    }

    public class GridLayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in Runtime.AllObjects(true))
                {
                    EventSystem e = go.GetComponent<EventSystem>();
                    if (e != null && e.enabled) return e;
                }
                return null;
            }
        }

        // The active, enabled raycast-target Images whose screen rectangle (their RectTransform's rect, scaled,
        // around its position, which for UI is in screen pixels) holds the point.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in Runtime.AllObjects(true))
            {
                UnityEngine.UI.Image img = go.GetComponent<UnityEngine.UI.Image>();
                if (img == null || !img.enabled || !img.raycastTarget || go.transform is not RectTransform rt) continue;
                Rect r = rt.rect;
                Vector3 s = rt.lossyScale, p = rt.position;
                // Hits add empty results, unlike Unity's, which carry the object hit.
                if (new Rect(p.x + r.x * s.x, p.y + r.y * s.y, r.width * s.x, r.height * s.y).Contains(eventData.position))
                    raycastResults.Add(new RaycastResult());
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
        public float alpha { set { UnityEngine.Color c = color; c.a = value; color = c; } }
    }
}
