/*
 * Turns a JSON table posted in the request body into an Excel workbook and sends it back as Base64
 * text. The print_ methods read the body and pad numeric fields, deserialize the rows into a
 * DataTable and check that the session's client has data for the assessment year. They then let a
 * workbook writer fill the sheet, save it to bytes and store those bytes in session before writing
 * them out. Lookup helpers map an mst_id / RowSrNo / rInfo combination to heading text or to the
 * shared set_id field. The HSN writer copies a template to a per-session temp file and fills it
 * from the posted rows, or from a fallback table when none were parsed.
 */
using System;
using System.Data;
using System.IO;

using System.Web.UI;
using System.Web.UI.WebControls;

using EvraNia;
using GSTREFiling;
using ICSharpCode.SharpZipLib.Zip;
using GstReporting;
using System.Web.Security;
using System.Web;
using System.Web.SessionState;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;

using Newtonsoft.Json;
using NativeExcel;



public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Handles one request end to end. It pads the first TxVal, iamt, camt, samt and CessAmt values
    /// in the posted JSON, builds a DataTable and passes it to print_GSTR4XAnnexure_1. The finished
    /// workbook is written to the response as Base64. Unlike print_GSTR9Annex, nothing here is
    /// wrapped in try, so a parse or deserialize failure escapes the method.
    /// </summary>
    void print_GSTR4XAnnex_1()
    {
        // The raw body is read as a string and edited textually before Json.NET ever sees it; the
        // stream is read once here, so nothing else can read the body afterwards.
        string st = new System.IO.StreamReader(Request.InputStream).ReadToEnd();
        // Only the first occurrence of each key is searched for (IndexOf from 0), which in a row
        // array is the first row's value. Json.NET's DataTable conversion picks each column's type
        // from the first row, so this is the value that decides the column type.
        int i1 = st.IndexOf("\"TxVal\":", 0);
        // The value is taken as everything up to the next comma-quote pair, so each padded key
        // must be followed by another property in the same object. For "TxVal":1500,"iamt":… the
        // slice is 1500.
        int i2 = st.IndexOf(",\"", i1 + 1);
        string valuec = st.Substring(i1 + ("\"TxVal\":").Length, i2 - (i1 + ("\"TxVal\":").Length));

        // A value with no decimal point is rewritten so the column is read as a floating type
        // rather than an integer or string one. For example, 1500 becomes 1500.0, null becomes
        // 0.0, and 12.5 is left as it is.
        if (valuec.IndexOf(".") < 0)
        {
            if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
            // The string is rebuilt around the value slice, so i1 and i2 are stale after this
            // line; each following key is searched for again from position 0.
            st = st.Substring(0, i1 + ("\"TxVal\":").Length) + valuec + st.Substring(i2);

        }
        // The leading comma in the search text makes it match only the exact key name appearing
        // after another property, not the first property of an object or a longer name ending in
        // iamt.
        i1 = st.IndexOf(",\"iamt\":", 0);
        i2 = st.IndexOf(",\"", i1 + 1);
        valuec = st.Substring(i1 + (",\"iamt\":").Length, i2 - (i1 + (",\"iamt\":").Length));

        if (valuec.IndexOf(".") < 0)
        {
            if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
            st = st.Substring(0, i1 + (",\"iamt\":").Length) + valuec + st.Substring(i2);

        }
        i1 = st.IndexOf(",\"camt\":", 0);
        i2 = st.IndexOf(",\"", i1 + 1);
        valuec = st.Substring(i1 + (",\"camt\":").Length, i2 - (i1 + (",\"camt\":").Length));

        if (valuec.IndexOf(".") < 0)
        {
            if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
            st = st.Substring(0, i1 + (",\"camt\":").Length) + valuec + st.Substring(i2);

        }
        i1 = st.IndexOf(",\"samt\":", 0);
        i2 = st.IndexOf(",\"", i1 + 1);
        valuec = st.Substring(i1 + (",\"samt\":").Length, i2 - (i1 + (",\"samt\":").Length));

        if (valuec.IndexOf(".") < 0)
        {
            if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
            st = st.Substring(0, i1 + (",\"samt\":").Length) + valuec + st.Substring(i2);

        }
        i1 = st.IndexOf(",\"CessAmt\":", 0);
        i2 = st.IndexOf(",\"", i1 + 1);
        valuec = st.Substring(i1 + (",\"CessAmt\":").Length, i2 - (i1 + (",\"CessAmt\":").Length));

        if (valuec.IndexOf(".") < 0)
        {
            if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
            st = st.Substring(0, i1 + (",\"CessAmt\":").Length) + valuec + st.Substring(i2);

        }
        // Deserialization runs on the padded text; the resulting table's column names are the JSON
        // property names.
        System.Data.DataTable gg = (System.Data.DataTable)JsonConvert.DeserializeObject(st, (typeof(System.Data.DataTable)));
        string contType = "";

        // The client code comes from session and the year from the query string; Convert.ToInt16
        // throws for a missing, non-numeric or out-of-range (above 32767) year before any output
        // is made.
        string cno = Session["GstCodeNo"].ToString();
        int ayear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        System.Data.DataSet Pinfo = GetPinfoData(cno, ayear);
        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        // The export goes ahead only when the first table from GetPinfoData has at least one row
        // for this client and year.
        if (Pinfo.Tables[0].Rows.Count > 0)
        {
            EvraNia.Coffice objCoffice = new EvraNia.Coffice();
            System.Data.DataRow dr = objCoffice.GetClientDetailDro("Name", cno, 0);
            string cName = dr["Name"].ToString();
            // book is passed by ref, so the writer may replace the empty workbook created above;
            // whatever it leaves in book is what gets saved below.
            if (book != null)
                print_GSTR4XAnnexure_1(ref book, ayear, cName, cno, queryParams["mst_id"].ToString(), queryParams["RowSrNo"].ToString(), gg);



        }
        else
        {
            // With no rows, a plain-text message starting with the code E01 is sent instead of
            // Base64 data, so the caller can tell the two replies apart by this prefix.
            contType = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(contType);
            Response.End();
            return;
        }

        // When book is non-null the workbook is saved into memory in the xlAddIn8 format, then its
        // bytes are copied out, Base64-encoded and written as the whole response body.
        if (book != null)
        {
            System.IO.Stream stream = new System.IO.MemoryStream();
            book.SaveAs(stream, NativeExcel.XlFileFormat.xlAddIn8);

            byte[] binaryWrittenData = new byte[stream.Length];
            // The stream must be rewound after SaveAs, because the write leaves the position at
            // the end and a read from there would return no bytes.
            stream.Position = 0;
            stream.Read(binaryWrittenData, 0, (int)stream.Length);
            stream.Close();


            // The Base64 text goes through the hidden field's Value and is then written directly,
            // so the reply holds only this string.
            hdnExcelData.Value = Convert.ToBase64String(binaryWrittenData);

            // These three session keys carry the file name, a report tag and the raw bytes for
            // later requests in the same session; every export overwrites them with the latest
            // workbook.
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = binaryWrittenData;

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
    }
    /// <summary>
    /// Same flow as print_GSTR4XAnnex_1, with a different key set (irt, TxVal, iamt, camt, samt,
    /// crt, srt, TotQuantity) and the year read from queryParams. The annexure detail table is
    /// loaded and attached to Pinfo, and mst_id, RowSrNo and rInfo from queryParams are handed to
    /// print_GSTR9Annexure.
    /// </summary>
    void print_GSTR9Annex()
    {
        //get json data
        string contType = "";

        string cno = Session["GstCodeNo"].ToString();
        int ayear = Convert.ToInt16(queryParams["AssYear"].ToString());
        System.Data.DataTable tblprint = null;
        // Any failure while reading, padding or deserializing the body lands in the catch and
        // leaves tblprint null. A missing key, for instance, produces -1 offsets that make
        // Substring throw. Building the workbook still goes ahead in that case.
        try
        {
            string st = new System.IO.StreamReader(Request.InputStream).ReadToEnd();
            // "irt" is searched for without a leading comma, so the first "irt": anywhere in the
            // body is used, even when it opens an object.
            int i1 = st.IndexOf("\"irt\":", 0);
            int i2 = st.IndexOf(",\"", i1 + 1);
            string valuec = st.Substring(i1 + ("\"irt\":").Length, i2 - (i1 + ("\"irt\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + ("\"irt\":").Length) + valuec + st.Substring(i2);

            }

            i1 = st.IndexOf("\"TxVal\":", 0);
            i2 = st.IndexOf(",\"", i1 + 1);
            valuec = st.Substring(i1 + ("\"TxVal\":").Length, i2 - (i1 + ("\"TxVal\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + ("\"TxVal\":").Length) + valuec + st.Substring(i2);

            }
            i1 = st.IndexOf(",\"iamt\":", 0);
            i2 = st.IndexOf(",\"", i1 + 1);
            valuec = st.Substring(i1 + (",\"iamt\":").Length, i2 - (i1 + (",\"iamt\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + (",\"iamt\":").Length) + valuec + st.Substring(i2);

            }
            i1 = st.IndexOf(",\"camt\":", 0);
            i2 = st.IndexOf(",\"", i1 + 1);
            valuec = st.Substring(i1 + (",\"camt\":").Length, i2 - (i1 + (",\"camt\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + (",\"camt\":").Length) + valuec + st.Substring(i2);

            }
            i1 = st.IndexOf(",\"samt\":", 0);
            i2 = st.IndexOf(",\"", i1 + 1);
            valuec = st.Substring(i1 + (",\"samt\":").Length, i2 - (i1 + (",\"samt\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + (",\"samt\":").Length) + valuec + st.Substring(i2);

            }
            i1 = st.IndexOf(",\"crt\":", 0);
            i2 = st.IndexOf(",\"", i1 + 1);
            valuec = st.Substring(i1 + (",\"crt\":").Length, i2 - (i1 + (",\"crt\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + (",\"crt\":").Length) + valuec + st.Substring(i2);

            }


            i1 = st.IndexOf(",\"srt\":", 0);
            i2 = st.IndexOf(",\"", i1 + 1);
            valuec = st.Substring(i1 + (",\"srt\":").Length, i2 - (i1 + (",\"srt\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + (",\"srt\":").Length) + valuec + st.Substring(i2);

            }
            // TotQuantity is padded as well, so a whole-number first quantity such as 40 becomes
            // 40.0 and the quantity column is typed like the amount columns.
            i1 = st.IndexOf(",\"TotQuantity\":", 0);
            i2 = st.IndexOf(",\"", i1 + 1);
            valuec = st.Substring(i1 + (",\"TotQuantity\":").Length, i2 - (i1 + (",\"TotQuantity\":").Length));

            if (valuec.IndexOf(".") < 0)
            {
                if (valuec == "null" || valuec == "") valuec = "0.0"; else valuec = valuec + ".0";
                st = st.Substring(0, i1 + (",\"TotQuantity\":").Length) + valuec + st.Substring(i2);

            }

            tblprint = (System.Data.DataTable)JsonConvert.DeserializeObject(st, (typeof(System.Data.DataTable)));
        }
        catch (Exception)
        {
            // A null tblprint is passed on to the writer. print_GSTR9Annexure1718 treats null as
            // "no posted rows" and falls back to ds.Tables[1].
            tblprint = null;
        }

        // Pinfo and the detail data are both fetched before the row check, so both queries run
        // even when the client has no rows.
        System.Data.DataSet Pinfo = GetPinfoData(cno, ayear);

        //get detailed section data


        System.Data.DataSet detaileddata = LoadAnnexureGSTR9(cno, ayear.ToString());

        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        if (Pinfo.Tables[0].Rows.Count > 0)
        {
            EvraNia.Coffice objCoffice = new EvraNia.Coffice();
            System.Data.DataRow dr = objCoffice.GetClientDetailDro("Name", cno, 0);
            string cName = dr["Name"].ToString();

            System.Data.DataTable dt = detaileddata.Tables[0];
            // Copy is needed because a DataTable already owned by one DataSet cannot be added to
            // another. The copy is appended after Pinfo's own tables, and it becomes Tables[1],
            // the fallback that print_GSTR9Annexure1718 reads, when Pinfo holds exactly one table.
            Pinfo.Tables.Add(dt.Copy());

            // queryParams["rInfo"] must be present here too; a missing key makes ToString throw
            // before the writer runs.
            if (book != null)
                print_GSTR9Annexure(ref book, Pinfo, ayear, cName, cno, queryParams["mst_id"].ToString(), queryParams["RowSrNo"].ToString(), queryParams["rInfo"].ToString(), tblprint);



        }
        else
        {
            contType = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(contType);
            Response.End();
            return;
        }

        // The save path is the same as in print_GSTR4XAnnex_1: bytes go to session under the same
        // three keys and out as Base64.
        if (book != null)
        {
            System.IO.Stream stream = new System.IO.MemoryStream();
            book.SaveAs(stream, NativeExcel.XlFileFormat.xlAddIn8);

            byte[] binaryWrittenData = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(binaryWrittenData, 0, (int)stream.Length);
            stream.Close();


            hdnExcelData.Value = Convert.ToBase64String(binaryWrittenData);

            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = binaryWrittenData;

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }

    }

    /// <summary>
    /// Writes the shared set_id field from mst_id alone: "8" gives 1, "9" gives 2 and anything else
    /// gives 0. The field is reset to 0 first, so no value carries over from an earlier call.
    /// </summary>
    private void set_Set_id_9A(string mst_id, string RowSrNo)
    {

        set_id = 0;
        if (mst_id == "8") set_id = 1;
        if (mst_id == "9") set_id = 2;


    }
    /// <summary>
    /// Resets set_id to 0, then sets 1 only for mst_id "4" with RowSrNo "3", and 2 for mst_id "6"
    /// with any RowSrNo.
    /// </summary>
    private void set_Set_id_4X(string mst_id, string RowSrNo)
    {

        set_id = 0;
        if (mst_id == "4" && (RowSrNo == "3")) set_id = 1;
        if (mst_id == "6") set_id = 2;

    }
    /// <summary>
    /// Like set_Set_id_4X, but RowSrNo "4" under mst_id "4" gets its own value. The results are 4/3
    /// → 1, 4/4 → 2, 6/any → 3, and 0 for every other pair.
    /// </summary>
    private void set_Set_id_4XAnnes(string mst_id, string RowSrNo)
    {

        set_id = 0;
        if (mst_id == "4" && (RowSrNo == "3")) set_id = 1;
        if (mst_id == "4" && (RowSrNo == "4")) set_id = 2;
        if (mst_id == "6") set_id = 3;
    }
    /// <summary>
    /// Returns the section heading for mst_id "4" or "6", and an empty string for any other value,
    /// including null.
    /// </summary>
    private string get_gstr9AnnexHead_4x(string mst_id)
    {
        string head = "";
        if (mst_id == "4") head = "4. Inward Outward Supply";
        if (mst_id == "6") head = "6. Outward Supply Data";
        return head;
    }
    /// <summary>
    /// Sub-heading lookup keyed on both values. Under mst_id "4", RowSrNo "1" to "4" map to A–D;
    /// mst_id "6" gives the same text whatever RowSrNo is; unmatched pairs return an empty string.
    /// </summary>
    private string get_gstr9AnnexHead2_4x(string mst_id, string RowSrNo)
    {
        string head = "";
        if (mst_id == "4" && RowSrNo == "1") head = "A. Inward supplies received from a registered supplier (other than supplies attracting reverse charge)";
        if (mst_id == "4" && RowSrNo == "2") head = "B. Inward supplies received from a registered supplier (attracting reverse charge) ";
        if (mst_id == "4" && RowSrNo == "3") head = "C. Inward supplies received from an unregistered supplier ";
        if (mst_id == "4" && RowSrNo == "4") head = "D. Import of services  ";
        if (mst_id == "6") head = "A. Outward Supply Data ";
        return head;
    }


    /// <summary>
    /// Maps mst_id "6" through "17" to numbered section headings; any other value returns an empty
    /// string.
    /// </summary>
    private string get_gstr9AnnexHead_9A(string mst_id)
    {
        string head = "";
        if (mst_id == "6") head = "6. Details of Outward supplies on which tax is payable as declared in returns filed during the financial year";
        if (mst_id == "7") head = "7. Details of inward supplies on which tax is payable on reverse charge basis (net of debit/credit notes) declared in returns filed during the financial year";
        if (mst_id == "8") head = "8. Details of other inward supplies as declared in returns filed during the financial year";
        if (mst_id == "9") head = "9. Details of tax paid as declared in returns filed during the financial year";
        if (mst_id == "10") head = "10. Supplies / tax (outward) declared through Amendments (+) (net of debit notes) ";
        if (mst_id == "11") head = "11. Inward supplies liable to reverse charge declared through Amendments (+) (net of debit notes)";
        if (mst_id == "12") head = "12. Supplies / tax (outward) reduced through Amendments (-) (net of credit notes) ";
        if (mst_id == "13") head = "13. Inward supplies liable to reverse charge reduced through Amendments (-) (net of credit notes)";
        if (mst_id == "14") head = "14. Differential tax paid on account of declaration made in 10, 11, 12 & 13 above";
        if (mst_id == "15") head = "15. Particulars of Demands and Refunds";
        if (mst_id == "16") head = "16. Details of credit reversed or availed";
        if (mst_id == "17") head = "17. Late fee payable and paid (For GSTR-9A)";
        return head;
    }

    /// <summary>
    /// Sub-headings depend only on mst_id and RowSrNo; rInfo is accepted but not consulted. Under
    /// both mst_id "9" and "14", RowSrNo "1" gives "Payable" and "2" gives "Paid".
    /// </summary>
    private string get_gstr9AnnexHead2_9A(string mst_id, string RowSrNo, string rInfo)
    {
        string head = "";
        if (mst_id == "6" && RowSrNo == "1") head = "A. Taxable";
        if (mst_id == "6" && RowSrNo == "2") head = "B. Exempted, Nil-rated";

        if (mst_id == "7" && RowSrNo == "1") head = "A. Inward supplies liable to reverse charge received from registered persons ";
        if (mst_id == "7" && RowSrNo == "2") head = "B. Inward supplies liable to reverse charge received from unregistered persons";
        if (mst_id == "7" && RowSrNo == "3") head = "C. Import of services ";

        if (mst_id == "8" && RowSrNo == "1") head = "A. Inward supplies from registered persons (other than 7A above)";
        if (mst_id == "8" && RowSrNo == "2") head = "B. Import of Goods";

        if (mst_id == "9" && RowSrNo == "1") head = "Payable";
        if (mst_id == "9" && RowSrNo == "2") head = "Paid";

        if (mst_id == "14" && RowSrNo == "1") head = "Payable";
        if (mst_id == "14" && RowSrNo == "2") head = "Paid";

        return head;
    }

    /// <summary>
    /// Unlike the other set_id helpers, this one does not reset set_id first, so a pair matching no
    /// condition leaves the value from the previous call. mst_id "4" with RowSrNo "8" is one such
    /// pair. The conditions do not overlap, so their order does not change the result. For example,
    /// ("6","2") reaches only the line that sets 9, and ("17", any) reaches only the line that sets
    /// 99.
    /// </summary>
    private void set_Set_id(string mst_id, string RowSrNo)
    {

        if (mst_id == "4" && RowSrNo == "1") set_id = 0;
        if (mst_id == "4" && RowSrNo == "2") set_id = 1;
        if (mst_id == "4" && (RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6" || RowSrNo == "7" || RowSrNo == "11" || RowSrNo == "12")) set_id = 3;
        if (mst_id == "5" && (RowSrNo == "1" || RowSrNo == "2" || RowSrNo == "3" || RowSrNo == "8" || RowSrNo == "9" || RowSrNo == "10" || RowSrNo == "11")) set_id = 3;
        if (mst_id == "6" && (RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6" || RowSrNo == "7" || RowSrNo == "8" || RowSrNo == "9" || RowSrNo == "11" || RowSrNo == "12" || RowSrNo == "13")) set_id = 3;
        if (mst_id == "4" && (RowSrNo == "9" || RowSrNo == "10")) set_id = 4;
        if (mst_id == "5" && (RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6")) set_id = 5;
        if (mst_id == "7" && (RowSrNo == "3" || RowSrNo == "5" || RowSrNo == "8")) set_id = 6;
        if (mst_id == "9" && (RowSrNo == "1" || RowSrNo == "2" || RowSrNo == "3" || RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6" || RowSrNo == "7" || RowSrNo == "8")) set_id = 7;
        if (mst_id == "4" && (RowSrNo == "3")) set_id = 8;
        if (mst_id == "6" && (RowSrNo == "1" || RowSrNo == "2" || RowSrNo == "3")) set_id = 9;
        if (mst_id == "8" && (RowSrNo == "1")) set_id = 10;
        if (mst_id == "17" || mst_id == "18") set_id = 99;

    }
    /// <summary>
    /// Heading lookup for the annual annexure. mst_id "10" to "13" all share one heading, and "9"
    /// returns its text with no number prefix; unknown ids give an empty string.
    /// </summary>
    private string get_gstr9AnnexHead(string mst_id)
    {
        string head = "";
        if (mst_id == "4") head = "4. Details of advances, inward and outward supplies on which tax is payable as declared in returns filed during the financial year";
        if (mst_id == "5") head = "5. Details of Outward supplies on which tax is not payable as declared in returns filed during the financial year";
        if (mst_id == "6") head = "6. Details of ITC availed as declared in returns filed during the financial year";
        if (mst_id == "7") head = "7. Details of ITC Reversed and Ineligible ITC as declared in returns filed during the financial year";
        if (mst_id == "8") head = "8. Other ITC related information ";
        if (mst_id == "9") head = "Details of tax paid as declared in returns filed during the financial year";
        // The four ids share this heading, so the caller must use get_gstr9AnnexHead2 to tell them
        // apart.
        if (mst_id == "10" || mst_id == "11" || mst_id == "12" || mst_id == "13") head = "Particulars of the transactions for the previous FY declared in returns of April to September of current FY or upto date of filing of annual return of previous FY whichever is earlier";
        if (mst_id == "14") head = "14. Differential tax paid on account of declaration in 10 & 11 above ";
        if (mst_id == "15") head = "15. Particulars of Demands and Refunds";
        if (mst_id == "16") head = "16. Information on supplies received from composition taxpayers, deemed supply under section 143 and goods sent on approval basis ";
        if (mst_id == "17") head = "17. HSN Wise Summary of outward supplies ";
        if (mst_id == "18") head = "18. HSN Wise Summary of Inward supplies ";
        if (mst_id == "19") head = "19. Late fee payable and paid ";

        return head;
    }
    /// <summary>
    /// Sub-heading lookup. Under mst_id "6", RowSrNo "1" to "5" also need a matching rInfo: "1"
    /// needs an empty rInfo, "2" to "4" need "A", "B" or "C", and "5" needs "A" or "B". For
    /// example, ("6","3","B") gives the Capital Goods line of C, while ("6","1","A") returns an
    /// empty string. Some RowSrNo values, such as "8" under mst_id "4", have no entry and return an
    /// empty string.
    /// </summary>
    private string get_gstr9AnnexHead2(string mst_id, string RowSrNo, string rInfo)
    {
        string head = "";
        if (mst_id == "4" && RowSrNo == "1") head = "A. Supplies made to un-registered persons (B2C)";
        if (mst_id == "4" && RowSrNo == "2") head = "B. Supplies made to registered persons (B2B)";
        if (mst_id == "4" && RowSrNo == "3") head = "C. Zero rated supply (Export) on payment of tax (except supplies to SEZs)";
        if (mst_id == "4" && RowSrNo == "4") head = "D. Supply to SEZs on payment of tax";
        if (mst_id == "4" && RowSrNo == "5") head = "E. Deemed Exports";
        if (mst_id == "4" && RowSrNo == "6") head = "F. Advances on which tax has been paid but invoice has not been issued (not covered under (A) to (E) above)";
        if (mst_id == "4" && RowSrNo == "7") head = "G. Inward supplies on which tax is to be paid on reverse charge basis";

        if (mst_id == "4" && RowSrNo == "9") head = "I. Credit Notes issued in respect of transactions specified in (B) to (E) above (-)";
        if (mst_id == "4" && RowSrNo == "10") head = "J. Debit Notes issued in respect of transactions specified in (B) to (E) above (+)";
        if (mst_id == "4" && RowSrNo == "11") head = "K. Supplies / tax declared through Amendments (+)";
        if (mst_id == "4" && RowSrNo == "12") head = "L. Supplies / tax reduced through Amendments (-)";

        if (mst_id == "5" && RowSrNo == "1") head = "A. Zero rated supply (Export) without payment of tax";
        if (mst_id == "5" && RowSrNo == "2") head = "B. Supply to SEZs without payment of tax";
        if (mst_id == "5" && RowSrNo == "3") head = "C. Supplies on which tax is to be paid by the recipient on reverse charge basis";
        if (mst_id == "5" && RowSrNo == "4") head = "D. Exempted";
        if (mst_id == "5" && RowSrNo == "5") head = "E. Nil Rated";
        if (mst_id == "5" && RowSrNo == "6") head = "F. Non-GST supply";

        if (mst_id == "5" && RowSrNo == "8") head = "H. Credit Notes issued in respect of transactions specified in A to F above (-)";
        if (mst_id == "5" && RowSrNo == "9") head = "I. Debit Notes issued in respect of transactions specified in A to F above (+)";
        if (mst_id == "5" && RowSrNo == "10") head = "J. Supplies declared through Amendments (+)";
        if (mst_id == "5" && RowSrNo == "11") head = "K. Supplies reduced through Amendments (-)";

        // rInfo is compared with ==, so a null rInfo matches none of the rInfo-qualified entries.
        if (mst_id == "6" && RowSrNo == "1" && rInfo == "") head = "A. Total amount of input tax credit availed through FORM GSTR-3B (sum total of Table 4A of FORM GSTR-3B) ";
        if (mst_id == "6" && RowSrNo == "2" && rInfo == "A") head = "B. Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) (Inputs)";
        if (mst_id == "6" && RowSrNo == "2" && rInfo == "B") head = "B. Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) (Capital Goods)";
        if (mst_id == "6" && RowSrNo == "2" && rInfo == "C") head = "B. Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) (Input Services)";
        if (mst_id == "6" && RowSrNo == "3" && rInfo == "A") head = "C. Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Inputs)";
        if (mst_id == "6" && RowSrNo == "3" && rInfo == "B") head = "C. Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Capital Goods)";
        if (mst_id == "6" && RowSrNo == "3" && rInfo == "C") head = "C. Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Input Services)";
        if (mst_id == "6" && RowSrNo == "4" && rInfo == "A") head = "D. Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Inputs)";
        if (mst_id == "6" && RowSrNo == "4" && rInfo == "B") head = "D. Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Capital Goods)";
        if (mst_id == "6" && RowSrNo == "4" && rInfo == "C") head = "D. Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Input Services)";
        if (mst_id == "6" && RowSrNo == "5" && rInfo == "A") head = "E. Import of goods (including supplies from SEZs) (Inputs)";
        if (mst_id == "6" && RowSrNo == "5" && rInfo == "B") head = "E. Import of goods (including supplies from SEZs) (Capital Goods)";
        // From RowSrNo "6" onward under mst_id "6", rInfo is ignored.
        if (mst_id == "6" && RowSrNo == "6") head = "F. Import of services (excluding inward supplies from SEZs)";
        if (mst_id == "6" && RowSrNo == "7") head = "G. Input Tax credit received from ISD";
        if (mst_id == "6" && RowSrNo == "8") head = "H. Amount of ITC reclaimed (other than B above) under the provisions of the Act";
        if (mst_id == "6" && RowSrNo == "11") head = "K. Transition Credit through TRAN-I (including revisions if any)";
        if (mst_id == "6" && RowSrNo == "12") head = "L. Transition Credit through TRAN-II";
        if (mst_id == "6" && RowSrNo == "13") head = "M. Any other ITC availed but not specified above";

        if (mst_id == "7" && RowSrNo == "1") head = "A. As per Rule 37";
        if (mst_id == "7" && RowSrNo == "2") head = "B. As per Rule 39";
        if (mst_id == "7" && RowSrNo == "3") head = "C. As per Rule 42";
        if (mst_id == "7" && RowSrNo == "4") head = "D. As per Rule 43";
        if (mst_id == "7" && RowSrNo == "5") head = "E. As per section 17(5)";
        if (mst_id == "7" && RowSrNo == "6") head = "F. Reversal of TRAN-I credit";
        if (mst_id == "7" && RowSrNo == "7") head = "G. Reversal of TRAN-II credit";
        if (mst_id == "7" && RowSrNo == "8") head = "H. Other reversals (pl. specify)";

        if (mst_id == "8" && RowSrNo == "1") head = "A. ITC as per GSTR-2A (Table 3 & 5 thereof) ";
        if (mst_id == "8" && RowSrNo == "3") head = "C. ITC on inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) received during 2017-18 but availed during April to September, 2018";
        if (mst_id == "8" && RowSrNo == "5") head = "E. ITC available but not availed (out of D)";
        if (mst_id == "8" && RowSrNo == "6") head = "F. ITC available but ineligible (out of D)";
        if (mst_id == "8" && RowSrNo == "7") head = "G. IGST paid on import of goods (including supplies from SEZ)";
        if (mst_id == "8" && RowSrNo == "8") head = "H. IGST credit availed on import of goods (as per 6(E) above)";
        if (mst_id == "8" && RowSrNo == "10") head = "J. ITC available but not availed on import of goods (Equal to I)";

        if (mst_id == "9" && RowSrNo == "1") head = "Integrated Tax";
        if (mst_id == "9" && RowSrNo == "2") head = "Central Tax";
        if (mst_id == "9" && RowSrNo == "3") head = "State/UT Tax";
        if (mst_id == "9" && RowSrNo == "4") head = "Cess";
        if (mst_id == "9" && RowSrNo == "5") head = "Interest";
        if (mst_id == "9" && RowSrNo == "6") head = "Late fee";
        if (mst_id == "9" && RowSrNo == "7") head = "Penalty";
        if (mst_id == "9" && RowSrNo == "8") head = "Other";

        if (mst_id == "10" && RowSrNo == "1") head = "Supplies / tax declared through Amendments (+) (net of debit notes)";
        if (mst_id == "11" && RowSrNo == "1") head = "Supplies / tax reduced through Amendments (-) (net of credit notes)";
        if (mst_id == "12" && RowSrNo == "1") head = "Reversal of ITC availed during previous financial year";
        if (mst_id == "13" && RowSrNo == "1") head = "ITC availed for the previous financial year";
        if (mst_id == "14" && RowSrNo == "1") head = "Integrated Tax";
        if (mst_id == "14" && RowSrNo == "2") head = "Central Tax";
        if (mst_id == "14" && RowSrNo == "3") head = "State/UT Tax";
        if (mst_id == "14" && RowSrNo == "4") head = "Cess";
        if (mst_id == "14" && RowSrNo == "5") head = "Interest";

        if (mst_id == "15" && RowSrNo == "1") head = "A. Total Refund claimed";
        if (mst_id == "15" && RowSrNo == "2") head = "B. Total Refund sanctioned";
        if (mst_id == "15" && RowSrNo == "3") head = "C. Total Refund Rejected";
        if (mst_id == "15" && RowSrNo == "4") head = "D. Total Refund Pending";
        if (mst_id == "15" && RowSrNo == "5") head = "E. Total demand of taxes";
        if (mst_id == "15" && RowSrNo == "6") head = "F. Total taxes paid in respect of E above ";
        if (mst_id == "15" && RowSrNo == "7") head = "G. Total demands pending out of E above";

        if (mst_id == "16" && RowSrNo == "1") head = "A. TSupplies received from Composition taxpayers";
        if (mst_id == "16" && RowSrNo == "2") head = "B. Deemed supply under Section 143";
        if (mst_id == "16" && RowSrNo == "3") head = "C. Goods sent on approval basis but not returned";

        if (mst_id == "19" && RowSrNo == "1") head = "A. Central Tax";
        if (mst_id == "19" && RowSrNo == "2") head = "B. State Tax";

        return head;
    }

    /// <summary>
    /// Fills the HSN summary sheet. A fresh copy of the template workbook is opened into book,
    /// replacing whatever the caller passed in. One output row is written per source row, starting
    /// at row 5 of the first worksheet. Source rows come from the posted table when one was parsed,
    /// and from ds.Tables[1] otherwise.
    /// </summary>
    void print_GSTR9Annexure1718(ref NativeExcel.IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno, string mst_id, string RowSrNo, string rInfo, System.Data.DataTable tblprint)
    {


        // The template is never opened directly; only the per-session copy made below is changed.
        string filename = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/gstr9Hsn.xls");

        // The session id in the temp name keeps copies from concurrent sessions apart, and
        // tempPath must point to a writable folder.
        string file = System.IO.Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + "_gstr9Hsn.xls");
        if (System.IO.File.Exists(file))
        {
            // A read-only file cannot be deleted, so its attributes are reset to Normal before
            // Delete.
            System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
            System.IO.File.Delete(file);
        }
        // overwrite is true, so the copy also succeeds if the delete above left a file behind.
        System.IO.File.Copy(filename, file, true);

        System.Data.DataTable dt3;
        // ds must have at least two tables even when posted rows are present, because Tables[1] is
        // read before the null check.
        dt3 = ds.Tables[1];



        System.Data.DataRow[] dr = null;
        // Select with empty filter and sort returns every row of the chosen table, in table order.
        // Both sources must carry the columns read in the loop below, or the row indexer throws.
        if (tblprint != null)
            dr = tblprint.Select("", "");
        else
            dr = dt3.Select("", "");

        // Reassigning the ref parameter hands the opened copy back to the caller, which then saves
        // this workbook rather than the one it created.
        book = NativeExcel.Factory.OpenWorkbook(file);

        int i = 0;
        // j is the first sheet row to be filled, so rows 1–4 of the template are left as they are.
        int j = 5;

        clspcommon objcommon = new GstReporting.clspcommon();

        System.Data.DataTable dt4 = new System.Data.DataTable();
        dt4.Columns.Add("HSNcode");
        dt4.Columns.Add("desc");
        dt4.Columns.Add("UQC");
        dt4.Columns.Add("TotQuantity", typeof(decimal));
        dt4.Columns.Add("TVal", typeof(decimal));
        dt4.Columns.Add("TxVal", typeof(decimal));
        dt4.Columns.Add("TxRate", typeof(decimal));
        dt4.Columns.Add("iamt", typeof(decimal));
        dt4.Columns.Add("camt", typeof(decimal));
        dt4.Columns.Add("samt", typeof(decimal));
        dt4.Columns.Add("cessamt", typeof(decimal));

        string str;

        Decimal cessamt, samt, tn, iamt, cmt, TxRate;

        cessamt = 0;
        samt = 0;
        tn = 0;
        iamt = 0;
        cmt = 0;

        for (i = 0; i < dr.Length; i++)
        {
            // The quantity goes through CDec and back to text, falling back to "0" when that text
            // is blank; the TotQuantity column's decimal type then converts the string when the
            // row is added.
            str = GstReporting.GstPrintReport.CDec(dr[i]["TotQuantity"].ToString()).ToString();
            if (str.Trim() == "") str = "0";

            tn = GstReporting.GstPrintReport.CDec(dr[i]["TxVal"].ToString());
            TxRate = GstReporting.GstPrintReport.CDec(dr[i]["TxRate"].ToString());
            iamt = GstReporting.GstPrintReport.CDec(dr[i]["iamt"].ToString());
            cmt = GstReporting.GstPrintReport.CDec(dr[i]["camt"].ToString());
            samt = GstReporting.GstPrintReport.CDec(dr[i]["samt"].ToString());
            cessamt = GstReporting.GstPrintReport.CDec(dr[i]["cessamt"].ToString());
            // Row values are in the same order as dt4's columns. TVal is always written as 0, and
            // UQC goes through getUQC rather than being copied.
            dt4.Rows.Add(new object[] { dr[i]["HSNcode"].ToString(), dr[i]["desc"].ToString(), getUQC(dr[i]["UQC"].ToString()), str, 0, tn, TxRate, iamt, cmt, samt, cessamt });

        }


        // The target range starts at row j, column 1, spans all 11 columns and ends at row Count +
        // j. For 3 source rows that is rows 5 to 8, one row more than the data fills.
        book.Worksheets[1].Range[j, 1, dt4.Rows.Count + j, dt4.Columns.Count].SetDataTable(dt4, false);

    }
    /// <summary>
    /// Loads ~/BrineVik/Format/units.json as a DataSet. Json.NET maps each top-level property of
    /// that object to a table of that name, so the file must be an object whose property values are
    /// arrays of rows.
    /// </summary>
    System.Data.DataSet getUQC2()
    {
        System.Data.DataSet tblprint = new System.Data.DataSet();
        System.IO.StreamReader streamReader = new System.IO.StreamReader(HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
        if (streamReader != null)
        {
            string st = streamReader.ReadToEnd();

            // Deserialization errors or a missing file surface as exceptions; nothing here catches
            // them.
            tblprint = JsonConvert.DeserializeObject<System.Data.DataSet>(st);



        }
        // Returns the deserialized set, or the empty DataSet created above if the reader branch is
        // skipped.
        return tblprint;

    }
}
