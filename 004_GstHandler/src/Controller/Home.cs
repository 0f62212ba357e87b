/*
 * Serves two request actions, GenerateJSON and retpdf, and prints GSTR-9 and GSTR-9A reports.
 * GenerateJSON sends form numbers 7, 8 and 2X to the GSTR7 compare class and form 6 to the GSTR6
 * one. retpdf builds a return file name from the form type, client code, financial year, period
 * and file type under the client's data folder. It then streams the file, mails it, or lists
 * matching GSTR-2B workbooks. The print methods merge client and return data from stored
 * procedures into one DataSet. They pass that set with an RTF template to the report printer and
 * return its output or an "E01" message.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GstHandler;
using GstHandler.Repository;
using System.IO;
using EvraNia;
using Handler;
using EvraNia.CommFunctions;

namespace GstHandler.Controller
{
    public class Home: CtrlComman,ICTRLHandler
    {
        #region ICTRLHandler Members
        public void Load()
        {
            // The match is exact and case-sensitive. Both checks run in turn, and an unrecognised
            // ActionType does nothing and leaves the response empty.
            if (HandlerCommon.nvc["ActionType"] == "GenerateJSON")
            {
                GenerateJSON();
            }
            if (HandlerCommon.nvc["ActionType"] == "retpdf")
            {
                ReturnPdf();
            }
        }
        private void GenerateJSON()
        {
            // _period and _formNo are set on this instance before the compare class is created.
            // Form numbers other than 7, 8, 2X and 6 throw.
            _period = Convert.ToInt32(HandlerCommon.nvc["period"]);
            string strJson = HandlerCommon.nvc["jsonhandle"].ToString();
            _formNo = HandlerCommon.nvc["formno"].ToString();
            if (_formNo == "7" || _formNo == "8" || _formNo=="2X")
            {
                new GstHandler.Controller.GSTR7.compare().GenerateJson();
            }
            else if(_formNo=="6")
            {
                new GstHandler.Controller.GSTR6.compare().GenerateJson();
            }
            else
                throw new Exception("JSON not Generate");
        }
        private void ReturnPdf()
        {
            int iPeriods = Convert.ToInt32(HandlerCommon.nvc["period"].ToString());
            string strPeriod = iPeriods.ToString();
            string strfiletyp = HandlerCommon.nvc["type"].ToString();
            string path = pdatapath(HandlerCommon.codeno, HandlerCommon.Finyear.ToString());
            string strFormType = HandlerCommon.nvc["FormType"].ToString();
            // CMP08 keeps its name as it is, and every other type gets a "GSTR" prefix. For
            // example, FormType "3B" becomes "GSTR3B" and "CMP08" stays "CMP08".
            string strFormTyp = strFormType == "CMP08" ? HandlerCommon.nvc["FormType"].ToString() : "GSTR" + HandlerCommon.nvc["FormType"].ToString();
            // The annual forms GSTR9, GSTR9A and GSTR9C always use period "3" in their file names,
            // whatever period was requested.
            strPeriod = (strFormTyp.ToLower() == "gstr9" || strFormTyp.ToLower() == "gstr9a" || strFormTyp.ToLower() == "gstr9c") ? "3" : strPeriod;

            // Example: form GSTR3B, client X, Finyear 2023, period 4 and type "pdf" give
            // "GSTR3B_Return_X_2023_4.pdf". SPDF switches to "_System_" with a .pdf extension.
            // GSTR10 ignores the client and year and uses only the period.
            string s = strFormTyp + "_Return_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString() + "_" + strPeriod + "." + strfiletyp;
            if (strfiletyp == "SPDF")
                s = strFormTyp + "_System_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString() + "_" + strPeriod + ".pdf";
            if (strFormTyp == "GSTR10")
                s = "GSTR10_Summary_" + Convert.ToInt16(strPeriod).ToString() + ".pdf";
            // The request is refused if the built name or the form type contains a directory part.
            // This keeps Path.Combine inside the client's data folder.
            if (System.IO.Path.GetFileName(s) != s || System.IO.Path.GetFileName(strFormTyp) != strFormTyp)
                throw new Exception("notfound");
            string fileName = System.IO.Path.Combine(path, s);

            Log(HandlerCommon.codeno, fileName);

            // A GSTR-2B Excel request first looks for the exact single file. If it exists but
            // neither isdownload nor isMail=Y is set, nothing is written to the response.
            if (strFormTyp.ToLower() == "gstr2b" && strfiletyp == "xlsx")
            {
                if (File.Exists(fileName))
                {
                    if (!string.IsNullOrEmpty(HandlerCommon.nvc["isdownload"]))
                    {
                        DownloadFile(fileName, s, FileType.excel);
                    }
                    else if (HandlerCommon.nvc["isMail"] == "Y")
                    {
                        GSTR2BSendMail(fileName, s);
                    }
                }
                else
                {
                    DirectoryInfo d = new DirectoryInfo(path);
                    // When the exact file is missing, any split workbooks are matched with an
                    // extra "_*" suffix. For example, "GSTR2B_Return_X_2023_4_*.xlsx" matches
                    // "..._4_1.xlsx" and "..._4_2.xlsx".
                    string n = "GSTR2B_Return_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString() + "_" + strPeriod + "_*.xlsx";
                    FileInfo[] fiArr = d.GetFiles(n);
                    if (fiArr.Length > 0)
                    {
                        JArray fileA1 = new JArray();
                        string[] flstAll = new string[fiArr.Length];
                        int i = 0;
                        foreach (FileInfo f in fiArr)
                        {
                            flstAll[i] = f.FullName;
                            fileA1.Add(f.Name);
                            i++;
                        }
                        if (HandlerCommon.nvc["isMail"] == "Y")
                        {
                            // For mail, all matched workbooks are packed into Gstr2b.zip in the
                            // same folder and that one archive is sent. Otherwise only their names
                            // are returned as a JSON array so the caller can pick one.
                            string zipF = System.IO.Path.Combine(path, "Gstr2b.zip");
                            CreateZipFile(flstAll, zipF);
                            GSTR2BSendMail(zipF, "Gstr2b.zip");
                        }
                        else
                        {
                            HandlerCommon.Resp.data = HandlerCommon.SerializeObject(fileA1, NullValueHandling.Ignore);
                        }
                    }
                    else
                        throw new Exception("notfound");
                }
            }
            else if (strfiletyp == "SummPDF")
            {
                // SummPDF prefers "{form}_Summary_{period}.pdf". It falls back to the regular
                // return PDF, and throws "notfound" only when neither file exists.
                string n = strFormTyp + "_Summary_" + strPeriod + ".pdf";
                string f = System.IO.Path.Combine(path, n);
                if (File.Exists(f))
                {
                    if (!string.IsNullOrEmpty(HandlerCommon.nvc["isdownload"]))
                    {
                        DownloadFile(f, n, FileType.pdf);
                    }
                }
                else
                {
                    s = strFormTyp + "_Return_" + HandlerCommon.codeno + "_" + HandlerCommon.Finyear.ToString() + "_" + strPeriod + ".pdf";
                    fileName = System.IO.Path.Combine(path, s);
                    if (File.Exists(fileName))
                    {
                        if (!string.IsNullOrEmpty(HandlerCommon.nvc["isdownload"]))
                        {
                            DownloadFile(fileName, s, FileType.pdf);
                        }
                    }
                    else
                        throw new Exception("notfound");
                }

            }
            else
            {
                // Every other form or file type is downloaded only when the isdownload parameter
                // is non-empty. A missing file throws "notfound".
                if (File.Exists(fileName))
                {
                    if (!string.IsNullOrEmpty(HandlerCommon.nvc["isdownload"]))
                    {
                        DownloadFile(fileName, s, FileType.pdf);
                    }
                }
                else
                    throw new Exception("notfound");
            }
        }

        #region gstr9
        /// <summary>
        /// GetPinfoData supplies the client GST info table, and the GSTR-9 figures and annexure
        /// tables 17 and 18 are added to it. The whole set goes to the printer. When the info table
        /// has no rows, the "E01" message is returned instead of a report.
        /// </summary>
        public string GStR9Display()
        {
            string strReturn = "";
            GstReporting.clsgstprint clsLedgerprint = new GstReporting.clsgstprint();
            DataSet dsData = GetPinfoData();
            DataTable dt9C = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID,HandlerCommon.Finyear)
                .FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@recalc",
                1, HandlerCommon.codeno, 0).Tables[0];
            dt9C.TableName = "GSTR9";
            // Tables[0] is the tblgInfo table built by GetPinfoData, so the report needs the
            // client's GST info row to exist.
            if (dsData.Tables[0].Rows.Count > 0)
            {
                Coffice objCoffice = new Coffice();
                string ComName = objCoffice.GetClientDetailDro("Name", HandlerCommon.codeno, 0)["Name"].ToString();



                GSTRJson.GSTR9 gstr9 = new GSTRJson.GSTR9(GSTExtLib.DB.ID, HandlerCommon.Finyear, HandlerCommon.codeno);
                DataSet dsAnnex = gstr9.LoadAnnexure(HandlerCommon.codeno, 17, "1", "", "9");
                DataSet dsAnnex1 = gstr9.LoadAnnexure(HandlerCommon.codeno, 18, "1", "", "9");
                DataTable dt17 = new DataTable("tbl17"), dt18 = new DataTable("tbl18");
                // If an annexure has no "annexdb" table, an empty table with the expected name is
                // added instead. The printer then always receives tbl17 and tbl18.
                if (dsAnnex.Tables.Contains("annexdb"))
                {
                    dt17 = dsAnnex.Tables["annexdb"];
                    dt17.TableName = "tbl17";
                }


                if (dsAnnex1.Tables.Contains("annexdb"))
                {
                    dt18 = dsAnnex1.Tables["annexdb"];
                    dt18.TableName = "tbl18";
                }


                // A DataTable that already belongs to another DataSet cannot be added to a second
                // one, so copies are added.
                dsData.Tables.Add(dt9C.Copy());
                dsData.Tables.Add(dt17.Copy());
                dsData.Tables.Add(dt18.Copy());


                EvraNia.CommFunctions.dataConnSQL c = new EvraNia.CommFunctions.dataConnSQL();
                // The return filing master keys the year as a range. For example, Finyear 2023
                // gives "2023-2024".
                var finyr = HandlerCommon.Finyear.ToString() + "-" + Convert.ToString(HandlerCommon.Finyear + 1);
                // Single quotes in the client code are doubled so the value stays inside the
                // quoted SQL literal.
                string safeCodeNo = (HandlerCommon.codeno ?? "").Replace("'", "''");
                var filingdate = c.ExecSclrQryText("select top 1 filingdate from tblReturnFilingMaster where codeno = '" + safeCodeNo + "' and formno = 'GSTR9'  and yr = '" + finyr + "'");
                // The filing date is set on the printer only when a row was found. Otherwise the
                // printer keeps its own default.
                if (filingdate.Trim() != "")
                {
                    clsLedgerprint.setfilingdateGSTR9 = filingdate;
                }

                // The template is clt.rtf in the WordReport folder resolved relative to the
                // current request path.
                strReturn = clsLedgerprint.print_GSTR9(HttpContext.Current.Server.MapPath(".\\WordReport") + "\\clt.rtf", dsData, HandlerCommon.Finyear, ComName, HandlerCommon.codeno);
            }
            else
                strReturn = "E01 There is no record available to print";

            return strReturn;
        }
        /// <summary>
        /// Works like GStR9Display but adds only one table. That table, GSTR9A, comes from
        /// usp_Gst_GSTR9 with query type 11 and form type "9A".
        /// </summary>
        public string GStR9ADisplay()
        {
            string strReturn = "";
            GstReporting.clsgstprint clsLedgerprint = new GstReporting.clsgstprint();
            DataSet dsData = GetPinfoData();
            DataTable dtAnx9A = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, HandlerCommon.Finyear)
                .FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType",
                11, HandlerCommon.codeno, "9A").Tables[0];
            dtAnx9A.TableName = "GSTR9A";
            if (dsData.Tables[0].Rows.Count > 0)
            {
                Coffice objCoffice = new Coffice();
                string ComName = objCoffice.GetClientDetailDro("Name", HandlerCommon.codeno, 0)["Name"].ToString();
                dsData.Tables.Add(dtAnx9A.Copy());
                strReturn = clsLedgerprint.print_GSTR9A(HttpContext.Current.Server.MapPath(".\\WordReport") + "\\clt.rtf", dsData, HandlerCommon.Finyear, ComName, HandlerCommon.codeno);
            }
            else
                strReturn = "E01 There is no record available to print";

            return strReturn;
        }
        /// <summary>
        /// Builds the client GST info table and returns it in a new DataSet as its only table. That
        /// table is tblgInfo from usp_gst_ginfo, with an AddrDetail column added when it has rows.
        /// </summary>
        private DataSet GetPinfoData()
        {

            int syear = 0;
            DataTable pmina = new Coffice().GetClientDetailDro("Name", HandlerCommon.codeno, syear).Table.Copy();
            pmina.TableName = "pmnam";

            DataTable dtGSTR9 = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, HandlerCommon.Finyear)
                .FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@recalc",
                1, HandlerCommon.codeno, 0).Tables[0];


            string GetInfoQuery = "usp_gst_ginfo"; ;

            DataTable pmgst = new DataTable("tblgInfo");
            using (System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(conn))
            {
                cn.Open();
                System.Data.SqlClient.SqlCommand cmd8 = new System.Data.SqlClient.SqlCommand(GetInfoQuery, cn);
                cmd8.CommandType = CommandType.StoredProcedure;
                cmd8.Parameters.Add("@QryType", "GETALLDATA");
                cmd8.Parameters.Add("@codeno", HandlerCommon.codeno);
                cmd8.Parameters.Add("@AssYear", HandlerCommon.Finyear);

                // The @status parameter is added only when the client detail lookup returned a
                // row. Otherwise the procedure runs without it.
                if (pmina.Rows.Count > 0)
                    cmd8.Parameters.Add("@status", pmina.Rows[0]["statu"].ToString());
                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd8);
                pmgst = GSTExtLib.Sql.SqlManager.GetDataTable(da);
                cn.Close();
            }

            DataTable dtCnty = new DataTable("tblcntry");
            using (System.Data.SqlClient.SqlConnection cn7 = new System.Data.SqlClient.SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.OfficeDB, 0)))
            {
                cn7.Open();

                System.Data.SqlClient.SqlCommand cmd7 = new System.Data.SqlClient.SqlCommand("Select * From tbl_co_CountryList Order By CountryName", cn7);
                System.Data.SqlClient.SqlDataAdapter da7 = new System.Data.SqlClient.SqlDataAdapter(cmd7);
                dtCnty = GSTExtLib.Sql.SqlManager.GetDataTable(da7);
                cn7.Close();
            }
            var dtstat = new DataTable("tblstate");
            System.Globalization.TextInfo textInfo = new System.Globalization.CultureInfo("en-US", false).TextInfo;
            dtstat = GSTExtLib.Utility.Util.GetGstStateList().Tables[0].Copy();
            dtstat.AcceptChanges();
            // State names are lower-cased and then title-cased. For example, "ANDHRA PRADESH"
            // becomes "Andhra Pradesh", since ToTitleCase leaves all-capital words unchanged.
            foreach (DataRow dr in dtstat.Rows)
                dr["StateName"] = textInfo.ToTitleCase(dr["StateName"].ToString().ToLower());
            dtstat.AcceptChanges();

            DataTable pmadd = new EvraNia.Function.Function().GetClientMultiAdd(HandlerCommon.codeno).Copy();
            pmadd.TableName = "pmadd";
            pmadd.Columns.Add("AddressId_Type");
            // Each address row gets a composite key of type and id joined by "~". For example,
            // AddressTyp "1" and Id "5" give "1~5".
            for (int i = 0; i < pmadd.Rows.Count; i++)
                pmadd.Rows[i]["AddressId_Type"] = pmadd.Rows[i]["AddressTyp"].ToString().Trim() + "~" + pmadd.Rows[i]["Id"].ToString().Trim();

            // Only the first info row gets an address. An AddressId or AddressType that does not
            // parse falls back to 0 for the lookup.
            if (pmgst.Rows.Count > 0)
            {
                string add = "";
                int AddId = 0;
                int AddrType = 0;

                int.TryParse(pmgst.Rows[0]["AddressId"].ToString(), out AddId);
                int.TryParse(pmgst.Rows[0]["AddressType"].ToString(), out AddrType);
                add = GetAddressDetailByCode(AddId, AddrType);
                pmgst.Columns.Add("AddrDetail");
                pmgst.Rows[0]["AddrDetail"] = add;
            }

            DataSet ds1 = new DataSet() { Tables = { pmgst } };

            ds1.AcceptChanges();
            return ds1;
        }
        /// <summary>
        /// Joins the non-blank address parts in a fixed order, each followed by ", ". It returns an
        /// empty string when no address row is found.
        /// </summary>
        private string GetAddressDetailByCode(int AddId, int AddrType)
        {
            string addr = "";


            DataRow dr = new Coffice().GetClientDetailAddressDro("Address", HandlerCommon.codeno, AddId, AddrType);
            if (dr == null)
                return addr;


            System.Globalization.TextInfo myTI = new System.Globalization.CultureInfo("en-US", false).TextInfo;


            if (dr["flatno"].ToString().Trim() != "")
                addr = addr + dr["flatno"].ToString().Trim() + ", ";
            if (dr["hno"].ToString().Trim() != "")
                addr = addr + dr["hno"].ToString().Trim() + ", ";
            if (dr["bunm"].ToString().Trim() != "")
                addr = addr + dr["bunm"].ToString().Trim() + ", ";
            if (dr["street"].ToString().Trim() != "")
                addr = addr + dr["street"].ToString().Trim() + ", ";
            if (dr["area"].ToString().Trim() != "")
                addr = addr + dr["area"].ToString().Trim() + ", ";
            if (dr["postoffice"].ToString().Trim() != "")
                addr = addr + dr["postoffice"].ToString().Trim() + ", ";
            if (dr["taluka"].ToString().Trim() != "")
                addr = addr + dr["taluka"].ToString().Trim() + ", ";
            // City and state are title-cased and also written back into the fetched row, not only
            // into the returned text.
            if (dr["city"].ToString().Trim() != "")
            {
                dr["city"] = myTI.ToTitleCase(dr["city"].ToString().Trim().ToLower());
                addr = addr + myTI.ToTitleCase(dr["city"].ToString().Trim().ToLower()) + ", ";
            }
            if (dr["district"].ToString().Trim() != "")
                addr = addr + dr["district"].ToString().Trim() + ", ";
            if (dr["pin"].ToString().Trim() != "")
                addr = addr + dr["pin"].ToString().Trim() + ", ";
            // A state value of "0" is treated as no state and left out.
            if ((dr["state"]).ToString().Trim() != "" && dr["state"].ToString().Trim() != "0")
            {
                dr["state"] = myTI.ToTitleCase(dr["state"].ToString().Trim().ToLower());
                addr = addr + myTI.ToTitleCase(dr["state"].ToString().Trim().ToLower());
            }

            // Removes the trailing ", " left when state is absent. For example, "12, Pune, "
            // becomes "12, Pune". When state is present the text ends with it and no trimming
            // happens.
            if (addr.Trim() != "" && addr.Substring(addr.Length - 2, 1).Trim() == ",")
                addr = addr.Substring(0, addr.Length - 2);

            return addr;
        }
        #endregion
        #region 
        /// <summary>
        /// Prepares a GSTR-2B mail with the given file attached, stores the mail object in session
        /// under "Co_Mail", and redirects to the Gstr_2B page. That page reads the mail object from
        /// the session.
        /// </summary>
        private void GSTR2BSendMail(string file, string fileName)
        {

            var fileContent = System.IO.File.ReadAllBytes(file);
            var requestUrl = "~/BrineVik/Gstr_2B.htm";
            if (fileContent != null)
            {
                var mailExcel = new EvraNia.CoMailer.MailUtil(HandlerCommon.codeno);
                mailExcel.Subject = Compname + " : GSTR 2B Excel File";
                mailExcel.Header = "Dear Sir/Madam,";
                mailExcel.Body = "";
                mailExcel.Footer = "By BrineVik";
                mailExcel.AddFile(fileContent, fileName);
                mailExcel.MailFrom = "BrineVik";
                // The mail object must be in session before Redirect, because the redirect leaves
                // this request.
                HttpContext.Current.Session["Co_Mail"] = mailExcel;
                mailExcel.Redirect(requestUrl, requestUrl, -1, "");
            }
        }
        #endregion
        #endregion
    }
}
