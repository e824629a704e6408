using UnityEngine.UI;

namespace Pigeon
{
    // An outlined rectangle; the renderer draws it with this thickness.
    public class RectOutline : Graphic
    {
        public float thickness;
    }
}
