// Stand-in for Unity's Rect: an axis-aligned 2D rectangle given by its corner (x, y), width and height.
namespace UnityEngine
{
    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        // Like Unity: the min edges are inside, the max edges are not (a negative size flips the edges).
        public bool Contains(Vector2 point)
        {
            float xMin = System.Math.Min(x, x + width), xMax = System.Math.Max(x, x + width);
            float yMin = System.Math.Min(y, y + height), yMax = System.Math.Max(y, y + height);
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }
    }
}
