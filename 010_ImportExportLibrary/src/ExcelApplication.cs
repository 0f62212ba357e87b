// The Excel host stand-in (stubs/Microsoft.Office.Interop.Excel) as ExcelLib's
// CreateObject("Excel.Application") finds it: under Mono, CreateObject looks first in the calling
// assembly (this one) for a class whose ProgId fits, then in the folders of the program and of this
// assembly; a web server that shadow-copies each assembly into its own folder leaves only the first.
using System.Runtime.InteropServices;

namespace ImportExportLibrary
{
    [ProgId("Excel.Application")]
    internal sealed class ExcelApplication : Microsoft.Office.Interop.Excel.Application
    {
    }
}
