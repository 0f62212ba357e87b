using System;
using System.Web;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Net.NetworkInformation;
using System.Web.Configuration;
using System.Net.Mail;
using System.Web.Mail;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Ionic.Zip;

public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{

    /// <summary>
    /// Variable to Decide Operation for procedure calling
    /// Invoice Type Flag to Decide for the Invoice Type
    /// </summary>
    string invtype = "";
    /// <summary>
    /// Operation selector for the procedure calls; starts empty and holds no value until code sets
    /// it.
    /// </summary>
    string action = "";
    /// <summary>
    /// These Decimal values are for Total of the Taxable Value and Tax Amount
    /// </summary>
    decimal[] Gntottxval = new decimal[12];
    /// <summary>
    /// Each total array has 12 slots, all zero at construction, so totals accumulate from zero.
    /// </summary>
    decimal[] Gntotiamt = new decimal[12];
    decimal[] Gntotcamt = new decimal[12];
    decimal[] Gntotsamt = new decimal[12];
    decimal[] Gntotcess = new decimal[12];

    /// <summary>
    /// These Decimal values are for Total of the Gross Amount and Net Amount
    /// </summary>
    decimal[] printGrossAmt = new decimal[5];
    /// <summary>
    /// Gross and net print totals use 5 slots each, separate from the 12-slot tax totals.
    /// </summary>
    decimal[] printNetAmt = new decimal[5];

    string UtilInstal = "1";
    string Heading2Rows = "";

    System.Drawing.Color ColHeadingGridinner = System.Drawing.Color.LightYellow;
    System.Drawing.Color ColGridTotal = System.Drawing.Color.LightGray;
    string supply_type = "in";
    /// <summary>
    /// Row limit per spreadsheet export.
    /// </summary>
    int maxitemxls = 25000;
    /// <summary>
    /// Resolved once per page instance from the process temp folder.
    /// </summary>
    string tempPath = Path.GetTempPath();
    DataTable dt_cry_forwrd_cumltiv = new DataTable();

}
