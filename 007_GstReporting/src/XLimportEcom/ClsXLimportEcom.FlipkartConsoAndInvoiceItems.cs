/*
 * Turns marketplace GST workbooks into the shared sales staging tables. The consolidated import
 * renames each sheet's column headers to fixed internal names and adds the extra columns the fill
 * routines need. It then fills derived values row by row, builds a separate HSN summary table, and
 * sends everything through the inherited fill, validate and bulk-insert helpers. The invoice-item
 * import maps one sheet through a header map string instead and keeps only tax-exclusive invoices.
 * Both methods work through instance fields (Period, FinYear, Codeno, supplyType, consString,
 * EcomSheetName) and both return the shared tblError table.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using System.Web;
using System.Collections.Generic;
using GSTExtLib;
using Newtonsoft.Json.Linq;

namespace XLimportEcom
{
    public partial class ClsXLimportEcom : Gst_XLimport.ClsXLimport
    {
        /// <summary>
        /// Deletes rows that are blank in every column to the left of the first "Client_Id" column.
        /// Columns from Client_Id onward are added and filled by the importer, so they are ignored
        /// here. If there is no Client_Id column, or it is the first column, Cloumncount stays 0,
        /// no cell is checked, and every row counts as blank and is removed.
        /// </summary>
        public void removeBlankRow(System.Data.DataTable tbl)
        {
            bool flag = true;
            int rowCount = 0;
            int Cloumncount = 0;//Client_id 
            string colName = "";
            
            // Finds the index of the first column named exactly "Client_Id" (case-sensitive). Only
            // columns before that index take part in the blank test.
            for (int Columncount = 0; Columncount < tbl.Columns.Count; Columncount++)
            {
                if (tbl.Columns[Columncount].ToString() == "Client_Id")
                {
                    Cloumncount = Columncount;
                    break;
                }
                else
                {
                    if (colName == "")
                    {
                        colName = tbl.Columns[Columncount].ToString();
                    }
                    else
                    {
                        colName = colName + "," + tbl.Columns[Columncount].ToString();
                    }
                }
            }
            // The count is captured before any deletion, so the loop bound does not shrink as rows
            // are removed. The check just below stops the loop once the index passes the live row
            // count.
            rowCount = tbl.Rows.Count;
            //fetch all rows one by one 
            for (int rowscount = 0; rowscount < rowCount; rowscount++)
            {
                if (tbl.Rows.Count <= rowscount)
                {
                    break;
                }
                flag = true;
                // A row is kept as soon as one checked cell has non-empty text. A DBNull cell
                // converts to "" here, so it counts as blank.
                for (int rows = 0; rows < Cloumncount; rows++)
                {
                    if (tbl.Rows[rowscount][rows].ToString() != "")
                    {
                        flag = false;
                        break;
                    }
                }
                // After Remove, the next row shifts into the current index. Stepping the index
                // back makes the loop test that row too. For example, if rows 2 and 3 are both
                // blank, row 3 moves to index 2 and is checked on the next pass.
                if (flag)
                {
                    DataRow deleteRows = tbl.Rows[rowscount];
                    tbl.Rows.Remove(deleteRows);
                    rowscount--;
                }
            }
        }

        /// <summary>
        /// Imports a consolidated marketplace GSTR-1 workbook made of four sheets: B2B (Section
        /// 5B), B2CL (7(A)(2)), B2CS (7(B)(2)) and HSN (Section 12). Each of these sheets must be
        /// present in the DataSet. The sheet tables are changed in place, and the rows then go to
        /// either the shared multi-upload tables or this call's own staging tables.
        /// </summary>
        public DataTable importConsoFlipKartXLdata(DataSet dst)
        {
            // These hold one row's parsed amounts at a time. They are reset to 0 before each row,
            // so a cell that fails to parse adds nothing.
            decimal cgst_amt = 0;
            decimal sgst_amt = 0;
            decimal igst_amt = 0;
            decimal caessamt = 0;
            decimal bTotalAsessiableValue = 0;
            
            // The connection string is resolved here from the database id and FinYear. All of the
            // bulk inserts further down use it.
            consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);
            // Builds the first day of the return period as "01-<month>-<year>". Both B2CL and B2CS
            // use it as the invoice date, because those sheets carry no invoice date of their own.
            string curdate = "01-" + getmontName(Convert.ToInt32(Period)) + "-" + FinYear;
            // Periods 1 to 3 fall in the second calendar year of the financial year. For example,
            // Period 2 with FinYear 2023 gives "01-" + getmontName(2) + "-2024", while Period 7
            // stays on 2023.
            if (Convert.ToInt32(Period) >= 1 && Convert.ToInt32(Period) <= 3)
            {
                curdate = "01-" + getmontName(Convert.ToInt32(Period)) + "-" + (FinYear + 1);
            }
            
            DataTable dtB2b = new DataTable();;
            DataTable dtB2cl = new DataTable();
            DataTable dtB2cs = new DataTable();
            DataTable dtHSN = new DataTable();
            DataTable finaldataXl = new DataTable();
            // Looks up the sheets by their exact table names. A sheet that is missing leaves its
            // variable null, and the first column loop on it then fails.
            dtB2b = dst.Tables["Section 5B in GSTR-1"];
            dtB2cl = dst.Tables["Section 7(A)(2) in GSTR-1"];
            dtB2cs = dst.Tables["Section 7(B)(2) in GSTR-1"];
            dtHSN = dst.Tables["Section 12 in GSTR-1"];
            // These instance flags are set before any of the fill and insert calls below run on
            // this object.
            isAmazonEcom = true;
            ExtraParm = "FlipkartConso";
            // Reads the client's own GSTIN from its detail row. Its first two characters (the
            // state code prefix of a GSTIN) become the home state further down, so a GSTIN shorter
            // than two characters makes Substring throw.
            string userGSTin = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();

            #region Import B2B XL Data
            //Change column name 
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                // Each rename loop compares trimmed, lower-cased headers against the known
                // variants. Because the limit check runs after the renames, only columns 0 to 27
                // are examined. If a sheet holds two variants of the same header, the second
                // rename clashes with the name already taken, and DataColumnCollection throws.
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "GSTIN".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "GSTIN1";
                }
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Gstin Of Seller".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "GSTIN1";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Delivered State (PoS)".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "Pos";
                }
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Delivered State".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "Pos";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Invoice Number".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "InvNo";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Invoice Date".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "InvDate";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Order Invoice Date".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "InvDate";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
           
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Invoice Amount Rs.".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "InvValue";
                }
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Invoice Amount".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "InvValue";
                }
                if (colcount > 26)
                {
                    break;
                }
            }

            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "IGST %".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "IGST_Rate";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
          
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Taxable Value Rs.".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "InvTaxValue";
                }
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Taxable Amount".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "InvTaxValue";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "IGST Amount Rs.".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "IGST_Amt";
                }
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "IGST Amount".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "IGST_Amt";
                }
                if (colcount > 26)
                {
                    break;
                }
            }

            for (int colcount = 0; colcount < dtB2b.Columns.Count; colcount++)
            {
                // Headers exported with a line break inside them keep that "\n" after Trim,
                // because Trim only strips the ends. The line-broken variant is therefore matched
                // as a separate literal.
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS Amount Rs.".ToLower() || dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS\nAmount Rs.".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "Cess_Amt";
                }
                if (dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Cess Amount".ToLower() || dtB2b.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS\nAmount Rs.".ToLower())
                {
                    dtB2b.Columns[colcount].ColumnName = "Cess_Amt";
                }
                if (colcount > 26)
                {
                    break;
                }
            }

                
            // Adds the columns the fill routines expect but the B2B sheet does not carry. "Pos",
            // "InvDate" and "InvValue" are not added here, so they must already exist from the
            // renames above, or the row loop fails on "Pos".
            dtB2b.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("isNotValid"), new DataColumn("Error"), new DataColumn("Rowindex"), new DataColumn("supply_type"), new DataColumn("StateName"), new DataColumn("HSN"), new DataColumn("HSNServ_Name"), new DataColumn("GSTINecom"), new DataColumn("NameOfecom") });
            dtB2b.Columns.AddRange(new DataColumn[] { new DataColumn("CGST_Rate"), new DataColumn("CGST_Amt"), new DataColumn("SGST_Rate"), new DataColumn("SGST_Amt") });

            // Rowindex is 1-based, matching spreadsheet data rows. Every B2B row is marked "Inter
            // State", and its delivered state is normalised through common.getcorrectPos for this
            // FinYear.
            for (int row = 0; row < dtB2b.Rows.Count; row++)
            {
                dtB2b.Rows[row]["Rowindex"] = (row + 1).ToString();
                dtB2b.Rows[row]["supply_type"] = "Inter State";
                dtB2b.Rows[row]["Pos"] = common.getcorrectPos(dtB2b.Rows[row]["Pos"].ToString(),FinYear.ToString());
                dtB2b.Rows[row]["GSTINecom"] = ecomtin;
                dtB2b.Rows[row]["NameOfecom"] = ecomname;
                // In multi-upload mode, each prepared row is also copied into the common sale and
                // credit tables, tagged with the sheet name plus "_Flipkarconso".
                if (isAmazonEcom_Multi)
                {
                    DataRow dr = dtB2b.Rows[row];
                    common.fillincommon_table("sale", dtB2b.TableName.ToString() + "_Flipkarconso", dr, ref dtsale_common, ref dtcr_common);
                }
            }

            #endregion Import B2B XL Data

            #region Import B2CL XL Data

            // B2CL renames only the seller GSTIN, taxable value, CGST, SGST/UT and cess headers.
            // Place of supply, date and invoice value are filled in below instead of being read
            // from the sheet.
            for (int colcount = 0; colcount < dtB2cl.Columns.Count; colcount++)
            {
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "GSTIN".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "GSTIN1";
                }
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Gstin Of Seller".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "GSTIN1";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cl.Columns.Count; colcount++)
            {
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Aggregate Taxable Value Rs.".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "InvTaxValue";
                }
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Aggregate Taxable Value".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "InvTaxValue";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            

            for (int colcount = 0; colcount < dtB2cl.Columns.Count; colcount++)
            {
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CGST %".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "CGST_Rate";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cl.Columns.Count; colcount++)
            {
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CGST Amount Rs.".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "CGST_Amt";
                }
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CGST Amount".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "CGST_Amt";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cl.Columns.Count; colcount++)
            {
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "SGST/UT %".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "SGST_Rate";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cl.Columns.Count; colcount++)
            {
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "SGST /UT Amount Rs.".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "SGST_Amt";
                }
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "SGST/UT Amount".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "SGST_Amt";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cl.Columns.Count; colcount++)
            {
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS Amount Rs.".ToLower() || dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS\nAmount Rs.".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "Cess_Amt";
                }
                if (dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Cess Amount".ToLower() || dtB2cl.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS\nAmount".ToLower())
                {
                    dtB2cl.Columns[colcount].ColumnName = "Cess_Amt";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
               
            // B2CL gets its own Pos, InvDate and InvValue columns, along with IGST columns that
            // stay empty. A sheet that already has a column with one of these names makes AddRange
            // throw.
            dtB2cl.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("isNotValid"), new DataColumn("Error"), new DataColumn("Rowindex"), new DataColumn("supply_type"), new DataColumn("StateName"), new DataColumn("Pos"), new DataColumn("HSN"), new DataColumn("HSNServ_Name"), new DataColumn("InvDate"), new DataColumn("InvValue") });
            dtB2cl.Columns.AddRange(new DataColumn[] { new DataColumn("IGST_Rate"), new DataColumn("IGST_Amt"), new DataColumn("GSTINecom"), new DataColumn("NameOfecom") });
            for (int row = 0; row < dtB2cl.Rows.Count; row++)
            {
                // A single space is written and flushed to the HTTP client for each row, so output
                // keeps flowing during a long import. This requires a live HttpContext.
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();
                dtB2cl.Rows[row]["Rowindex"] = (row + 1).ToString();
                // Every B2CL row is dated on the first day of the period. Its place of supply and
                // state both become the client's own state code, and it is marked "Intra State".
                dtB2cl.Rows[row]["InvDate"] = curdate;
                dtB2cl.Rows[row]["Pos"] = userGSTin.Substring(0, 2);
                dtB2cl.Rows[row]["StateName"] = userGSTin.Substring(0, 2);
                dtB2cl.Rows[row]["supply_type"] = "Intra State";
                dtB2cl.Rows[row]["GSTINecom"] = ecomtin;
                dtB2cl.Rows[row]["NameOfecom"] = ecomname;
                igst_amt = 0;
                sgst_amt = 0;
                cgst_amt = 0;
                caessamt = 0;
                bTotalAsessiableValue = 0;
                
                // decimal.TryParse leaves the value 0 when a cell is empty or not numeric, so a
                // bad cell counts as zero instead of stopping the import.
                decimal.TryParse(dtB2cl.Rows[row]["InvTaxValue"].ToString(), out bTotalAsessiableValue);
                decimal.TryParse(dtB2cl.Rows[row]["CGST_Amt"].ToString(), out cgst_amt);
                decimal.TryParse(dtB2cl.Rows[row]["SGST_Amt"].ToString(), out sgst_amt);
                decimal.TryParse(dtB2cl.Rows[row]["Cess_Amt"].ToString(), out caessamt);
                // The invoice value is rebuilt as taxable + CGST + SGST + IGST + cess, with IGST
                // always 0 for this sheet. For example, 1000 + 90 + 90 + 0 + 0 gives 1180.
                dtB2cl.Rows[row]["InvValue"] = bTotalAsessiableValue + cgst_amt + sgst_amt + igst_amt + caessamt;
            }

            #endregion Import B2CL XL Data

            #region Import B2CS XL Data

            // B2CS keeps its delivered state as Pos and reads IGST instead of CGST/SGST. Both
            // kinds of header are renamed in the loops that follow.
            for (int colcount = 0; colcount < dtB2cs.Columns.Count; colcount++)
            {
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "GSTIN".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "GSTIN1";
                }
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Gstin Of Seller".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "GSTIN1";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cs.Columns.Count; colcount++)
            {
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Delivered State (PoS)".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "Pos";
                }
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Delivered State".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "Pos";
                }
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Aggregate Taxable Value Rs.".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "InvTaxValue";
                }
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Aggregate Taxable Value".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "InvTaxValue";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cs.Columns.Count; colcount++)
            {
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "IGST %".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "IGST_Rate";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cs.Columns.Count; colcount++)
            {
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "IGST Amount Rs.".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "IGST_Amt";
                }
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "IGST Amount".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "IGST_Amt";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            for (int colcount = 0; colcount < dtB2cs.Columns.Count; colcount++)
            {
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS Amount Rs.".ToLower() || dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS\nAmount Rs.".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "Cess_Amt";
                }
                if (dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "Cess Amount".ToLower() || dtB2cs.Columns[colcount].ColumnName.ToString().Trim().ToLower() == "CESS\nAmount".ToLower())
                {
                    dtB2cs.Columns[colcount].ColumnName = "Cess_Amt";
                }
                if (colcount > 26)
                {
                    break;
                }
            }
               
            // CGST and SGST columns are added empty for B2CS, so the fill routines find the same
            // column set as in the other sections.
            dtB2cs.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("isNotValid"), new DataColumn("Error"), new DataColumn("Rowindex"), new DataColumn("supply_type"), new DataColumn("StateName"), new DataColumn("HSN"), new DataColumn("HSNServ_Name"), new DataColumn("InvDate"), new DataColumn("InvValue") });
            dtB2cs.Columns.AddRange(new DataColumn[] { new DataColumn("CGST_Rate"), new DataColumn("CGST_Amt"), new DataColumn("SGST_Rate"), new DataColumn("SGST_Amt"), new DataColumn("GSTINecom"), new DataColumn("NameOfecom") });
            for (int row = 0; row < dtB2cs.Rows.Count; row++)
            {
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();
                dtB2cs.Rows[row]["Rowindex"] = (row + 1).ToString();
                dtB2cs.Rows[row]["InvDate"] = curdate;
                // Pos comes from the sheet's delivered state after normalisation, while StateName
                // is the client's own state code. Every row is marked "Inter State".
                dtB2cs.Rows[row]["Pos"] = common.getcorrectPos(dtB2cs.Rows[row]["Pos"].ToString(),FinYear.ToString());
                dtB2cs.Rows[row]["StateName"] = userGSTin.Substring(0, 2);
                dtB2cs.Rows[row]["supply_type"] = "Inter State";
                dtB2cs.Rows[row]["GSTINecom"] = ecomtin;
                dtB2cs.Rows[row]["NameOfecom"] = ecomname;
                igst_amt = 0;
                sgst_amt = 0;
                cgst_amt = 0;
                caessamt = 0;
                bTotalAsessiableValue = 0;
                // Only taxable value, IGST and cess are parsed. CGST and SGST keep the 0 set just
                // above, so for example 500 + 0 + 0 + 90 + 0 gives an invoice value of 590.
                decimal.TryParse(dtB2cs.Rows[row]["InvTaxValue"].ToString(), out bTotalAsessiableValue);
                decimal.TryParse(dtB2cs.Rows[row]["IGST_Amt"].ToString(), out igst_amt);
                decimal.TryParse(dtB2cs.Rows[row]["Cess_Amt"].ToString(), out caessamt);
                dtB2cs.Rows[row]["InvValue"] = bTotalAsessiableValue + cgst_amt + sgst_amt + igst_amt + caessamt;
            }

            #endregion Import B2CS XL Data

            #region Import HSN XL Data
            // First pass over the HSN headers: it creates one finaldataXl column for each
            // recognised header and drops the rest. Like the rename loops, it stops after column
            // 27. If two headers map to the same short name (for example, both quantity variants),
            // Columns.Add throws on the duplicate.
            for (int colcount = 0; colcount < dtHSN.Columns.Count; colcount++)
            {
                string colname = "";
               string data = dtHSN.Columns[colcount].ColumnName.ToString().Trim().ToLower();
               if (data == "HSN Number".ToLower())
               {
                   colname = "hsn_sc";
               }
               if (data == "Total Quantity in Nos.".ToLower())
               {
                   colname = "qty";
               }
               if (data == "Total Quantity".ToLower())
               {
                   colname = "qty";
               }
               // Lists the total-value header variants, including ones with an embedded line
               // break, with or without a following space.
               if (data == "Total Value".ToLower() || data == "Total Value Rs.".ToLower() || data == "Total\nValue Rs.".ToLower() || data == "Total\n Value Rs.".ToLower())
               {
                   colname = "val";
               }
               if (data == "Total Taxable Value Rs.".ToLower())
               {
                   colname = "txval";
               }

               if (data == "Total Taxable Value".ToLower())
               {
                   colname = "txval";
               }
               if (data == "IGST Amount Rs.".ToLower())
               {
                   colname = "iamt";
               }
               if (data == "CGST Amount Rs.".ToLower())
               {
                   colname = "camt";
               }
               if (data == "SGST Amount Rs.".ToLower())
               {
                   colname = "samt";
               }
               if (data == "Cess Rs.".ToLower())
               {
                   colname = "CessAmt";
               }
               if (data == "IGST Amount".ToLower())
               {
                   colname = "iamt";
               }
                if (data == "CGST Amount".ToLower())
                {
                    colname = "camt";
                }
                if (data == "SGST Amount".ToLower())
                {
                    colname = "samt";
                }
                if (data == "Cess Amount".ToLower())
                {
                    colname = "CessAmt";
                }

                colname = colname.Replace(" ", "");
                if (colname != "")
                {
                    finaldataXl.Columns.Add(colname);
                }
                if (colcount > 26)
                {
                    break;
                }
            }
            // These are the fixed columns finaldataXl carries after the mapped ones. desc,
            // ItemUnit and BranchId are never filled in this method.
            finaldataXl.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("Rowindex"), new DataColumn("desc"), new DataColumn("ItemUnit"), new DataColumn("BranchId") });


            // Second pass: builds one finaldataXl row for each HSN sheet row. It must map headers
            // exactly as the first pass did. A header mapped here but not above would make
            // insrow[colname] throw, because that column would not exist.
            for (int row = 0; row < dtHSN.Rows.Count; row++)
            {
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();
                DataRow insrow = null;
                insrow = finaldataXl.NewRow();
                insrow["Client_Id"] = Codeno;
                insrow["FinYear"] = FinYear.ToString();
                insrow["Period"] = Period;
                insrow["supplytype"] = supplyType;
                // "RowIndex" resolves to the Rowindex column because DataTable column lookup falls
                // back to a case-insensitive match. Unlike the other sections, the index stored
                // here is 0-based.
                insrow["RowIndex"] = row;
                // This loop has no 28-column limit. Extra columns beyond 27 are skipped only
                // because their headers do not map to any short name.
                for (int col = 0; col < dtHSN.Columns.Count; col++)
                {
                    string colname = "";
                    string data = dtHSN.Columns[col].ColumnName.ToString().Trim().ToLower();
                    if (data == "HSN Number".ToLower())
                    {
                        colname = "hsn_sc";
                    }
                    if (data == "Total Quantity".ToLower() || data == "Total Quantity in Nos.".ToLower())
                    {
                        colname = "qty";
                    }
                    if (data == "Total Value".ToLower() || data == "Total Value Rs.".ToLower() || data == "Total\nValue Rs.".ToLower() || data == "Total\n Value Rs.".ToLower())
                    {
                        colname = "val";
                    }
                    if (data == "Total Taxable Value Rs.".ToLower())
                    {
                        colname = "txval";
                    }

                    if (data == "Total Taxable Value".ToLower())
                    {
                        colname = "txval";
                    }
                    if (data == "IGST Amount Rs.".ToLower())
                    {
                        colname = "iamt";
                    }
                    if (data == "CGST Amount Rs.".ToLower())
                    {
                        colname = "camt";
                    }
                    if (data == "SGST Amount Rs.".ToLower())
                    {
                        colname = "samt";
                    }
                    if (data == "Cess Rs.".ToLower())
                    {
                        colname = "CessAmt";
                    }
                    if (data == "IGST Amount".ToLower())
                    {
                        colname = "iamt";
                    }
                    if (data == "CGST Amount".ToLower())
                    {
                        colname = "camt";
                    }
                    if (data == "SGST Amount".ToLower())
                    {
                        colname = "samt";
                    }
                    if (data == "Cess Amount".ToLower())
                    {
                        colname = "CessAmt";
                    }

                    colname = colname.Replace(" ", "");
                    // Cell text is trimmed, and doubled quote pairs are stripped before the value
                    // is stored.
                    string coldata = dtHSN.Rows[row][col].ToString().Trim();
                    //fix of invalid number format 
                    coldata = coldata.Replace("\"\"", "").Replace("\"\"", "");
                    if (colname != "")
                    {
                        insrow[colname] = coldata;
                    }
                    
                }
                finaldataXl.Rows.Add(insrow);


               }
            // This table name becomes EcomSheetName during the HSN insert below.
            finaldataXl.TableName = "Section 12 in GSTR-1";
            #endregion Import HSN XL Data

            #region Bulk Upload

                // Nothing is written when all four sheets are empty. The row count checked is the
                // raw HSN sheet, not finaldataXl, although the two always have the same number of
                // rows.
                if (dtB2b.Rows.Count > 0 || dtB2cs.Rows.Count > 0 || dtB2cl.Rows.Count > 0 || dtHSN.Rows.Count>0)
                {

                   DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
                   DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
                   DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");
                   // Sets the period's date range from Period and FinYear before any fill call
                   // runs.
                   getendstartdate(Convert.ToInt32(Period), FinYear);
                   // Multi-upload mode fills the shared common.*_multi tables and leaves their
                   // bulk insert to other code. Only the HSN summary is inserted and validated
                   // here.
                   if (isAmazonEcom_Multi)
                   {
                       if (dtB2b.Rows.Count > 0) { EcomSheetName = dtB2b.TableName.ToString()+"_Flipkarconso";  fillinvoucher_ledger_inv(dtB2b, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2cl", Codeno, FinYear.ToString(), Period, supplyType, userGSTin,false,true); }
                       if (dtB2cs.Rows.Count > 0) { EcomSheetName = dtB2cs.TableName.ToString()+"_Flipkarconso"; fillinvoucher_ledger_inv(dtB2cs, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, userGSTin,false,true); }
                       if (dtB2cl.Rows.Count > 0) { EcomSheetName = dtB2cl.TableName.ToString(); fillinvoucher_ledger_inv(dtB2cl, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, userGSTin,false,true); }
                       // HSN order matters: insertHSNwisesummary prepares finaldataXl by reference
                       // and validatehsnsummary runs before bulkinsertdatainvoucherledgerinv
                       // writes it to tbl_gst_hsnwissumry.
                       if (finaldataXl.Rows.Count > 0)  { EcomSheetName = finaldataXl.TableName.ToString()+"_Flipkarconso";  insertHSNwisesummary(2, ref finaldataXl, Codeno, Period, supplyType, FinYear.ToString()); validatehsnsummary(Codeno, Period, FinYear.ToString(), supplyType, consString, Gst_XLimport.ClsXLimport.ExecutionSource.Software);  bulkinsertdatainvoucherledgerinv(consString, finaldataXl, "tbl_gst_hsnwissumry"); }
                   }
                   else
                   {
                       // Single mode creates fresh voucher, ledger and inventory tables for this
                       // call. All three sections append into them before the single bulk insert
                       // below.
                       createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
                       if (dtB2b.Rows.Count > 0) { EcomSheetName = dtB2b.TableName.ToString();  fillinvoucher_ledger_inv(dtB2b, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2cl", Codeno, FinYear.ToString(), Period, supplyType, userGSTin,false,true); }
                       if (dtB2cs.Rows.Count > 0) { EcomSheetName = dtB2cs.TableName.ToString();  fillinvoucher_ledger_inv(dtB2cs, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, userGSTin,false,true); }
                       if (dtB2cl.Rows.Count > 0) { EcomSheetName = dtB2cl.TableName.ToString();  fillinvoucher_ledger_inv(dtB2cl, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, userGSTin,false,true); }
                       if (finaldataXl.Rows.Count > 0)  { EcomSheetName = finaldataXl.TableName.ToString();  insertHSNwisesummary(2, ref finaldataXl, Codeno, Period, supplyType, FinYear.ToString()); validatehsnsummary(Codeno, Period, FinYear.ToString(), supplyType, consString, Gst_XLimport.ClsXLimport.ExecutionSource.Software); bulkinsertdatainvoucherledgerinv(consString, finaldataXl, "tbl_gst_hsnwissumry"); }
                       // EcomSheetName is cleared before the staging inserts and set again for the
                       // B2B duplicate check afterwards.
                       EcomSheetName = "";                   
                       // The three staging tables are written to tempdb only after every section
                       // has been filled. The B2B duplicate check then runs against that inserted
                       // data.
                       bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                       bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
                       bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");

                       if (dtB2b.Rows.Count > 0)
                       {
                           EcomSheetName = dtB2b.TableName.ToString();
                           getdupdata_of_FlipkartConso(dtB2b);
                       }
                   }
                }
            #endregion Bulk Upload

            // The result is the shared tblError field, not a table built in this method.
            return tblError;
        }


        /// <summary>
        /// Imports an invoice-item sheet (the first table in the DataSet) as sales or purchases,
        /// depending on supplyType. It keeps only "Tax Exclusive Invoice" rows and bulk inserts
        /// them into the tempdb staging tables.
        /// </summary>
        public DataTable importInvoiceDetailItemXLData(DataSet dst)
        {
            // The map is a comma-separated list of "sheet header^internal column" pairs, which
            // createTblstru_FillData uses to build and fill tbldata. A header that contains a
            // comma or '^' cannot be expressed in this format.
            string colstru = "Type^Type,Invoice No^InvNo,Invoice Date^InvDate,Customer/Supplier GSTIN^GSTIN,Customer/Supplier Name^recname";
            colstru = colstru + ",Product/Service Name^HSNServ_Name,Unit^Unit,HSN Code^HSN,Quantity^Qty,Invoice Total^InvValue,Taxable Amount^InvTaxValue";
            colstru = colstru + ",IGST Rate^IGST_Rate,CGST Rate^CGST_Rate,SGST Rate^SGST_Rate,CGST Amount^CGST_Amt,SGST Amount^SGST_Amt,IGST Amount^IGST_Amt,Line CESS Amount^Cess_Amt";
            DataTable tbldata = new DataTable();
            createTblstru_FillData(dst.Tables[0], colstru, ref tbldata);
            DataView viewdtas = tbldata.DefaultView;
            // Keeps only rows whose type is exactly "Tax Exclusive Invoice". Column name and value
            // matching follow the DataTable's case sensitivity, which is off by default. The
            // filtered copy is stored in the instance field dtsale.
            viewdtas.RowFilter = "type='Tax Exclusive Invoice'";
            dtsale = viewdtas.ToTable();
            DataTable tblvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable tblledger = new DataTable("tbl_gst_tally_ledgers");
            DataTable tblinventory = new DataTable("tbl_gst_tally_inventory");
            // createVoucherLedgerInventoryTable receives consString as it stands before this
            // method sets it a few lines below.
            createVoucherLedgerInventoryTable(ref tblvoucher, ref tblledger, ref tblinventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
            string userGSTin = new EvraNia.Coffice().GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            getendstartdate(Convert.ToInt32(Period), FinYear); 
            // All rows are filled under the "b2b" section tag. Invalid entries are then removed
            // from dtsale, after the staging tables have already been filled from it.
            fillinvoucher_ledger_inv(dtsale, tblvoucher, tblledger, tblinventory, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, userGSTin,false,true); 
            remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            // The connection string is set just before the three staging bulk inserts that use it.
            consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, FinYear);
            bulkinsertdatainvoucherledgerinv(consString, tblvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
            bulkinsertdatainvoucherledgerinv(consString, tblledger, "tempdb.dbo.tbl_gst_tally_ledgers");
            bulkinsertdatainvoucherledgerinv(consString, tblinventory, "tempdb.dbo.tbl_gst_tally_inventory");
            // The marketplace duplicate check runs only after the staging rows are inserted.
            getdupdataofecom();

            // Returns the shared tblError field.
            return tblError;
        }
        
    }
}
