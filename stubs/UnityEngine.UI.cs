// Stand-in for Unity's UI module and event system: only the members the game's scripts call,
// plus the click handler the host (example/) gives each button, as the inspector's OnClick does.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Action onClick;
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// Nothing scrolls in the stand-in, so there is no movement to stop.
        /// </summary>
        public void StopMovement()
        {
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize;
        public Vector2 spacing;
    }
}

namespace UnityEngine.EventSystems
{
}
