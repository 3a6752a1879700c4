// Stand-in for iText 7's iText.IO.Source: the bytes of a file to read.
namespace iText.IO.Source
{
    public interface IRandomAccessSource
    {
    }

    public class RandomAccessSourceFactory
    {
        public IRandomAccessSource CreateBestSource(string filename)
        {
            return new FileSource(System.IO.File.ReadAllBytes(filename));
        }
    }

    internal class FileSource : IRandomAccessSource
    {
        internal readonly byte[] Bytes;

        internal FileSource(byte[] bytes)
        {
            Bytes = bytes;
        }
    }
}
