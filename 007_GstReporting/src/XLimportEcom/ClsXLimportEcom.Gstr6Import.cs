/*
 * Imports a GSTR-6 workbook that has already been loaded into a DataSet, one DataTable per sheet,
 * and turns its rows into database records. For each sheet it finds the header row near the top
 * and maps the sheet's header labels to column names. It drops blank rows and derives tax rates or
 * validates fields row by row, recording problems through inserterror. The two ITC distribution
 * sheets are written straight into their own tables after deleting the client's rows for the
 * period. The B2B, CDN, CDNA and B2BA rows are handed to inherited voucher, ledger and amendment
 * builders through instance fields such as dtsale, dtcr, isGSTR6, startMxRow and notcaltax, and
 * those results are bulk inserted at the end.
 */
using System;
using System.Diagnostics; using Excel = Microsoft.Office.Interop.Excel;
using Gst_XLimport;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using ImportExportLibrary;
using System.Data.OleDb;
using System.Linq;
using EvraNia.CommFunctions;
using GSTExtLib;
using GSTRJson;
using System.Data.Common;
using System.Web.Security;
using Newtonsoft.Json;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Linq.Expressions;
using HtmlAgilityPack;

namespace XLimportEcom
{
    public partial class ClsXLimportEcom : ClsXLimport
    {
        /// <summary>
        /// Expects every sheet named below to be a table in dst, because the DataTableCollection
        /// name indexer returns null for a missing name and the first .Rows access would then
        /// throw. Sheets are handled in a fixed order: B2B, CDN, CDNA, ITC distribution, ITC
        /// amendment and B2BA. After that the voucher and amendment tables are built and inserted.
        /// The return value is the instance's tblError table, read only after all of this has run.
        /// </summary>
        public DataTable importGSTR6GSTN_Data(DataSet dst)
        {

            // The connection string is picked by database ID and financial year. Every bulk insert
            // except the two amendment tables uses it; those two use a separate connection string
            // near the end.
            consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, (int)FinYear);

            // index_tbl3_B2B and row_tbl3_B2B are reused for every sheet as the matched header row
            // and the first data row. Each sheet's search resets them to 0 first.
            int index_tbl3_B2B = 0;
            int row_tbl3_B2B = 0;
            int rowins = 0;
            string strcolmn;
            DataTable dttbl_GSTN_B2B;
            // These scratch decimals are shared by all sheets. Each row loop resets the ones it
            // uses before parsing.
            decimal taxableamt, IGST_Amt, CGST_Amt, SGST_Amt,IGST_Rate,CGST_Rate,SGST_Rate;
            decimal Rate = 0;
            string statecode;
            DataTable dtcdna, dtb2ba;
            string Errmsg;


            // Scans rows 0 to 5 and every column, comparing cell text lowercased with all spaces
            // removed, so "Invoice Value (₹)*" matches the label. A match in row 0 leaves the
            // index at 0, the same as no match, so the search goes on. With no later match the
            // data start falls back to row 1.
            for (int i = 0; i <= 5; i++)
            {
                if (dst.Tables["3.B2B"].Rows.Count > i)
                {
                    for (int j = 0; j < dst.Tables["3.B2B"].Columns.Count; j++)
                    {
                        // The break leaves only the column loop. The index > 0 test below is what
                        // stops the row loop once a header has been found.
                        if (dst.Tables["3.B2B"].Rows[i][j].ToString().ToLower().Replace(" ", "") == "Invoice Value ( ₹ )*".ToLower().Replace(" ", ""))
                        {
                            index_tbl3_B2B = i;
                            break;
                        }
                    }
                }
                if (index_tbl3_B2B > 0)
                    break;
            }

            // B2B has one header row, so data starts on the next row. For example, a header in row
            // 3 gives data from row 4.
            row_tbl3_B2B = index_tbl3_B2B + 1;
            // The column map is a comma-separated list of "sheet header^target column" entries.
            // createTblstru_FillData uses it to match sheet headers and to name the columns of the
            // result.
            strcolmn = "GSTIN of supplier *^GSTIN,Invoice Date (DD-MM-YYYY)*^InvDate,Invoice Number*^InvNo,Supply type*^Supplytype,Rate*^Rate,POS*^pos";
                strcolmn += ",Invoice Value ( ₹ )*^InvValue,Taxable Value ( ₹ )*^InvTaxValue,Integrated Tax  ( ₹ )^IGST_Amt,Integrated Tax  ( ₹ )^IGST_Amt,Central Tax ( ₹ )^CGST_Amt,State/UT Tax ( ₹ )^SGST_Amt,Cess ( ₹ )^Cess_Amt";
            dttbl_GSTN_B2B = new DataTable();
            // Fills dttbl_GSTN_B2B through ref, starting at the header index and the first data
            // row. The loop below relies on the result having GSTIN, Rate, IGST_Amt, CGST_Amt,
            // recname and the three rate columns.
            createTblstru_FillData(dst.Tables["3.B2B"], strcolmn, ref dttbl_GSTN_B2B, index_tbl3_B2B, row_tbl3_B2B);
            taxableamt = IGST_Amt = CGST_Amt = SGST_Amt = IGST_Rate=CGST_Rate= SGST_Rate = 0;
            // statecode receives the GSTIN field of the client detail row for Codeno. It is passed
            // unchanged as the state argument to the voucher fill calls at the end.
            statecode = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            if (dttbl_GSTN_B2B.Rows.Count > 0)
            {
                DataView dv = dttbl_GSTN_B2B.DefaultView;
                // isnull turns DBNull into '', so this filter drops every row whose GSTIN is
                // empty, including trailing blank sheet rows. ToTable copies the survivors into
                // dtsale, an instance field read later by fillinvoucher_ledger_inv and
                // remveinvalidenteries.
                dv.RowFilter = "isnull(GSTIN,'')<>''";
                dtsale = dv.ToTable();

                foreach (DataRow dr in dtsale.Rows)
                {
                    // Rates are cleared for every row so one row's split cannot carry into the
                    // next.
                    Rate = IGST_Rate=CGST_Rate = SGST_Rate = 0;
                    // TryParse leaves 0 when a cell is blank or not numeric. A blank CGST amount
                    // therefore sends the row down the IGST branch below.
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out CGST_Amt);
                    decimal.TryParse(dr["Rate"].ToString(), out Rate);
                    // The sheet rate is multiplied by 100, so 0.18 becomes 18. With a positive
                    // CGST amount the rate is split in half and rounded to two places: 18 gives
                    // CGST 9 and SGST 9, and 0.05 gives 5, then 2.5 each. Otherwise the whole 18
                    // becomes IGST and CGST and SGST stay 0.
                    Rate = Rate * 100;
                    if (CGST_Amt > 0)
                    { CGST_Rate = Math.Round((Rate) / 2, 2);
                        SGST_Rate = CGST_Rate;
                    }
                    else { IGST_Rate = Rate; CGST_Rate = SGST_Rate = 0; }

                    // recname is filled by the lookup helper, keyed on the row's GSTIN, the
                    // financial year, the client code and the supply type.
                    dr["recname"] = common.getNameFromGSTIN_and_Save(dr["GSTIN"].ToString(), Convert.ToInt32(FinYear), Codeno, supplyType);
                    // The derived rates are stored as strings. In this block the Rate column
                    // itself keeps the unscaled sheet value.
                    dr["IGST_Rate"] = IGST_Rate.ToString();
                    dr["CGST_Rate"] = CGST_Rate.ToString();
                    dr["SGST_Rate"] = SGST_Rate.ToString();
                }
            }
            // Reset before the next search. A leftover non-zero index would end the next sheet's
            // search after its first row.
            index_tbl3_B2B = row_tbl3_B2B = 0;

