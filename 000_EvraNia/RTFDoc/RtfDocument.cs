// RTFDoc.RtfDocument: the name the GST printers (GstPrinter) give the maker's RTF writer; the
// same writer as RTFDoc.RTF.
namespace RTFDoc
{
    public class RtfDocument : RTF
    {
    }
}
