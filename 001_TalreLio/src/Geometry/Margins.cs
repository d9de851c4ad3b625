namespace TalreLio.Geometry
{
    public class Margins
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public Margins()
        {
        }

        public Margins(int all) : this(all, all, all, all)
        {
        }

        public Margins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
