// Stand-in for AMG.Lasso.Types of the AMG LASSO SDK: the cover image data the flash update
// attaches to a TOC entry.
namespace AMG.Lasso.Types
{
    public class DateInformation
    {
    }

    public class BinaryData
    {
        public byte[] Value;
        public DateInformation ServerUpdated;
        public DateInformation ClientUpdated;
    }
}
