/*
 * Turns marketplace sales exports into rows for GST voucher, ledger and inventory tables, and
 * reports how cancellations offset sales. importAmazonXLdata takes comma-separated lines with the
 * header at index 0 and renames known headers. It routes each data row by field 3 to the sales
 * table, the credit-note table or a cancel list, and drops one sale per cancelled order id. It
 * then hands both tables to the inherited fill, validation and bulk-insert steps and returns the
 * inherited tblError table. createxmlfile_ofcancel nets found cancellations against sales totals
 * and writes found, not-found and summary XML logs named by Codeno. Codeno, FinYear, Period,
 * supplyType, ecomtin and ecomname must be set before an import, because each row and log name is
 * stamped from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Gst_XLimport;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web;
using System.IO;
using System.IO.Compression;
using System.Data.SqlClient;
using GSTExtLib;

namespace XLimportEcom
{
   public partial class ClsXLimportEcom : ClsXLimport
    {
        /// <summary>
        /// Financial year; it selects the connection string, is written as text into each imported
        /// row, and goes with Period into getendstartdate.
        /// </summary>
        public short FinYear;
        /// <summary>
        /// Client code: written to Client_Id of each row, used to look up the client's GSTIN, and
        /// appended to each log file name, so two runs with the same code overwrite each other's
        /// XML logs.
        /// </summary>
        public string Codeno = "";
        /// <summary>
        /// Must hold an integer string, because importAmazonXLdata passes it through
        /// Convert.ToInt32; an empty value makes that call throw.
        /// </summary>
        public string Period = "";
       /// <summary>
       /// Copied into GSTINecom and NameOfecom of each row built by importAmazonXLdata.
       /// </summary>
       public string ecomtin = "";
       public string ecomname = "";
        /// <summary>
        /// "out" makes sales rows post as Sales vouchers and any other value posts them as
        /// Purchase; the value is also stamped into each row.
        /// </summary>
        public string supplyType = "out";
        /// <summary>
        /// Filled at the start of importAmazonXLdata and reused for building the voucher tables and
        /// for the three bulk inserts.
        /// </summary>
        private string consString = "";

        public DataSet dsAmazon = new DataSet();
        public DataSet dsFlipkart = new DataSet();
        public DataSet dsFlipkartConso = new DataSet();
        public DataSet dsMeesho = new DataSet();
        public DataSet dsShopify = new DataSet();
        public DataSet dsMeesho_New = new DataSet();
        public DataSet dsGSTIN = new DataSet();
        public DataSet dsMasterSales = new DataSet();
        public DataSet dsAmazonNew = new DataSet();
        public DataSet dsMeesho_New_rev = new DataSet();
        public DataSet dsJIOMART = new DataSet();


        public String xlf1 = "";
        public String xlf2 = "";
        public String xlf3 = "";
        public String xlf4 = "";
        public String xlf5 = "";
        public String xlf6 = "";
        public String xlf7 = "";
        public String xlf8 = "";
        public String xlf9 = "";
        public String xlf10 = "";
        public String xlf11 = "";
        public String xlf12 = "";

        public String fileext_f7 = "";
        public String fileext_f9 = "";
        public String ecomtin_Amazon = "";
        public String ecomname_Amazon = "";
        public String ecomtin_Flipkart = "";
        public String ecomname_Flipkart = "";
        public String ecomtin_Flipkartconso = "";
        public String ecomname_Flipkartconso = "";
        public String ecomtin_Meesho = "";
        public String ecomname_Meesho = "";
        public String ecomtin_Shopify = "";
        public String ecomname_Shopify = "";
        public String ecomtin_MeeshoNew = "";
        public String ecomname_MeeshoNew = "";
        public String ecomtin_MasterSales = "";
        public String ecomname_MasterSales = "";
        public String ecomtin_MeeshoNew_rev = "";
        public String ecomname_MeeshoNew_rev = "";
        public String ecomtin_JIOMART = "";
        public String ecomname_JIOMART = "";
        public String ecomtin_SAP = "";
        public String ecomname_SAP = "";
        

        public int ClrTax_NotSingle = 0;
        public int isMultiimp = 0;

        public string[] arrAmazon;
        public string[] arrJIOMART;
        public string[] arrSAP;
        public bool isAmazonEcom_Multi;
        public bool isRowindex_Multi;
        public int headingrow_Multi;
        public int startMxRow_Multi;

        public bool isRowindexMeeshoNew_Multi;
        public int headingrowMeeshoNew_Multi;
        public int startMxRowMeeshoNew_Multi;
        public int startDataRowMeeshoNew_Multi;

        public bool isRowindexMeeshoNew_rev_Multi;
        public int headingrowMeeshoNew_rev_Multi;
        public int startMxRowMeeshoNew_rev_Multi;
        public int startDataRowMeeshoNew_rev_Multi;

        public bool isRowindexMasterSales_Multi;
        public int headingrowMasterSales_Multi;
        public int startMxRowMasterSales_Multi;
        public int startDataRowMasterSales_Multi;

        private decimal _minvalue;
        private double _maxvalue = 9.999999999999e+10;

        /// <summary>
        /// Sales and credit-note rows built by importAmazonXLdata, which adds their columns itself;
        /// a second call on the same object would add names that already exist, and DataTable
        /// rejects that with an exception.
        /// </summary>
        public DataTable dtsale = new DataTable();
        public DataTable dtcr = new DataTable();
        DataTable dtcashBack = new DataTable();
        /// <summary>
        /// Receives the order id of each row whose transaction type is Cancel during an Amazon
        /// import.
        /// </summary>
        private DataTable dtcancel = new DataTable();
        /// <summary>
        /// Used for the Pos correction of each row and for setShpAmout on both tables before
        /// voucher filling.
        /// </summary>
        private ecom_common common = new ecom_common();

        /// <summary>
        /// Cancellation lines compared with sales in createxmlfile_ofcancel; Fnd decides which log
        /// a line reaches, and only the values Y and N are written to a log.
        /// </summary>
        private DataTable dtCanSale = new DataTable();
        private DataTable dtCanNote = new DataTable();
        private DataTable dtSummary1 = new DataTable();

        private DataTable dtsale_common = new DataTable();
        private DataTable dtcr_common = new DataTable();
        /// <summary>
        /// Set when the Amazon header row has a Credit Note No column; it decides whether
        /// credit-note rows take their number and date from the credit-note columns or from the
        /// invoice columns.
        /// </summary>
        private bool _isCrNoteColExist;

        /// <summary>
        /// Fixes the schemas of the cancellation, summary and common tables once per object; the
        /// sales and credit-note tables get their columns later from the file header.
        /// </summary>
        public ClsXLimportEcom()
        {
            // Money and rate columns are typed decimal so that Compute("sum(...)") and the
            // per-line totals work on numbers; keys and Fnd stay strings.
            dtCanSale.Columns.AddRange(new DataColumn[]
{
     new DataColumn("OrderId"),
     new DataColumn("Invno"),
     new DataColumn("InvDate"),
     new DataColumn("InvTaxValue",typeof(decimal)),
     new DataColumn("InvValue",typeof(decimal)),
     new DataColumn("CGST_Rate",typeof(decimal)),
     new DataColumn("SGST_Rate",typeof(decimal)), 
     new DataColumn("IGST_Rate",typeof(decimal)),
     new DataColumn("CGST_Amt",typeof(decimal)),
     new DataColumn("SGST_Amt",typeof(decimal)), 
     new DataColumn("IGST_Amt",typeof(decimal)), 
     new DataColumn("Cess_Amt",typeof(decimal)),
     new DataColumn("Fnd"),
});
            dtCanNote.Columns.AddRange(new DataColumn[]
{
     new DataColumn("OrderId"),
     new DataColumn("NoteNo"),
     new DataColumn("NoteDate"),
     new DataColumn("InvTaxValue",typeof(decimal)),
     new DataColumn("InvValue",typeof(decimal)),
     new DataColumn("DiffValue",typeof(decimal)),
     new DataColumn("CGST_Rate",typeof(decimal)),
     new DataColumn("SGST_Rate",typeof(decimal)), 
     new DataColumn("IGST_Rate",typeof(decimal)),
     new DataColumn("CGST_Amt",typeof(decimal)),
     new DataColumn("SGST_Amt",typeof(decimal)), 
     new DataColumn("IGST_Amt",typeof(decimal)), 
     new DataColumn("Cess_Amt",typeof(decimal)),
     new DataColumn("NoteType"),
     new DataColumn("Fnd"),
});
            // One-row summary layout: gross totals, cancelled totals (_Can) and gross minus
            // cancelled (_Net) for each amount.
            dtSummary1.Columns.AddRange(new DataColumn[]
{
     new DataColumn("InvValue",typeof(Decimal)),
     new DataColumn("InvTaxValue",typeof(Decimal)),
     new DataColumn("CGST_Amt",typeof(Decimal)),
     new DataColumn("SGST_Amt",typeof(Decimal)), 
     new DataColumn("IGST_Amt",typeof(Decimal)), 
     new DataColumn("Cess_Amt",typeof(Decimal)),
     new DataColumn("InvValue_Can",typeof(Decimal)),
     new DataColumn("InvTaxValue_Can",typeof(Decimal)),
     new DataColumn("CGST_Amt_Can",typeof(Decimal)),
     new DataColumn("SGST_Amt_Can",typeof(Decimal)), 
     new DataColumn("IGST_Amt_Can",typeof(Decimal)), 
     new DataColumn("Cess_Amt_Can",typeof(Decimal)),
     new DataColumn("InvValue_Net",typeof(decimal)),
     new DataColumn("InvTaxValue_Net",typeof(decimal)),
     new DataColumn("CGST_Amt_Net",typeof(decimal)),
     new DataColumn("SGST_Amt_Net",typeof(decimal)), 
     new DataColumn("IGST_Amt_Net",typeof(decimal)), 
     new DataColumn("Cess_Amt_Net",typeof(decimal))
});
            // Both common tables key a document number and GSTIN to the sheet and row it came
            // from.
            dtsale_common.Columns.AddRange(new DataColumn[]
{
     new DataColumn("InvNo"),
     new DataColumn("GSTIN"),
     new DataColumn("sheetName"), 
     new DataColumn("Rowindex",typeof(int)),
});

            dtcr_common.Columns.AddRange(new DataColumn[]
{
     new DataColumn("NoteNo"),
     new DataColumn("GSTIN"),
     new DataColumn("sheetName"), 
     new DataColumn("Rowindex",typeof(int)),
});
        }

        /// <summary>
        /// Totals the sales, matches each cancel row to sales, copies the matched totals into
        /// dtCanSale, removes matched sales from dtsale and writes three XML logs. dtSummary needs
        /// the columns of dtSummary1 and should arrive empty, since one row is added and Rows[0] is
        /// read as that row. dtsale is passed by ref and changed in place.
        /// </summary>
        private void createxmlfile_ofcancel(DataTable dtSummary,ref DataTable dtsale, DataTable dtcancel,string forwhichecom)
        {

            // The method needs a live HttpContext, both for this session flag and for every
            // MapPath call below.
            HttpContext.Current.Session["ShowCancelSum"] = "1";
            DataRow dr = null;
            dr = dtSummary.NewRow();
            // Every total starts at zero so the row is complete even when a later branch does not
            // overwrite it.
            dr["InvValue"] = dr["InvTaxValue"] = dr["IGST_Amt"] = dr["CGST_Amt"] = dr["SGST_Amt"] = dr["Cess_Amt"] = "0";
            dtSummary.Rows.Add(dr);

            decimal dInvValue = 0, dInvTaxValue = 0, dIGST_Amt = 0, dCGST_Amt = 0, dSGST_Amt = 0, dCess_Amt = 0;
            // Gross totals are taken before any cancelled sale is removed, so Net later means
            // gross minus found cancellations. On an empty table Compute returns DBNull, its text
            // is empty, TryParse fails and the total stays 0.
            decimal.TryParse(dtsale.Compute("sum(InvValue)", "").ToString(),out dInvValue);
            decimal.TryParse(dtsale.Compute("sum(InvTaxValue)", "").ToString(),out dInvTaxValue);
            decimal.TryParse(dtsale.Compute("sum(IGST_Amt)", "").ToString(),out dIGST_Amt);
            decimal.TryParse(dtsale.Compute("sum(CGST_Amt)", "").ToString(),out dCGST_Amt);
            decimal.TryParse(dtsale.Compute("sum(SGST_Amt)", "").ToString(),out dSGST_Amt);
            decimal.TryParse(dtsale.Compute("sum(Cess_Amt)", "").ToString(),out dCess_Amt);

            dr = dtSummary.Rows[0];
            dr["InvValue"] = dInvValue.ToString();
            dr["InvTaxValue"] = dInvTaxValue.ToString();
            dr["IGST_Amt"] = dIGST_Amt.ToString();
            dr["CGST_Amt"] = dCGST_Amt.ToString();
            dr["SGST_Amt"] = dSGST_Amt.ToString();
            dr["Cess_Amt"] = dCess_Amt.ToString();

            if (dtcancel.Rows.Count > 0)
            {
                foreach (DataRow dr1 in dtcancel.Rows)
                {
                    // Each cancel row must carry orderid and invno columns; the default match
                    // needs both to agree with the sale.
                    string orderid = dr1["orderid"].ToString();
                    string invno = dr1["invno"].ToString();
                    string csh = "0";
                    DataRow[] dr2 = null;
                    string datafilStr = "orderid='" + orderid + "' and invno='" + invno + "'";

                    // For flipkartxl only: rows whose isnote is not "0" are skipped, and matching
                    // uses the order id alone, so every sale of that order is taken.
                    if (forwhichecom == "flipkartxl")
                    {
                        csh= dr1["isnote"].ToString();
                        invno = dr1["invno"].ToString();
                        datafilStr = "orderid='" + orderid + "'";
                    }

                    if (csh == "0")
                    {
                        dr2 = dtsale.Select(datafilStr);
                        if (dr2.Length != 0)
                        {
                            // dtCanSale.DefaultView is one shared view, so this filter replaces
                            // any earlier one and remains set after the method returns; the Fnd
                            // filters below reuse the same view.
                            DataView dv = dtCanSale.DefaultView;
                            dv.RowFilter = datafilStr;

                            // Matched sales are summed into a cancellation line only when one with
                            // the same keys exists; the sales are removed further down whether or
                            // not it does.
                            if (dv.Count > 0)
                            {
                                dInvValue = dInvTaxValue = dIGST_Amt = dCGST_Amt = dSGST_Amt = dCess_Amt = 0;
                                // Each field is parsed on its own and text that fails to parse
                                // adds 0, so one bad cell does not stop the total. Example: two
                                // matched sales with InvValue 500 and 300 give 800.
                                for (long count = 0; count < dr2.Length; count++)
                                {
                                    decimal temp = 0;

                                    temp = decimal.Zero;
                                    decimal.TryParse(dr2[count]["InvValue"].ToString(), out temp);
                                    dInvValue += temp;

                                    temp = decimal.Zero;
                                    decimal.TryParse(dr2[count]["InvTaxValue"].ToString(), out temp);
                                    dInvTaxValue += temp;

                                    temp = decimal.Zero;
                                    decimal.TryParse(dr2[count]["IGST_Amt"].ToString(), out temp);
                                    dIGST_Amt += temp;

                                    temp = decimal.Zero;
                                    decimal.TryParse(dr2[count]["CGST_Amt"].ToString(), out temp);
                                    dCGST_Amt += temp;

                                    temp = decimal.Zero;
                                    decimal.TryParse(dr2[count]["SGST_Amt"].ToString(), out temp);
                                    dSGST_Amt += temp;

                                    temp = decimal.Zero;
                                    decimal.TryParse(dr2[count]["Cess_Amt"].ToString(), out temp);
                                    dCess_Amt += temp;
                                }

                                // Only the first cancellation line under the filter gets the
                                // totals and the Y mark; other lines with the same keys keep their
                                // values.
                                dv[0]["Fnd"] = "Y";

                                dv[0]["InvValue"] = dInvValue.ToString();
                                dv[0]["InvTaxValue"] = dInvTaxValue.ToString();
                                dv[0]["IGST_Amt"] = dIGST_Amt.ToString();
                                dv[0]["CGST_Amt"] = dCGST_Amt.ToString();
                                dv[0]["SGST_Amt"] = dSGST_Amt.ToString();
                                dv[0]["Cess_Amt"] = dCess_Amt.ToString();
                            }

                            // Matched sales leave dtsale, so the caller's table no longer holds
                            // the cancelled orders.
                            for (int dr22 = 0;  dr22< dr2.Length; dr22++)
                            {
                                dtsale.Rows.Remove(dr2[dr22]);
                            }
                        }
                    }
                }
            }

            // The log folder is created on first use.
            string newxmlpath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log");
            if (!Directory.Exists(newxmlpath))
            {
                Directory.CreateDirectory(newxmlpath);
            }


            // An old log is deleted first so a run that finds nothing leaves no stale file. When
            // the Flipkart multi flag is "1" and the source is flipkartxl, the path switches to a
            // name with a _flipkartxl suffix, which is deleted as well and is the one written
            // below.
            string path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichFound_" + Codeno + ".xml");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (HttpContext.Current.Session["ShowCancelSum_Multi_Flipkart"] != null && HttpContext.Current.Session["ShowCancelSum_Multi_Flipkart"].ToString() == "1" && forwhichecom == "flipkartxl")
            {
                path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichFound_" + Codeno + "_flipkartxl.xml");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }

            // Found cancellation totals go in the _Can columns and Net is gross minus cancelled.
            // Example: gross InvValue 1000 and found cancellations 200 give InvValue_Net 800.
            DataView dvCanTemp = dtCanSale.DefaultView;
            dvCanTemp.RowFilter = "Fnd='Y'";
            if (dvCanTemp.Count > 0)
            {
                DataTable dtCanTemp = null;
                dtCanTemp = dvCanTemp.ToTable();
                dtCanTemp.TableName = "cancelfnd";

                dInvValue = dInvTaxValue = dIGST_Amt = dCGST_Amt = dSGST_Amt = dCess_Amt =  0;
                decimal.TryParse(dtCanTemp.Compute("sum(InvValue)", "").ToString(), out dInvValue);
                decimal.TryParse(dtCanTemp.Compute("sum(InvTaxValue)", "").ToString(), out dInvTaxValue);
                decimal.TryParse(dtCanTemp.Compute("sum(IGST_Amt)", "").ToString(), out dIGST_Amt);
                decimal.TryParse(dtCanTemp.Compute("sum(CGST_Amt)", "").ToString(), out dCGST_Amt);
                decimal.TryParse(dtCanTemp.Compute("sum(SGST_Amt)", "").ToString(), out dSGST_Amt);
                decimal.TryParse(dtCanTemp.Compute("sum(Cess_Amt)", "").ToString(), out dCess_Amt);

                dr = dtSummary.Rows[0];
                dr["InvValue_Can"] = dInvValue.ToString();
                dr["InvTaxValue_Can"] = dInvTaxValue.ToString();
                dr["IGST_Amt_Can"] = dIGST_Amt.ToString();
                dr["CGST_Amt_Can"] = dCGST_Amt.ToString();
                dr["SGST_Amt_Can"] = dSGST_Amt.ToString();
                dr["Cess_Amt_Can"] = dCess_Amt.ToString();

                dr["InvValue_Net"] = (Convert.ToDecimal(dr["InvValue"].ToString()) - dInvValue).ToString();
                dr["InvTaxValue_Net"] = (Convert.ToDecimal(dr["InvTaxValue"].ToString()) - dInvTaxValue).ToString();
                dr["IGST_Amt_Net"] = (Convert.ToDecimal(dr["IGST_Amt"].ToString()) - dIGST_Amt).ToString();
                dr["CGST_Amt_Net"] = (Convert.ToDecimal(dr["CGST_Amt"].ToString()) - dCGST_Amt).ToString();
                dr["SGST_Amt_Net"] = (Convert.ToDecimal(dr["SGST_Amt"].ToString()) - dSGST_Amt).ToString();
                dr["Cess_Amt_Net"] = (Convert.ToDecimal(dr["Cess_Amt"].ToString()) - dCess_Amt).ToString();

                // Written only when something was found; otherwise the file deleted above stays
                // absent.
                dtCanTemp.WriteXml(path);
            }
            else
            {
                // Nothing found: cancelled totals are 0 and each Net equals its gross value.
                dr = dtSummary.Rows[0];
                dr["InvValue_Can"] = dr["InvTaxValue_Can"] = dr["IGST_Amt_Can"] = dr["CGST_Amt_Can"] = dr["SGST_Amt_Can"] = dr["Cess_Amt_Can"] = "0";
                dr["InvValue_Net"] = dr["InvValue"].ToString();
                dr["InvTaxValue_Net"] = dr["InvTaxValue"].ToString();
                dr["IGST_Amt_Net"] = dr["IGST_Amt"].ToString();
                dr["CGST_Amt_Net"] = dr["CGST_Amt"].ToString();
                dr["SGST_Amt_Net"] = dr["SGST_Amt"].ToString();
                dr["Cess_Amt_Net"] = dr["Cess_Amt"].ToString();
            }

            // Same delete-then-maybe-write pattern, now for the not-found log.
            path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichNotFound_" + Codeno + ".xml");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (HttpContext.Current.Session["ShowCancelSum_Multi_Flipkart"] != null && HttpContext.Current.Session["ShowCancelSum_Multi_Flipkart"].ToString() == "1" && forwhichecom == "flipkartxl")
            {
                path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/CancelWhichNotFound_" + Codeno + "_flipkartxl.xml");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }

            dvCanTemp = dtCanSale.DefaultView;
            // Only lines whose Fnd is exactly N are written; any other value, empty included,
            // appears in neither log.
            dvCanTemp.RowFilter = "Fnd='N'";
            if (dvCanTemp.Count > 0)
            {
                DataTable dtCanTemp = null;
                dtCanTemp = dvCanTemp.ToTable();
                dtCanTemp.TableName = "cancelNofnd";

                dtCanTemp.WriteXml(path);
            }

            path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/EcomCanSummary_" + Codeno + ".xml");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (HttpContext.Current.Session["ShowCancelSum_Multi_Flipkart"] != null && HttpContext.Current.Session["ShowCancelSum_Multi_Flipkart"].ToString() == "1" && forwhichecom == "flipkartxl")
            {
                path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/EcomCanSummary_" + Codeno + "_flipkartxl.xml");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }

            // The summary file is written on every call, even when no cancel rows were given.
            dtSummary.TableName = "EcomCanSummary";
            dtSummary.WriteXml(path);
        }

        /// <summary>
        /// Imports Amazon-style lines: arr[0] is the header and each later element is one data row
        /// split on every comma, so a value holding a comma shifts every field after it. Every data
        /// row needs at least four fields because field 3 is the transaction type, and Cancel rows
        /// also need field 4. Returns the inherited tblError table after the inherited steps have
        /// run.
        /// </summary>
        public DataTable importAmazonXLdata(string[] arr)
        {
            // The connection string is chosen from the database id and FinYear and kept in
            // consString for the voucher tables and bulk inserts.
            consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);
            int arrcount = arr.Length;

            // arr must hold at least the header; an empty array throws here.
            string[] colnamestr = arr[0].Split(',');
            int colcount = colnamestr.Length;

            if (colcount == 0)
                return tblError;

            // Pre-scan for a Credit Note No header; it stops past index 100, matching the column
            // cap of the next loop.
            for (int cols = 0; cols < colcount; cols++)
            {
                if (colnamestr[cols] == "Credit Note No")
                {
                    _isCrNoteColExist = true;
                    break;
                }
                else if (cols > 100)
                {
                    cols = colcount;
                    break;
                }
            }

            // Maps known headers to internal names, and unmatched headers keep their text with
            // spaces removed. The checks run in order, so when two match the same header the later
            // wins: Tax Exclusive Gross is added to dtsale as DiffValue. Example: Ship To State
            // becomes Pos, and Shipping Amount matches in any letter case and becomes shpAmount.
            for (int cols = 0; cols < colcount; cols++)
            {
                string stcolname = (colnamestr[cols]);

                if (colnamestr[cols] == "Invoice Number")
                {
                    stcolname = "InvNo";
                }
                if (colnamestr[cols] == "Invoice Date")
                {
                    stcolname = "InvDate";
                }
                if (colnamestr[cols] == "Quantity")
                {
                    stcolname = "Qty";
                }
                if (colnamestr[cols] == "Item Description")
                {
                    stcolname = "HSNServ_Name";
                }
                if (colnamestr[cols] == "Hsn/sac")
                {
                    stcolname = "HSN";
                }
                if (colnamestr[cols] == "Ship To State")
                {
                    stcolname = "Pos";
                }
                if (colnamestr[cols] == "Invoice Amount")
                {
                    stcolname = "InvValue";
                }
                if (colnamestr[cols] == "Tax Exclusive Gross")
                {
                    stcolname = "InvTaxValue";
                }
                if (colnamestr[cols] == "Cgst Rate")
                {
                    stcolname = "CGST_Rate";
                }
                if (colnamestr[cols] == "Sgst Rate")
                {
                    stcolname = "SGST_Rate";
                }
                if (colnamestr[cols] == "Igst Rate")
                {
                    stcolname = "IGST_Rate";
                }
                if (colnamestr[cols] == "Cgst Tax")
                {
                    stcolname = "CGST_Amt";
                }
                if (colnamestr[cols] == "Sgst Tax")
                {
                    stcolname = "SGST_Amt";
                }
                if (colnamestr[cols] == "Igst Tax")
                {
                    stcolname = "IGST_Amt";
                }

                if (colnamestr[cols] == "Tax Exclusive Gross")
                {
                    stcolname = "DiffValue";
                }
                if (colnamestr[cols] == "Order Id")
                {
                    stcolname = "OrderId";
                }

                if (colnamestr[cols].ToLower() == "Shipping Amount".ToLower())
                {
                    stcolname = "shpAmount";
                }
                if (colnamestr[cols].ToLower() == "Shipping Cgst Tax".ToLower())
                {
                    stcolname = "shpCGST_Amt";
                }
                if (colnamestr[cols].ToLower() == "Shipping Sgst Tax".ToLower())
                {
                    stcolname = "shpSGST_Amt";
                }
                if (colnamestr[cols].ToLower() == "Shipping Igst Tax".ToLower())
                {
                    stcolname = "shpIGST_Amt";
                }
                if (colnamestr[cols].ToLower() == "Shipping Cess Tax".ToLower())
                {
                    stcolname = "shpCess_Amt";
                }

                // Columns are added in header order, so a column's index equals its field index
                // for the positional copy below; two headers mapping to the same name would make
                // Columns.Add throw.
                stcolname = stcolname.Replace(" ", "");
                dtsale.Columns.Add(stcolname);

                // With a Credit Note No header, the credit-note columns become NoteNo and NoteDate
                // while the invoice columns stay InvNo and InvDate; without it, the invoice number
                // and date serve as NoteNo and NoteDate. Transaction Type becomes NoteType in both
                // cases.
                if (_isCrNoteColExist)
                {
                    if (colnamestr[cols] == "Credit Note No")
                    {
                        stcolname = "NoteNo";
                    }
                    if (colnamestr[cols] == "Credit Note Date")
                    {
                        stcolname = "NoteDate";
                    }
                    if (colnamestr[cols] == "Transaction Type")
                    {
                        stcolname = "NoteType";
                    }
                    if (colnamestr[cols] == "Tax Exclusive Gross")
                    {
                        stcolname = "DiffValue";
                    }
                }
                else
                {
                    if (colnamestr[cols] == "Invoice Number")
                    {
                        stcolname = "NoteNo";
                    }
                    if (colnamestr[cols] == "Invoice Date")
                    {
                        stcolname = "NoteDate";
                    }
                    if (colnamestr[cols] == "Transaction Type")
                    {
                        stcolname = "NoteType";
                    }
                    if (colnamestr[cols] == "Tax Exclusive Gross")
                    {
                        stcolname = "DiffValue";
                    }
                }

                dtcr.Columns.Add(stcolname);

                // At most 102 header columns (indexes 0 to 101) are taken, because this check runs
                // after the column is added.
                if (cols > 100)
                {
                    cols = colcount;
                    break;
                }
            }

            // These six bookkeeping columns, the six party and marketplace columns below and
            // RowIndex make up the 13 fixed columns; adding or removing one means changing that
            // count in the copy loop.
            dtsale.Columns.AddRange(new DataColumn[]
{
     new DataColumn("Client_Id"),
     new DataColumn("FinYear"),
     new DataColumn("Period"),
     new DataColumn("supplytype"), 
     new DataColumn("isNotValid"),
     new DataColumn("Error"),        
});
            dtcr.Columns.AddRange(new DataColumn[]
{
     new DataColumn("Client_Id"),
     new DataColumn("FinYear"),
     new DataColumn("Period"),
     new DataColumn("supplytype"), 
     new DataColumn("isNotValid"),
     new DataColumn("Error"),
});
            dtsale.Columns.AddRange(new DataColumn[]
{
     new DataColumn("StateName"),
     new DataColumn("GSTIN"),
     new DataColumn("RecName"), 
     new DataColumn("Cess_Amt"),
     new DataColumn("GSTINecom"),
     new DataColumn("NameOfecom"),
});
            dtcr.Columns.AddRange(new DataColumn[]
{
     new DataColumn("StateName"),
     new DataColumn("GSTIN"),
     new DataColumn("RecName"), 
     new DataColumn("Cess_Amt"),
     new DataColumn("GSTINecom"),
     new DataColumn("NameOfecom"),
});
            dtcancel.Columns.Add(new DataColumn("OrderId"));
            dtcancel.Columns.Add(new DataColumn("InvNo"));

            // RowIndex stores the index of the line in arr, starting at 1 for the first data line.
            dtsale.Columns.Add(new DataColumn("RowIndex", typeof(int)));
            dtcr.Columns.Add(new DataColumn("RowIndex", typeof(int)));

            // Routing by field 3, compared case-insensitively: Cancel goes to dtcancel, Refund
            // goes to dtcr as a credit note, and any other value goes to dtsale.
            for (int count = 1; count < arrcount; count++)
            {
                string[] arrvalues = arr[count].Split(',');
                if (arrvalues[3].ToString().ToLower() != "Cancel".ToLower())
                {
                    DataRow dr = null;
                    if (arrvalues[3].ToString().ToLower() != "Refund".ToLower())
                    {
                        dr = dtsale.NewRow();
                    }
                    else
                    {
                        dr = dtcr.NewRow();
                    }

                    // The import context is stamped on each row before the positional copy.
                    dr["Client_Id"] = Codeno;
                    dr["FinYear"] = FinYear.ToString();
                    dr["Period"] = Period;
                    dr["supplytype"] = supplyType;
                    dr["RowIndex"] = count;
                    dr["GSTINecom"] = ecomtin;
                    dr["NameOfecom"] = ecomname;
                    // The loop skips the last 13 columns, which are the fixed columns appended
                    // after the header columns; only header-derived columns are copied
                    // positionally from arrvalues, so arrvalues must have at least as many fields
                    // as the header.
                    for (int col = 0; col < dr.Table.Columns.Count - 13; col++)
                    {
                        // Rates are multiplied by 100, so 0.09 becomes 9.00; an empty cell becomes
                        // 0, and non-numeric text makes Convert.ToDecimal throw.
                        if (dr.Table.Columns[col].ColumnName == "IGST_Rate" || dr.Table.Columns[col].ColumnName == "CGST_Rate" || dr.Table.Columns[col].ColumnName == "SGST_Rate")
                        {
                            if (arrvalues[col] != "")
                            {
                                dr[col] = (Convert.ToDecimal(arrvalues[col]) * 100);
                            }
                            else
                            {
                                dr[col] = 0;
                            }
                        }
                        else if (dr.Table.Columns[col].ColumnName == "Pos")
                        {
                            // The Pos text and FinYear are passed to common.getcorrectPos and its
                            // result is stored.
                            dr[col] = common.getcorrectPos(arrvalues[col].ToString(), FinYear.ToString());
                        }                        
                        else
                        {
                            dr[col] = arrvalues[col];
                        }
                    }
                    // Set on each imported row; the column lies outside the copied range, so the
                    // file cannot fill it.
                    dr["RecName"] = "URD";
                    // Refund amounts become positive by deleting minus signs from the text, so
                    // -250.00 becomes 250.00; Cess_Amt and the shipping columns keep their sign.
                    // The NoteType and DiffValue assignments need the Transaction Type and Tax
                    // Exclusive Gross headers, or they throw.
                    if (arrvalues[3].ToString().ToLower() == "Refund".ToLower())
                    {
                        dr["NoteType"] = "Cr";
                        dr["InvValue"] = dr["InvValue"].ToString().Replace("-", "");
                        dr["DiffValue"] = dr["DiffValue"].ToString().Replace("-", "");
                        dr["IGST_Amt"] = dr["IGST_Amt"].ToString().Replace("-", "");
                        dr["CGST_Amt"] = dr["CGST_Amt"].ToString().Replace("-", "");
                        dr["SGST_Amt"] = dr["SGST_Amt"].ToString().Replace("-", "");

                        dtcr.Rows.Add(dr);
                    }
                    else
                    {
                        dtsale.Rows.Add(dr);
                    }
                   
                }
                else
                {
                    DataRow dr = null;
                    dr = dtcancel.NewRow();
                    // Column index 4 is taken as the order id of a cancelled row; only OrderId is
                    // filled in dtcancel, so its InvNo column stays empty.
                    dr["OrderId"] = arrvalues[4].ToString();
                    dtcancel.Rows.Add(dr);
                }

            }
            

            // For each cancelled order id, the first sale with that order id is removed from
            // dtsale; further sales of the same order stay, and refunds in dtcr are left alone.
            if (dtcancel.Rows.Count > 0)
            {
                foreach (DataRow dr in dtcancel.Rows)
                {
                    string orderid = dr[0].ToString();
                    // Index 1 is the InvNo column, which is left empty for cancel rows here.
                    string invno = dr[1].ToString();
                    DataRow[] dr1 = dtsale.Select("orderid='" + orderid.ToString() + "'");
                    if (dr1.Length != 0)
                    {
                        dtsale.Rows.Remove(dr1[0]);
                    }
                }
            }


            #region "create datatable"
            // Three target tables are created empty here and then filled from dtsale and dtcr.
            DataTable tbl_gst_tally_vouchers = new DataTable("tbl_gst_tally_vouchers");
            DataTable tbl_gst_tally_ledgers = new DataTable("tbl_gst_tally_ledgers");
            DataTable tbl_gst_tally_inventory = new DataTable("tbl_gst_tally_inventory");

            createVoucherLedgerInventoryTable(ref tbl_gst_tally_vouchers, ref tbl_gst_tally_ledgers, ref tbl_gst_tally_inventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);
            #endregion

            // The client's GSTIN is looked up by Codeno and passed as stateCode to both fill
            // calls.
            string stateCode = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();

            // Called before the fill steps, with Period converted to an integer and FinYear.
            getendstartdate(Convert.ToInt32(Period), FinYear);

            // The shipping step runs on both tables before they are turned into vouchers.
            common.setShpAmout(ref dtsale);
            common.setShpAmout(ref dtcr);
            // Sales fill as b2b under Sales or Purchase depending on supplyType, and credit notes
            // fill as cdnr under Credit Note, all into the same three tables.
            fillinvoucher_ledger_inv(dtsale, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, ((supplyType == "out") ? "Sales" : "Purchase"), "b2b", Codeno, FinYear.ToString(), Period, supplyType, stateCode, false, true);
            fillinvoucher_ledger_inv(dtcr, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, stateCode, false, true);

            // The invalid-entry pass runs on both tables after the fill and before the bulk
            // inserts.
            remveinvalidenteries(ref dtsale, "Outward Supply", supplyType, Codeno, Period, FinYear.ToString());
            remveinvalidenteries(ref dtcr, "CRDRNOTE", supplyType, Codeno, Period, FinYear.ToString());

            // Each bulk insert targets a fixed tempdb table name over consString.
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_vouchers, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_ledgers, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_inventory, "tempdb.dbo.tbl_gst_tally_inventory");

            // Last step before the inherited tblError table is returned.
            getdupdataofecom();
            return tblError;
        }

        /// <summary>
        /// Wraps the single table in a new DataSet via Merge and delegates to the DataSet overload,
        /// so both entry points share one path.
        /// </summary>
        public DataTable importFlipKartXLdata(DataTable dtTbl)
        {
            DataSet dsTbl = new DataSet();
            dsTbl.Merge(dtTbl);
            return importFlipKartXLdata(dsTbl);
        }
    }
}
