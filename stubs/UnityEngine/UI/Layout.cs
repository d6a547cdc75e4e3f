// Stand-in for Unity UI (UnityEngine.UI layout groups, LayoutElement, ScrollRect, RectOffset): layout settings and scroll state as plain values; nothing is laid out.
namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}

namespace UnityEngine.UI
{
    public class LayoutGroup : EventSystems.UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 spacing;
    }

    public class LayoutElement : EventSystems.UIBehaviour
    {
        public bool ignoreLayout;
    }

    public class ScrollRect : EventSystems.UIBehaviour
    {
        // (0, 0) is the bottom left, (1, 1) the top right.
        public Vector2 normalizedPosition = new Vector2(0f, 1f);
    }
}

namespace UnityEngine.UI.Extensions
{
}
