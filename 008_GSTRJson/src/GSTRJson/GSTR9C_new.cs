/*
 * Declares GSTR9C_new, an internal class with no members.
 */
using GSTExtLib;
using ImportExportLibrary;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
namespace GSTRJson
{
    class GSTR9C_new
    {
	}
}
