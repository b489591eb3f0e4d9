// easy to use
namespace TalroDor
{
    // a pair of ints, the int twin of float2
    public struct int2
    {
        private int x;
        private int y;

        public int2(int _x, int _y)
        {
            x = _x;
            y = _y;
        }

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }
    }
}
