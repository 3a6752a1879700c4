namespace VELTARA.PdfViewer
{
    public enum ImageRotation
    {
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
