/*
 * Page code-behind whose private helper maps a client code to a display name, taking the business
 * name when present and the plain name otherwise.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
    #region methods
       
       private string getCompname(string codeNo)
        {
            EvraNia.Coffice ss = new EvraNia.Coffice();
            DataRow dr = ss.GetClientDetailDro("Name", codeNo, 0);
            string comName = "";
            // A blank "businessnm" falls through to "Name", so the result is empty only when both
            // columns are empty.
            if (dr["businessnm"].ToString() != "")
                comName = dr["businessnm"].ToString();
            else
                comName = dr["Name"].ToString();
            return comName;
        }
    #endregion
}
