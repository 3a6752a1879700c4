// Stand-in for iText 7's iText.IO.Image: image data read by iTextSharp.LGPLv2.Core.
namespace iText.IO.Image
{
    public class ImageData
    {
        internal ImageData(iTextSharp.text.Image image)
        {
            Image = image;
        }

        public iTextSharp.text.Image Image { get; }
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(byte[] bytes)
        {
            return new ImageData(iTextSharp.text.Image.GetInstance(bytes));
        }
    }
}
