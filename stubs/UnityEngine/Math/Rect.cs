// Part of the Unity engine stand-in: Rect, a 2D rectangle from x, y, width and height.
namespace UnityEngine
{
    /// <summary>
    /// Unity's Rect also offers position, center, Contains and Overlaps; this stub has only the
    /// members shown.
    /// </summary>
    public struct Rect
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float x, float y, float width, float height)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
        }

        public float x
        {
            get { return m_x; }
            set { m_x = value; }
        }

        public float y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        public float width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public float height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public Vector2 size
        {
            get { return new Vector2(m_width, m_height); }
            set
            {
                m_width = value.x;
                m_height = value.y;
            }
        }

        // Setting a min edge keeps the max edge where it is; setting a max edge keeps the min edge.
        public float xMin
        {
            get { return m_x; }
            set
            {
                float oldMax = xMax;
                m_x = value;
                m_width = oldMax - m_x;
            }
        }

        public float yMin
        {
            get { return m_y; }
            set
            {
                float oldMax = yMax;
                m_y = value;
                m_height = oldMax - m_y;
            }
        }

        public float xMax
        {
            get { return m_x + m_width; }
            set { m_width = value - m_x; }
        }

        public float yMax
        {
            get { return m_y + m_height; }
            set { m_height = value - m_y; }
        }
    }
}
