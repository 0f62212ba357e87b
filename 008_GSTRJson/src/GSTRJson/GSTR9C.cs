/*
 * Declares GSTR9C, a public class with no members, so it holds no state and has no behavior.
 */
namespace GSTRJson
{
    using GSTExtLib;
    using ICSharpCode.SharpZipLib.Zip;
    using Ionic.Zip;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Excel = Microsoft.Office.Interop.Excel;

    public class GSTR9C
    {

	}
}
