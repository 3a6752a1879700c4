namespace VELTARA.PdfViewer
{
    /// <summary>
    /// A turn of the pages on screen, on top of each page's own rotation; None shows them as they are, as Rotate0 does.
    /// </summary>
    public enum ImageRotation
    {
        None,
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
