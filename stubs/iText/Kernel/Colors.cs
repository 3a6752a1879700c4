// Stand-in for iText 7's iText.Kernel.Colors: a colour as iTextSharp.LGPLv2.Core draws it.
namespace iText.Kernel.Colors
{
    public class Color
    {
        public Color(iTextSharp.text.BaseColor baseColor)
        {
            BaseColor = baseColor;
        }

        public iTextSharp.text.BaseColor BaseColor { get; }
    }

    public static class ColorConstants
    {
        public static readonly Color BLUE = new Color(iTextSharp.text.BaseColor.Blue);
    }
}
