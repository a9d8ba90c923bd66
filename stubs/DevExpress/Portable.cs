// Stand-in for DevExpress's portable padding, which no registry here serves: it holds its four
// values.
namespace DevExpress.Portable
{
    public readonly struct PortablePadding
    {
        public PortablePadding(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}