            for (int i = 0; i <= 5; i++)
            {
                if (dst.Tables["6B CDN"].Rows.Count > i)
                {
                    for (int j = 0; j < dst.Tables["6B CDN"].Columns.Count; j++)
                    {
                        // The CDN header row is found by the "Original invoice number" cell. The
                        // trailing space in the literal disappears once spaces are stripped.
                        if (dst.Tables["6B CDN"].Rows[i][j].ToString().ToLower().Replace(" ", "") == "Original invoice number ".ToLower().Replace(" ", ""))
                        {
                            index_tbl3_B2B = i;
                            break;
                        }
                    }
                }
                if (index_tbl3_B2B > 0)
                    break;
            }
            // CDN data starts two rows below the matched header. The row just below the header,
            // index + 1, is passed as an extra argument to the fill helper.
            row_tbl3_B2B = index_tbl3_B2B + 2;


            // The note columns (type, number, date, value) come before the original invoice number
            // and date, followed by reason, rate, taxable value and tax amounts.
            strcolmn = "GSTIN of supplier *^GSTIN,Note type *^NoteType,Number *^NoteNo,Date (DD-MM-YYYY)*^NoteDate,Value ( ₹ )*^InvValue,Original invoice number^InvNo,Original invoice date  (dd-mm-yyyy)^InvDate,Supply type *^Supplytype,Place of supply*^pos";
            strcolmn += ",Reason for issuing note *^ReasonNote,Rate *^Rate";
            strcolmn += ",Taxable Value ( ₹ )*^InvTaxValue,Integrated tax ( ₹ )^IGST_Amt,Central tax ( ₹ )^CGST_Amt,State/UT tax ( ₹ )^SGST_Amt,Cess ( ₹ )^Cess_Amt";
            dttbl_GSTN_B2B = new DataTable();
            createTblstru_FillData(dst.Tables["6B CDN"], strcolmn, ref dttbl_GSTN_B2B, index_tbl3_B2B, row_tbl3_B2B,index_tbl3_B2B+1);
            if (dttbl_GSTN_B2B.Rows.Count > 0)
            {
                DataView dv = dttbl_GSTN_B2B.DefaultView;
                dv.RowFilter = "isnull(GSTIN,'')<>''";
                // dtcr is an instance field; these rows are later turned into "Credit Note"
                // vouchers.
                dtcr = dv.ToTable();

                foreach (DataRow dr in dtcr.Rows)
                {
                    Rate = IGST_Rate = CGST_Rate = SGST_Rate = 0;
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out CGST_Amt);
                    // Same derivation as in B2B: 0.12 with a positive CGST amount gives 12, split
                    // into 6 and 6; without CGST, IGST is 12.
                    decimal.TryParse(dr["Rate"].ToString(), out Rate);
                    Rate = Rate * 100;
                    if (CGST_Amt > 0)
                    {
                        CGST_Rate = Math.Round((Rate) / 2, 2);
                        SGST_Rate = CGST_Rate;
                    }
                    else { IGST_Rate = Rate; CGST_Rate = SGST_Rate = 0; }
                    dr["IGST_Rate"] = IGST_Rate.ToString();
                    dr["CGST_Rate"] = CGST_Rate.ToString();
                    dr["SGST_Rate"] = SGST_Rate.ToString();

                    dr["recname"] = common.getNameFromGSTIN_and_Save(dr["GSTIN"].ToString(), Convert.ToInt32(FinYear), Codeno, supplyType);
                    
                }
            }


            index_tbl3_B2B = row_tbl3_B2B = 0;

            for (int i = 0; i <= 5; i++)
            {
                if (dst.Tables["6C. CDNA"].Rows.Count > i)
                {
                    for (int j = 0; j < dst.Tables["6C. CDNA"].Columns.Count; j++)
                    {
                        if (dst.Tables["6C. CDNA"].Rows[i][j].ToString().ToLower().Replace(" ", "") == "Original invoice number ".ToLower().Replace(" ", ""))
                        {
                            index_tbl3_B2B = i;
                            break;
                        }
                    }
                }
                if (index_tbl3_B2B > 0)
                    break;
            }

            row_tbl3_B2B = index_tbl3_B2B + 2;
            // The CDNA map lists the original note's supplier, number and date before the revised
            // columns. Two entries share the header "GSTIN of supplier *" and differ only by
            // target name. The code below reads the revised one as GSTIN.
            strcolmn = "GSTIN of supplier *^orgGSTIN#,Document number *^org_nt_num,Document date *(DD-MM-YYYY)^org_nt_dt,GSTIN of supplier *^GSTIN#,Note type *^NoteType,Number *^NoteNo,Date *(DD-MM-YYYY)^NoteDate,Value ( ₹ )*^InvValue,Original invoice number^InvNo,Original invoice date  (dd-mm-yyyy)^InvDate,Supply type *^Supplytype,Place of supply*^pos";
            strcolmn += ",Reason for issuing note *^ReasonNote,Rate *^Rate";
            strcolmn += ",Taxable Value ( ₹ )*^InvTaxValue,Integrated tax ( ₹ )^IGST_Amt,Central tax ( ₹ )^CGST_Amt,State/UT tax ( ₹ )^SGST_Amt,Cess ( ₹ )^Cess_Amt";
            dttbl_GSTN_B2B = new DataTable();
            createTblstru_FillData(dst.Tables["6C. CDNA"], strcolmn, ref dttbl_GSTN_B2B, index_tbl3_B2B, row_tbl3_B2B, index_tbl3_B2B + 1);

            // Starting with an empty table keeps the later Rows.Count checks at 0, rather than
            // failing on null, when the sheet has no data rows.
            dtcdna = new DataTable();
            if (dttbl_GSTN_B2B.Rows.Count > 0)
            {

                DataView dv = dttbl_GSTN_B2B.DefaultView;
                dv.RowFilter = "isnull(GSTIN,'')<>''";
                dtcdna = dv.ToTable();

                foreach (DataRow dr in dtcdna.Rows)
                {
                    Rate = IGST_Rate = CGST_Rate = SGST_Rate = 0;
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out CGST_Amt);
                    decimal.TryParse(dr["Rate"].ToString(), out Rate);
                    Rate = Rate * 100;
                    // Unlike in B2B and CDN, the scaled rate is written back into Rate here, so
                    // fillvoucher_inv_amd receives 18 rather than 0.18.
                    dr["Rate"] = Rate.ToString();
                    if (CGST_Amt > 0)
                    {
                        CGST_Rate = Math.Round((Rate) / 2, 2);
                        SGST_Rate = CGST_Rate;
                    }
                    else { IGST_Rate = Rate; CGST_Rate = SGST_Rate = 0; }
                    dr["IGST_Rate"] = IGST_Rate.ToString();
                    dr["CGST_Rate"] = CGST_Rate.ToString();
                    dr["SGST_Rate"] = SGST_Rate.ToString();

                    dr["recname"] = common.getNameFromGSTIN_and_Save(dr["GSTIN"].ToString(), Convert.ToInt32(FinYear), Codeno, supplyType);
                    
                }
                
            }
            
            index_tbl3_B2B = row_tbl3_B2B = 0;

            for (int i = 0; i <= 5; i++)
            {
                if (dst.Tables["5,8 Distribution of ITC"].Rows.Count > i)
                {
                    for (int j = 0; j < dst.Tables["5,8 Distribution of ITC"].Columns.Count; j++)
                    {
                        // The ITC distribution header is found by the "ISD credit note number"
                        // cell.
                        if (dst.Tables["5,8 Distribution of ITC"].Rows[i][j].ToString().ToLower().Replace(" ", "") == "isd credit note number".ToLower().Replace(" ", ""))
                        {
                            index_tbl3_B2B = i;
                            break;
                        }
                    }
                }
                if (index_tbl3_B2B > 0)
                    break;
            }

            // Data starts three rows below the match. index + 2 is passed as the extra header row
            // argument.
            row_tbl3_B2B = index_tbl3_B2B + 3;
            // Entries here are separated by '~' because header texts such as "GSTIN of
            // recipient/State, if recipient is unregistered" contain commas. The same '~' is
            // passed to the helper as the separator.
            strcolmn = "Eligibility of ITC  *^itctype~Unit type *^typ~GSTIN of recipient/State, if recipient is unregistered *^GSTINPOS~ISD document type  *^doctype~ISD invoice number*^invno~ISD invoice date (DD-MM-YYYY)*^invdt~ISD credit note number^ntno~ISD credit note date (DD-MM-YYYY)^ntdt~Original Invoice Number^orgInvNo~Original invoice date (DD-MM-YYYY)^orgInvDate~Taxable Value *^InvTaxValue~Is unit located in SEZ*^sez";
            // The distributed tax amounts and the credit amounts on the next line share header
            // labels. They are told apart by their order and by target names, with or without the
            // Cr suffix.
            strcolmn += "~Integrated tax ( ₹ )^IGST_igst#~Central tax ( ₹ )^CGST_cgst#~State/UT tax ( ₹ )^SGST_sgst#~Cess ( ₹ )^CESS_cess#";
            strcolmn += "~Integrated tax ( ₹ )^IGST_igstCr#~Central tax ( ₹ )^CGST_cgstCr#~State/UT tax ( ₹ )^SGST_sgstCr#~Cess ( ₹ )^CESS_cessCr#";

            dttbl_GSTN_B2B = new DataTable();
            createTblstru_FillData(dst.Tables["5,8 Distribution of ITC"], strcolmn, ref dttbl_GSTN_B2B, index_tbl3_B2B, row_tbl3_B2B,index_tbl3_B2B+2,'~');

            DataTable dt = new DataTable();
            // With FMTONLY ON the server returns column metadata without rows, so tblstru is an
            // empty table shaped like tbl_gst_ListofIDSInv. Copy takes it out of the filled
            // DataSet.
            string strSql = "SET FMTONLY ON;SELECT  * FROM tbl_gst_ListofIDSInv;SET FMTONLY OFF;";
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(FinYear));

            DataTable tblstru = dcngst.FillDataset(strSql, CommandType.Text).Tables[0].Copy();
            // Deletes the client's rows for the period before the sheet is read, so an import
            // replaces earlier data. The delete runs even when the sheet yields no rows. Single
            // quotes are doubled for the SQL string literal.
            strSql = "delete from tbl_gst_ListofIDSInv where codeno='" + (Codeno + "").Replace("'", "''") + "' and period='" + (Period + "").Replace("'", "''") + "'";
            dcngst.ExecNonQryText(strSql);

            string[] strExcept;
            // Column names listed here are not copied into the target row. The copy loop below
            // compares them case-insensitively.
            strExcept = "FinYear,supplytype,isNotValid,Error,RowIndex,GSTINecom,NameOfecom,Cess_Amt,IGST_Rate,CGST_Rate,SGST_Rate,IGST_Amt,CGST_Amt,SGST_Amt,StateName,Pos,HSN,HSNServ_Name,GSTINPOS,orgInvNo,orgInvDate,InvTaxValue,sez,IGST_igstCr,CGST_cgstCr,SGST_SgstCr,IGST_igstCr,CESS_cessCr".Split(new char[] { ',' });
            if (dttbl_GSTN_B2B.Rows.Count > 0)
            {
                DataView dv = dttbl_GSTN_B2B.DefaultView;
                // Only rows with a non-blank Eligibility of ITC are kept.
                dv.RowFilter = "isnull(itctype,'')<>''";
                dt = dv.ToTable();
                // The statecode column is filled below from the first two characters of the
                // recipient value.
                dt.Columns.Add("statecode");
                
                foreach (DataRow dr in dt.Rows)
                {
                    DataRow dr1 = tblstru.NewRow();
                    // Rowindex comes from the fill helper, and every error for this row reports
                    // rowins + 2 as its row. Convert.ToInt32 throws if the value is not an
                    // integer.
                    rowins = Convert.ToInt32(dr["Rowindex"].ToString());

                    taxableamt = IGST_Amt = CGST_Amt = SGST_Amt = 0;
                    decimal.TryParse(dr["InvTaxValue"].ToString(), out taxableamt);
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out CGST_Amt);
                    decimal.TryParse(dr["SGST_Amt"].ToString(), out SGST_Amt);
                    decimal.TryParse(dr["IGST_Rate"].ToString(), out IGST_Rate);
                    decimal.TryParse(dr["CGST_Rate"].ToString(), out CGST_Rate);
                    decimal.TryParse(dr["SGST_Rate"].ToString(), out SGST_Rate);

                    // Each amount is checked against _minvalue as a decimal and against _maxvalue
                    // as a double. Every failing field adds its own error, so one row can collect
                    // several.
                    if (IGST_Amt < (decimal)_minvalue || (double)IGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("5,8 Distribution of ITC", Errmsg, "igst", rowins + 2, dr);
                    }
                    if (CGST_Amt < (decimal)_minvalue || (double)CGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("5,8 Distribution of ITC", Errmsg, "cgst", rowins + 2, dr);
                    }
                    if (SGST_Amt < (decimal)_minvalue || (double)SGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("5,8 Distribution of ITC", Errmsg, "sgst", rowins + 2, dr);
                    }
                    if (taxableamt < (decimal)_minvalue || (double)taxableamt > _maxvalue)
                    {
                        Errmsg = "Please enter correct amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("5,8 Distribution of ITC", Errmsg, "taxable value", rowins + 2, dr);
                    }

                    // The credit amounts are parsed into the same variables and checked against
                    // the same range. Taxable value is not checked again here.
                    taxableamt = IGST_Amt = CGST_Amt = SGST_Amt = 0;
                    decimal.TryParse(dr["IGST_igstCr"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_cgstCr"].ToString(), out CGST_Amt);
                    decimal.TryParse(dr["SGST_SgstCr"].ToString(), out SGST_Amt);
                    if (IGST_Amt < (decimal)_minvalue || (double)IGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst cr amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("5,8 Distribution of ITC", Errmsg, "igst cr", rowins + 2, dr);
                    }
                    if (CGST_Amt < (decimal)_minvalue || (double)CGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst cr amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("5,8 Distribution of ITC", Errmsg, "cgst cr", rowins + 2, dr);
                    }
                    if (SGST_Amt < (decimal)_minvalue || (double)SGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst cr amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("5,8 Distribution of ITC", Errmsg, "sgst cr", rowins + 2, dr);
                    }


                    // Sheet text is mapped to codes by exact, case-sensitive comparison.
                    // "Eligible" becomes elg, and any other text, blank included, becomes inelg.
                    // Likewise "ISD Credit note" becomes isdcn and everything else becomes isd.
                    if (dr["itctype"].ToString() == "Eligible")
                        dr["itctype"] = "elg";
                    else
                        dr["itctype"] = "inelg";

                    if (dr["doctype"].ToString() == "ISD Credit note")
                        dr["doctype"] = "isdcn";
                    else
                        dr["doctype"] = "isd";

                    if (dr["itctype"].ToString() == "")
                    {
                        Errmsg = "Please enter Eligibility of ITC";
                        inserterror("5,8 Distribution of ITC", Errmsg, "Eligibility of ITC", rowins + 2, dr);
                    }


                    if (dr["doctype"].ToString() == "")
                    {
                        Errmsg = "Please enter ISD document type";
                        inserterror("5,8 Distribution of ITC", Errmsg, "ISD document type", rowins + 2, dr);
                    }

                    // An unregistered recipient is reported, but the row still goes through the
                    // steps below, so the rest of its errors are collected as well.
                    if (dr["typ"].ToString() == "Unregistered")
                    {
                        Errmsg = "Unregistered Recipent not allowed";
                        inserterror("5,8 Distribution of ITC", Errmsg, "Recipent type", rowins + 2, dr);
                    }

                    // For an unregistered recipient, GSTINPOS holds a state value. Its first two
                    // characters become statecode, and a value without '-' is reported as a state
                    // not picked from the list.
                    if (dr["typ"].ToString() == "Unregistered")
                    {
                        dr["typ"] = "UR";

                        if (dr["GSTINPOS"].ToString().Length >= 2)
                            dr["statecode"] = dr["GSTINPOS"].ToString().Substring(0, 2);

                        if (!dr["GSTINPOS"].ToString().Contains("-"))
                        {
                            Errmsg = "Please select state from list";
                            inserterror("5,8 Distribution of ITC", Errmsg, "State", rowins + 2, dr);
                        }
                    }
                    else
                    {
                        // For a registered recipient, GSTINPOS is the recipient GSTIN and is
                        // copied into GSTIN. A GSTIN starts with a two-digit state code, so a
                        // value beginning 27 gives statecode 27. The name lookup runs only when a
                        // GSTIN is present.
                        dr["typ"] = "R";
                        dr["GSTIN"] = dr["GSTINPOS"];

                        if (dr["GSTINPOS"].ToString().Length > 2)
                            dr["statecode"] = dr["GSTINPOS"].ToString().Substring(0, 2);

                        if (dr["GSTINPOS"].ToString() == "")
                        {
                            rowins = Convert.ToInt32(dr["Rowindex"].ToString());
                            Errmsg = "Please enter GSTIN";
                            inserterror("5,8 Distribution of ITC", Errmsg, "GSTIN", rowins + 2, dr);
                        }
                        else
                        {
                            dr["recname"] = common.getNameFromGSTIN_and_Save(dr["GSTIN"].ToString(), Convert.ToInt32(FinYear), Codeno, supplyType);
                        }
                    }

                    // Dates are rewritten through checkDate before the required-field tests below,
                    // so those tests see checkDate's output and not the raw cell text.
                    dr["invdt"] = checkDate(dr["invdt"].ToString());
                    dr["ntdt"] = checkDate(dr["ntdt"].ToString());
                    dr["orgInvDate"] = checkDate(dr["orgInvDate"].ToString());

                    // The required fields depend on document type: isd needs an invoice number and
                    // date, and isdcn needs a note number and date.
                    if (dr["doctype"].ToString() == "isd")
                    {
                        if (dr["invno"].ToString() == "")
                        {
                            Errmsg = "Please enter Invoice Number";
                            inserterror("5,8 Distribution of ITC", Errmsg, "Invoice Number", rowins + 2, dr);
                        }
                        if (dr["invdt"].ToString() == "")
                        {
                            Errmsg = "Please enter Invoice Date";
                            inserterror("5,8 Distribution of ITC", Errmsg, "Invoice Date", rowins + 2, dr);
                        }
                    }

                    if (dr["doctype"].ToString() == "isdcn")
                    {
                        if (dr["ntno"].ToString() == "")
                        {
                            Errmsg = "Please enter Note Number";
                            inserterror("5,8 Distribution of ITC", Errmsg, "Note Number", rowins + 2, dr);
                        }
                        if (dr["ntdt"].ToString() == "")
                        {
                            Errmsg = "Please enter Note Date";
                            inserterror("5,8 Distribution of ITC", Errmsg, "Note Date", rowins + 2, dr);
                        }
                    }
                    
                    

                    // Every column of dt not listed in strExcept is copied. Client_Id goes to
                    // codeno and RecName to name. The four distributed tax columns are copied only
                    // when non-empty, so a blank cell leaves the target field at its default. Any
                    // other column is copied by its own name, and the DataRow indexer throws
                    // ArgumentException if tblstru lacks that name.
                    for (int k = 0; k < dt.Columns.Count; k++)
                    {
                        bool namefound = false;

                        for (int l = 0; l < strExcept.Length; l++)
                        {
                            if (strExcept[l].ToString().ToLower() == dt.Columns[k].ColumnName.ToLower())
                            {
                                namefound = true;
                                break;
                            }
                        }
                        if (namefound == false)
                        {
                            if (dt.Columns[k].ColumnName == "Client_Id")
                                dr1["codeno"] = dr["Client_Id"];
                            else if (dt.Columns[k].ColumnName == "RecName")
                                dr1["name"] = dr["RecName"];
                            else if (dt.Columns[k].ColumnName.ToLower() == "IGST_igst".ToLower() || dt.Columns[k].ColumnName.ToLower() == "CGST_cgst".ToLower() || dt.Columns[k].ColumnName.ToLower() == "SGST_sgst".ToLower() || dt.Columns[k].ColumnName.ToLower() == "CESS_cess".ToLower())
                            {
                                if (dr[dt.Columns[k].ColumnName].ToString() != "")
                                    dr1[dt.Columns[k].ColumnName] = dr[dt.Columns[k].ColumnName];
                            }
                            else
                            {
                                dr1[dt.Columns[k].ColumnName] = dr[dt.Columns[k].ColumnName];
                            }
                        }
                    }
                    // A row is added only when its Error column is empty once all checks have run.
                    // Rows with errors are reported but not stored.
                    if (dr["Error"].ToString() == "")
                    {
                        tblstru.Rows.Add(dr1);
                    }
                }
                // One bulk insert runs after all rows are processed. It sits inside the row-count
                // check, so an empty sheet leaves the table emptied by the delete above.
                bulkinsertdatainvoucherledgerinv(consString, tblstru, "tbl_gst_ListofIDSInv");
            }

            index_tbl3_B2B = row_tbl3_B2B = 0;

            for (int i = 0; i <= 5; i++)
            {
                if (dst.Tables["9. Amend of Distribution of ITC"].Rows.Count > i)
                {
                    for (int j = 0; j < dst.Tables["9. Amend of Distribution of ITC"].Columns.Count; j++)
                    {
                        if (dst.Tables["9. Amend of Distribution of ITC"].Rows[i][j].ToString().ToLower().Replace(" ", "") == "isd credit note number".ToLower().Replace(" ", ""))
                        {
                            index_tbl3_B2B = i;
                            break;
                        }
                    }
                }
                if (index_tbl3_B2B > 0)
                    break;
            }

            // The amendment sheet uses the same header label and the same three-row offset as the
            // distribution sheet.
            row_tbl3_B2B = index_tbl3_B2B + 3;

            // The original recipient (typ, GSTINPOS) and original document come first. They are
            // followed by the revised recipient (typ1, GSTINPOS1) and the revised document numbers
            // and dates in the nw columns.
            strcolmn = "Unit type*^typ#~GSTIN of recipient/State, If recipient Is unregistered*^GSTINPOS#~Original document number*^orgisddocno~Original document date  (DD-MM-YYYY)*^orgisddocdt~Eligibility of ITC*^itctype~Unit type*^typ1#~GSTIN of recipient/state, if recipient is unregistered*^GSTINPOS1#~ISD document type*^doctype~ISD invoice number^nwinvno~ISD invoice date (DD-MM-YYYY)^nwinvdt~ISD credit note number^nwntno~ISD credit note date (DD-MM-YYYY)^nwntdt~Original invoice number^orgInvNo~Original invoice date (DD-MM-YYYY)^orgInvDate~Taxable Value *^InvTaxValue~Is unit located in SEZ*^sez";
            strcolmn += "~Integrated tax ( ₹ )^IGST_igst#~Central tax ( ₹ )^CGST_cgst#~State/UT tax ( ₹ )^SGST_sgst#~Cess ( ₹ )^CESS_cess#";
            strcolmn += "~Integrated tax ( ₹ )^IGST_igstCr#~Central tax ( ₹ )^CGST_cgstCr#~State/UT tax ( ₹ )^SGST_sgstCr#~Cess ( ₹ )^CESS_cessCr#";

            dttbl_GSTN_B2B = new DataTable();
            createTblstru_FillData(dst.Tables["9. Amend of Distribution of ITC"], strcolmn, ref dttbl_GSTN_B2B, index_tbl3_B2B, row_tbl3_B2B, index_tbl3_B2B + 2, '~');

            dt = new DataTable();
            strSql = "SET FMTONLY ON;SELECT  * FROM tbl_gst_ListofReDistWrongDistITC;SET FMTONLY OFF;";
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(FinYear));
            tblstru = dcngst.FillDataset(strSql, CommandType.Text).Tables[0].Copy();
            strSql = "delete from tbl_gst_ListofReDistWrongDistITC where codeno='" + (Codeno + "").Replace("'", "''") + "' and period='" + (Period + "").Replace("'", "''") + "'";
            dcngst.ExecNonQryText(strSql);

            // This list adds typ, typ1, doctype, GSTINPOS1, nwntno, nwntdt and statecode1 to the
            // earlier one, so those columns are not copied to the target row.
            strExcept = "FinYear,supplytype,isNotValid,Error,RowIndex,GSTINecom,NameOfecom,Cess_Amt,IGST_Rate,CGST_Rate,SGST_Rate,IGST_Amt,CGST_Amt,SGST_Amt,StateName,Pos,HSN,HSNServ_Name,GSTINPOS,GSTINPOS1,orgInvNo,orgInvDate,InvTaxValue,sez,IGST_igstCr,CGST_cgstCr,SGST_SgstCr,IGST_igstCr,CESS_cessCr,typ,typ1,doctype,nwntno,nwntdt,statecode1".Split(new char[] { ',' });
            if (dttbl_GSTN_B2B.Rows.Count > 0)
            {
                DataView dv = dttbl_GSTN_B2B.DefaultView;
                dv.RowFilter = "isnull(itctype,'')<>''";
                dt = dv.ToTable();
                // GSTIN1 and statecode1 hold the revised recipient's GSTIN and state code, in the
                // same way GSTIN and statecode hold the original's.
                dt.Columns.Add("statecode");
                dt.Columns.Add("GSTIN1");
                dt.Columns.Add("statecode1");

                foreach (DataRow dr in dt.Rows)
                {
                    DataRow dr1 = tblstru.NewRow();
                    rowins = 0;
                    // rowins is reset and read again for each row, so every error below points at
                    // this row's Rowindex + 2.
                    rowins = Convert.ToInt32(dr["Rowindex"].ToString());

                    if (dr["itctype"].ToString() == "Eligible")
                        dr["itctype"] = "elg";
                    else
                        dr["itctype"] = "inelg";

                    if (dr["doctype"].ToString() == "ISD Credit note")
                        dr["doctype"] = "isdcn";
                    else
                        dr["doctype"] = "isd";

                    if (dr["itctype"].ToString() == "")
                    {
                        Errmsg = "Please enter Eligibility of ITC";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "Eligibility of ITC", rowins + 2, dr);
                    }


                    if (dr["doctype"].ToString() == "")
                    {
                        Errmsg = "Please enter ISD document type";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "ISD document type", rowins + 2, dr);
                    }

                    if (dr["typ"].ToString() == "Unregistered")
                    {
                        Errmsg = "Unregistered Recipent not allowed";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "Recipent type", rowins + 2, dr);
                    }

                    // The original recipient gets the same treatment as in the distribution sheet.
                    // Its errors are labelled "org." to tell them from the revised recipient's.
                    if (dr["typ"].ToString() == "Unregistered")
                    {
                        dr["typ"] = "UR";

                        if (dr["GSTINPOS"].ToString().Length >= 2)
                            dr["statecode"] = dr["GSTINPOS"].ToString().Substring(0, 2);

                        if (!dr["GSTINPOS"].ToString().Contains("-"))
                        {
                            Errmsg = "Please select org. state from list";
                            inserterror("9. Amend of Distribution of ITC", Errmsg, "org. State", rowins + 2, dr);
                        }
                    }
                    else
                    {
                        dr["typ"] = "R";
                        dr["GSTIN"] = dr["GSTINPOS"];

                        if (dr["GSTINPOS"].ToString().Length > 2)
                            dr["statecode"] = dr["GSTINPOS"].ToString().Substring(0, 2);

                        if (dr["GSTINPOS"].ToString() == "")
                        {
                            Errmsg = "Please enter org. GSTIN";
                            inserterror("9. Amend of Distribution of ITC", Errmsg, "org. GSTIN", rowins + 2, dr);
                        }
                    }

                    // The revised recipient mirrors the logic above but writes typ1, GSTIN1 and
                    // statecode1. The name lookup uses GSTIN1.
                    if (dr["typ1"].ToString() == "Unregistered")
                    {
                        dr["typ1"] = "UR";

                        if (dr["GSTINPOS1"].ToString().Length >= 2)
                            dr["statecode1"] = dr["GSTINPOS1"].ToString().Substring(0, 2);

                        if (!dr["GSTINPOS1"].ToString().Contains("-"))
                        {
                            Errmsg = "Please select state from list";
                            inserterror("9. Amend of Distribution of ITC", Errmsg, "State", rowins + 2, dr);
                        }
                    }
                    else
                    {
                        dr["typ1"] = "R";
                        dr["GSTIN1"] = dr["GSTINPOS1"];

                        if (dr["GSTINPOS1"].ToString().Length > 2)
                            dr["statecode1"] = dr["GSTINPOS1"].ToString().Substring(0, 2);

                        if (dr["GSTINPOS1"].ToString() == "")
                        {
                            Errmsg = "Please enter GSTIN";
                            inserterror("9. Amend of Distribution of ITC", Errmsg, "GSTIN", rowins + 2, dr);
                        }
                        else
                        {
                            dr["recname"] = common.getNameFromGSTIN_and_Save(dr["GSTIN1"].ToString(), Convert.ToInt32(FinYear), Codeno, supplyType);
                        }
                    }

                    // GSTIN1 is checked with isvalidGSTIN after trimming, whatever the recipient
                    // type.
                    if (!isvalidGSTIN(dr["GSTIN1"].ToString().Trim()))
                    {
                        Errmsg = "Please enter correct GSTIN";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "GSTIN", rowins + 2, dr);
                    }

                    // checkDate runs before the required-field tests below, so those tests see its
                    // result.
                    dr["nwinvdt"] = checkDate(dr["nwinvdt"].ToString());
                    dr["orgisddocdt"] = checkDate(dr["orgisddocdt"].ToString());
                    dr["orgInvDate"] = checkDate(dr["orgInvDate"].ToString());

                    // The amendment sheet requires the revised invoice number and date and the
                    // original document number and date, whatever the document type.
                    if (dr["nwinvno"].ToString() == "")
                    {
                        Errmsg = "Please enter Invoice Number";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "Invoice Number", rowins + 2, dr);
                    }
                    if (dr["nwinvdt"].ToString() == "")
                    {
                        Errmsg = "Please enter Invoice Date";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "Invoice Date", rowins + 2, dr);
                    }
                    if (dr["orgisddocno"].ToString() == "")
                    {
                        Errmsg = "Please enter Original Invoice Number";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "Original Document Number", rowins + 2, dr);
                    }
                    if (dr["orgisddocdt"].ToString() == "")
                    {
                        Errmsg = "Please enter Original Document Date";
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "Original Document Date", rowins + 2, dr);
                    }

                    // The amount range checks match the distribution sheet's and run after the
                    // field checks. Their errors are tagged with this sheet's name.
                    taxableamt = IGST_Amt = CGST_Amt = SGST_Amt = IGST_Rate= CGST_Rate = SGST_Rate = 0;
                    decimal.TryParse(dr["InvTaxValue"].ToString(), out taxableamt);
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out CGST_Amt);
                    decimal.TryParse(dr["SGST_Amt"].ToString(), out SGST_Amt);
                    decimal.TryParse(dr["IGST_Rate"].ToString(), out IGST_Rate);
                    decimal.TryParse(dr["CGST_Rate"].ToString(), out CGST_Rate);
                    decimal.TryParse(dr["SGST_Rate"].ToString(), out SGST_Rate);

                    if (IGST_Amt < (decimal)_minvalue || (double)IGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "igst", rowins + 2, dr);
                    }
                    if (CGST_Amt < (decimal)_minvalue || (double)CGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "cgst", rowins + 2, dr);
                    }
                    if (SGST_Amt < (decimal)_minvalue || (double)SGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "sgst", rowins + 2, dr);
                    }
                    if (taxableamt < (decimal)_minvalue || (double)taxableamt > _maxvalue)
                    {
                        Errmsg = "Please enter correct amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "taxable value", rowins + 2, dr);
                    }

                    taxableamt = IGST_Amt = CGST_Amt = SGST_Amt = IGST_Rate = CGST_Rate = SGST_Rate = 0;
                    decimal.TryParse(dr["IGST_igstCr"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_cgstCr"].ToString(), out CGST_Amt);
                    decimal.TryParse(dr["SGST_SgstCr"].ToString(), out SGST_Amt);
                    if (IGST_Amt < (decimal)_minvalue || (double)IGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst cr amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "igst cr", rowins + 2, dr);
                    }
                    if (CGST_Amt < (decimal)_minvalue || (double)CGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst cr amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "cgst cr", rowins + 2, dr);
                    }
                    if (SGST_Amt < (decimal)_minvalue || (double)SGST_Amt > _maxvalue)
                    {
                        Errmsg = "Please enter correct igst cr amount value should be between " + _minvalue.ToString() + " to " + _maxvalue.ToString();
                        inserterror("9. Amend of Distribution of ITC", Errmsg, "sgst cr", rowins + 2, dr);
                    }



                    for (int k = 0; k < dt.Columns.Count; k++)
                    {
                        bool namefound = false;

                        for (int l = 0; l < strExcept.Length; l++)
                        {
                            if (strExcept[l].ToString().ToLower() == dt.Columns[k].ColumnName.ToLower())
                            {
                                namefound = true;
                                break;
                            }
                        }
                        if (namefound == false)
                        {
                            // GSTIN, the original recipient, goes to org_gstin, and GSTIN1, the
                            // revised recipient, goes to gstin. Other columns follow the same
                            // rules as the distribution copy.
                            if (dt.Columns[k].ColumnName == "Client_Id")
                                dr1["codeno"] = dr["Client_Id"];
                            else if (dt.Columns[k].ColumnName == "RecName")
                                dr1["name"] = dr["RecName"];
                            else if (dt.Columns[k].ColumnName == "GSTIN")
                                dr1["org_gstin"] = dr["GSTIN"];
                            else if (dt.Columns[k].ColumnName == "GSTIN1")
                                dr1["gstin"] = dr["GSTIN1"];
                            else if (dt.Columns[k].ColumnName.ToLower() == "IGST_igst".ToLower() || dt.Columns[k].ColumnName.ToLower() == "CGST_cgst".ToLower() || dt.Columns[k].ColumnName.ToLower() == "SGST_sgst".ToLower() || dt.Columns[k].ColumnName.ToLower() == "CESS_cess".ToLower())
                            {
                                if (dr[dt.Columns[k].ColumnName].ToString() != "")
                                    dr1[dt.Columns[k].ColumnName] = dr[dt.Columns[k].ColumnName];
                            }
                            else
                            {
                                dr1[dt.Columns[k].ColumnName] = dr[dt.Columns[k].ColumnName];
                            }
                        }
                    }
                    if (dr["Error"].ToString() == "")
                    {
                        tblstru.Rows.Add(dr1);
                    }
                }
                // Error-free amendment rows are inserted into tbl_gst_ListofReDistWrongDistITC
                // through consString.
                bulkinsertdatainvoucherledgerinv(consString, tblstru, "tbl_gst_ListofReDistWrongDistITC");
            }

            index_tbl3_B2B = row_tbl3_B2B = 0;

            for (int i = 0; i <= 5; i++)
            {
                if (dst.Tables["6A. ITC received (B2BA)"].Rows.Count > i)
                {
                    for (int j = 0; j < dst.Tables["6A. ITC received (B2BA)"].Columns.Count; j++)
                    {
                        // The B2BA header row is found by the "Invoice Date* (DD-MM-YYYY)" cell,
                        // and data starts on the next row.
                        if (dst.Tables["6A. ITC received (B2BA)"].Rows[i][j].ToString().ToLower().Replace(" ", "") == "Invoice Date* (DD-MM-YYYY)".ToLower().Replace(" ", ""))
                        {
                            index_tbl3_B2B = i;
                            break;
                        }
                    }
                }
                if (index_tbl3_B2B > 0)
                    break;
            }

            row_tbl3_B2B = index_tbl3_B2B + 1;
            // The original invoice's GSTIN, number and date come before the revised invoice
            // columns.
            strcolmn = "GSTIN of supplier *^orgGSTIN#,Invoice Number *^orginum#,Invoice Date*^orgidt,GSTIN of Supplier *^GSTIN#,Invoice Date* (DD-MM-YYYY)^InvDate,Invoice Number*^InvNo#,Rate*^Rate,POS*^pos";
            strcolmn += ",Invoice Value ( ₹ )*^InvValue,Taxable Value ( ₹ )*^InvTaxValue,Integrated Tax  ( ₹ )^IGST_Amt,Integrated Tax  ( ₹ )^IGST_Amt,Central Tax ( ₹ )^CGST_Amt,State/UT Tax ( ₹ )^SGST_Amt,Cess ( ₹ )^Cess_Amt";
            dttbl_GSTN_B2B = new DataTable();
            createTblstru_FillData(dst.Tables["6A. ITC received (B2BA)"], strcolmn, ref dttbl_GSTN_B2B, index_tbl3_B2B, row_tbl3_B2B);
            // Starting empty keeps the Rows.Count checks below working when the sheet yields no
            // rows.
            dtb2ba = new DataTable();
            if (dttbl_GSTN_B2B.Rows.Count > 0)
            {
                DataView dv = dttbl_GSTN_B2B.DefaultView;
                dv.RowFilter = "isnull(GSTIN,'')<>''";
                dtb2ba = dv.ToTable();

                foreach (DataRow dr in dtb2ba.Rows)
                {
                    Rate = IGST_Rate = CGST_Rate = SGST_Rate = 0;
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out IGST_Amt);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out CGST_Amt);
                    decimal.TryParse(dr["Rate"].ToString(), out Rate);
                    Rate = Rate * 100;
                    // As in CDNA, the scaled rate is written back into Rate, so 0.18 is passed on
                    // as 18.
                    dr["Rate"] = Rate.ToString();
                    if (CGST_Amt > 0)
                    {
                        CGST_Rate = Math.Round((Rate) / 2, 2);
                        SGST_Rate = CGST_Rate;
                    }
                    else { IGST_Rate = Rate; CGST_Rate = SGST_Rate = 0; }
                    dr["IGST_Rate"] = IGST_Rate.ToString();
                    dr["CGST_Rate"] = CGST_Rate.ToString();
                    dr["SGST_Rate"] = SGST_Rate.ToString();
                    dr["recname"] = common.getNameFromGSTIN_and_Save(dr["GSTIN"].ToString(), Convert.ToInt32(FinYear), Codeno, supplyType);
                }
            }

            // The three tally tables are named. Their structure is set up through ref by
            // createVoucherLedgerInventoryTable.
            DataTable tbl_gst_tally_vouchers = new DataTable("tbl_gst_tally_vouchers");
            DataTable tbl_gst_tally_ledgers = new DataTable("tbl_gst_tally_ledgers");
            DataTable tbl_gst_tally_inventory = new DataTable("tbl_gst_tally_inventory");
            // isGSTR6 is set on the instance before the table builder and fill calls below.
            isGSTR6 = true;
            createVoucherLedgerInventoryTable(ref tbl_gst_tally_vouchers, ref tbl_gst_tally_ledgers, ref tbl_gst_tally_inventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString);

            DataTable tblGST_XLVoucher = new DataTable("tbl_GST_XLVoucher");
            DataTable tblGST_XLInvoice = new DataTable("tbl_GST_XLInvoice");
            // The amendment tables are built only when either amendment sheet has rows. The same
            // condition guards filling and inserting them further down.
            if (dtcdna.Rows.Count > 0 || dtb2ba.Rows.Count > 0) { createAmmedmendTable(ref tblGST_XLVoucher, ref tblGST_XLInvoice); }
            // getendstartdate runs for this period and year. startMxRow and notcaltax are set on
            // the instance before any fill call.
            getendstartdate(Convert.ToInt32(Period), FinYear);
            startMxRow = 2;
            notcaltax = 1;
            if (dtcdna.Rows.Count > 0)
            {
                // CDNA rows are filled as "credit" with type cdnr, and B2BA rows as "Sales" with
                // type b2b, each tagged with its sheet label.
                fillvoucher_inv_amd(dtcdna, tblGST_XLVoucher, tblGST_XLInvoice, "credit", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, statecode, false, "6C.CDNA");
            }
            if (dtb2ba.Rows.Count > 0)
            {
                fillvoucher_inv_amd(dtb2ba, tblGST_XLVoucher, tblGST_XLInvoice, "Sales", "b2b", Codeno, FinYear.ToString(), Period, supplyType, statecode, false, "6A.ITC Received(B2BA)");
            }

            // The B2B voucher type depends on supplyType: "out" gives Sales and any other value
            // gives Purchase. CDN rows always go in as Credit Note.
            fillinvoucher_ledger_inv(dtsale, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, statecode, false,true);
            fillinvoucher_ledger_inv(dtcr, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, statecode, false, true);
            // remveinvalidenteries runs on dtsale before the tally tables are inserted.
            remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            // The three tally tables are bulk inserted into tempdb tables over consString.
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_vouchers, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_ledgers, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_inventory, "tempdb.dbo.tbl_gst_tally_inventory");
            if (dtcdna.Rows.Count > 0 || dtb2ba.Rows.Count > 0)
            {
                // Invalid amendment entries are removed per kind, cdnra or b2ba. Both amendment
                // tables are then inserted over the connection string for
                // sSoftwares.SOFTWARE_ID_PRO_QSYS with year 0, not over consString.
                if (dtcdna.Rows.Count > 0) { remveinvalidenteries_amd(dtcdna, tblGST_XLVoucher, tblGST_XLInvoice, "cdnra", supplyType, Codeno, Period, FinYear.ToString(), true); }
                if (dtb2ba.Rows.Count > 0) { remveinvalidenteries_amd(dtb2ba, tblGST_XLVoucher, tblGST_XLInvoice, "b2ba", supplyType, Codeno, Period, FinYear.ToString(), true); }
                string constr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                bulkinsertdatainvoucherledgerinv(constr, tblGST_XLVoucher, "tbl_GST_XLVoucher");
                bulkinsertdatainvoucherledgerinv(constr, tblGST_XLInvoice, "tbl_GST_XLInvoice");
            }

            // getdupdataofecom runs last, and then the error table is returned to the caller.
            getdupdataofecom();
            return tblError;
        }



    }
}
