/*
 * Takes HTML posted by a client page, turns the first top-level table in it into a DataTable,
 * stores the raw HTML and the table's XML in a folder per AssYear and code, and for listed typ
 * values hands the XML to stored procedures. Page_Load reads the code from session and dispatches
 * on the typ query value: GST_DelAll makes one procedure call with empty XML, and a typ containing
 * JKVat_, HRVat_, TGVat_, KRVat_ or APVat_ runs the matching save method. Each save method sets
 * _AssYear, calls ReadingPostData to fill the shared strHTMLData field, cleans the text, finds the
 * table and converts it with getTableFromHTML. Each then writes the procedure result or its error
 * text to the response. GetImportPath keeps every written file under the PData/BrineVik folder.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text.RegularExpressions;
using EvraNia;
using EvraNia.CommFunctions;
using Microsoft.Practices.EnterpriseLibrary.Data;

using HtmlAgilityPack;


public partial class BrineVik_PostFile_frmSaveImportData : System.Web.UI.Page
{
    /// <summary>
    /// Holds the int returned by the latest ExecNonQry call; the save methods write it to the
    /// response as the success result.
    /// </summary>
    private int recup;
    /// <summary>
    /// Connection for the import procedures; it is created in Page_Load only when a typ value is
    /// present, which is also the only case in which a save method runs.
    /// </summary>
    dataConnSQL dataConnSql;
    /// <summary>
    /// Second connection, used only by the provisional branches to store the provisional ID and
    /// password through usp_co_gst_onlineinfo.
    /// </summary>
    dataConnSQL dcnM;
    /// <summary>
    /// Decoded request body, filled by ReadingPostData; each save method reads it right after that
    /// call.
    /// </summary>
    string strHTMLData = "";
    private string _ClientId = "";
    /// <summary>
    /// Must be set from the AssYear query value before ReadingPostData runs, because the folder and
    /// file paths built there start with it.
    /// </summary>
    private string _AssYear = "";

    private string CodeNo;
    /// <summary>
    /// Rejects requests without a session code, then runs at most one database action for
    /// GST_DelAll or one save method chosen by the typ prefix.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        // Server cacheability keeps the response cached at the server only, not in the browser or
        // intermediate caches.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        try
        {
            // A missing GstCodeNo entry makes ToString throw, which sends the request to the catch
            // block.
            CodeNo = Session["GstCodeNo"].ToString();

        }
        catch (Exception ex)
        {
            // Response.End stops the request here, so no dispatch below runs without a session
            // code.
            Response.Clear();
            Response.Write("Invalid use of url.");
            Response.End();
        }
        // QueryString lookups ignore key case, so "typ" and "Typ" read the same value throughout
        // this page.
        if (Request.QueryString["typ"] != null)
        {
            // The base folder must exist before ReadingPostData creates the year and code
            // subfolders inside it.
            if (!Directory.Exists(Server.MapPath("~/PData/BrineVik")))
                Directory.CreateDirectory(Server.MapPath("~/PData/BrineVik"));

            // Both connections are built here, before any save method runs, since those methods
            // use the fields without creating them.
            dataConnSql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            dcnM = new dataConnSQL(sSoftwares.OfficeDB, 0);

            // GST_DelAll sends no posted data; it calls the import procedure with an empty XML
            // string and returns before the prefix checks below.
            if (Request.QueryString["Typ"].ToString() == "GST_DelAll")
            {
                var usrcode = CodeNo;
                _AssYear = Request.QueryString["AssYear"].ToString();

                // For typ GST_DelAll the procedure receives "XML_GST_DELALL".
                string qryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
                // AssYear is sent one higher, for example "17" becomes "18"; a non-numeric AssYear
                // makes Convert.ToInt32 throw a FormatException.
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, "", (Convert.ToInt32(_AssYear) + 1).ToString() });

                // On a database error the error text is written instead of the result, so the
                // caller tells the two apart by content.
                if (dataConnSql.LastError != null)
                {

                    Response.Write(dataConnSql.LastError.ToString());
                    return;
                }
                Response.Write(recup);
                return;



            }


        }
        // These are substring tests, not prefix tests, and each is checked on its own, so a typ
        // containing two of the markers would run both save methods.
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("JKVat_")) saveJK_vat();




        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("HRVat_"))
                saveHR_vat();


        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("TGVat_"))
                saveTG_vat();


        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("KRVat_"))
                saveKR_vat();


        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("APVat_"))
                saveAP_vat();

    }
    /// <summary>
    /// Loads an assembly from a file in the page folder, calls its static DoWork through reflection
    /// with a PDF path and an empty string, and writes the returned text to chstate.txt.
    /// </summary>
    private void readPdfFile()
    {
        System.Reflection.Assembly theDLL;
        theDLL = System.Reflection.Assembly.LoadFile(Server.MapPath("co.pdfText.rd"));
        Type type = theDLL.GetType("co.pdfText.PDFTextStripper");
        System.Reflection.MethodInfo mi = type.GetMethod("DoWork");
        Object obj = new object();
        obj = mi.Invoke(null, new object[] { Server.MapPath("eregJasperCCTD.pdf"), "" });

        // string.Concat turns a null result into an empty string, so WriteAllText always gets a
        // string.
        string childData = string.Concat(obj);

        File.WriteAllText(Server.MapPath("chstate.txt"), childData);



    }


    /// <summary>
    /// Handles JKVat_ types: parses the posted table without converting th cells, saves files, and
    /// calls the XML import procedure for the five listed types.
    /// </summary>
    private void saveJK_vat()
    {
        var usrcode = CodeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();
        // _AssYear is assigned on the previous line because ReadingPostData builds its folder path
        // from it.
        ReadingPostData();
        string strHTMLDataTmp = strHTMLData;
        // Line breaks and tabs are removed before parsing, and the two entities are rewritten so
        // the text that reaches the XML has a plain space and the word "and".
        strHTMLDataTmp = strHTMLDataTmp.Replace("\r", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\n", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\t", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&nbsp;", " ");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&amp;", " and ");


        HtmlDocument document1 = new HtmlDocument();


        document1.LoadHtml(strHTMLDataTmp);



        HtmlNode tableNode = null;
        // Only direct children of the document node are searched; if no table sits at that level,
        // tableNode stays null and getTableFromHTML throws when it reads ChildNodes.
        for (int i = 0; i < document1.DocumentNode.ChildNodes.Count; i++)
        {
            if (document1.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = document1.DocumentNode.ChildNodes[i];
                break;
            }
        }

        var dtNew = new DataTable();
        dtNew = getTableFromHTML(tableNode);


        // Merging into a DataSet lets GetXml produce one XML document holding rows of table "t"
        // with elements C0, C1 and so on.
        DataSet ds1 = new DataSet();
        ds1.Merge(dtNew);
        // The XML copy is written next to the .htm file saved by ReadingPostData, with the same
        // ViewFrom_ name.
        File.WriteAllText(GetImportPath(_AssYear + "/" + usrcode + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds1.GetXml());
        // For example, JKVat_GST_BankDetails gives the query type "XML_JKVAT_GST_BANKDETAILS".
        string qryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();

        // Types not listed here still save both files but make no procedure call and write nothing
        // to the response.
        if (Request.QueryString["Typ"].ToString() == "JKVat_GST_AdditionalPlacesOfBusinessDetails" ||
            Request.QueryString["Typ"].ToString() == "JKVat_GST_BankDetails" ||
            Request.QueryString["Typ"].ToString() == "JKVat_GST_PartnersDetails" ||
            Request.QueryString["Typ"].ToString() == "JKVat_GST_CommodityDetails" ||
            Request.QueryString["Typ"].ToString() == "JKVat_GST_ChiefPlacesOfBusiness"
            )
        {

            // Partner data is sent with AssYear plus one; the other listed types send AssYear
            // unchanged.
            if (Request.QueryString["Typ"].ToString() == "JKVat_GST_PartnersDetails")
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), (Convert.ToInt32(_AssYear) + 1).ToString() });
            else
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), _AssYear });


            if (dataConnSql.LastError != null)
            {
                Response.Write(dataConnSql.LastError.ToString());
                return;
            }
            Response.Write(recup);


        }
    }




    /// <summary>
    /// Handles HRVat_ types; besides the table import it has a provisional branch that stores login
    /// details and imports the PAN.
    /// </summary>
    private void saveHR_vat()
    {
        var usrcode = CodeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();
        ReadingPostData();
        string strHTMLDataTmp = strHTMLData;
        strHTMLDataTmp = strHTMLDataTmp.Replace("\r", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\n", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\t", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&nbsp;", " ");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&amp;", " and ");

        // getTableFromHTML reads only elements whose name contains "td", so header cells are
        // renamed here to be kept as ordinary cells.
        strHTMLDataTmp = strHTMLDataTmp.Replace("<th", "<td");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</th>", "</td>");
        strHTMLDataTmp = strHTMLDataTmp.Replace("<TH", "<TD");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</TH>;", "</TD>");
        // Removes "91 " when it stands before exactly ten digits, so "91 9876543210" becomes
        // "9876543210".
        strHTMLDataTmp = Regex.Replace(strHTMLDataTmp, @"\b91 (?=\d{10}\b)", "");

        HtmlDocument document1 = new HtmlDocument();

        // The provisional page has no usable table, so one is built: the text is cut from
        // "Provisional ID :" to the next "</td", then each "</strong>" becomes a cell break and
        // each "<br> <strong>" a row break.
        if (Request.QueryString["Typ"].ToString() == "HRVat_GST_Provisional")
        {
            // If either marker is absent, IndexOf returns -1 and Substring throws
            // ArgumentOutOfRangeException.
            strHTMLDataTmp = strHTMLDataTmp.Substring(strHTMLDataTmp.IndexOf("Provisional ID :"));
            strHTMLDataTmp = strHTMLDataTmp.Substring(0, strHTMLDataTmp.IndexOf("</td"));
            // For example "Provisional ID :</strong> AB<br> <strong>Password :</strong> CD"
            // becomes two rows, ["Provisional ID :", "AB"] and ["Password :", "CD"], after
            // trimming.
            strHTMLDataTmp = "<table><tr><td>" + strHTMLDataTmp.Replace("</strong>", "</td><td>").Replace("<br> <strong>", "</td></tr><tr><td>") + "</td></tr></table>";

        }
        document1.LoadHtml(strHTMLDataTmp);

        HtmlNode tableNode = null;
        for (int i = 0; i < document1.DocumentNode.ChildNodes.Count; i++)
        {
            if (document1.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = document1.DocumentNode.ChildNodes[i];
                break;
            }
        }

        var dtNew = new DataTable();
        dtNew = getTableFromHTML(tableNode);

        DataSet ds1 = new DataSet();
        ds1.Merge(dtNew);
        File.WriteAllText(GetImportPath(_AssYear + "/" + usrcode + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds1.GetXml());
        string qryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();

        if (Request.QueryString["Typ"].ToString() == "HRVat_GST_PrincipalPlaceOfBusinessDetails" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_AdditionalPlaceOfBusiness" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Partners" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_NatureOfBusiness" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Commodities_Del" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Commodities_MfgCom" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Commodities_TeleCom" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Commodities_MiningCom" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Commodities_PowerCom" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Commodities_PackingCom" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Ward" ||
            Request.QueryString["Typ"].ToString() == "HRVat_GST_Bank")
        {

            if (Request.QueryString["Typ"].ToString() == "HRVat_GST_Partners")
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), (Convert.ToInt32(_AssYear) + 1).ToString() });
            else
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), _AssYear });


            // This branch does not return, but the provisional branch below only runs for a typ
            // value that is not in the list above.
            if (dataConnSql.LastError != null) Response.Write(dataConnSql.LastError.ToString());
            else Response.Write(recup);

        }
        // Values are found by their label in column C0 and read from the second column; "c1" still
        // finds C1 because DataTable column lookup by name falls back to ignoring case.
        if (Request.QueryString["Typ"].ToString() == "HRVat_GST_Provisional")
        {
            string pan = "";
            string ProvisionalId = "";
            string ProvisionalPassword = "";

            // DefaultView is the same view object each time, so setting RowFilter replaces the
            // previous filter rather than stacking on it.
            DataView dv = dtNew.DefaultView;
            dv.RowFilter = "C0='PAN'";
            // Colons are stripped from the PAN cell, so ": ABC" becomes "ABC".
            if (dv.Count > 0) pan = dv[0]["c1"].ToString().Replace(":", "").Trim();
            dv = dtNew.DefaultView;
            dv.RowFilter = "C0='Provisional ID :'";
            if (dv.Count > 0) ProvisionalId = dv[0]["c1"].ToString().Trim();
            dv = dtNew.DefaultView;
            dv.RowFilter = "C0='Password :'";
            if (dv.Count > 0) ProvisionalPassword = dv[0]["c1"].ToString().Trim();

            // The first call stores the provisional ID and password; its result or error text is
            // kept so it can be reported together with the PAN import.
            recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", new string[] { "3", usrcode, ProvisionalId, ProvisionalPassword });
            string strprov = "";
            if (dcnM.LastError != null) strprov = dcnM.LastError.ToString(); else strprov = recup.ToString();

            // This procedure receives the PAN as a plain value instead of XML.
            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@PAN~@AssYear", new string[] { qryType, usrcode, pan, _AssYear });
            if (dataConnSql.LastError != null)
            {
                Response.Write(strprov + '~' + dataConnSql.LastError.ToString());
                return;
            }

            // The response has the form "first~second", for example "1~1", where either part may
            // be error text.
            Response.Write(strprov + '~' + recup.ToString());


        }


    }

    /// <summary>
    /// Handles TGVat_ types with the same steps as saveHR_vat, but the provisional type reads the
    /// posted table as it is, without rebuilding it.
    /// </summary>
    private void saveTG_vat()
    {
        var usrcode = CodeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        ReadingPostData();
        string strHTMLDataTmp = strHTMLData;
        strHTMLDataTmp = strHTMLDataTmp.Replace("\r", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\n", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\t", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&nbsp;", " ");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&amp;", " and ");

        strHTMLDataTmp = strHTMLDataTmp.Replace("<th", "<td");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</th>", "</td>");
        strHTMLDataTmp = strHTMLDataTmp.Replace("<TH", "<TD");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</TH>;", "</TD>");
        strHTMLDataTmp = Regex.Replace(strHTMLDataTmp, @"\b91 (?=\d{10}\b)", "");
        HtmlDocument document1 = new HtmlDocument();







        document1.LoadHtml(strHTMLDataTmp);
        HtmlNode tableNode = null;
        for (int i = 0; i < document1.DocumentNode.ChildNodes.Count; i++)
        {
            if (document1.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = document1.DocumentNode.ChildNodes[i];
                break;
            }
        }

        var dtNew = new DataTable();
        dtNew = getTableFromHTML(tableNode);


        DataSet ds1 = new DataSet();
        ds1.Merge(dtNew);
        File.WriteAllText(GetImportPath(_AssYear + "/" + usrcode + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds1.GetXml());
        string qryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();

        if (Request.QueryString["Typ"].ToString() == "TGVat_GST_Partners"
            || Request.QueryString["Typ"].ToString() == "TGVat_GST_Data")
        {
            if (Request.QueryString["Typ"].ToString() == "TGVat_GST_Partners")
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), (Convert.ToInt32(_AssYear) + 1).ToString() });
            else
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), _AssYear });


            if (dataConnSql.LastError != null) Response.Write(dataConnSql.LastError.ToString());
            else Response.Write(recup);

        }
        // The posted table itself must have first-column cells exactly equal to "Provisional ID :"
        // and "Password :"; no PAN row is read here, so pan is passed as the empty string.
        if (Request.QueryString["Typ"].ToString() == "TGVat_GST_Provisional")
        {
            string pan = "";
            string ProvisionalId = "";
            string ProvisionalPassword = "";

            DataView dv = dtNew.DefaultView;

            dv = dtNew.DefaultView;
            dv.RowFilter = "C0='Provisional ID :'";
            if (dv.Count > 0) ProvisionalId = dv[0]["c1"].ToString().Trim();
            dv = dtNew.DefaultView;
            dv.RowFilter = "C0='Password :'";
            if (dv.Count > 0) ProvisionalPassword = dv[0]["c1"].ToString().Trim();

            recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", new string[] { "3", usrcode, ProvisionalId, ProvisionalPassword });
            string strprov = "";
            if (dcnM.LastError != null) strprov = dcnM.LastError.ToString(); else strprov = recup.ToString();

            // Same two-part "first~second" response as in saveHR_vat.
            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@PAN~@AssYear", new string[] { qryType, usrcode, pan, _AssYear });
            if (dataConnSql.LastError != null)
            {
                Response.Write(strprov + '~' + dataConnSql.LastError.ToString());
                return;
            }

            Response.Write(strprov + '~' + recup.ToString());
        }

    }


    /// <summary>
    /// Handles KRVat_ types; both Propriter variants send AssYear plus one, and the provisional
    /// branch reads PAN, ID and password as in saveHR_vat.
    /// </summary>
    private void saveKR_vat()
    {
        var usrcode = CodeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();
        ReadingPostData();
        string strHTMLDataTmp = strHTMLData;
        strHTMLDataTmp = strHTMLDataTmp.Replace("\r", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\n", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\t", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&nbsp;", " ");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&amp;", " and ");

        strHTMLDataTmp = strHTMLDataTmp.Replace("<th", "<td");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</th>", "</td>");
        strHTMLDataTmp = strHTMLDataTmp.Replace("<TH", "<TD");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</TH>;", "</TD>");
        strHTMLDataTmp = Regex.Replace(strHTMLDataTmp, @"\b91 (?=\d{10}\b)", "");
        HtmlDocument document1 = new HtmlDocument();







        document1.LoadHtml(strHTMLDataTmp);
        HtmlNode tableNode = null;
        for (int i = 0; i < document1.DocumentNode.ChildNodes.Count; i++)
        {
            if (document1.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = document1.DocumentNode.ChildNodes[i];
                break;
            }
        }

      

        var dtNew = new DataTable();
        dtNew = getTableFromHTML(tableNode);


        DataSet ds1 = new DataSet();
        ds1.Merge(dtNew);
        File.WriteAllText(GetImportPath(_AssYear + "/" + usrcode + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds1.GetXml());
        string qryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();

        // Only these seven types reach the XML import procedure; other KRVat_ types only save
        // files.
        if (Request.QueryString["Typ"].ToString() == "KRVat_GST_ward" ||
            Request.QueryString["Typ"].ToString() == "KRVat_GST_Propriter" ||
            Request.QueryString["Typ"].ToString() == "KRVat_GST_Propriter_1" ||
            Request.QueryString["Typ"].ToString() == "KRVat_GST_Commodity" ||
            
            Request.QueryString["Typ"].ToString() == "KRVat_GST_Commodity_1" ||
            Request.QueryString["Typ"].ToString() == "KRVat_GST_Bank" ||
            Request.QueryString["Typ"].ToString() == "KRVat_GST_FormVat3"
            )
        {

            if (Request.QueryString["Typ"].ToString() == "KRVat_GST_Propriter" || Request.QueryString["Typ"].ToString() == "KRVat_GST_Propriter_1")
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), (Convert.ToInt32(_AssYear) + 1).ToString() });
            else
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), _AssYear });


            if (dataConnSql.LastError != null) Response.Write(dataConnSql.LastError.ToString());
            else Response.Write(recup);

        }
        if (Request.QueryString["Typ"].ToString() == "KRVat_GST_Provisional")
        {
            string pan = "";
            string ProvisionalId = "";
            string ProvisionalPassword = "";

            DataView dv = dtNew.DefaultView;
            dv.RowFilter = "C0='PAN'";
            if (dv.Count > 0) pan = dv[0]["c1"].ToString().Replace(":", "").Trim();
            dv = dtNew.DefaultView;
            dv.RowFilter = "C0='Provisional ID :'";
            if (dv.Count > 0) ProvisionalId = dv[0]["c1"].ToString().Trim();
            dv = dtNew.DefaultView;
            dv.RowFilter = "C0='Password :'";
            if (dv.Count > 0) ProvisionalPassword = dv[0]["c1"].ToString().Trim();

            recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", new string[] { "3", usrcode, ProvisionalId, ProvisionalPassword });
            string strprov = "";
            if (dcnM.LastError != null) strprov = dcnM.LastError.ToString(); else strprov = recup.ToString();

            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@PAN~@AssYear", new string[] { qryType, usrcode, pan, _AssYear });
            if (dataConnSql.LastError != null)
            {
                Response.Write(strprov + '~' + dataConnSql.LastError.ToString());
                return;
            }

            Response.Write(strprov + '~' + recup.ToString());


        }


    }


    /// <summary>
    /// Handles APVat_ types; only Partners and Data call the import procedure, and no provisional
    /// branch exists here.
    /// </summary>
    private void saveAP_vat()
    {
        var usrcode = CodeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();
        ReadingPostData();
        string strHTMLDataTmp = strHTMLData;
        strHTMLDataTmp = strHTMLDataTmp.Replace("\r", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\n", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("\t", "");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&nbsp;", " ");
        strHTMLDataTmp = strHTMLDataTmp.Replace("&amp;", " and ");

        strHTMLDataTmp = strHTMLDataTmp.Replace("<th", "<td");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</th>", "</td>");
        strHTMLDataTmp = strHTMLDataTmp.Replace("<TH", "<TD");
        strHTMLDataTmp = strHTMLDataTmp.Replace("</TH>;", "</TD>");
        strHTMLDataTmp = Regex.Replace(strHTMLDataTmp, @"\b91 (?=\d{10}\b)", "");
        HtmlDocument document1 = new HtmlDocument();

        document1.LoadHtml(strHTMLDataTmp);
        HtmlNode tableNode = null;
        for (int i = 0; i < document1.DocumentNode.ChildNodes.Count; i++)
        {
            if (document1.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = document1.DocumentNode.ChildNodes[i];
                break;
            }
        }

        var dtNew = new DataTable();
        dtNew = getTableFromHTML(tableNode);


        DataSet ds1 = new DataSet();
        ds1.Merge(dtNew);
        File.WriteAllText(GetImportPath(_AssYear + "/" + usrcode + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds1.GetXml());
        string qryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();

        if (Request.QueryString["Typ"].ToString() == "APVat_GST_Partners"
            || Request.QueryString["Typ"].ToString() == "APVat_GST_Data")
        {
            if (Request.QueryString["Typ"].ToString() == "APVat_GST_Partners")
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), (Convert.ToInt32(_AssYear) + 1).ToString() });
            else
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear", new string[] { qryType, usrcode, ds1.GetXml(), _AssYear });


            // Unlike the HR, TG and KR variants, this one returns right after writing the error.
            if (dataConnSql.LastError != null)
            {
                Response.Write(dataConnSql.LastError.ToString());
                return;
            }
                Response.Write(recup);

        }


    }



    /// <summary>
    /// Reads the whole request body, URL-decodes it into strHTMLData, creates the AssYear and code
    /// folders, and saves the decoded text as ViewFrom_&lt;typ&gt;.htm.
    /// </summary>
    private void ReadingPostData()
    {
        var usrcode = CodeNo;
       

        // The using block disposes the reader, which also closes the request input stream, so the
        // body is read once per request.
        using (TextReader tr = new StreamReader(Request.InputStream))
        {
            strHTMLData = "";
            // UrlDecode turns "+" into a space and %xx sequences into characters, so the posted
            // body is expected in URL-encoded form.
            strHTMLData = Server.UrlDecode(tr.ReadToEnd());

            // The year folder is created before the code folder nested inside it.
            if (!Directory.Exists(GetImportPath(_AssYear + "/")))
                Directory.CreateDirectory(GetImportPath(_AssYear + "/"));

            if (!Directory.Exists(GetImportPath(_AssYear + "/" + usrcode + "/")))
                Directory.CreateDirectory(GetImportPath(_AssYear + "/" + usrcode + "/"));

            File.WriteAllText(GetImportPath(_AssYear + "/" + usrcode + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".htm"), strHTMLData);




        }
    }

    /// <summary>
    /// Resolves a path relative to PData/BrineVik and throws a 400 HttpException if the resolved
    /// full path lands outside that folder.
    /// </summary>
    private string GetImportPath(string relativePath)
    {
        string baseDir = Path.GetFullPath(Server.MapPath("~/PData/BrineVik"));
        // The trailing separator stops a sibling folder whose name starts with BrineVik from
        // passing the prefix test.
        baseDir = baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // Leading slashes are trimmed so Path.Combine does not treat the relative part as rooted;
        // GetFullPath then resolves "..", so "../x" resolves above the base and is rejected.
        string fullPath = Path.GetFullPath(Path.Combine(baseDir, relativePath.TrimStart('/', '\\')));
        if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            throw new HttpException(400, "Invalid import path.");
        return fullPath;
    }

    /// <summary>
    /// Builds a table with one row per tr and one column per cell position, adding columns as wider
    /// rows or colspans appear, then names the columns C0, C1 and so on.
    /// </summary>
    private DataTable getTableFromHTML(HtmlNode tableNode)
    {

        DataTable dt = new DataTable("t");
        // One column exists from the start so Rows.Add("") has a cell to fill.
        dt.Columns.Add();

        for (int j = 0; j < tableNode.ChildNodes.Count; j++)
        {

            HtmlNode tr = tableNode.ChildNodes[j];
            // Meeting a tbody switches the walk to its children and sets j to -1 so the loop
            // restarts at index 0 of the tbody.
            if (tr.Name.Contains("tbody"))
            {
                tableNode = tr;
                j = -1;
            }
            else if (tr.Name.Contains("tr"))
            {
                // Every tr adds a row, even one without cells, so empty rows appear in the XML as
                // well.
                dt.Rows.Add("");

                int cols = 0;
                //Loop for Cells                          
                for (int k = 0; k < tr.ChildNodes.Count; k++)
                {
                    HtmlNode td = tr.ChildNodes[k];
                    if (td.Name.Contains("td"))
                    {
                        // cols is the 1-based position of the current cell; columns are added
                        // until the table is that wide.
                        cols = cols + 1;
                        while (dt.Columns.Count < cols) dt.Columns.Add();
                        string cellvalue = td.InnerText.Replace("&nbsp;", " ");

                        while (cellvalue.Contains("  ")) cellvalue = cellvalue.Replace("  ", " ");
                        cellvalue = cellvalue.Trim();
                        // An empty cell falls back to the value attribute of its first child, such
                        // as an input box.
                        if (cellvalue == "" && td.FirstChild != null && td.FirstChild.Attributes["value"] != null) cellvalue = td.FirstChild.Attributes["value"].Value;

                        // For these types a cell reading "DETAILS" gets each child's value
                        // appended after a marker, with "###none###" in place of an empty value,
                        // so one cell carries all the values.
                        if ((Request.QueryString["Typ"].ToString() == "WBVat_GST_MainAddressOfFirm" ||
                            Request.QueryString["Typ"].ToString() == "WBVat_GST_BranchDetails" ||
                            Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails"
                            ) && cellvalue == "DETAILS")
                        {
                            for (int ctd = 0; ctd < td.ChildNodes.Count; ctd++)
                                if (td.ChildNodes[ctd] != null && td.ChildNodes[ctd].Attributes["value"] != null) cellvalue = cellvalue + "###WBVat_GST_MainAddressOfFirm###" + (td.ChildNodes[ctd].Attributes["value"].Value == "" ? "###none###" : td.ChildNodes[ctd].Attributes["value"].Value);
                        }
                        else if (cellvalue == "")
                        {
                            for (int ctd = 0; ctd < td.ChildNodes.Count; ctd++)
                                if (td.ChildNodes[ctd] != null && td.ChildNodes[ctd].Attributes["value"] != null) cellvalue = td.ChildNodes[ctd].Attributes["value"].Value;
                        }
                        else if (cellvalue != "")
                        {
                            for (int ctd = 0; ctd < td.ChildNodes.Count; ctd++)
                            {
                                if (td.ChildNodes[ctd].Name == "select")
                                {
                                    bool childloopexit = false;
                                    for (int ccd = 0; ccd < td.ChildNodes[ctd].ChildNodes.Count; ccd++)
                                    {
                                        if (td.ChildNodes[ctd].ChildNodes[ccd].Name == "option")
                                        {
                                            for (int cdata = 0; cdata < td.ChildNodes[ctd].ChildNodes[ccd].Attributes.Count; cdata++)
                                            {
                                                if (td.ChildNodes[ctd].ChildNodes[ccd].Attributes[cdata].Name == "selected")
                                                {
                                                    cellvalue = td.ChildNodes[ctd].ChildNodes[ccd].Attributes["value"].Value;
                                                    cellvalue = td.ChildNodes[ctd].ChildNodes[ccd + 1].InnerText;
                                                    childloopexit = true;
                                                    break;
                                                }
                                            }
                                            if (childloopexit) break;
                                        }
                                    }
                                    if (childloopexit) break;
                                }
                            }
                        }

                        // Writes into the newest row at index cols - 1.
                        dt.Rows[dt.Rows.Count - 1][cols - 1] = cellvalue;

                        // A colspan pushes the position forward: a cell at position 2 with colspan
                        // 3 sets cols to 4, so the next cell is written to column index 4.
                        if (td.Attributes.Contains("colspan"))
                        {

                            // A colspan that is not a number makes Convert.ToInt16 throw.
                            cols = cols + Convert.ToInt16(td.Attributes["colspan"].Value) - 1;
                            while (dt.Columns.Count < cols)
                            {
                                dt.Columns.Add();
                            }
                        }

                    }
                    else if (td.Name.Contains("tr"))
                    {
                        dt.Rows.Add("");

                        int cols_i = 0;
                        //Loop for Cells                          
                        for (int k1 = 0; k1 < td.ChildNodes.Count; k1++)
                        {
                            HtmlNode tdr = td.ChildNodes[k1];
                            if (tdr.Name.Contains("td"))
                            {
                                cols_i = cols_i + 1;
                                while (dt.Columns.Count < cols_i) dt.Columns.Add();
                                string cellvalue = tdr.InnerText.Replace("&nbsp;", " ");

                                while (cellvalue.Contains("  ")) cellvalue = cellvalue.Replace("  ", " ");
                                cellvalue = cellvalue.Trim();
                                if (cellvalue == "" && td.FirstChild != null && td.FirstChild.Attributes["value"] != null) cellvalue = td.FirstChild.Attributes["value"].Value;


                                if ((Request.QueryString["Typ"].ToString() == "WBVat_GST_MainAddressOfFirm" ||
                            Request.QueryString["Typ"].ToString() == "WBVat_GST_BranchDetails" ||
                            Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails"
                            ) && cellvalue == "DETAILS")
                                {
                                    for (int ctd = 0; ctd < td.ChildNodes.Count; ctd++)
                                        if (td.ChildNodes[ctd] != null && td.ChildNodes[ctd].Attributes["value"] != null) cellvalue = cellvalue + "###WBVat_GST_MainAddressOfFirm###" + (td.ChildNodes[ctd].Attributes["value"].Value == "" ? "###none###" : td.ChildNodes[ctd].Attributes["value"].Value);
                                }
                                else if (cellvalue == "")
                                {
                                    for (int ctd = 0; ctd < td.ChildNodes.Count; ctd++)
                                        if (td.ChildNodes[ctd] != null && td.ChildNodes[ctd].Attributes["value"] != null) cellvalue = td.ChildNodes[ctd].Attributes["value"].Value;
                                }
                                else if (cellvalue != "")
                                {
                                    for (int ctd = 0; ctd < td.ChildNodes.Count; ctd++)
                                    {
                                        if (td.ChildNodes[ctd].Name == "select")
                                        {
                                            bool childloopexit = false;
                                            for (int ccd = 0; ccd < td.ChildNodes[ctd].ChildNodes.Count; ccd++)
                                            {
                                                if (td.ChildNodes[ctd].ChildNodes[ccd].Name == "option")
                                                {
                                                    for (int cdata = 0; cdata < td.ChildNodes[ctd].ChildNodes[ccd].Attributes.Count; cdata++)
                                                    {
                                                        if (td.ChildNodes[ctd].ChildNodes[ccd].Attributes[cdata].Name == "selected")
                                                        {
                                                            cellvalue = td.ChildNodes[ctd].ChildNodes[ccd].Attributes["value"].Value;
                                                            cellvalue = td.ChildNodes[ctd].ChildNodes[ccd + 1].InnerText;
                                                            childloopexit = true;
                                                            break;
                                                        }
                                                    }
                                                    if (childloopexit) break;
                                                }
                                            }
                                            if (childloopexit) break;
                                        }
                                    }
                                }

                                dt.Rows[dt.Rows.Count - 1][cols_i - 1] = cellvalue;
                            }

                            // Same colspan step as for outer cells, applied to the inner row's
                            // position counter.
                            if (tdr.Attributes.Contains("colspan"))
                            {
                                cols_i = cols_i + Convert.ToInt16(tdr.Attributes["colspan"].Value) - 1;
                                while (dt.Columns.Count < cols_i)
                                {
                                    dt.Columns.Add();
                                }
                            }
                        }
                    }


                }

            }

        }
        // Columns are renamed by position, so three columns become C0, C1 and C2; RowFilter labels
        // and the procedures use these names.
        for (int i = 0; i < dt.Columns.Count; i++)
        {
            dt.Columns[i].ColumnName = "C" + i;
        }
        return dt;
    }

    /// <summary>
    /// Walks the same row structure but keeps only input elements, writing the value attribute of
    /// the last input in each row into the first column.
    /// </summary>
    private DataTable getTableFromHTML_hdnInput(HtmlNode tableNode)
    {

        DataTable dt = new DataTable("t");
        dt.Columns.Add();

        for (int j = 0; j < tableNode.ChildNodes.Count; j++)
        {

            HtmlNode tr = tableNode.ChildNodes[j];
            if (tr.Name.Contains("tbody"))
            {
                tableNode = tr;
                j = -1;
            }
            else if (tr.Name.Contains("tr"))
            {
                dt.Rows.Add("");

                //Loop for Cells                          
                for (int k = 0; k < tr.ChildNodes.Count; k++)
                {
                    HtmlNode td = tr.ChildNodes[k];
                    string cellvalue = string.Empty;
                    // Non-input children leave the row's first cell at its initial empty string.
                    if (td.Name.Contains("input"))
                    {
                        for (int attri = 0; attri < td.Attributes.Count; attri++)
                            if (td.Attributes["value"] != null) cellvalue = td.Attributes["value"].Value;
                        dt.Rows[dt.Rows.Count - 1][0] = cellvalue;
                    }

                }

            }

        }
        // Renames columns to C0 and onward, as in getTableFromHTML.
        for (int i = 0; i < dt.Columns.Count; i++)
        {
            dt.Columns[i].ColumnName = "C" + i;
        }
        return dt;
    }
}
