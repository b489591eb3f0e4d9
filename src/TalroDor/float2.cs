// easy to use
namespace TalroDor 
{
    // delta time in [0,float]
    public struct float2
    {
        // current value
        private float x;
        // highest
        private float y;

        public float2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }
       
        /// <summary>
        /// Starts the elapsed value at zero, with the given time as the upper bound.
        /// </summary>
        public float2(float time)
        {
            x = 0;
            y = time;
        }

        public float X
        {
            set { x = value; }
            get { return x; }
        }

        public float Y
        {
            set { y = value; }
            get { return y; }
        }

        public float Delta
        {
            get
            {
                // Fraction of the upper bound reached, e.g. x=1, y=4 gives 0.25; with y of zero,
                // float division yields NaN or infinity instead of throwing.
                return x / y;
            }
        }

        public float HermitDelta
        {
            get
            {
                float d = x / y;
                // Smoothstep 3d²−2d³, e.g. d=0.25 gives 0.0625·2.5=0.15625.
                return d * d * (3 - 2 * d);
            }
        }

        public float ParaDelta
        {
            get
            {
                float half = Delta - 0.5f;
                if (half < 0) half = -half;
                // Triangle curve, 0 at d=0 and d=1 and peaking at 1 at d=0.5, e.g. d=0.25 gives
                // 2·(0.5−0.25)=0.5.
                return 2 * (0.5f - half);
            }
        }

        public float2 Zero
        {
            get { return new float2(0, 0); }
        }

        public static float2 operator +(float2 value, float2 plus)
        {
            // Adds componentwise on the struct copy, so the caller's operand stays unchanged.
            value.X += plus.X;
            value.Y += plus.Y;
            return value;
        }

        public static float2 operator -(float2 value, float2 plus)
        {
            value.X -= plus.X;
            value.Y -= plus.Y;
            return value;
        }
    }
}
