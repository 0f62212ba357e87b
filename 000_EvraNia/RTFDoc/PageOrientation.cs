// RTFDoc.PageOrientation: the page orientations RTF.PageSettings takes as a number (0 portrait,
// 1 landscape), named as the report printers compare them: (int)PageOrientation.Portrait.
namespace RTFDoc
{
    public enum PageOrientation
    {
        Portrait = 0,
        Landscape = 1
    }
}
