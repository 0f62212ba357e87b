/*
 * Writes rows flagged as invalid back into a per-client Excel workbook, bulk-loads XML snapshots
 * of HSN summary, ITC and document-issued data into SQL Server, and runs the stored procedures
 * that follow each load. The invalid-data path has a fixed order: createInvalidXLFile copies a
 * blank template to a name built from supply type, code, period and year, and then each
 * filldatainexcel call writes one sheet into that copy. The filldatainexcel calls skip all writing
 * when that copy does not exist. On the load side, filldocissuetemptabl writes a
 * docissue_<code>.txt XML file that bulkinsertDocissue_byxml later reads back, and the HSN and ITC
 * files are read in the same way. Stored-procedure calls share the dicParam, strParm, lpi and
 * dcngst fields, so each call rebuilds them before use.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using ImportExportLibrary;
using HtmlAgilityPack;
using System.IO;
using System.Data.OleDb;
using System.Xml;
using GSTRJson;
using GSTExtLib;
#endregion

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {

        /// <summary>
        /// Passes isGovTemp as false to the full overload.
        /// </summary>
        public void remveinvalidenteries_amd(DataTable tbl1, DataTable tblvoucher, DataTable tblinventory,
       string sheetName, string supplytype, string codeno, string Period, string Year)
        {
            remveinvalidenteries_amd(tbl1, tblvoucher, tblinventory, sheetName, supplytype, codeno, Period, Year, false);
        }
        /// <summary>
        /// Only tbl1 is read here. Its rows with isNotValid equal to '1' are written to the sheet
        /// named sheetName in the invalid-data workbook.
        /// </summary>
        public void remveinvalidenteries_amd(DataTable tbl1, DataTable tblvoucher, DataTable tblinventory,
        string sheetName, string supplytype, string codeno, string Period, string Year, bool isGovTemp)
        {
            // The filter is set on tbl1's own DefaultView, not on a copy, so the table's default
            // view stays filtered after this method returns.
            DataView dvrerr = tbl1.DefaultView;
            dvrerr.RowFilter = "isNotValid='1'";
            if (dvrerr.Count > 0)
            {
                filldatainexcel(sheetName, dvrerr, supplytype, codeno, Period, Year, isGovTemp);
            }
        }
        /// <summary>
        /// Deletes one voucher, found by number, from the voucher table, along with all of its
        /// ledger and inventory rows that share its VOUCHER_Id.
        /// </summary>
        private void removeoneinvlidenteries(DataTable tblvoucher, DataTable tblledger, DataTable tblinventory,
            string sheetName, string voucherno)
        {
            // Only sets this flag. Any later effect comes from code that reads the flag.
            isRemoveInvlidRow = true;
            DataView dvvoucher = tblvoucher.DefaultView;
            // For cdnr and cdnur sheets the match is narrowed to Credit Note and Debit Note
            // vouchers. Single quotes in the number are doubled so they stay literal inside the
            // filter expression, for example O'1 becomes O''1.
            if (sheetName == "CRDRNOTE")
            {
                dvvoucher.RowFilter = "VOUCHERNUMBER='" + voucherno + "'";
            }
            else if (sheetName == "cdnr" || sheetName == "cdnur")
            {
                dvvoucher.RowFilter = "VOUCHERNUMBER='" + voucherno.Replace("'", "''") + "' and " +
                    "VoucherTypeName in ('Credit Note','Debit Note')";
            }
            else
            {
                dvvoucher.RowFilter = "VOUCHERNUMBER='" + voucherno.Replace("'", "''") + "'";
            }
            // If VOUCHER_Id does not parse as an int, voucherId stays 0 and the Select calls below
            // look for VOUCHER_Id=0.
            int voucherId=0;
            if (dvvoucher.Count > 0)
            {
                // Only the first matching voucher is removed. If several vouchers share the
                // number, the others remain.
                int.TryParse(dvvoucher[0]["VOUCHER_Id"].ToString(), out voucherId);
                DataRow[] drs;
                // The row is looked up again through Select by id, so the removal works on the
                // table itself rather than on the filtered view.
                drs = tblvoucher.Select("VOUCHER_Id=" + voucherId.ToString());
                tblvoucher.Rows.Remove(drs[0]);
                // Rows are gathered with Select into an array before removal, so removing them
                // does not change the collection being looped over.
                drs = tblledger.Select("VOUCHER_Id=" + voucherId.ToString());
                foreach (DataRow drldg in drs)
                {
                    tblledger.Rows.Remove(drldg);
                }
                drs = tblinventory.Select("VOUCHER_Id=" + voucherId.ToString());
                foreach (DataRow drinv in drs)
                {
                    tblinventory.Rows.Remove(drinv);
                }
            }
        }
        /// <summary>
        /// Passes isGovTemp as false to the full overload.
        /// </summary>
        private void remveinvalidenteries(DataTable tbl1, DataTable tblvoucher, DataTable tblledger, DataTable tblinventory,
            string sheetName, string supplytype, string codeno, string Period, string Year)
        {

            remveinvalidenteries(tbl1, tblvoucher, tblledger, tblinventory, sheetName, supplytype, codeno, Period, Year, false);
        }
        private void remveinvalidenteries(DataTable tbl1, DataTable tblvoucher, DataTable tblledger, DataTable tblinventory,
       string sheetName, string supplytype, string codeno, string Period, string Year,bool isGovTemp)
        {
            DataView dvrerr = tbl1.DefaultView;
            // As in the _amd overload, the filter stays on tbl1.DefaultView after the call.
            dvrerr.RowFilter = "isNotValid='1'";

            if (dvrerr.Count > 0)
            {
                filldatainexcel(sheetName, dvrerr, supplytype, codeno, Period, Year, isGovTemp);
            }
        }
        /// <summary>
        /// Returns the full path of the invalid-data workbook without creating the file. For
        /// example, supplytype "out", codeno "A1", Period "05" and Year "7" give
        /// excelFiles/GSTR1_InvalidData_A1_05_7.xls.
        /// </summary>
        public string getInvalidXLFile(string supplytype, string codeno, string Period, string Year)
        {
            string error = "";
            string strFormat = ".xls";
            // Creates the excelFiles folder if it is missing, so the returned path always points
            // into an existing folder.
            string invaliddata = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!System.IO.Directory.Exists(invaliddata))
            {
                System.IO.Directory.CreateDirectory(invaliddata);
            }
            // For any supplytype other than "out" or "in", the file name stays empty and the path
            // returned is the folder itself.
            if (supplytype == "out")
            {
                error = "GSTR1_InvalidData_" + codeno + "_" + Period + "_" + Year + strFormat;
            }
            else if (supplytype == "in")
            {
                error = "GSTR2_InvalidData_" + codeno + "_" + Period + "_" + Year + strFormat;
            }
            invaliddata = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + error);

            return invaliddata;
        }
        private void createInvalidXLFile(string supplytype, string codeno, string Period, string Year)
        {
            createInvalidXLFile(supplytype, codeno, Period, Year,false);
        }
        /// <summary>
        /// Must run before any filldatainexcel call, because those calls write only into a workbook
        /// that already exists. This method chooses a template, removes any old output file, and
        /// copies the template to the output name.
        /// </summary>
        private void createInvalidXLFile(string supplytype, string codeno, string Period, string Year,bool isGovTemp)
        {
            string OrgFormatXL = "";
            string error="";
            string strFormat = ".xls";
            string destXLPath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!System.IO.Directory.Exists(destXLPath)) {
                System.IO.Directory.CreateDirectory(destXLPath);
            }
            // Outward supply uses the GSTR1 output name. Its template is GSTR_Exp.xls, or
            // GSTR1_GSTIN_Exp.xls when isGovTemp is true.
            if (supplytype == "out")
            {
                error = "GSTR1_InvalidData_" + codeno + "_" + Period + "_" + Year + strFormat;
                OrgFormatXL = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR_Exp.xls");
                if (isGovTemp) {
                    OrgFormatXL = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR1_GSTIN_Exp.xls");
                }

            }
            else if (supplytype == "in")
            {
                error = "GSTR2_InvalidData_" + codeno + "_" + Period + "_" + Year + strFormat;
                // For inward supply, Period must parse as an int or Convert throws. Periods up to
                // 13 use the GSTR2 templates, and larger values such as 14 use the GSTR4
                // templates. The output name still starts with GSTR2 in both cases.
                if (Convert.ToInt32(Period) <= 13)
                {
                    OrgFormatXL = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR2_Exp.xls");
                    if (isGovTemp)
                    {
                        OrgFormatXL = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR2_GSTIN_Exp.xls");
                    }
                }
                else {
                    OrgFormatXL = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR4_Exp.xls");
                    if (isGovTemp) {
                        OrgFormatXL = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR4_GSTIN.xls");
                    }
                }
            }
            destXLPath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + error);
            // Normal attributes are set first so that a read-only file from an earlier run can
            // still be deleted.
            if (System.IO.File.Exists(destXLPath)) {
                System.IO.File.SetAttributes(destXLPath, FileAttributes.Normal);
                System.IO.File.Delete(destXLPath);
            }
            // MapPath never returns an empty string, so in practice the copy depends on a template
            // having been chosen. When supplytype is unrecognised, nothing is copied.
            if (destXLPath != "" && OrgFormatXL != "")
            {

                System.IO.File.Copy(OrgFormatXL, destXLPath, true);
            }
        }
        /// <summary>
        /// Writes invalid rows from tbl1 (invoices) and tbl3 (credit and debit notes) to sheets
        /// chosen by _lpSupplyType. Inward rows go to the RCMSEZIMP sheets.
        /// </summary>
        private void fillduplicaterecordinxl_gstemp_new(string codeno, string Period, string Year, DataTable tbl1,
            DataTable  tbl3,string _lpSupplyType)
        {
            // Filtering works on a copy, so the callers' tables and their default views are left
            // unchanged.
            DataView dvrerr = tbl1.Copy().DefaultView;
            // When the isNotValid column is missing, no filter is applied and every row in the
            // table is written. isnull makes DBNull compare as an empty string, so those rows are
            // excluded when the column exists.
            if (tbl1.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                if (_lpSupplyType == "out")
                {
                    // The supply type is passed as a literal here, but the notes sheet below
                    // passes _lpSupplyType as received. That argument decides which workbook file
                    // name is used.
                    filldatainexcel("Outward Supply", dvrerr, "out", codeno, Period, Year);
                }
                else
                {
                    filldatainexcel("RCMSEZIMP", dvrerr, "in", codeno, Period, Year);

                }
            }


            dvrerr = tbl3.Copy().DefaultView;
            if (tbl3.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                if (_lpSupplyType == "out")
                {
                    filldatainexcel("CRDRNOTE", dvrerr, _lpSupplyType, codeno, Period, Year);
                }
                else
                {
                    filldatainexcel("CRDR_RCMSEZIMP", dvrerr, _lpSupplyType, codeno, Period, Year);

                }
            }
        }
        /// <summary>
        /// Works like the _new variant, but reads the supply type from the _SupplyType field.
        /// Inward invoices go to the Inward Supply sheet, and notes go to the CRDRNOTE sheet for
        /// both supply types.
        /// </summary>
        private void fillduplicaterecordinxl_gstemp(string codeno, string Period, string Year, DataTable tbl1,
            DataTable tbl3) {
            DataView dvrerr = tbl1.Copy().DefaultView;
            if (tbl1.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                if (_SupplyType == "out")
                {
                    filldatainexcel("Outward Supply", dvrerr, "out", codeno, Period, Year);
                }
                else
                {
                    filldatainexcel("Inward Supply", dvrerr, "in", codeno, Period, Year);

                }
            }


            dvrerr = tbl3.Copy().DefaultView;
            if (tbl3.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                filldatainexcel("CRDRNOTE", dvrerr, _SupplyType, codeno, Period, Year);
            }
        }
        /// <summary>
        /// Writes invalid rows from five tables into the b2b, b2cl, cdnr, cdnur and exp sheets of
        /// the government-format workbook. Each table is filtered on its own copy, as in the
        /// methods above.
        /// </summary>
        private void fillduplicaterecordinxl_govtemp(string codeno,string Period,string Year,DataTable tbl1b2b, DataTable tbl2b2cl, DataTable tbl4cdnr,DataTable tbl5cdnur,DataTable tbl6exp) {
            DataView dvrerr = tbl1b2b.Copy().DefaultView;
            if (tbl1b2b.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                // Only the b2b rows are ordered by InvNo before writing. The other sheets keep
                // their source order.
                dvrerr.Sort = "InvNo";
                filldatainexcel("b2b", dvrerr, _SupplyType, codeno, Period, Year,true);
            }
            dvrerr = tbl2b2cl.Copy().DefaultView;
            if (tbl2b2cl.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                filldatainexcel("b2cl", dvrerr, _SupplyType, codeno, Period, Year, true);
            }
            dvrerr = tbl4cdnr.Copy().DefaultView;
            if (tbl4cdnr.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                filldatainexcel("cdnr", dvrerr, _SupplyType, codeno, Period, Year, true);
            }
            dvrerr = tbl5cdnur.Copy().DefaultView;
            if (tbl5cdnur.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                filldatainexcel("cdnur", dvrerr, _SupplyType, codeno, Period, Year, true);
            }
            dvrerr = tbl6exp.Copy().DefaultView;
            if (tbl6exp.Columns.Contains("isNotValid"))
            {
                dvrerr.RowFilter = "isnull(isNotValid,'')='1'";
            }
            if (dvrerr.Count > 0)
            {
                filldatainexcel("exp", dvrerr, _SupplyType, codeno, Period, Year, true);
            }

        }
        /// <summary>
        /// Defaults isGovTemp to false and the start row to 0, which means the sheet-based default
        /// is used.
        /// </summary>
        private void filldatainexcel(string sheetName, DataView dvrerr, string supplytype, string codeno, string Period, string Year) {
            filldatainexcel(sheetName, dvrerr, supplytype, codeno, Period, Year, false);
        }
        private void filldatainexcel(string sheetName, DataView dvrerr, string supplytype, string codeno, string Period, string Year,bool isGovTemp)
        {
            filldatainexcel(sheetName, dvrerr, supplytype, codeno, Period, Year, isGovTemp, 0);
        }
        /// <summary>
        /// Turns the view into a table, removes bookkeeping columns, adds spacer columns where the
        /// template needs them, and writes the result into one sheet of the invalid-data workbook.
        /// </summary>
        private void filldatainexcel(string sheetName, DataView dvrerr, string supplytype, string codeno, string Period, string Year,bool isGovTemp,int rowstartfrm)
        {
            string strFormat = ".xls";

            string formatfileName="";
            if (supplytype == "out")
            {
                formatfileName = "GSTR1_InvalidData_" + codeno + "_" + Period + "_" + Year + strFormat;
            }
            if(supplytype=="in")
            {
             formatfileName = "GSTR2_InvalidData_" + codeno + "_" + Period + "_" + Year + strFormat;   
            }
          
            // The file name is built the same way as in createInvalidXLFile, so both must use the
            // same supplytype, codeno, Period and Year values.
            string destXLPath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + formatfileName);

            // If the workbook was never created, the method does nothing and no error is raised.
            if (System.IO.File.Exists(destXLPath))
            {
                ExcelLib invalid = new ExcelLib();
                DataTable ttt = dvrerr.ToTable().Copy();
                // Data starts at row 4 by default, or at row 3 for the b2cs sheet outside
                // government mode. Any rowstartfrm greater than zero overrides both, so a value of
                // 6 writes from row 6.
                int rowstartat = 4;
                if (!isGovTemp && sheetName == "b2cs")
                    rowstartat = 3;

                if (rowstartfrm > 0)
                    rowstartat = rowstartfrm;

                // Columns such as Client_Id, FinYear, Period, RowIndex and supplytype are
                // bookkeeping columns (filldocissuetemptabl fills the same set). They are removed
                // so that the remaining columns line up with the template's columns.
                if ((ttt.Columns.Contains("isNotValid")))
                {
                    ttt.Columns.Remove("isNotValid");
                }
                if ((ttt.Columns.Contains("Client_Id")))
                {
                    ttt.Columns.Remove("Client_Id");
                }
                if ((ttt.Columns.Contains("FinYear")))
                {
                    ttt.Columns.Remove("FinYear");
                }
                if ((ttt.Columns.Contains("Period")))
                {
                    ttt.Columns.Remove("Period");
                }
                if ((ttt.Columns.Contains("supplytype")))
                {
                    ttt.Columns.Remove("supplytype");
                }
                if ((ttt.Columns.Contains("RowIndex")))
                {
                    ttt.Columns.Remove("RowIndex");
                }
                // The blnkrt column is always removed. For some sheets an empty blnkcol1 is then
                // inserted right after a named column. For example, on cdnr with NoteType at
                // ordinal 5, blnkcol1 goes to ordinal 6.
                if ((ttt.Columns.Contains("blnkrt")))
                {
                    int addBlankrtPos = -1;
                    ttt.Columns.Remove("blnkrt");
                    // Sheet names are compared in lower case here, but exactly in the other checks
                    // in this method.
                    if (sheetName.ToLower() == "b2csa")
                    {
                        addBlankrtPos =  ttt.Columns["OrgMonth"].Ordinal + 1;
                    }
                    else if (sheetName.ToLower() == "cdnr" || sheetName.ToLower() == "cdnra" || sheetName.ToLower() == "cdnura")
                    {
                        addBlankrtPos =  ttt.Columns["NoteType"].Ordinal+1;
                    }
                    else if (sheetName.ToLower() == "cdnur")
                    {
                        addBlankrtPos =  ttt.Columns["InvDate"].Ordinal+1;
                    }
                    if (addBlankrtPos >= 0) {
                        ttt.Columns.Add("blnkcol1", typeof(System.String)).SetOrdinal(addBlankrtPos);
                    }
                    
                }
                // The GSTIN sheet is written with a start of 0 and a last argument of 1. Every
                // other sheet is written from rowstartat with 0.
                if (sheetName == "GSTIN")
                {
                    invalid.FillTableInExcel(destXLPath, ttt, "GSTIN", 0, 1);
                }
                else
                {
                    if (isGovTemp)
                    {
                        // In government mode, outward b2b and cdnr rows that lack a recname column
                        // get an empty one at position 1, which shifts the later columns one place
                        // to the right.
                        if (sheetName == "b2b" || sheetName == "cdnr") {
                            if (supplytype == "out" && (!ttt.Columns.Contains("recname")))
                            {
                                ttt.Columns.Add("recname", typeof(System.String)).SetOrdinal(1);
                                
                            }

                        }
                    }
                    invalid.FillTableInExcel(destXLPath, ttt, sheetName, rowstartat, 0);
                }
            }
        }

        /// <summary>
        /// Loads the saved HSN summary XML for the current _CodeNo into tbl_gst_hsnwissumry and
        /// then runs the HSN validation procedure. Nothing happens if the file is missing.
        /// </summary>
        public void bulkinsertHSN_byxml(ExecutionSource src)
        {
            string folderpath_log = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!System.IO.Directory.Exists(folderpath_log))
            {
                System.IO.Directory.CreateDirectory(folderpath_log);
            }
            DataSet dsx = new DataSet();
            // The file name depends only on _CodeNo, so a later save for the same code replaces
            // the earlier one.
            string hsn_file = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/HSN_" + _CodeNo + ".txt");
            if (System.IO.File.Exists(hsn_file))
            {
                // The whole file is read into memory first, so the file on disk is not held open
                // while the XML is parsed.
                using (System.IO.MemoryStream fsLocal = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(hsn_file)))
                {
                    using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(fsLocal))
                    {
                        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                        // DTDs are prohibited, so a file containing a DOCTYPE fails in ReadXml
                        // instead of being processed.
                        reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                        dsx.ReadXml(reader);
                    }
                }
                // _Year must parse as an int. It selects the connection string that is used.
                string constr = new EvraNia.Function.Function().GetDatabaseString(DB.ID, System.Convert.ToInt32(_Year));
                #region bulk insert
                // Only the first table in the DataSet is loaded, so the XML must produce at least
                // one table.
                bulkinsertdatainvoucherledgerinv(constr, dsx.Tables[0], "tbl_gst_hsnwissumry");
                
                #endregion
                // Uses the overload with action "validate_xldata". Whether it runs depends on the
                // current _isNotAutoHSN value.
                validatehsnsummary(_CodeNo, _Period, _Year, _SupplyType, constr, src);
            }
        }
        /// <summary>
        /// Replaces the stored ITC data for the current code and period with the contents of
        /// ITCR_&lt;code&gt;.txt.
        /// </summary>
        public void bulkinsertITCR_byxml(ExecutionSource src)
        {
            string folderpath_log = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!System.IO.Directory.Exists(folderpath_log))
            {
                System.IO.Directory.CreateDirectory(folderpath_log);
            }
            DataSet dsx = new DataSet();
            string ITCR_file = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/ITCR_" + _CodeNo + ".txt");
            if (System.IO.File.Exists(ITCR_file))
            {
                using (System.IO.MemoryStream fsLocal = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(ITCR_file)))
                {
                    using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(fsLocal))
                    {
                        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                        reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                        dsx.ReadXml(reader);
                    }
                }
                string constr = new EvraNia.Function.Function().GetDatabaseString(DB.ID, System.Convert.ToInt32(_Year));
                dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, System.Convert.ToInt32(_Year));
                // Period 13 is stored under _AnnPeriodXL instead, and the delete below uses that
                // same value.
                string ltpd = _Period.ToString();
                if (_Period == "13")
                {
                    ltpd = _AnnPeriodXL.ToString();
                }
                // Existing rows for this code and period are deleted first, so running the import
                // again replaces the data instead of duplicating it. The delete and the bulk
                // insert use separate connections and are not in one transaction.
                string exec = "delete from tbl_gst_ITCRevCrd_NEW where codeno=@codeno  and Period=@period";
                using (SqlConnection con = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(exec, con))
                    {
                        cmd.Parameters.AddWithValue("@codeno", _CodeNo ?? "");
                        cmd.Parameters.AddWithValue("@period", ltpd);
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
                #region bulk insert
                bulkinsertdatainvoucherledgerinv(constr, dsx.Tables[0], "tbl_gst_ITCRevCrd_NEW");
                #endregion
            }
        }
        /// <summary>
        /// Each entry of oo is a "source,destination" pair. For example, "InvNo,inv_no" maps InvNo
        /// to inv_no. Every entry needs a comma, and entries with an empty first part are skipped.
        /// </summary>
        public void BulkInsert_common(string constr, DataTable b2b, string[] oo, string DestinationTableName)
        {
            if (b2b.Rows.Count > 0)
            {
                using (System.Data.SqlClient.SqlBulkCopy bulkCopy = new SqlBulkCopy(constr))
                {
                    foreach (string a in oo)
                    {
                        string[] g = a.Split(',');
                        if (g[0].ToString().Length > 0)
                        {
                            bulkCopy.ColumnMappings.Add(g[0], g[1]);
                        }
                    }
                    bulkCopy.DestinationTableName = DestinationTableName;
                    // BulkCopyTimeout is given in seconds. A batch size of 100 sends rows to the
                    // server in groups of 100.
                    bulkCopy.BulkCopyTimeout = 10000;
                    bulkCopy.BatchSize = 100;
                    bulkCopy.WriteToServer(b2b);
                    bulkCopy.Close();
                }

            }
            // The 500 ms pause runs even when the table is empty and nothing is copied.
            System.Threading.Thread.Sleep(500);
        }
        /// <summary>
        /// Maps every column to a destination column of the same name, leaving out any column whose
        /// lower-case name contains one of the listed substrings. The destination table must have a
        /// column for each remaining name.
        /// </summary>
        public void bulkinsertdatainvoucherledgerinv(string consString, DataTable tbl, string DestinationTableName)
        {
            // The copy object is declared outside the using block so that the catch block can
            // still pass it to getBcpcolname.
            SqlBulkCopy bulkCopy = null;
            try
            {
                using (bulkCopy = new SqlBulkCopy(consString))
                {
                    // The match is a substring match. For example, "ErrorMsg" and "TaxColumn2" are
                    // both skipped, along with any name containing isnotvalid,
                    // advanceadjustmentvalue, the four _tally names, or blankrt_.
                    foreach (DataColumn cl in tbl.Columns) {
                        if (!cl.ColumnName.ToString().ToLower().Contains("column") && !cl.ColumnName.ToString().ToLower().Contains("isnotvalid") && !cl.ColumnName.ToString().ToLower().Contains("error")
                            && !cl.ColumnName.ToString().ToLower().Contains("advanceadjustmentvalue") && !cl.ColumnName.ToString().ToLower().Contains("IGST_Tally".ToLower()) && !cl.ColumnName.ToString().ToLower().Contains("CGST_Tally".ToLower()) && !cl.ColumnName.ToString().ToLower().Contains("SGST_Tally".ToLower()) && !cl.ColumnName.ToString().ToLower().Contains("Cess_Tally".ToLower()) && !cl.ColumnName.ToString().ToLower().Contains("blankrt_".ToLower())) {
                            bulkCopy.ColumnMappings.Add(cl.ColumnName, cl.ColumnName);
                        }
                    }

                    bulkCopy.DestinationTableName = DestinationTableName;
                    bulkCopy.BulkCopyTimeout = 6000;

                    bulkCopy.WriteToServer(tbl);
                    bulkCopy.Close();
                }
            }
            catch (Exception ex)
            {
                // For the column-length error from SqlBulkCopy, getBcpcolname builds a new message
                // from the exception and the copy object, and that message is thrown with the
                // original exception as the inner one.
                if (ex.Message.Contains("Received an invalid column length from the bcp client for colid"))
                {
                    var fli = new Import_comman().getBcpcolname(ex, bulkCopy);

                    throw new Exception(fli, ex);
                }
                // Any other exception is thrown again unchanged.
                throw ex;
            }
        }
        /// <summary>
        /// Reads the docissue_&lt;code&gt;.txt file written by filldocissuetemptabl, then
        /// bulk-loads and posts it. If that method wrote no file because it had no rows, nothing
        /// happens here.
        /// </summary>
        public void bulkinsertDocissue_byxml(ExecutionSource src)
        {
            string folderpath_log = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!System.IO.Directory.Exists(folderpath_log))
            {
                System.IO.Directory.CreateDirectory(folderpath_log);
            }
            DataSet docissue_tbl8 = new DataSet();
            string docissue_file = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/docissue_" + _CodeNo + ".txt");
            if (System.IO.File.Exists(docissue_file))
            {
                using (System.IO.MemoryStream fsLocal = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(docissue_file)))
                {
                    using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(fsLocal))
                    {
                        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                        reader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                        docissue_tbl8.ReadXml(reader);
                    }
                }
                string constr = new EvraNia.Function.Function().GetDatabaseString(DB.ID, System.Convert.ToInt32(_Year));
                bulkinsertDocissue( constr, docissue_tbl8.Tables[0], _CodeNo,_Period,src);
            }
        }
        /// <summary>
        /// Copies the rows into tbl_gst_docissudurtxprd_tran with explicit column mappings. It then
        /// runs the set_docissu_mastrtbldata_xl action for the code and period, and that action
        /// runs even when the table has no rows.
        /// </summary>
        private void bulkinsertDocissue(string consString, DataTable tbl8, string codeNo, string Period,ExecutionSource src)
        {
            if (tbl8.Rows.Count > 0)
            {
                // Client_Id is mapped to the codeno column. Each other mapped column keeps its
                // name, and source columns not listed are not copied.
                using (System.Data.SqlClient.SqlBulkCopy bulkCopy8 = new SqlBulkCopy(consString))
                {
                    //new bulk copy following line is added for column mapping
                    bulkCopy8.ColumnMappings.Add("Client_Id", "codeno");
                    bulkCopy8.ColumnMappings.Add("period", "period");
                    bulkCopy8.ColumnMappings.Add("BranchId", "BranchId");
                    bulkCopy8.ColumnMappings.Add("natureofdocuId", "natureofdocuId");
                    bulkCopy8.ColumnMappings.Add("sno", "sno");
                    bulkCopy8.ColumnMappings.Add("srfrom", "srfrom");
                    bulkCopy8.ColumnMappings.Add("srto", "srto");
                    bulkCopy8.ColumnMappings.Add("totno", "totno");
                    bulkCopy8.ColumnMappings.Add("cancelled", "cancelled");
                    bulkCopy8.ColumnMappings.Add("netissued", "netissued");
                    //end
                    bulkCopy8.DestinationTableName = "tbl_gst_docissudurtxprd_tran";
                    bulkCopy8.BulkCopyTimeout = 1000;
                    bulkCopy8.WriteToServer(tbl8);
                    bulkCopy8.Close();
                }  
            }
            // Parameter names are joined with "~" into strParm, and the values go into s2 in the
            // same enumeration order. For example, this gives "@action~@codeno~@period" with the
            // three values in matching positions.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action", "set_docissu_mastrtbldata_xl");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@period", Period.ToString());
            strParm = "";
            string[] s2 = new string[dicParam.Count];
            this.lpi = 0;
            foreach (KeyValuePair<string, string> kvp in dicParam)
            {
                if (strParm == "")
                {
                    strParm = kvp.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + kvp.Key.ToString();
                }
                s2[this.lpi] = kvp.Value;
                this.lpi = this.lpi + 1;

            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, System.Convert.ToInt32(_Year));
            // dcngst is rebuilt from _Year, not from the connection string passed in.
            dcngst.ExecNonQry("usp_gst_docissudurtxprd", strParm, s2);
        }
         /// <summary>
         /// Prepares the raw document-issued sheet for loading. It fills the bookkeeping columns,
         /// turns the nature-of-document text into an id, numbers rows within each nature, records
         /// row errors, and saves the table as XML for bulkinsertDocissue_byxml.
         /// </summary>
         private DataTable filldocissuetemptabl(DataTable  tbl8, string codeNo,string  Period,string year,string SupplyType) {
             // The columns natureofdocuId and sno are always added, and netissued is added only
             // when the sheet lacks it. Adding a column that already exists throws, so this method
             // can run only once on a given table.
             if (tbl8.Columns.Contains("netissued"))
             {
                 tbl8.Columns.AddRange(new DataColumn[]{new DataColumn("natureofdocuId",typeof(int)),
                    new DataColumn("sno",typeof(int))});
             }
             else {
                 tbl8.Columns.AddRange(new DataColumn[]{new DataColumn("natureofdocuId",typeof(int)),
                    new DataColumn("sno",typeof(int)),new DataColumn("netissued",typeof(decimal))});
            }

         int tmpcnt = 0;
        // The table must already contain Client_Id, FinYear, Period, RowIndex, supplytype,
        // BranchId, srfrom, srto, naturofdocNM, totno and cancelled columns, or these assignments
        // throw.
        foreach (DataRow dr in tbl8.Rows) {
            dr["Client_Id"] = codeNo;
            dr["FinYear"] = year;
                                            dr["Period"] = Period;
                                            dr["RowIndex"] = tmpcnt.ToString();
                                            dr["supplytype"]=SupplyType;
                                            // A DBNull value converts to an empty string here. The
                                            // value is then trimmed so the 16-character checks
                                            // below measure the text without surrounding spaces.
                                            dr["srfrom"] = (dr["srfrom"]??"").ToString();
                                            dr["srto"] = (dr["srto"]??"").ToString();
                                            dr["srfrom"]=dr["srfrom"].ToString().Trim();
                                            dr["srto"]=dr["srto"].ToString().Trim();
                                            dr["BranchId"]=_BranchId.ToString();
                                            String natof = "0";
                                             // The match is made after trimming and converting to
                                             // lower case, and singular and plural spellings count
                                             // as the same. For example, "Debit Note " gives 4,
                                             // and any unmatched text leaves the id at "0".
                                             switch(dr["naturofdocNM"].ToString().Trim().ToLower()){
                                                case "invoices for outward supply":
                                                case "invoice for outward supply":
                                                    natof = "1"; break;
                                                case "invoices for inward supply from unregistered person":
                                                case "invoice for inward supply from unregistered person":
                                                     natof = "2"; break;
                                                case "revised invoice":
                                                     natof = "3"; break;
                                                case "debit note":
                                                     natof = "4"; break;
                                                case "credit note":
                                                     natof = "5"; break;
                                                case "receipt voucher":
                                                     natof = "6"; break;
                                                case "payment voucher":
                                                     natof = "7"; break;
                                                case "refund voucher":
                                                     natof = "8"; break;
                                                case "delivery challan for job work":
                                                     natof = "9"; break;
                                                case "delivery challan for supply on approval":
                                                     natof = "10"; break;
                                                case "delivery challan in case of liquid gas":
                                                     natof = "11"; break;
                                                case "delivery challan in cases other than by way of supply (excluding at s no. 9 to 11)":
                                                case "delivery challan in case other than by way of supply (excluding at s no. 9 to 11)":
                                                     natof = "12"; break;
                                            }
                    dr["natureofdocuId"]=natof;

                    // The last argument is the zero-based row counter plus five. Errors are only
                    // recorded, and the row stays in the table.
                    if (natof == "0") {
                        inserterror("DocumentIssued", "Please enter correct Nature of Document", "Nature of Document", tmpcnt + 5);
                    }
                    // Serial numbers longer than 16 characters are recorded as errors but not cut
                    // short.
                    if (dr["srfrom"].ToString().Trim().Length > 16)
                    {
                        inserterror("DocumentIssued", "Please enter correct Sr. No. from", "Sr. No. from", tmpcnt + 5);
                    }
                    if (dr["srto"].ToString().Trim().Length > 16)
                    {
                        inserterror("DocumentIssued", "Please enter correct Sr. No. to", "Sr. No. to", tmpcnt + 5);
                    }
                    dr["totno"] = checkInt(dr["totno"].ToString());
                    dr["cancelled"] = checkInt(dr["cancelled"].ToString());
                    // A blank netissued is filled with checkInt(totno) minus checkInt(cancelled).
                    // For example, totno 50 and cancelled 2 give the difference of those two
                    // checkInt results.
                    if (dr["netissued"].ToString() == "")
                    {
                        dr["netissued"] = checkInt(dr["totno"].ToString()) - checkInt(dr["cancelled"].ToString());
                    }
                    else
                    {
                        dr["netissued"] = checkInt(dr["netissued"].ToString());
                    }

                    // Later rows still have a null natureofdocuId at this point, so the count
                    // covers only earlier rows and this row. The third "debit note" row therefore
                    // gets sno 3. The filter stays on the table's default view when the method
                    // ends.
                    DataView dv = tbl8.DefaultView;
                    dv.RowFilter = "natureofdocuId=" + natof;
                    if (dv.Count == 0)
                    {
                        dr["sno"] = "1";
                    }
                    else {
                        dr["sno"] = dv.Count.ToString();
                    }
                    tmpcnt++;
                    // Sends a space to the client and flushes once per row, so output reaches the
                    // client while the loop runs.
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }
            // AcceptChanges marks every edited row as unchanged before the table is written out.
            tbl8.AcceptChanges();

            string log_folderpath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!System.IO.Directory.Exists(log_folderpath))
            {
                System.IO.Directory.CreateDirectory(log_folderpath);
            }
            // Any old file for this code is deleted first, so an empty table leaves no file behind
            // for bulkinsertDocissue_byxml to load.
            string docissue_file = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/docissue_" + codeNo + ".txt");
            if (System.IO.File.Exists(docissue_file))
            {
                System.IO.File.Delete(docissue_file);
            }
            if (tbl8.Rows.Count > 0)
            {
                tbl8.WriteXml(docissue_file);
            }
            return tbl8;
        }
        /// <summary>
        /// Uses "E" as the import source.
        /// </summary>
        public void validatehsnsummary(string codeNo, string Period, string year, string  SupplyType, string action) {
            validatehsnsummary(codeNo, Period, year, SupplyType, action,"E");
        }
        /// <summary>
        /// This overload refreshes _CodeNo, _Year and _isNotAutoHSN from the database before
        /// validating. The other overloads rely on whatever value _isNotAutoHSN already holds.
        /// </summary>
        public void validatehsnsummary(string codeNo, string Period, string year, string  SupplyType,string action,string impfor)
        {
            HttpContext.Current.Response.Write(" ");
            HttpContext.Current.Response.Flush();
            this._CodeNo = codeNo;
            this._Year = year;
            // isNotAutoHSN reads the _CodeNo and _Year fields, so they must be set on the two
            // lines above before this call.
            _isNotAutoHSN = isNotAutoHSN(ExecutionSource.Software);
            string constr = new EvraNia.Function.Function().GetDatabaseString(DB.ID, System.Convert.ToInt32(year));
            validatehsnsummary(codeNo, Period, year, SupplyType, constr, action, ExecutionSource.Software, impfor);
            HttpContext.Current.Response.Write(" ");
            HttpContext.Current.Response.Flush();
        }
        public void validatehsnsummary(string codeNo, string Period, string year, string SupplyType,string consString, ExecutionSource src)
        {
            validatehsnsummary(codeNo, Period, year, SupplyType,consString, "validate_xldata", src);
        }
        public void validatehsnsummary(string codeNo, string Period, string year, string  SupplyType,string consString, string action, ExecutionSource src)
        {
            validatehsnsummary(codeNo, Period, year, SupplyType, consString, action, src,"E");
        }
        /// <summary>
        /// Runs usp_gst_HsnWisSmry with the given action, code, period, supply type and source. It
        /// does nothing when _isNotAutoHSN is 1.
        /// </summary>
        public void validatehsnsummary(string codeNo, string Period, string year, string  SupplyType, string consString, string action, ExecutionSource src, string impfor)
        {
            if (this._isNotAutoHSN == 1)
            {
                return;
            }
            // Builds the parameters the same way as in bulkinsertDocissue: keys joined by "~" into
            // strParm, and values in matching positions of s2.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action", action.ToString());
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@period", Period.ToString());
            dicParam.Add("@supply_type", SupplyType.ToString());
            dicParam.Add("@src", impfor.ToString());

            strParm = "";
            string[] s2 = new string[dicParam.Count];
            this.lpi = 0;
            foreach (KeyValuePair<string, string> kvp in dicParam)
            {
                if (strParm == "")
                {
                    strParm = kvp.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + kvp.Key.ToString();
                }
                s2[this.lpi] = kvp.Value;
                this.lpi = this.lpi + 1;

            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, System.Convert.ToInt32(year));
            dcngst.ExecNonQry("usp_gst_HsnWisSmry", strParm, s2);
        }
        /// <summary>
        /// Uses the _CodeNo and _Year fields.
        /// </summary>
        public int isNotAutoHSN(ExecutionSource src)
        {
             return isNotAutoHSN(src,_CodeNo,_Year);
        }
        /// <summary>
        /// Returns the NotAutoHSN setting for the code. It returns 0 when usp_gst_ginfo returns no
        /// rows or the value is not an integer.
        /// </summary>
        public int isNotAutoHSN(ExecutionSource src,string _CodeNo, string _Year)
        {
            string constr = new EvraNia.Function.Function().GetDatabaseString(DB.ID, System.Convert.ToInt32(_Year));
            DataSet ds = new DataSet();
            SqlCommand com = new SqlCommand();
            int isNotAutoHSN = 0;
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@qrytype", "select");
            dicParam.Add("@codeno", _CodeNo);
            strParm = "";
            string[] s2 = new string[dicParam.Count];
            this.lpi = 0;
            foreach (KeyValuePair<string, string> kvp in dicParam)
            {
                if (strParm == "")
                {
                    strParm = kvp.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + kvp.Key.ToString();
                }
                s2[this.lpi] = kvp.Value;
                this.lpi = this.lpi + 1;

            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, System.Convert.ToInt32(_Year));
            ds = dcngst.FillDataset("usp_gst_ginfo", strParm, s2);

            // Only the first row of the first result table is read.
            if (ds.Tables[0].Rows.Count > 0)
            {
                int.TryParse(ds.Tables[0].Rows[0]["NotAutoHSN"].ToString(), out isNotAutoHSN);
            }
            return isNotAutoHSN;
        }
        /// <summary>
        /// Forwards to the eight-argument overload with action "set_docissue_details_auto" and "1"
        /// as the last argument.
        /// </summary>
        public void set_docissue_details_auto(string year, string codeNo, string Period, string SupplyType, ExecutionSource src, string consString)
        {
            set_docissue_details_auto(year, codeNo, Period, SupplyType, src, consString, "set_docissue_details_auto", "1");
        }

    }

}
