/*
 * Writes a PDF copy of a GST return report into a per-year, per-code folder under PData and
 * records it in the document store, driven entirely by query-string values. Page_Load reads and
 * checks the request, fills the shared fields (code, year, mapped period, form name, file name)
 * and dispatches to one form-specific method. That method builds an RTF report, converts it to
 * PDF, writes it, registers it and deletes any RTF file of the same name. A OneTimePDFCheck
 * request instead walks return records from the database and registers PDFs already on disk that
 * have no matching document record. Page_Load must set the fields before any save or helper method
 * runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using EvraNia.CommFunctions;
using RTFDoc;
using GstHandler;
using GstReporting;
using GSTExtLib;
using EvraNia.Function;
using GSTRJson;

public partial class SaveGstRpt : System.Web.UI.Page
{
    /// <summary>
    /// Shared request state: Page_Load fills these before dispatching, and every save and helper
    /// method reads them instead of taking parameters.
    /// </summary>
    string codeNo = string.Empty;
    int iAssYear;
    string sPeriod = string.Empty;
    string formno = string.Empty;
    string flname = string.Empty;
    /// <summary>
    /// Starts empty and is replaced by the request's query string in Page_Load; dtOtherDetails and
    /// the save methods read it again later.
    /// </summary>
    NameValueCollection nC=new NameValueCollection();
    /// <summary>
    /// Writes every query-string pair as key=value^ on one line of the invoke log, followed by a
    /// line of 50 '=' characters as a separator.
    /// </summary>
    private void invokeLog()
    {
        string sLog = string.Empty;
        foreach (string s in nC.Keys)
            sLog += s + "=" + nC[s]+"^";

        File.AppendAllText(this.Server.MapPath("~/BrineVik/SaveGstRptInvokeLog.txt"), sLog + Environment.NewLine);
        File.AppendAllText(this.Server.MapPath("~/BrineVik/SaveGstRptInvokeLog.txt"), new string('=', 50) + Environment.NewLine);
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        nC = Request.QueryString;

        // Requests carrying neither key do nothing; when both are present, OneTimePDFCheck wins
        // and the report path is skipped.
        if (nC["PDFCOPY"] == null && nC["OneTimePDFCheck"] == null)
            return;

        if (nC["OneTimePDFCheck"] != null)
        {
            CheckDirectoryAndInsertInTbl_dms_softwaredocs();
            return;
        }

        // CodeNo becomes a folder name and part of the file name, so a value with invalid
        // file-name characters or '..' ends the request before any folder is made. A missing
        // CodeNo, AssYear or Period throws on ToString.
        codeNo = nC["CodeNo"].ToString();
        if (codeNo.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || codeNo.Contains(".."))
            return;
        // A non-numeric AssYear makes Convert.ToInt32 throw here.
        iAssYear =Convert.ToInt32(nC["AssYear"].ToString());
        sPeriod = nC["Period"].ToString();
       
        // This must run before flname is built, so the file name and every later lookup use the
        // mapped period; an incoming Period of 9 becomes 5, giving GST_<code>_GSTR1_5_<year>.pdf.
        SetPeriod(ref sPeriod);


           
        formno = nC["PDFCOPY"].ToString();
        flname = "GST_" + codeNo + "_" + formno + "_" + sPeriod + "_" + iAssYear.ToString() + ".pdf";
        // Creates the year folder, then the code folder inside it, so the save methods can write
        // without checking paths.
        if (!Directory.Exists(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString())))
            Directory.CreateDirectory(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString()));
        if (!Directory.Exists(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo)))
            Directory.CreateDirectory(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo));

        // Form names are matched ignoring case here; any value not listed writes nothing and
        // leaves only the folders created above.
        switch (formno.ToUpper())
        {
            case "GSTR1":
                SaveGstr1ToPdf();
                break;
            case "GSTR2":
                SaveGstr2ToPdf();
                break;
            case "GSTR3":
                SaveGstr3ToPdf();
                break;
            case "GSTR4":
                SaveGstr4ToPdf();
                break;
            case "GSTR3B":
                SaveGstr3BToPdf();
                break;
        }
    }
    /// <summary>
    /// Loads GSTR1 data for the shared code, year and mapped period, appends the one-row
    /// dtOtherDetails table, and lets ClsGSTR1_New print into the RTF document before the text is
    /// taken out for conversion.
    /// </summary>
    private void SaveGstr1ToPdf()
    {
        RTF doc = new RTF();
        DataSet ds = new GstFun().GetGstr1Data_CmpRpt(codeNo, iAssYear, sPeriod);
        ds.Tables.Add(dtOtherDetails("GSTR1"));
        ClsGSTR1_New gst1 = new ClsGSTR1_New(ds, iAssYear, sPeriod, codeNo);
        gst1.PrintRTF(doc);
        Byte doccount = 0;
        Byte Processcount = 0;
        bool Result = false;
        bool Initcount = true;
        String text = doc.closeRTFWeb(ref doccount, ref Processcount, ref Result, ref Initcount);
        // Every \cf sequence loses its backslash before the RTF text goes to the PDF converter.
        text = text.Replace("\\cf", "cf");
        if (nC["PDFCOPY"] != null && nC["PDFCOPY"] == "GSTR1")
        {
            byte[] outArray = co_rtfpdf.co_rtf2pdf.Convert(text);
            // flname still holds the .pdf name here and saveTO_tbl_dms_softwaredocs records that
            // name, so the switch to the .rtf name must come after the insert.
            File.WriteAllBytes(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString()+ "\\" + codeNo.ToString() + "\\"+flname), outArray);
            saveTO_tbl_dms_softwaredocs("GSTR1");
            // Reuses flname for the .rtf name of the same report and deletes that file if one
            // exists in the code folder.
            flname = "GST_" + codeNo + "_" + formno + "_" + sPeriod + "_" + iAssYear.ToString() + ".rtf";
            if (File.Exists(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname)))
                File.Delete(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname));
        }
    }
    /// <summary>
    /// Same flow as GSTR1, but the data comes from DCNoteHandler with the period converted to an
    /// integer, so an empty mapped period throws before anything is written.
    /// </summary>
    private void SaveGstr2ToPdf()
    {
        RTF doc = new RTF();

        DataSet ds = new DCNoteHandler().GetDataGSTR2_ForRpt(codeNo, iAssYear, Convert.ToInt32(sPeriod), 2);
        ds.Tables.Add(dtOtherDetails("GSTR2"));
        ClsGSTR2_New gst2 = new ClsGSTR2_New(ds, iAssYear, sPeriod);
        gst2.PrintRTF(doc);
        Byte doccount = 0;
        Byte Processcount = 0;
        bool Result = false;
        bool Initcount = true;
        String text = doc.closeRTFWeb(ref doccount, ref Processcount, ref Result, ref Initcount);
        text = text.Replace("\\cf", "cf");
        if (nC["PDFCOPY"] != null && nC["PDFCOPY"] == "GSTR2")
        {
            byte[] outArray = co_rtfpdf.co_rtf2pdf.Convert(text);
            File.WriteAllBytes(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString()+ "\\" + codeNo.ToString() + "\\"+flname), outArray);
            saveTO_tbl_dms_softwaredocs("GSTR2");
            flname = "GST_" + codeNo + "_" + formno + "_" + sPeriod + "_" + iAssYear.ToString() + ".rtf";
            if (File.Exists(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname)))
                File.Delete(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname));
        }
    }
    private void SaveGstr3ToPdf()
    {
    }
    private void SaveGstr3BToPdf()
    {
        // The GSTR3B report class builds its own RTF text from year, period and code, so no
        // DataSet or dtOtherDetails table is used; an empty mapped period throws here.
        int sp = Convert.ToInt32(sPeriod);
        ClsGSTR3B_P gst4 = new ClsGSTR3B_P(iAssYear, sp, codeNo);
        // The return-filing text is set on every GSTR3B copy, whatever the From parameter says.
        gst4.RETFILE = "Generated at the time of Return Filing Entry";
        String text = gst4.PrintRTF();
        if (nC["PDFCOPY"] != null && nC["PDFCOPY"] == "GSTR3B")
        {
            byte[] outArray = co_rtfpdf.co_rtf2pdf.Convert(text);
            File.WriteAllBytes(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo.ToString() + "\\" + flname), outArray);
            saveTO_tbl_dms_softwaredocs("GSTR3B");
            flname = "GST_" + codeNo + "_" + formno + "_" + sPeriod + "_" + iAssYear.ToString() + ".rtf";
            if (File.Exists(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname)))
                File.Delete(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname));
        }
        
    }

    private void SaveGstr4ToPdf()
    {
        
        RTF doc = new RTF();
        // GSTR4 data is fetched, its tables named and related by SetDsTableNameRel, and the
        // challan table and dtOtherDetails are added to the DataSet that call returns before the
        // report prints.
        GSTR4_RPT gstR4Rpt = new GSTR4_RPT(codeNo, iAssYear, sPeriod);
        DataSet ds = gstR4Rpt.GetGstr4Data_Rpt(codeNo, iAssYear, sPeriod);
        ds = gstR4Rpt.SetDsTableNameRel(ds);
        ds.Tables.Add(gstR4Rpt.dtChallanData());
        ds.Tables.Add(dtOtherDetails("GSTR4"));
        GstReporting.GSTR4 gst4 = new GstReporting.GSTR4(ds, iAssYear, sPeriod);
        gst4.PrintRTF(doc);
        Byte doccount = 0;
        Byte Processcount = 0;
        bool Result = false;
        bool Initcount = true;
        String text = doc.closeRTFWeb(ref doccount, ref Processcount, ref Result, ref Initcount);
        text = text.Replace("\\cf", "cf");
        if (nC["PDFCOPY"] != null && nC["PDFCOPY"] == "GSTR4")
        {
            byte[] outArray = co_rtfpdf.co_rtf2pdf.Convert(text);
            File.WriteAllBytes(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString()+ "\\" + codeNo.ToString() + "\\"+flname), outArray);
            saveTO_tbl_dms_softwaredocs("GSTR4");
            flname = "GST_" + codeNo + "_" + formno + "_" + sPeriod + "_" + iAssYear.ToString() + ".rtf";
            if (File.Exists(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname)))
                File.Delete(Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname));
        }
    }
    /// <summary>
    /// Builds the one-row table named dtOtherDetails that the report classes receive with their
    /// data. The query string must hold a From key, since ToString on a missing value throws.
    /// </summary>
    DataTable dtOtherDetails(string sFormName)
    {
        DataTable dt = new DataTable();
        dt.TableName = "dtOtherDetails";
        dt.Columns.Add("ReturnDate");
        dt.Columns.Add("CodeNo");
        dt.Columns.Add("RetFileText");
        DataRow dr = dt.NewRow();
        // GSTR4 gets an empty ReturnDate; the other forms get the filing date or today's date.
        if (sFormName == "GSTR4")
            dr["ReturnDate"] = "";  
        else
            dr["ReturnDate"] = getReturnFilingOrCurrentDate(sFormName);
        dr["CodeNo"] = codeNo;
        // Only From=RETFILE, in exact case, adds the return-filing text.
        if (nC["From"].ToString() == "RETFILE")
            dr["RetFileText"] = "Generated at the time of Return Filing Entry";
        else
            dr["RetFileText"] = "";
        dt.Rows.Add(dr);
        return dt;
    }
    /// <summary>
    /// Asks ImportExportHandler for this form's filing record; with none, today's date is used
    /// instead, so the date shown is when the copy was generated. Both dates use day, abbreviated
    /// month name and four-digit year.
    /// </summary>
    string getReturnFilingOrCurrentDate(string sFormName)
    {
        string sDate = "";
        // Convert.ToInt16 throws on an empty mapped period.
        int p = Convert.ToInt16(sPeriod);
        ImportExportHandler imp = new ImportExportHandler(codeNo, iAssYear, p);
        GSTExtLib.GST.FilingDetail fd = imp.GetFilingInfo(sFormName); 
        if (fd == null) sDate = DateTime.Now.ToString("dd-MMM-yyyy"); else sDate = fd.FilingDate.ToString("dd-MMM-yyyy"); 
        return sDate;
    }
    void SetPeriod(ref string sPeriod)   // the incoming period numbering differs from the GST period numbering (quarters 21 to 24, months 1 to 12)
    {
        // Incoming 1 to 4 become quarters 21 to 24, 8 to 16 become months 4 to 12, and 17 to 19
        // become months 1 to 3, so 17 gives 1. Anything else, including 5, 6 and 7, becomes an
        // empty string.
        switch (sPeriod)
        {
            case "1":
                sPeriod = "21";
                break;
            case "2":
                sPeriod = "22";
                break;
            case "3":
                sPeriod = "23";
                break;
            case "4":
                sPeriod = "24";
                break;
            case "8":
                sPeriod = "4";
                break;
            case "9":
                sPeriod = "5";
                break;
            case "10":
                sPeriod = "6";
                break;
            case "11":
                sPeriod = "7";
                break;
            case "12":
                sPeriod = "8";
                break;
            case "13":
                sPeriod = "9";
                break;
            case "14":
                sPeriod = "10";
                break;
            case "15":
                sPeriod = "11";
                break;
            case "16":
                sPeriod = "12";
                break;
            case "17":
                sPeriod = "1";
                break;
            case "18":
                sPeriod = "2";
                break;
            case "19":
                sPeriod = "3";
                break;
            default:
                sPeriod = "";
                break;
        }
    }
    /// <summary>
    /// Registers the PDF in the document store with the same "1" and "N" values that the one-time
    /// check filters on as DocumentId and DocByUser. The year passed is the first four characters
    /// of AssYear, so AssYear needs at least four digits; 2018 passes as "2018".
    /// </summary>
    private void saveTO_tbl_dms_softwaredocs(string sFormName)
    {
        DMSFunction dms = new DMSFunction();
            dms.InsertDocDetail(codeNo, "1", iAssYear.ToString().Substring(0,4), "GST", flname, Server.MapPath("~\\PData\\BrineVik\\" + iAssYear.ToString() + "\\" + codeNo + "\\" + flname).ToString(), "N", Convert.ToInt32(sPeriod), sFormName);
     }


    private void CheckDirectoryAndInsertInTbl_dms_softwaredocs()  // Check Pdf directory for 1 time pdf copy of GSTR 1,2,3B,4 and Insert in software 
    {
        // pdffilename.txt beside the page acts as a run-once marker: the first AppendAllText below
        // creates it, so any later OneTimePDFCheck request finds it and does nothing.
        if (!File.Exists(Server.MapPath("pdffilename.txt")))
        {
            DataSet DSGlobal=new DataSet();

            string ConnString = new Function().GetDatabaseString(DB.ID,2018);
            dataConnSQL objGlobalDB=new dataConnSQL(DB.ID, 2018);
            // The result is read as two tables: table 0 lists returns with CodeNo, FormNo,
            // period_id and Yr, and table 1 holds existing document records that are checked
            // before inserting.
            DSGlobal = objGlobalDB.FillDataset("usp_gst_getReturnFileDetails", CommandType.StoredProcedure);

            // Logs the number of return rows, then one -x- line per row before that row is
            // processed.
            File.AppendAllText(Server.MapPath("pdffilename.txt"), "\r\n" + "-0-" + DSGlobal.Tables[0].Rows.Count);
            DMSFunction dms = new DMSFunction();
            for (int i = 0; i < DSGlobal.Tables[0].Rows.Count; i++)  
            {
                File.AppendAllText(Server.MapPath("pdffilename.txt"), "\r\n" + "-x-" + i + "_" + DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString());
                // Each row runs in its own try block, so a failing row is logged with its message
                // flattened onto one line and the loop goes on to the next.
                try
                {
                    // Rebuilds the same GST_code_form_period_year.pdf name and year/code folder
                    // that Page_Load uses, so files saved by the report path are found here.
                    string flname = "GST_" + DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString() + "_" + DSGlobal.Tables[0].Rows[i]["FormNo"].ToString() + "_" + DSGlobal.Tables[0].Rows[i]["period_id"].ToString() + "_" + DSGlobal.Tables[0].Rows[i]["Yr"].ToString() + ".pdf";

                    string fldnm = "~\\PData\\BrineVik\\" + DSGlobal.Tables[0].Rows[i]["Yr"].ToString() + "\\" + DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString();

                    // The -1- and -2- lines trace a row before and after the folder check; their
                    // field after N is the fixed text iQuarter, while the -- line before an insert
                    // shows the computed PeriodType.
                    File.AppendAllText(Server.MapPath("pdffilename.txt"), "\r\n" + "-1-" + DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString() + "----" + "1" + "----" + DSGlobal.Tables[0].Rows[i]["Yr"].ToString() + "----" + "GST" + "----" + flname + "----" + HttpContext.Current.Server.MapPath(fldnm + "\\" + flname).ToString() + "----" + "N" + "----" + "iQuarter" + "----" + DSGlobal.Tables[0].Rows[i]["FormNo"].ToString() + "----" + Convert.ToInt32(DSGlobal.Tables[0].Rows[i]["period_id"].ToString()));

                    if (Directory.Exists(HttpContext.Current.Server.MapPath(fldnm)))
                    {
                        File.AppendAllText(Server.MapPath("pdffilename.txt"), "\r\n" + "-2-" + DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString() + "----" + "1" + "----" + DSGlobal.Tables[0].Rows[i]["Yr"].ToString() + "----" + "GST" + "----" + flname + "----" + HttpContext.Current.Server.MapPath(fldnm + "\\" + flname).ToString() + "----" + "N" + "----" + "iQuarter" + "----" + DSGlobal.Tables[0].Rows[i]["FormNo"].ToString() + "----" + Convert.ToInt32(DSGlobal.Tables[0].Rows[i]["period_id"].ToString()));

                        // Searches the code folder and all its subfolders for the exact file name;
                        // nothing is registered when the folder or the file is absent.
                        string[] AllPDFs = Directory.GetFiles(HttpContext.Current.Server.MapPath(fldnm), flname, SearchOption.AllDirectories);

                        if (AllPDFs.Length > 0)
                        {
                            int PeriodType = 0;

                            // period_id is parsed and turned back into text so a value like "05"
                            // still matches "5". Months and quarter codes fall into four groups:
                            // 4-6 with 21 give 1, 7-9 with 22 give 2, 10-12 with 23 give 3, 1-3
                            // with 24 give 4; period_id 8 gives 2. Any other number leaves
                            // PeriodType at 0.
                            switch (Convert.ToInt32(DSGlobal.Tables[0].Rows[i]["period_id"].ToString()).ToString())
                            {
                                case "4":
                                case "5":
                                case "6":
                                case "21":
                                    PeriodType = 1;
                                    break;

                                case "7":
                                case "8":
                                case "9":
                                case "22":
                                    PeriodType = 2;
                                    break;

                                case "10":
                                case "11":
                                case "12":
                                case "23":
                                    PeriodType = 3;
                                    break;

                                case "1":
                                case "2":
                                case "3":
                                case "24":
                                    PeriodType = 4;
                                    break;

                            }

                            // Only rows with no matching record in table 1 as first loaded are
                            // inserted; table 1 is not refreshed after an insert, so two identical
                            // rows in table 0 would each be inserted.
                            DataRow[] drCheckRecord = DSGlobal.Tables[1].Select("DocumentId=1 and DocByUser='N' and CodeNo='" + DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString() + "' and SubType='" + DSGlobal.Tables[0].Rows[i]["FormNo"].ToString() + "' and period=" + PeriodType + " and AssYear=" + DSGlobal.Tables[0].Rows[i]["Yr"].ToString() + " and months=" + DSGlobal.Tables[0].Rows[i]["period_id"].ToString());
                            
                            if (drCheckRecord.Length == 0)
                            {
                                File.AppendAllText(Server.MapPath("pdffilename.txt"), "\r\n" + "--" + DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString() + "----" + "1" + "----" + DSGlobal.Tables[0].Rows[i]["Yr"].ToString() + "----" + "GST" + "----" + flname + "----" + HttpContext.Current.Server.MapPath(fldnm + "\\" + flname).ToString() + "----" + "N" + "----" + PeriodType + "----" + DSGlobal.Tables[0].Rows[i]["FormNo"].ToString() + "----" + Convert.ToInt32(DSGlobal.Tables[0].Rows[i]["period_id"].ToString()));

                                // Unlike the report path, this passes the full Yr value, with the
                                // period group and the month as separate arguments.
                                dms.InsertDocDetailGst(DSGlobal.Tables[0].Rows[i]["CodeNo"].ToString(), "1", DSGlobal.Tables[0].Rows[i]["Yr"].ToString(), "GST", flname, HttpContext.Current.Server.MapPath(fldnm + "\\" + flname).ToString(), "N", PeriodType, DSGlobal.Tables[0].Rows[i]["FormNo"].ToString(), Convert.ToInt32(DSGlobal.Tables[0].Rows[i]["period_id"].ToString()));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                    File.AppendAllText(Server.MapPath("pdffilename.txt"), "\r\n" + "-ex-" + ex.Message.ToString().Replace("\r","").Replace("\n",""));
                }
            }
        }
    }
}
