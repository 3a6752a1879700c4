// Stand-in for iText 7's iText.Kernel.Geom: the geometry types Security names.
namespace iText.Kernel.Geom
{
    public class Rectangle
    {
    }

    public class Point
    {
    }
}
