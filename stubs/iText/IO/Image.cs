// Stand-in for iText 7's iText.IO.Image: image data read by iTextSharp.LGPLv2.Core.
namespace iText.IO.Image
{
    public class ImageData
    {
        internal readonly iTextSharp.text.Image Image;

        internal ImageData(iTextSharp.text.Image image)
        {
            Image = image;
        }
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(byte[] bytes)
        {
            return new ImageData(iTextSharp.text.Image.GetInstance(bytes));
        }
    }
}
