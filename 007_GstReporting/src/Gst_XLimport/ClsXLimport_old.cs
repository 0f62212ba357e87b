/*
 * Imports one GST return workbook that is already loaded into the shared resultSet DataSet and
 * stages it for later processing. ImportXL_New takes each sheet through a fixed pipeline: strip
 * the template's header rows, rename columns to internal names, and drop blank rows. It then fills
 * voucher, ledger and inventory tables, bulk-inserts them into tempdb tables, and checks earlier
 * periods for duplicates. Problems collect in the shared tblError table, and once the shared
 * _is1000Error flag is set, the remaining stages are skipped. The remveinvalidenteries helpers
 * report rows flagged isNotValid through filldatainexcel and give the caller back a table without
 * them.
 */
using System;
using System.Data;

namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        /// <summary>
        /// Returns the shared tblError field rather than a new table; this method only adds to it.
        /// resultSet must be filled before the call, because every sheet is read from it. It is set
        /// to null on the way out, so each call needs a freshly loaded workbook. fileExt decides
        /// both how many header rows are removed and which blank-row filter style is used. Period
        /// and year must be numeric strings, since both pass through Convert.ToInt32.
        /// </summary>
        public DataTable ImportXL_New(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear, bool isOldinum, bool isimpExemp, string amdPeriod)
        
        {

            // The arguments are stored on the instance before any other work, where helper methods
            // called later in the run can read them.
            this._Period = Period;
            this._CodeNo = codeNo;
            this._SupplyType = SupplyType;
            this._Year = year;
            this._AmdYear = AmdYear;
            this._isAmmend = isAmmend;
            this._AmdPeriod = amdPeriod;

            // Computed once from the execution source, before any sheet is handled.
            this._isNotAutoHSN = isNotAutoHSN(src);

            this._isAnx1orAnx2 = true;
            
            string error_file;
            // The application log folder is created if it does not exist, so files placed there
            // later have a directory to go into.
            error_file = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (System.IO.Directory.Exists(error_file) == false)
            {
                System.IO.Directory.CreateDirectory(error_file);
            }
            // Per-run log files are deleted up front: log_<codeNo>_<Period>_<year>.txt, then the
            // per-client HSN_ and docissue_ files. This means anything found in them afterwards
            // comes from this run and not from an earlier import.
            error_file = System.Web.HttpContext.Current.Server.MapPath(@"~/BrineVik/Format/log/log_" + codeNo + "_" + Period + "_" + year + ".txt");
            if ((System.IO.File.Exists(error_file) == true))
            {
                System.IO.File.Delete(error_file);
            }



            error_file = System.Web.HttpContext.Current.Server.MapPath(@"~/BrineVik/Format/log/HSN_" + codeNo + ".txt");
            if ((System.IO.File.Exists(error_file) == true))
            {
                System.IO.File.Delete(error_file);
            }
            error_file = System.Web.HttpContext.Current.Server.MapPath(@"~/BrineVik/Format/log/docissue_" + codeNo + ".txt");
            if ((System.IO.File.Exists(error_file) == true))
            {
                System.IO.File.Delete(error_file);
            }
            bool isDocIssueSheet = false;
            bool isHSNsheet = false;
            DataTable tblOut, tblOutItem, tblOutGSTR, tblOutGSTrate, tblOutGSTOtherparti , tblOutTrancation ;
            DataTable tbldocissue1;
            DataTable Tblcrdrnote1;
            DataTable tblhsn1;

            // The database string is chosen by year. The same string is used for every bulk insert
            // and SQL check below.
            string database = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(year));
            tblOut = new DataTable();
            tblOutItem = new DataTable();
            tblOutGSTR = new DataTable();
            tblOutGSTrate = new DataTable();
            tblOutGSTOtherparti = new DataTable();
            tblOutTrancation = new DataTable();
            tbldocissue1 = new DataTable();
            Tblcrdrnote1 = new DataTable();
            tblhsn1 = new DataTable();
            DataTable tblExemp = new DataTable();
            DataTable tblrcmsez = new DataTable();
            DataTable tblcrdr_rcmsez = new DataTable();


            // From here on error_file is the import step log: a per-client logImp file resolved
            // against the current request path, not against the Format/log folder cleared above.
            error_file = System.Web.HttpContext.Current.Server.MapPath(@"log/logImp_" + codeNo + ".txt");
            writeinlog(error_file, "step :1 Start " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);
            // Outward Supply and CRDRNOTE are read unconditionally. DocumentIssued and hsn are
            // picked up, and their flags set, only when the DataSet contains them. Those flags
            // later decide whether the two sheets get headings, filtering and inserts.
            tblOut = resultSet.Tables["Outward Supply"];
            tblOutItem = resultSet.Tables["CRDRNOTE"];
            if ((resultSet.Tables["DocumentIssued"] != null))
            {
                tbldocissue1 = resultSet.Tables["DocumentIssued"];
                isDocIssueSheet = true;
            }
            if ((resultSet.Tables["hsn"] != null))
            {
                tblhsn1 = resultSet.Tables["hsn"];
                isHSNsheet = true;
            }
            // The exemption sheet is fetched only when asked for. Otherwise tblExemp stays an
            // empty table with no columns, and every later step on it sits behind the same
            // isimpExemp check.
            if ((isimpExemp == true))
            {
                tblExemp = resultSet.Tables["exemp"];
            }
            // Both sheets are read without a presence check. Later steps treat them as the inward
            // counterparts of the outward invoice and note sheets, with direction "in".
            tblrcmsez = resultSet.Tables["RCMSEZIMP"];
            tblcrdr_rcmsez = resultSet.Tables["CRDR_RCMSEZIMP"];

            // Number of leading header rows to drop from each sheet: 3 by default and 4 for .xlsx
            // or .xlsm. It goes back to 3 whenever ispprocessoledb is true, whatever the
            // extension; for example, an .xlsm file with ispprocessoledb false gives 4.
            int deletion = 3;
            if (fileExt == ".xlsx")
            {
                deletion = 4;
            }
            if (fileExt == ".xlsm")
            {
                deletion = 4;
            }
            if (ispprocessoledb == true)
            {
                deletion = 3;
            }

            bool isvch_date_availble = false;
            bool isvch_date_ins = false;
            isvch_date_availble = false;

            // Detects the template layout that carries the extra tally columns. Columns from index
            // 10 onward are scanned in rows 0 to 3, before those rows are deleted, for a cell
            // containing either marker text, compared in lower case. The marker "ITC shown in
            // Invoice" has two spaces, so a header written with one space does not match it.
            for (int i = 10; (i <= (tblOut.Columns.Count - 1)); i++)
            {
                if ((tblOut.Rows.Count > 0))
                {
                    // In this newer format, colum no. 15, 16, and 17 is new
                    // So row 1 has given previous year.
                    // To get new year column heading get row 3.  
                    // This is only required in b2b sheet
                    if ((tblOut.Rows[0][i].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) | tblOut.Rows[0][i].ToString().ToLower().Contains("Tax shown in invoice".ToLower())))
                    {
                        isvch_date_availble = true;
                    }
                }
                // Each row test is followed by this check, so the first match ends the whole
                // column scan and no later row or column is examined.
                if (((isvch_date_availble == true)))
                {
                    break;
                }
                if ((tblOut.Rows.Count > 1))
                {
                    if ((tblOut.Rows[1][i].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) | tblOut.Rows[1][i].ToString().ToLower().Contains("Tax shown in invoice".ToLower())))
                    {
                        isvch_date_availble = true;
                    }
                }
                if (((isvch_date_availble == true)))
                {
                    break;
                }
                if ((tblOut.Rows.Count > 2))
                {
                    if ((tblOut.Rows[2][i].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) | tblOut.Rows[2][i].ToString().ToLower().Contains("Tax shown in invoice".ToLower())))
                    {
                        isvch_date_availble = true;
                    }
                }
                if (((isvch_date_availble == true)))
                {
                    break;
                }
                if ((tblOut.Rows.Count > 3))
                {
                    if ((tblOut.Rows[3][i].ToString().ToLower().Contains("ITC shown in  Invoice".ToLower()) | tblOut.Rows[3][i].ToString().ToLower().Contains("Tax shown in invoice".ToLower())))
                    {
                        isvch_date_availble = true;
                    }
                }
                if (((isvch_date_availble == true)))
                {
                    break;
                }
            }

            // Removes the first row of each sheet deletion times, checking the row count on every
            // pass so that short or empty sheets do not throw. Because of the i < deletion test,
            // the HSN and exemption sheets lose one row fewer: with deletion 4, the other sheets
            // lose 4 rows and those two lose 3.
            for (int i = 1; i <= deletion; i++)
            {
                if (tblOut.Rows.Count > 0)
                {
                    tblOut.Rows.RemoveAt(0);
                }

                if (tblOutItem != null && tblOutItem.Rows.Count > 0)
                {
                    tblOutItem.Rows.RemoveAt(0);
                }

                if (tblOutGSTR.Rows.Count > 0)
                {
                    tblOutGSTR.Rows.RemoveAt(0);
                }

                if (tblOutGSTrate != null && tblOutGSTrate.Rows.Count > 0)
                {
                    tblOutGSTrate.Rows.RemoveAt(0);
                }

                if (tblOutGSTOtherparti != null && tblOutGSTOtherparti.Rows.Count > 0)
                {
                    tblOutGSTOtherparti.Rows.RemoveAt(0);
                }
                if (tblOutTrancation != null && tblOutTrancation.Rows.Count > 0)
                {
                    tblOutTrancation.Rows.RemoveAt(0);
                }
                if (tbldocissue1 != null && tbldocissue1.Rows.Count > 0)
                {
                    tbldocissue1.Rows.RemoveAt(0);
                }
                if (i < deletion && tblhsn1.Rows.Count > 0)
                {
                    // This oper is only for HSn summaery sheet
                    tblhsn1.Rows.RemoveAt(0);
                }
                if (((isimpExemp == true)) && tblExemp.Rows.Count > 0 && i < deletion)
                {
                    tblExemp.Rows.RemoveAt(0);
                }
                if (((tblrcmsez != null) && tblrcmsez.Rows.Count > 0))
                {
                    tblrcmsez.Rows.RemoveAt(0);
                }
                if (((tblcrdr_rcmsez != null) && tblcrdr_rcmsez.Rows.Count > 0))
                {
                    tblcrdr_rcmsez.Rows.RemoveAt(0);
                }

            }

            writeinlog(error_file, "step :2 remove header rows " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));


            // When the marker was found, the sheet itself holds the four *_Tally columns and they
            // are named in the heading list. Otherwise the list stops at sec7act and the four are
            // added as new, empty columns. Either way the names line up in the same order, so
            // later code can refer to IGST_Tally and the others without knowing which layout was
            // read.
            if ((isvch_date_availble == true))
            {
                funSetTblHeading("RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,TaxPA,PANo,PADate,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,Reccat,ItemType,oldInum,sec7act,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally", ref tblOut, true);
            }
            else
            {
                funSetTblHeading("RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,TaxPA,PANo,PADate,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,Reccat,ItemType,oldInum,sec7act", ref tblOut, true);

                tblOut.Columns.Add("IGST_Tally");
                tblOut.Columns.Add("CGST_Tally");
                tblOut.Columns.Add("SGST_Tally");
                tblOut.Columns.Add("Cess_Tally");
            }
            // The note sheet follows the same two-way rule: the tally columns are named when the
            // marker was found and appended as empty columns when it was not.
            if ((isvch_date_availble == true))
            {
                funSetTblHeading("RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,sec7act,Reccat,clmrfnd,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally", ref tblOutItem, true);
            }
            else
            {
                funSetTblHeading("RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,NameOfecom,GSTINecom,BillDes,BillNo,BillDate,PortCode,sec7act,Reccat,clmrfnd", ref tblOutItem, true);

                tblOutItem.Columns.Add("IGST_Tally");
                tblOutItem.Columns.Add("CGST_Tally");
                tblOutItem.Columns.Add("SGST_Tally");
                tblOutItem.Columns.Add("Cess_Tally");
            }
            // Optional sheets get headings only when they are present or requested, since
            // otherwise their tables were never taken from the DataSet.
            if ((isDocIssueSheet == true))
            {
                funSetTblHeading("naturofdocNM,srfrom,srto,totno,cancelled,netissued", ref tbldocissue1, true);
            }
            if ((isHSNsheet == true))
            {
                funSetTblHeading("hsn_sc,desc,ItemUnit,qty,val,txval,iamt,camt,samt,CessAmt", ref tblhsn1, true);
            }
            if ((isimpExemp == true))
            {
                funSetTblHeading("Desc,nilrate,exmpt,nongst", ref tblExemp, true);
            }
            // Blank-row removal differs by format. For .xlsx and .xlsm the helper receives a plain
            // list of column names. For any other extension it receives a filter expression that
            // keeps a row only when at least one listed column is a non-empty string; a DBNull
            // cell fails the <> '' test.
            if (fileExt == ".xlsx" || fileExt == ".xlsm")
            {
                funSetRowFilter_Index_Mandatory1(ref tblOut, "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,InvTaxValue");
                funSetRowFilter_Index_Mandatory1(ref tblOutItem, "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN");
                if ((isDocIssueSheet == true))
                {
                    funSetRowFilter_Index_Mandatory1(ref tbldocissue1, "naturofdocNM,srfrom,srto,totno,cancelled,netissued");
                }
                if ((isHSNsheet == true))
                {
                    funSetRowFilter_Index_Mandatory1(ref tblhsn1, "hsn_sc,desc,ItemUnit,qty,val,txval,iamt,camt,samt,CessAmt");
                }
                if ((isimpExemp == true))
                {
                    funSetRowFilter_Index_Mandatory1(ref tblExemp, "nilrate,exmpt,nongst");
                }
            }
            else
            {
                // The exemption expression leaves out Desc, so in this path a row that holds only
                // a description is removed as blank.
                funSetRowFilter_Index_Mandatory2(ref tblOut, "RecName <>'' or GSTIN<>'' or StateName<>'' or Pos<>'' or InvNo<>'' or  InvDate<>'' or InvValue<>'' or HSN <>'' or InvTaxValue <> ''");
                funSetRowFilter_Index_Mandatory2(ref tblOutItem, "RecName <>'' or GSTIN<>'' or StateName<>'' or NoteType<>'' or NoteNo<>'' or  NoteDate<>'' or ReasonNote<>'' or HSN<>''");
                if ((isDocIssueSheet == true))
                {
                    funSetRowFilter_Index_Mandatory2(ref tbldocissue1, "naturofdocNM <>'' or srfrom <>'' or srto <>'' or totno <>'' or cancelled <>''");
                }
                if ((isHSNsheet == true))
                {
                    funSetRowFilter_Index_Mandatory2(ref tblhsn1, "hsn_sc <>'' or [desc] <>'' or ItemUnit <>'' or qty <>'' or val <>'' or txval <>'' or iamt <>'' or camt <>'' or samt <>'' or CessAmt <>''");
                }
                if ((isimpExemp == true))
                {
                    funSetRowFilter_Index_Mandatory2(ref tblExemp, "nilrate <>'' or exmpt <>'' or nongst <>''");
                }
            }

            // The RCMSEZIMP heading list follows the same marker rule. The inner isvch_date_ins
            // check picks between a list ending at sec7act and one that has vchDate placed before
            // sec7act.
            if ((isvch_date_availble == true))
            {
                if (((isvch_date_ins == false)))
                {
                    funSetTblHeading("RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,sec7act,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally", ref tblrcmsez, true);
                }
                else
                {
                    funSetTblHeading("RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,vchDate,sec7act", ref tblrcmsez, true);
                }
            }
            else
            {
                if (((isvch_date_ins == false)))
                {
                    funSetTblHeading("RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,sec7act", ref tblrcmsez, true);
                }
                else
                {
                    funSetTblHeading("RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,HSNServ_Name,InvTaxValue,Qty,Unit,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,eligibilitytype,igstavbl,cgstavbl,sgstavbl,cessavbl,PortCode,Reccat,ItemType,vchDate,sec7act", ref tblrcmsez, true);
                }
                // Tally columns are appended only in the layout where the sheet does not carry
                // them itself.
                tblrcmsez.Columns.Add("IGST_Tally");
                tblrcmsez.Columns.Add("CGST_Tally");
                tblrcmsez.Columns.Add("SGST_Tally");
                tblrcmsez.Columns.Add("Cess_Tally");
            }

            // None of the inward heading lists contain BillNo or BillDate, so both are added as
            // empty columns whatever the layout.
            tblrcmsez.Columns.Add("BillNo");
            tblrcmsez.Columns.Add("BillDate");

            if ((isvch_date_availble == true))
            {
                funSetTblHeading("RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,PortCode,Reccat,ItemType,sec7act,IGST_Tally,CGST_Tally,SGST_Tally,Cess_Tally", ref tblcrdr_rcmsez, true);
            }
            else
            {
                funSetTblHeading("RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN,HSNServ_Name,Qty,Unit,OrgInvNo,OrgInvDate,DiffValue,IGST_Rate,IGST_Amt,CGST_Rate,CGST_Amt,SGST_Rate,SGST_Amt,Cess_Rate,Cess_Amt,IndRevCharge,PreGST,PortCode,Reccat,ItemType,sec7act", ref tblcrdr_rcmsez, true);

                tblcrdr_rcmsez.Columns.Add("IGST_Tally");
                tblcrdr_rcmsez.Columns.Add("CGST_Tally");
                tblcrdr_rcmsez.Columns.Add("SGST_Tally");
                tblcrdr_rcmsez.Columns.Add("Cess_Tally");
            }
            // The inward sheets use the same format split for blank-row removal as the outward
            // ones.
            if (fileExt == ".xlsx" || fileExt == ".xlsm")
            {
                funSetRowFilter_Index_Mandatory1(ref tblrcmsez, "RecName,GSTIN,StateName,Pos,InvNo,InvDate,InvValue,HSN,InvTaxValue");
                funSetRowFilter_Index_Mandatory1(ref tblcrdr_rcmsez, "RecName,GSTIN,StateName,Pos,NoteType,NoteNo,NoteDate,ReasonNote,HSN");
            }
            else
            {
                funSetRowFilter_Index_Mandatory2(ref tblrcmsez, "RecName <>'' or GSTIN<>'' or StateName<>'' or Pos<>'' or InvNo<>'' or  InvDate<>'' or InvValue<>'' or HSN <>'' or InvTaxValue <> ''");
                funSetRowFilter_Index_Mandatory2(ref tblcrdr_rcmsez, "RecName <>'' or GSTIN<>'' or StateName<>'' or NoteType<>'' or NoteNo<>'' or  NoteDate<>'' or ReasonNote<>'' or HSN<>''");
            }



            writeinlog(error_file, "step :3 remove blank rows " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));


            // A BranchId column is appended to each of these tables after headings and filtering
            // are already in place.
            if (tblOutGSTR != null)
            {
                tblOutGSTR.Columns.Add("BranchId");
            }

            if (tblOutGSTrate != null)
            {
                tblOutGSTrate.Columns.Add("BranchId");
            }

            if (tblOutGSTOtherparti != null)
            {
                tblOutGSTOtherparti.Columns.Add("BranchId");
            }
            if (tbldocissue1 != null)
            {
                tbldocissue1.Columns.Add("BranchId");
            }
            if (tblhsn1 != null)
            {
                tblhsn1.Columns.Add("BranchId");
            }
            DataView dv = new DataView();


            // Default Client detail
            DataRow dr_client = null;
            EvraNia.Coffice evrania = new EvraNia.Coffice();

            // The client's row is fetched by code and its GSTIN kept in gstn_client. That value is
            // passed into every fill call below and written into the error header. When the GSTIN
            // is longer than two characters, its first two characters go to getgststatenamebycode
            // together with the year.
            dr_client = evrania.GetClientDetailDro("Name", codeNo, 0);
            string gstn_client = dr_client["GSTIN"].ToString();

            if ((gstn_client.Length > 2))
            {
                getgststatenamebycode(gstn_client.ToString().Substring(0, 2), year);
            }


            // Create temp table for voucher, ledger and inventory
            DataTable tblVoucher = new DataTable("tbl_gst_tally_vouchers");
            // The three in-memory tables carry the names of the tempdb tables they are
            // bulk-inserted into at step 6. createVoucherLedgerInventoryTable receives them by
            // ref, together with the sheet flags and the database string.
            DataTable tblLedger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblInventory = new DataTable("tbl_gst_tally_inventory");
            createVoucherLedgerInventoryTable(ref tblVoucher, ref tblLedger, ref tblInventory, year, codeNo,
                                              Period, SupplyType, isDocIssueSheet, isHSNsheet, src, database, false);

            // Period is converted to int here, and a non-numeric Period throws a FormatException
            // at this point.
            getendstartdate(Convert.ToInt32(Period), Convert.ToInt32(year));

            // The HSN sheet goes to insertHSNwisesummary only when it is both requested and
            // present.
            if (isimpHSN == true)
            {
                if (isHSNsheet == true)
                {
                    insertHSNwisesummary(2, ref tblhsn1, codeNo, Period, SupplyType, year);
                }
            }
            writeinlog(error_file, "step :4 hsn summary inserted " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

            writeinlog(error_file, "step :5 now fill data in temp. tables " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
            // Outward invoices are filled as Sales with direction "Out", and inward RCMSEZIMP rows
            // as Purchase with direction "in". Both use the b2b sheet kind and write into the same
            // three tables. These two calls run regardless of _is1000Error; every stage after them
            // checks it.
            fillinvoucher_ledger_inv_New(tblOut, tblVoucher, tblLedger, tblInventory, "Sales", "b2b", codeNo, year, Period, "Out", gstn_client, false, true);
            fillinvoucher_ledger_inv_New(tblrcmsez, tblVoucher, tblLedger, tblInventory, "Purchase", "b2b", codeNo, year, Period, "in", gstn_client, false, true);

            // From here each stage runs only while _is1000Error is still false, so a flag set by
            // one stage skips all later ones, including the bulk inserts.
            if (_is1000Error == false)
            {
                if ((isimpExemp == true))
                {
                    fillinvoucher_ledger_inv_New(tblExemp, tblVoucher, tblLedger, tblInventory, "Sales", "exemp", codeNo, year, Period, "out", gstn_client, false, false);
                }
            }

            if (_is1000Error == false)
            {
                // Outward and inward notes share the "Credit Note" type and the cdnr kind, and
                // differ only in their table and direction.
                fillinvoucher_ledger_inv_New(tblOutItem, tblVoucher, tblLedger, tblInventory, "Credit Note", "cdnr", codeNo, year, Period, "Out", gstn_client, false, true);
            }
            if (_is1000Error == false)
            {
                fillinvoucher_ledger_inv_New(tblcrdr_rcmsez, tblVoucher, tblLedger, tblInventory, "Credit Note", "cdnr", codeNo, year, Period, "in", gstn_client, false, true);
            }

            if (_is1000Error == false)
            {
                // To remove zero taxable value.
                setinvoicevaluesofZero(tblVoucher, tblInventory);
            }


            //  manage invalid record for without item invoice
            if (_is1000Error == false)
            {
                // Invalid entries are handled sheet by sheet: outward invoices, inward invoices,
                // outward notes, then inward notes. The inward note table is reported under the
                // CRDRNOTE sheet name, the same as outward notes.
                remveinvalidenteries(tblOut, tblVoucher, tblLedger, tblInventory, "Outward Supply", "out", codeNo, Period, year);
                remveinvalidenteries(tblrcmsez, tblVoucher, tblLedger, tblInventory, "RCMSEZIMP", "in", codeNo, Period, year);
                remveinvalidenteries(tblOutItem, tblVoucher, tblLedger, tblInventory, "CRDRNOTE", "out", codeNo, Period, year);
                remveinvalidenteries(tblcrdr_rcmsez, tblVoucher, tblLedger, tblInventory, "CRDRNOTE", "in", codeNo, Period, year);
            }



            if (_is1000Error == false)
            {

                if ((isimpExemp == true))
                {
                    setinvoicevalues(tblVoucher, tblInventory, "exemp");
                    removezerovalueexminvoice(tblVoucher, tblInventory, tblLedger, "exemp");
                }
                // The three tables go to fixed tempdb tables in voucher, ledger, inventory order,
                // all through the year's database string.
                writeinlog(error_file, "Step 6 : now bulk insert data on sql temp tables " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                // Now bulk insert all data in DB from datatable
                bulkinsertdatainvoucherledgerinv(database, tblVoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(database, tblLedger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(database, tblInventory, "tempdb.dbo.tbl_gst_tally_inventory");
                writeinlog(error_file, "Step 6 : bulk insert data completed " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

                if ((isimpB2cs == true))
                {
                    writeinlog(error_file, "Step b2cs : now import b2cs sheet data " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                    // The b2cs sheet reuses the three in-memory tables. They are cleared first
                    // because their rows were just bulk-inserted; without these calls those rows
                    // would be sent to tempdb a second time. Clear removes rows but keeps the
                    // columns, so the schema built earlier stays in place.
                    tblVoucher.Clear();
                    tblLedger.Clear();
                    tblInventory.Clear();
                    DataTable tbl_b2cs = new DataTable();
                    tbl_b2cs = resultSet.Tables["b2cs"];
                    funSetTblHeading("Type,Pos,rate,InvTaxValue,Cess_Amt,GSTINecom", ref tbl_b2cs, true);

                    // b2cs drops its own header rows: 2 by default and 3 for .xlsx or .xlsm,
                    // independent of ispprocessoledb. The loop runs i from 0 while i < deletion,
                    // so it removes exactly deletion rows when the sheet has that many.
                    deletion = 2;
                    if (fileExt == ".xlsm" || fileExt == ".xlsx")
                    {
                        deletion = 3;
                    }
                    for (int i = 0; i < deletion; i++)
                    {
                        if (tbl_b2cs.Rows.Count > 0)
                        {
                            tbl_b2cs.Rows.RemoveAt(0);
                        }
                    }

                    // For example, if the first remaining row's second cell reads " Place Of
                    // Supply ", it is trimmed and lower-cased, matches, and the row is dropped as
                    // a leftover heading.
                    if (tbl_b2cs.Rows.Count > 0)
                    {
                        if ((tbl_b2cs.Rows[0][1].ToString().ToLower().Trim() == "Place Of Supply".ToLower()))
                        {
                            // If blank rows are removed then yes it is required.
                            tbl_b2cs.Rows.RemoveAt(0);
                        }
                    }
                    // Here only ".xls" takes the expression filter, and every other extension gets
                    // the column list.
                    if (fileExt == ".xls")
                    {
                        funSetRowFilter_Index_Mandatory2(ref tbl_b2cs, "Type <>'' or Pos <>'' or rate <>'' or InvTaxValue <>'' or Cess_Amt <>'' or GSTINecom <>''");
                    }
                    else
                    {
                        funSetRowFilter_Index_Mandatory1(ref tbl_b2cs, "Type,Pos,rate,InvTaxValue,Cess_Amt,GSTINecom");
                    }

                    // b2cs is filled through fillinvoucher_ledger_inv, with SupplyType as the
                    // direction instead of a fixed value. Invalid entries are handled only when
                    // tblError already holds rows. After that, invoice values are set and the
                    // three tables are bulk-inserted into the same tempdb tables.
                    if (tbl_b2cs.Rows.Count > 0)
                    {

                        fillinvoucher_ledger_inv(tbl_b2cs, tblVoucher, tblLedger, tblInventory, "Sales", "b2cs", codeNo, year, Period, SupplyType, gstn_client, true, true);


                        if ((tblError.Rows.Count > 0))
                        {
                            remveinvalidenteries(tbl_b2cs, tblVoucher, tblLedger, tblInventory, "b2cs", SupplyType, codeNo, Period, year);
                        }

                        setinvoicevalues(tblVoucher, tblInventory, "b2cs");
                        bulkinsertdatainvoucherledgerinv(database, tblVoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                        bulkinsertdatainvoucherledgerinv(database, tblLedger, "tempdb.dbo.tbl_gst_tally_ledgers");
                        bulkinsertdatainvoucherledgerinv(database, tblInventory, "tempdb.dbo.tbl_gst_tally_inventory");


                    }
                    writeinlog(error_file, "Step b2cs completed " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                }

            }

            // Period "13" is treated as an amendment, which skips the duplicate check below. Only
            // the local isAmmend changes; the _isAmmend field set at the start keeps the
            // argument's value.
            if ((Period == "13"))
            {
                isAmmend = true;
            }

            if (_is1000Error == false && isAmmend == false)
            {
                // The duplicate check runs in two passes. Pass 0 uses supplyType "out" against
                // tblOut and tblOutItem; pass 1 uses "in" against tblrcmsez and tblcrdr_rcmsez.
                for (int i = 0; i < 2; i++)
                {
                    string supplyType = "";
                    if (i == 0)
                    {
                        supplyType = "out";
                    }
                    else
                    {
                        supplyType = "in";
                    }


                    writeinlog(error_file, "Step 7 : now check duplicate data " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                    DataSet ds = new DataSet();
                    // The returned DataSet is read by table position. Table 0 gives invoice
                    // clashes and table 1 note clashes. Table 2 rows produce the wrong-GSTIN
                    // message for notes. Tables beyond index 2 are looped over but match no
                    // branch.
                    ds = findduplicateinvoice(year, codeNo, Period, supplyType, src, database);
                    writeinlog(error_file, "Step 8 : duplicate data getted from sql " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));
                    DataView dv1 = null;
                    DataView dv2 = null;
                    // dv1 and dv2 are the tables' own DefaultView objects. Each RowFilter set
                    // below therefore changes what those views expose, and the last filter stays
                    // in place after the loop.
                    if (i == 0)
                    {
                        if ((tblOut != null))
                        {
                            dv1 = tblOut.DefaultView;
                        }

                        if ((tblOutItem != null))
                        {
                            dv2 = tblOutItem.DefaultView;
                        }
                    }
                    else
                    {
                        if ((tblrcmsez != null))
                        {
                            dv1 = tblrcmsez.DefaultView;
                        }
                        if ((tblcrdr_rcmsez != null))
                        {
                            dv2 = tblcrdr_rcmsez.DefaultView;
                        }
                    }




                    for (int i1 = 0; i1 < ds.Tables.Count; i1++)
                    {
                        int selrow = 0;
                        for (int i2 = 0; i2 < ds.Tables[i1].Rows.Count; i2++)
                        {
                            string error_messge = "";
                            string sheetname = "";


                            selrow = 0;
                            // Each result row writes one space to the HTTP response and flushes
                            // it, so output keeps reaching the client while the check runs.
                            System.Web.HttpContext.Current.Response.Write(" ");
                            System.Web.HttpContext.Current.Response.Flush();
                            if (i1 == 0)
                            {
                                if ((supplyType == "out"))
                                {
                                    sheetname = "Outward Supply";
                                    error_messge = "Invoice no. (" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + ds.Tables[i1].Rows[i2]["PERIOD"].ToString() + "/ " + ds.Tables[i1].Rows[i2]["Yr"].ToString() + ") with invoice date " + ds.Tables[i1].Rows[i2]["DATE"].ToString();
                                    // Quotes in the voucher number are doubled so it can sit
                                    // inside the filter literal: A'12 becomes InvNo='A''12'.
                                    // Outward invoices match on number alone, while inward ones in
                                    // the next branch need both number and GSTIN.
                                    dv1.RowFilter = ("InvNo='" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString().Replace("'", "''") + "'");
                                }
                                else
                                {
                                    sheetname = "Inward Supply";
                                    error_messge = "Invoice no. (" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + ds.Tables[i1].Rows[i2]["GSTIN"].ToString() + ") already exist in Period (" + ds.Tables[i1].Rows[i2]["PERIOD"].ToString() + "/ " + ds.Tables[i1].Rows[i2]["Yr"].ToString() + ") with invoice date " + ds.Tables[i1].Rows[i2]["DATE"].ToString();
                                    dv1.RowFilter = ("InvNo='" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString().Replace("'", "''") + "' and GSTIN='" + ds.Tables[i1].Rows[i2]["GSTIN"].ToString().Replace("'", "''") + "'");

                                }
                                if (dv1.Count > 0)
                                {
                                    // IndexOf gives the row's position in the whole table, not in
                                    // the filtered view, and 5 is added to it for the reported row
                                    // number; a match at index 2 is reported as 7. Only the first
                                    // matching row is reported.
                                    selrow = dv1.Table.Rows.IndexOf(dv1[0].Row);
                                    inserterror(sheetname, error_messge, "invoice no.", selrow + 5, dv1[0].Row);
                                }
                            }
                            else if (i1 == 1)
                            {
                                if ((supplyType == "out"))
                                {
                                    error_messge = "Note no. (" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + ds.Tables[i1].Rows[i2]["PERIOD"].ToString() + "/ " + ds.Tables[i1].Rows[i2]["Yr"].ToString() + ") with note date " + ds.Tables[i1].Rows[i2]["DATE"].ToString();
                                    dv2.RowFilter = ("NoteNo='" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString().Replace("'", "''") + "'");
                                }
                                else
                                {
                                    error_messge = "Note no. (" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString() + ") with GSTIN (" + ds.Tables[i1].Rows[i2]["GSTIN"].ToString() + ") already exist in Period (" + ds.Tables[i1].Rows[i2]["PERIOD"].ToString() + "/ " + ds.Tables[i1].Rows[i2]["Yr"].ToString() + ") with note date " + ds.Tables[i1].Rows[i2]["DATE"].ToString();
                                    dv2.RowFilter = ("NoteNo='" + ds.Tables[i1].Rows[i2]["VOUCHERNUMBER"].ToString().Replace("'", "''") + "' and GSTIN='" + ds.Tables[i1].Rows[i2]["GSTIN"].ToString().Replace("'", "''") + "'");

                                }
                                if (dv2.Count > 0)
                                {
                                    selrow = dv2.Table.Rows.IndexOf(dv2[0].Row);
                                    inserterror("CRDRNOTE", error_messge, "invoice no.", selrow + 5, dv2[0].Row);
                                }
                            }
                            else if (i1 == 2)
                            {
                                // Table 2 rows are matched on note number alone, with a null note
                                // number treated as an empty string. They are reported on the
                                // CRDRNOTE sheet under the GSTIN column. Because dv2 depends on
                                // the pass, inward passes look in tblcrdr_rcmsez.
                                dv2.RowFilter = ("isnull(noteno,'')='" + ds.Tables[i1].Rows[i2]["NoteNo"].ToString().Replace("'", "''") + "'");
                                if (dv2.Count > 0)
                                {
                                    selrow = dv2.Table.Rows.IndexOf(dv2[0].Row);
                                    inserterror("CRDRNOTE", "GSTIN no. is wrong. As per our database for invoice no. (" + ds.Tables[i1].Rows[i2]["InvoiceNo"].ToString() + ") GSTIN should be (" + ds.Tables[i1].Rows[i2]["GSTIN_inv"].ToString() + ")   in Period (" + ds.Tables[i1].Rows[i2]["Month_Name"].ToString() + "/ " + ds.Tables[i1].Rows[i2]["Yr"].ToString() + ").", "GSTIN", selrow + 5, dv2[0].Row);
                                }
                            }

                            // If Found one error then no need for further check, becoz same invoice no. will same for all
                            if (_is1000Error == true)
                            {
                                break;
                            }
                        }

                        if (_is1000Error == true)
                        {
                            break;
                        }
                    }

                    // After the scan, each pass hands its pair of tables and supply type to
                    // fillduplicaterecordinxl_gstemp_new, with whatever RowFilter is left on their
                    // views.
                    if (supplyType == "out")
                    {
                        fillduplicaterecordinxl_gstemp_new(codeNo, Period, year, tblOut, tblOutItem, supplyType);
                    }
                    else
                    {
                        fillduplicaterecordinxl_gstemp_new(codeNo, Period, year, tblrcmsez, tblcrdr_rcmsez, supplyType);

                    }
                }

            }

            // If any error was collected, no HSN or document data is written. Instead a one-column
            // table holding the client GSTIN, the financial year and the month name, in that row
            // order, goes to filldatainexcel under the GSTIN sheet name.
            if ((tblError.Rows.Count > 0))
            {
                DataTable dt1 = new DataTable();
                dt1.Columns.Add("Particular");
                dt1.Rows.Add(gstn_client);
                dt1.Rows.Add(getmontFY(year));
                dt1.Rows.Add(getmontName(Convert.ToInt32(Period)));
                DataView dv3 = dt1.DefaultView;
                filldatainexcel("GSTIN", dv3, SupplyType, codeNo, Period, year);
            }
            else
            {
                // Existing HSN and document data is deleted when HSN import is requested or a
                // document sheet is present, and always before the inserts below.
                if ((isimpHSN || isDocIssueSheet))
                {
                    deleteHSNDocData(src);
                }
                if ((isimpHSN == true))
                {
                    if ((isHSNsheet == true))
                    {
                        // HSN rows go to tbl_gst_hsnwissumry, which has no tempdb prefix, and
                        // validatehsnsummary runs only after that insert.
                        bulkinsertdatainvoucherledgerinv(database, tblhsn1, "tbl_gst_hsnwissumry");
                        validatehsnsummary(codeNo, Period, year, SupplyType, database, src);
                    }
                }
                if ((isDocIssueSheet == true))
                {
                    bulkinsertDocissue(database, tbldocissue1, codeNo, Period, src);
                }
            }

            writeinlog(error_file, "Step 9 : all xl data transfered in temp tables " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt"));

            // Local references and the shared resultSet are dropped and a full garbage collection
            // is forced before returning. The returned tblError is a field and is unaffected.
            tblExemp = null;
            tblhsn1 = null;
            tbldocissue1 = null;
            tblOutTrancation = null;
            tblOutGSTOtherparti = null;
            tblOutGSTrate = null;
            tblOutGSTR = null;
            tblOutItem = null;
            tblOut = null;
            resultSet = null;
            System.GC.Collect();
            return tblError;
        }
        /// <summary>
        /// Same as the overload below with isGovTemp false.
        /// </summary>
        public void remveinvalidenteries(ref DataTable tbl1, string sheetName, string supplytype, string codeno, string Period, string Year)
        {
            remveinvalidenteries(ref tbl1, sheetName, supplytype, codeno, Period, Year, false);
        }

        /// <summary>
        /// Flagged rows are those whose isNotValid equals "1"; a null counts as empty and so is not
        /// flagged. When at least one flagged row exists, they go to filldatainexcel and tbl1 is
        /// replaced by a new table holding the rest. Because tbl1 is passed by ref, the caller's
        /// variable ends up pointing at the new table, while the original object still has all its
        /// rows. With no flagged rows, tbl1 is left unchanged.
        /// </summary>
        public void remveinvalidenteries(ref DataTable tbl1, string sheetName, string supplytype, string codeno, string Period, string Year, bool isGovTemp)
        {

            // Filtering a Copy leaves tbl1's own DefaultView untouched, since dv is a view of the
            // copy.
            DataView dv = tbl1.Copy().DefaultView;
            dv.RowFilter = ("isnull(isNotValid,'')='1'");
            if ((dv.Count > 0))
            {
                filldatainexcel(sheetName, dv, supplytype, codeno, Period, Year, isGovTemp);
                DataView dv2 = tbl1.Copy().DefaultView;
                dv2.RowFilter = ("isnull(isNotValid,'') not in ('1')");
                // ToTable builds a new table with the same columns. Rows whose isNotValid is
                // empty, null or any value other than "1" are kept.
                tbl1 = dv2.ToTable();
            }
        }

        /// <summary>
        /// Same as the overload below with isGovTemp false.
        /// </summary>
        private void remveinvalidenteries_adv(ref DataTable tbl1, DataTable tblvoucher, string sheetName, string supplytype, string codeno, string Period, string Year)
        {
            remveinvalidenteries_adv(ref tbl1, tblvoucher, sheetName, supplytype, codeno, Period, Year, false);
        }


        /// <summary>
        /// Unlike the plain variant, the rows reported come from tblvoucher, while the rows dropped
        /// come from tbl1. Each side is checked separately, so a report can happen without any
        /// pruning, and pruning without any report.
        /// </summary>
        private void remveinvalidenteries_adv(ref DataTable tbl1, DataTable tblvoucher, string sheetName, string supplytype, string codeno, string Period, string Year, bool isGovTemp)
        {

            DataView dv = tbl1.Copy().DefaultView;
            dv.RowFilter = ("isnull(isNotValid,'')='1'");

            DataView dv1 = tblvoucher.Copy().DefaultView;
            dv1.RowFilter = ("isnull(isNotValid,'')='1'");

            if ((dv1.Count > 0))
            {
                filldatainexcel(sheetName, dv1, supplytype, codeno, Period, Year, isGovTemp);
            }
            if ((dv.Count > 0))
            {
                DataView dv2 = tbl1.Copy().DefaultView;
                dv2.RowFilter = ("isnull(isNotValid,'') not in ('1')");
                tbl1 = dv2.ToTable();
            }
        }

    }
}
