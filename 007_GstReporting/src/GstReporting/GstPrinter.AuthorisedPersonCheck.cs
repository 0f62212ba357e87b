/*
 * Adds to GstPrinter a check of whether any row in a table is marked authorised.
 */
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;



using DrawingImage = System.Drawing.Image;
using RectangleF = System.Drawing.RectangleF;
using SysExcel = Microsoft.Office.Interop.Excel;
using ImportExportLibrary;


namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Returns false for an empty table; otherwise it scans rows in order.
        /// </summary>
        private bool check_prAuthorised(DataTable dttblpr)
        {
            bool retbyte = false;
            int Inti;
            for (Inti = 0; Inti <= dttblpr.Rows.Count - 1; Inti++)
            {
                // Matches only values whose text is exactly "1", so a null (DBNull) value never
                // counts.
                if (dttblpr.Rows[Inti]["prAuthorised"].ToString() == "1")
                {
                    retbyte = true;
                    // The first match decides the result, so later rows are skipped.
                    break;
                }
            }
            return retbyte;
        }
        
    }
}
