// Stand-in for Unity's Rect: the scripts only make one to hand to Sprite.Create and ReadPixels, which
// do not look at it.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }
}
