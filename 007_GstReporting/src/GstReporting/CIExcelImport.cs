/*
 * Converts the lines of a CSV export into DataTables of GST sale rows or credit/debit note rows.
 * Each row is tagged with the client code, financial year, period, supply type and the ecomtin and
 * ecomname values held in the public fields. Both import methods follow the same path: the first
 * line's headings are mapped to internal column names, fixed bookkeeping columns are appended,
 * then each later line is split on the quote-comma sequence and copied field by field. Along the
 * way, place of supply goes through the inherited getcorrectPos and the invoice value is
 * recomputed as taxable value plus all tax amounts. The sale import then renames internal columns
 * to col-prefixed names through a caret/tilde pair list and pads the table with many more
 * col-prefixed columns, while the note import returns its internal names unchanged. Each method
 * fills a table held in a field that is never reset, so the public fields must be set before the
 * call and each instance builds each table once.
 */
using EvraNia.Function;
using XLimportEcom;
using Excel;
using ImportExportLibrary;
using GSTExtLib;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System;
using GstReporting;
using System.Security.Policy;

namespace GstReporting
{
    /// <summary>
    /// Extends ecom_common, whose getcorrectPos is called for place-of-supply fields in both
    /// imports; the public fields act as per-call inputs stamped onto every imported row, so
    /// callers assign them before calling an import method.
    /// </summary>
    public class CIExcelImport : XLimportEcom.ecom_common
    {
      /// <summary>
      /// Financial year, 0 until the caller assigns it; written as text into each row's FinYear
      /// cell, passed as a string to getcorrectPos, and passed with DB.ID to GetDatabaseString.
      /// </summary>
      public int FinYear;
        /// <summary>
        /// Copied unchanged into each row's Period cell.
        /// </summary>
        public int Period;
        /// <summary>
        /// Sale table built by importClearTax_CSV_sale, created once per instance and never
        /// cleared; a second call on the same object would add the same column names again, which
        /// DataColumnCollection rejects with DuplicateNameException, and the method returns this
        /// same table rather than a copy.
        /// </summary>
        DataTable dtsale = new DataTable();
        /// <summary>
        /// Note table built by importClearTax_CSV_Note, under the same once-per-instance rule as
        /// dtsale.
        /// </summary>
        DataTable dtcr = new DataTable();
        /// <summary>
        /// Stamped into the Client_Id cell of every imported row.
        /// </summary>
        public string Codeno = "";
        /// <summary>
        /// Stamped into the supplytype cell of every imported row.
        /// </summary>
        public string supplyType = "";
        /// <summary>
        /// Stamped into GSTINecom, which the sale import later renames to colecomgstin.
        /// </summary>
        public string ecomtin="";
        /// <summary>
        /// Stamped into NameOfecom, which keeps that name in both tables.
        /// </summary>
        public string ecomname = "";

        /// <summary>
        /// Set by importClearTax_CSV_Note from GetDatabaseString; stays empty until that method
        /// runs.
        /// </summary>
        public string consString = "";

        /// <summary>
        /// Does no set-up; all state comes from field initialisers and the public fields the caller
        /// assigns afterwards.
        /// </summary>
        public CIExcelImport()
		{
        }
		/// <summary>
		/// Builds dtsale from CSV lines: arr[0] must be the heading line (an empty array throws at
		/// arr[0]), and each later line becomes one row whose cells line up with the headings by
		/// position. After the rows are loaded, internal names are renamed to col-prefixed output
		/// names and missing output columns are appended, so the returned table carries a broad
		/// fixed set of columns whatever headings the file had.
		/// </summary>
		public DataTable importClearTax_CSV_sale(string[] arr) //clear tax 
        {
            new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);


            int norofrows = arr.Length;
             // Headings are split on every comma, inside quotes or not, while data lines are split
             // on the quote-comma sequence below; the two line up by position only when no heading
             // text contains a comma.
             string[] colname = arr[0].Split(',');
            if (colname.Length != 0)
            {

                // Each heading becomes exactly one column in file order, so column index j is also
                // the field index used when copying data lines.
                for (int j = 0; j < colname.Length; j++)
                {
                    // Default name is the heading without quotes; spaces are removed further down,
                    // so an unmatched heading such as Place Of Supply becomes the column
                    // PlaceOfSupply.
                    string colN = colname[j].Replace("\"", ""); ;


                // Each check compares the trimmed, quote-free, lower-cased heading with a
                // lower-cased literal; the checks are independent ifs, so a heading matching
                // several literals takes the last one, and literals listed twice map to the same
                // name.
                if (colname[j].ToLower().Trim().Replace("\"", "") == "Customer Billing Name".ToLower())
                    {
                        colN = "RecName";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Customer Billing GSTIN".ToLower())
                    {
                        colN = "GSTIN";
                    }
                    // Starred and unstarred spellings map to one internal name, so a file carrying
                    // both spellings, or two headings with one target such as Customer Billing
                    // Name and Supplier Name, makes Columns.Add throw DuplicateNameException.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Number *".ToLower())
                    {
                        colN = "InvNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Date *".ToLower())
                    {
                        colN = "InvDate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Number".ToLower())
                    {
                        colN = "InvNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Date".ToLower())
                    {
                        colN = "InvDate";
                    }

                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                    {
                        colN = "GoodOrService";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Unit of Measurement".ToLower())
                    {
                        colN = "Unit";
                    }

                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                    {
                        colN = "HSNServ_Name";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Quantity".ToLower())
                    {
                        colN = "Qty";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "HSN or SAC code".ToLower())
                    {
                        colN = "HSN";
                    }
                    // Whichever place-of-supply heading is present becomes Pos, the only field
                    // rewritten through getcorrectPos when rows are copied.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "State Place of Supply *".ToLower())
                    {
                        colN = "Pos";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "State Place of Supply".ToLower())
                    {
                        colN = "Pos";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Quantity".ToLower())
                    {

                        colN = "Qty";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                    {
                        colN = "HSNServ_Name";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Hsn/sac".ToLower())
                    {
                        colN = "HSN";
                    }
                    // Item Taxable Value feeds InvTaxValue, the base of the invoice total computed
                    // for every row.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Taxable Value *".ToLower() || colname[j].ToLower().Trim().Replace("\"", "") == "Item Taxable Value".ToLower())
                    {
                        colN = "InvTaxValue";
                    }
                    // Invoice Type lands in colSupType, which each row pre-fills with Tax Invoice
                    // before its fields are copied.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Type".ToLower())
                    {
                        colN = "colSupType";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Is Reverse Charge Applicable?".ToLower())
                    {
                        colN = "IndRevCharge";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                    {
                        colN = "ItemType";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Type of Export".ToLower())
                    {
                        colN = "BillDes";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Shipping Port Code - Export".ToLower())
                    {
                        colN = "PortCode";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Shipping Bill Number - Export".ToLower())
                    {
                        colN = "BillNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Shipping Bill Date - Export".ToLower())
                    {
                        colN = "BillDate";
                    }
                    // The three rate columns are summed per row into colGstrate; a blank or
                    // unparseable rate counts as 0 in that sum.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CGST Rate".ToLower())
                    {
                        colN = "CGST_Rate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "SGST Rate".ToLower())
                    {
                        colN = "SGST_Rate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "IGST Rate".ToLower())
                    {
                        colN = "IGST_Rate";
                    }
                    // Amount columns must be present in any file with data lines, since the total
                    // calculation reads all four and the taxable value by name.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CGST Amount".ToLower())
                    {
                        colN = "CGST_Amt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "SGST Amount".ToLower())
                    {
                        colN = "SGST_Amt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "IGST Amount".ToLower())
                    {
                        colN = "IGST_Amt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CESS Amount".ToLower())
                    {
                        colN = "Cess_Amt";
                    }
                    // Amendment headings map to Orgidt, OrgInum and OrgMonth; these keep their
                    // internal names in the result because the rename list has no entry for them.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                    {
                        colN = "Orgidt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                    {
                        colN = "OrgInum";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                    {
                        colN = "OrgMonth";
                    }



                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                    {
                        colN = "Orgidt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                    {
                        colN = "OrgInum";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                    {
                        colN = "OrgMonth";
                    }
                    // Supplier-side headings map to the same RecName and GSTIN as the
                    // customer-side headings, and Supplier State fills StateName.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Supplier Name".ToLower())
                    {
                        colN = "RecName";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Supplier GSTIN".ToLower())
                    {
                        colN = "GSTIN";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Supplier State".ToLower())
                    {
                        colN = "StateName";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "ITC Claim Type".ToLower())
                    {
                        colN = "eligibilitytype";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "IGST ITC Claim Amount".ToLower())
                    {
                        colN = "igstavbl";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CGST ITC Claim Amount".ToLower())
                    {
                        colN = "cgstavbl";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "SGST ITC Claim Amount".ToLower())
                    {
                        colN = "sgstavbl";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CESS ITC Claim Amount".ToLower())
                    {
                        colN = "cessavbl";
                    }
                    // Import headings share BillDes, PortCode, BillNo and BillDate with the export
                    // headings above, so both kinds of file fill the same columns.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Type of Import (Goods, Services, SEZ)".ToLower())
                    {
                        colN = "BillDes";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Type of Import".ToLower())
                    {
                        colN = "BillDes";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Bill of Entry Port Code".ToLower())
                    {
                        colN = "PortCode";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Bill of Entry Number".ToLower())
                    {
                        colN = "BillNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Bill of Entry Date".ToLower())
                    {
                        colN = "BillDate";
                    }
                    if (colname[j].ToLower().Trim() == "Invoice Amount")
                    {
                        colN = "InvValue";
                    }
                    // Only spaces are removed; tabs or other whitespace inside an unmatched
                    // heading stay in the column name.
                    colN = colN.Replace(" ", "");
                    dtsale.Columns.Add(colN);

                }


                    // These eight columns always follow the heading columns; because they are
                    // added unconditionally, a heading that produces one of their names, such as
                    // one named Error, makes AddRange throw DuplicateNameException.
                    dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("Client_Id" ),
                               new DataColumn("FinYear"),
                               new DataColumn("Period"),
                               new DataColumn("supplytype"),
                               new DataColumn("isNotValid"),
                               new DataColumn("Error")});
                    dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("GSTINecom"),
                    new DataColumn("NameOfecom")
                           });

                    // InvValue is added when no heading produced it, because every row writes its
                    // computed total into it.
                    if (!dtsale.Columns.Contains("InvValue"))
                    {
                        dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("InvValue")
                                });
                    }

                    // StateName, GSTIN and RecName get columns even when the file lacks those
                    // headings, so the table always carries them.
                    if (!dtsale.Columns.Contains("StateName"))
                    {
                        dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("StateName")
                                });
                    }
                    if (!dtsale.Columns.Contains("GSTIN"))
                    {
                        dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("GSTIN")
                                });
                    }

                    if (!dtsale.Columns.Contains("RecName"))
                    {
                        dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("RecName")
                                });
                    }
                    // colDoctype has no heading mapping in this method, so it is added here unless
                    // a heading carried that exact name, and it stays empty for every row.
                    if (!dtsale.Columns.Contains("colDoctype"))
                    {
                        dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colDoctype")
                                });
                    }

                    // RowIndex is typed Int32 and records the line's position in arr, so 1 is the
                    // first data line; it is unconditional, so a heading named RowIndex would
                    // throw.
                    dtsale.Columns.Add(new DataColumn("RowIndex", typeof(System.Int32)));
                    // colIgstIntra and colGstrate must exist because every row writes to them
                    // below.
                    if (!dtsale.Columns.Contains("colIgstIntra"))
                    {
                        dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colIgstIntra")
                                });
                    }
                    if (!dtsale.Columns.Contains("colGstrate"))
                    {
                        dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colGstrate")
                                });
                    }
                    // Starts at 1 to skip the heading line.
                    for (int z = 1; z < arr.Length; z++)
                {
                        // Fields split where a quote meets a comma, so commas inside quoted values
                        // survive: the line "A1","Goods","1,000.00" becomes the parts "A1, "Goods
                        // and "1,000.00", and remaining quotes are stripped per field; unquoted
                        // values are not separated, and a tilde inside a value adds an extra part.
                        string[] rwdata = arr[z].Replace("\",", "~").Split('~');
                        // A line whose first part is empty, such as a blank line, is skipped,
                        // which leaves gaps in RowIndex.
                        if(rwdata[0] != "")
                        {
                        DataRow dr = null;
                    dr = dtsale.NewRow();


                    // Per-row stamps come from the public fields as they are at call time.
                    dr["Client_Id"] = Codeno;
                    dr["FinYear"] = FinYear.ToString();
                    dr["Period"] = Period;
                    dr["supplytype"] = supplyType;
                    dr["RowIndex"] = z;
                    dr["GSTINecom"] = ecomtin;
                    dr["NameOfecom"] = ecomname;
                    // Tax Invoice is only a default: the copy loop overwrites colSupType with the
                    // file's field whenever the line reaches that index. Writing it requires an
                    // Invoice Type heading, since the row indexer throws for a missing column.
                    dr["colSupType"] = "Tax Invoice";
                    // Every sale row is marked N in colIgstIntra; nothing in this method changes
                    // it afterwards.
                    dr["colIgstIntra"] = "N";
                    // Column index y doubles as the field index into rwdata, which holds because
                    // heading columns were added first and in file order.
                    for (int y = 0; y < dr.Table.Columns.Count - 10; y++)
                    {

                        if (dr.Table.Columns[y].ColumnName == "IGST_Rate" || dr.Table.Columns[y].ColumnName == "CGST_Rate" || dr.Table.Columns[y].ColumnName == "SGST_Rate")
                            {
                                if (rwdata[y] == "")
                                {

                                    dr[y] = "0";
                                }

                            }
                            // Invoice numbers also lose single quotes, so '00123 is stored as the
                            // text 00123 with its leading zeros kept.
                            if (dr.Table.Columns[y].ColumnName  == "InvNo")
                            {
                            dr[y] = rwdata[y].Replace("'", "").Replace("\"", "");
                            }
                            else if (dr.Table.Columns[y].ColumnName == "Pos")
                            {
                            // Place of supply is replaced by getcorrectPos's result for the
                            // quote-free text and the financial year as a string.
                            dr[y] = getcorrectPos(rwdata[y].ToString().Replace("\"", ""),FinYear.ToString());
                            }
                            else
                            {
                                // Indexes past the end of a short line leave the cell as it was,
                                // normally DBNull or a stamp set above, rather than throwing.
                                if(y< rwdata.Length)
                                {
                                    dr[y] = rwdata[y].Replace("\"", "");

                                }

                            }
                    }


                    // Totals are recomputed from the copied cells rather than taken from the file.
                    decimal InvValue = 0;
                    decimal cgst = 0;
                    decimal sgst = 0;
                    decimal igst = 0;
                    decimal cess = 0;
                    decimal taxableval = 0;
                    decimal igstrate = 0;
                    decimal cgstrate = 0;
                    decimal sgstrate = 0;
                    decimal gstrate = 0;

                        // TryParse uses the current culture and leaves 0 for blank or unparseable
                        // text; all eight amount and rate columns read here must exist, or the
                        // DataRow indexer throws ArgumentException.
                        decimal.TryParse(dr["InvTaxValue"].ToString(), out taxableval);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out cgst);
                    decimal.TryParse(dr["SGST_Amt"].ToString(), out sgst);
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out igst);
                    decimal.TryParse(dr["Cess_Amt"].ToString(), out cess);
                    

                    // Example: taxable 1000, CGST 90, SGST 90, IGST 0 and cess 0 give an invoice
                    // value of 1180.
                    InvValue = taxableval + cgst + sgst + igst + cess;

                    decimal.TryParse(dr["IGST_Rate"].ToString(), out igstrate);
                    decimal.TryParse(dr["CGST_Rate"].ToString(), out cgstrate);
                    decimal.TryParse(dr["SGST_Rate"].ToString(), out sgstrate);

                    // Rates add the same way: CGST 9 plus SGST 9 plus IGST 0 gives a colGstrate of
                    // 18.
                    gstrate = igstrate + cgstrate + sgstrate;

                        

                    // The computed total overwrites any InvValue copied from the file.
                    dr["InvValue"] = InvValue.ToString();
                    dr["colGstrate"] =gstrate.ToString();

                    // Rows are added only after every cell is set.
                    dtsale.Rows.Add(dr);
                        }
                    }


            }
            // Rename list: each pair joined by ^ is an internal name then an output name, and
            // pairs are separated by ~; for example InvNo^colDocno renames the InvNo column to
            // coldocno.
            string strDtsale = "RecName^colbgLegalName~GSTIN^colbgstin~InvNo^colDocno~InvDate^colDocdate~GoodOrService^colProdservice~Unit^colUnit~" +
                   "HSNServ_Name^colProddesc~Qty^colQuantity~HSN^colHsn~Pos^colPos~InvTaxValue^colTotTaxval~" +
                   "SGST_Amt^colTsgstval~CGST_Amt^colTcgstval~IGST_Amt^colTigstval~Cess_Amt^colTcessval~" +
                   "PortCode^colport~BillNo^colShipBilNo~BillDate^colShipBilDt~InvValue^colTinvoiceval~" +
                   "IndRevCharge^colRevCharge~GSTINecom^colEcomGstin";

            // Each pair renames at most the first column whose name matches case-insensitively;
            // the new name is lower-cased, and pairs whose internal column is absent change
            // nothing.
            foreach (string s in strDtsale.Split('~'))
            {
                string[] g = s.Split('^');
                for (int j = 0; j < dtsale.Columns.Count; j++)
                {
                    if (dtsale.Columns[j].ColumnName.ToLower() == g[0].ToLower())
                    {
                        // Renaming to a name already in the table throws DuplicateNameException,
                        // so no heading may produce an output name from this list directly.
                        dtsale.Columns[j].ColumnName = g[1].ToLower();
                        break;
                    }

                }
            }
            // From here each block adds output columns only when absent.
            // DataColumnCollection.Contains ignores case, so a lower-cased renamed column such as
            // coltottaxval satisfies the check for colTotTaxval and is not added twice. Columns
            // added now hold DBNull in the rows already loaded.
            if (!dtsale.Columns.Contains("colBTradname"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colBTradname"),
                               new DataColumn("colBLegalname"),
                              new DataColumn("colBaddr1"),
                              new DataColumn("colBaddr2"),
                                new DataColumn("colBLoc"),
                                new DataColumn("colBPin"),
                                new DataColumn("colBState"),
                                new DataColumn("colBPhno"),
                                new DataColumn("colBEmail")
                               });
            }
            // The colD group is added as a whole, keyed on colDName alone.
            if (!dtsale.Columns.Contains("colDName"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colDName"),
                              new DataColumn("colDaddr1"),
                              new DataColumn("colDaddr2"),
                                new DataColumn("colDLoc"),
                                new DataColumn("colDPin"),
                                new DataColumn("colDState")

                               });
            }
            // The colS group is likewise keyed on colSgstin; none of these columns has a rename
            // source, so they are added empty.
            if (!dtsale.Columns.Contains("colSgstin"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colSgstin" ),
                               new DataColumn("colSTradname"),
                               new DataColumn("colSLegalname"),
                          new DataColumn("colSaddr1"),
                              new DataColumn("colSaddr2"),
                                new DataColumn("colSLoc"),
                                new DataColumn("colSPin"),
                                new DataColumn("colSState")
                               });
            }

            // Totals normally exist already: InvTaxValue and the four amount columns were renamed
            // to lower-cased forms of these names, so these checks add a column only when the file
            // lacked that heading.
            if (!dtsale.Columns.Contains("colTotTaxval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTotTaxval")
                               });
            }

            if (!dtsale.Columns.Contains("colTcgstval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTcgstval")
                               });
            }
            if (!dtsale.Columns.Contains("colTsgstval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTsgstval")
                               });
            }
            if (!dtsale.Columns.Contains("colTigstval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTigstval")
                               });
            }
            if (!dtsale.Columns.Contains("colTcessval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTcessval")
                               });
            }
            if (!dtsale.Columns.Contains("colTstcessval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTstcessval")
                               });
            }

            if (!dtsale.Columns.Contains("colTDiscount"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTDiscount")
                               });
            }
            if (!dtsale.Columns.Contains("colRoundOff"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colRoundOff")
                               });
            }
            if (!dtsale.Columns.Contains("colTOthChrgs"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTOthChrgs")
                               });
            }
            // InvValue always exists by this point and was renamed to coltinvoiceval, so this
            // check finds it and adds nothing.
            if (!dtsale.Columns.Contains("colTinvoiceval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTinvoiceval")
                               });
            }
            if (!dtsale.Columns.Contains("colRoundOff"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colRoundOff")
                               });
            }

            // colForCur, colCntryCode and colSupRefund have no rename source and are added empty
            // unless a heading carried those exact names.
            if (!dtsale.Columns.Contains("colForCur"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colForCur")
                               });
            }

            if (!dtsale.Columns.Contains("colCntryCode"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colCntryCode")
                               });
            }


            if (!dtsale.Columns.Contains("colSupRefund"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colSupRefund")
                               });
            }

            // colShipBilDt already exists when a shipping bill date or bill of entry date heading
            // was present, since BillDate is renamed to it.
            if (!dtsale.Columns.Contains("colShipBilDt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colShipBilDt")
                               });
            }

            // The colT transport group is keyed on colTMode alone, like the other grouped blocks.
            if (!dtsale.Columns.Contains("colTMode"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTMode"),
                               new DataColumn("colTDistance"),
                               new DataColumn("colTid"),
                              new DataColumn("colTName"),
                                new DataColumn("colTVehNo"),
                                new DataColumn("colTVehTyp"),
                                new DataColumn("colTDocNo"),
                                 new DataColumn("colTDocDt")
                               });
            }

            // The remaining item-level columns follow the same absent-only rule and start as
            // DBNull for every loaded row.
            if (!dtsale.Columns.Contains("colTolitemval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTolitemval")
                               });
            }
            if (!dtsale.Columns.Contains("colOthChrgs"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colOthChrgs")
                               });
            }

            if (!dtsale.Columns.Contains("colStCessnonad"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colStCessnonad")
                               });
            }
            if (!dtsale.Columns.Contains("colStCessadval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colStCessadval")
                               });
            }
            if (!dtsale.Columns.Contains("colStCessrate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colStCessrate")
                               });

            }
            if (!dtsale.Columns.Contains("colCessnonad"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colCessnonad")
                               });
            }
            if (!dtsale.Columns.Contains("colCessadval"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colCessadval")
                               });
            }
            if (!dtsale.Columns.Contains("colCessrate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colCessrate")
                               });
            }
            if (!dtsale.Columns.Contains("colCgst"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colCgst")
                               });
            }
            if (!dtsale.Columns.Contains("colIgst"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colIgst")
                               });
            }
            if (!dtsale.Columns.Contains("colSgst"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colSgst")
                               });
            }


            // colPreTaxValue through colUnitPrice have no rename source and are added empty.
            if (!dtsale.Columns.Contains("colPreTaxValue"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colPreTaxValue")
                               });
            }
            if (!dtsale.Columns.Contains("colAssValue"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colAssValue")
                               });
            }
            if (!dtsale.Columns.Contains("colDiscount"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colDiscount")
                               });
            }
            if (!dtsale.Columns.Contains("colTotal"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colTotal")
                               });
            }
            if (!dtsale.Columns.Contains("colUnitPrice"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colUnitPrice")
                               });
            }
            // colUnit, colQuantity, colHsn, colProddesc and colProdservice are rename targets of
            // Unit, Qty, HSN, HSNServ_Name and GoodOrService, so each is added only when the file
            // had no matching heading.
            if (!dtsale.Columns.Contains("colUnit"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colUnit")
                               });
            }
            if (!dtsale.Columns.Contains("colQuantity"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colQuantity")
                               });
            }


            if (!dtsale.Columns.Contains("colHsn"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colHsn")
                               });

            }
            if (!dtsale.Columns.Contains("colProddesc"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colProddesc")
                               });

            }
            if (!dtsale.Columns.Contains("colProdservice"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colProdservice")
                               });
            }


            // colProdSlno has no rename source and is added empty unless a heading carried that
            // exact name.
            if (!dtsale.Columns.Contains("colProdSlno"))
            {
                dtsale.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colProdSlno")
                               });

            }
            // Returns the field itself, so later changes made by the caller are visible through
            // dtsale.
            return dtsale;

        }

        
       /// <summary>
       /// Builds dtcr from credit/debit note CSV lines with the sale method's heading and row rules
       /// plus note headings, and without renaming or padding output columns. With fewer than two
       /// lines it reads no heading and returns dtcr with whatever columns it already had, which is
       /// none on first use.
       /// </summary>
       public DataTable importClearTax_CSV_Note(string[] arrNote) //clear tax
        {
            // The stored string depends on DB.ID and whatever FinYear holds at call time.
            consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);

            int norofrows = arrNote.Length;
            string[] colname= null;
                // A heading line alone is treated like an empty file, so colname stays null and is
                // read only inside the guarded block below.
                if (norofrows > 1)
                {
                // Split on every comma, as in the sale method.
                colname = arrNote[0].Split(',');
                 }
            if (norofrows > 1)
            {

                // colname is non-null here because both guards test the same condition on
                // norofrows.
                for (int j = 0; j < colname.Length; j++)
                {
                    // Same default as for sales: the quote-free heading, with spaces removed
                    // before the column is added.
                    string colN = colname[j].Replace("\"", ""); ;


                // Mapping checks mirror the sale method; the differences are the note headings
                // further down and Invoice Type, which maps to colDoctype here instead of
                // colSupType.
                if (colname[j].ToLower().Trim().Replace("\"", "") == "Customer Billing Name".ToLower())
                    {
                        colN = "RecName";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Customer Billing GSTIN".ToLower())
                    {
                        colN = "GSTIN";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Number *".ToLower())
                    {
                        colN = "InvNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Date *".ToLower())
                    {
                        colN = "InvDate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Number".ToLower())
                    {
                        colN = "InvNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Date".ToLower())
                    {
                        colN = "InvDate";
                    }

                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Is the item a GOOD (G) or SERVICE (S)".ToLower())
                    {
                        colN = "GoodOrService";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Unit of Measurement".ToLower())
                    {
                        colN = "Unit";
                    }

                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                    {
                        colN = "HSNServ_Name";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Quantity".ToLower())
                    {
                        colN = "Qty";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "HSN or SAC code".ToLower())
                    {
                        colN = "HSN";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "State Place of Supply *".ToLower())
                    {
                        colN = "Pos";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "State Place of Supply".ToLower())
                    {
                        colN = "Pos";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Quantity".ToLower())
                    {

                        colN = "Qty";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Description".ToLower())
                    {
                        colN = "HSNServ_Name";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Hsn/sac".ToLower())
                    {
                        colN = "HSN";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Item Taxable Value *".ToLower() || colname[j].ToLower().Trim().Replace("\"", "") == "Item Taxable Value".ToLower())
                    {
                        colN = "InvTaxValue";
                    }
                    
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Is Reverse Charge Applicable?".ToLower())
                    {
                        colN = "IndRevCharge";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Is this a Nil Rated/Exempt/NonGST item?".ToLower())
                    {
                        colN = "ItemType";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Type of Export".ToLower())
                    {
                        colN = "BillDes";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Shipping Port Code - Export".ToLower())
                    {
                        colN = "PortCode";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Shipping Bill Number - Export".ToLower())
                    {
                        colN = "BillNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Shipping Bill Date - Export".ToLower())
                    {
                        colN = "BillDate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CGST Rate".ToLower())
                    {
                        colN = "CGST_Rate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "SGST Rate".ToLower())
                    {
                        colN = "SGST_Rate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "IGST Rate".ToLower())
                    {
                        colN = "IGST_Rate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CGST Amount".ToLower())
                    {
                        colN = "CGST_Amt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "SGST Amount".ToLower())
                    {
                        colN = "SGST_Amt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "IGST Amount".ToLower())
                    {
                        colN = "IGST_Amt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CESS Amount".ToLower())
                    {
                        colN = "Cess_Amt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                    {
                        colN = "Orgidt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                    {
                        colN = "OrgInum";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                    {
                        colN = "OrgMonth";
                    }



                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Date (In case of amendment)".ToLower())
                    {
                        colN = "Orgidt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Invoice Number (In case of amendment)".ToLower())
                    {
                        colN = "OrgInum";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                    {
                        colN = "OrgMonth";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Supplier Name".ToLower())
                    {
                        colN = "RecName";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Supplier GSTIN".ToLower())
                    {
                        colN = "GSTIN";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Supplier State".ToLower())
                    {
                        colN = "StateName";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "ITC Claim Type".ToLower())
                    {
                        colN = "eligibilitytype";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "IGST ITC Claim Amount".ToLower())
                    {
                        colN = "igstavbl";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CGST ITC Claim Amount".ToLower())
                    {
                        colN = "cgstavbl";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "SGST ITC Claim Amount".ToLower())
                    {
                        colN = "sgstavbl";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "CESS ITC Claim Amount".ToLower())
                    {
                        colN = "cessavbl";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Type of Import (Goods, Services, SEZ)".ToLower())
                    {
                        colN = "BillDes";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Type of Import".ToLower())
                    {
                        colN = "BillDes";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Bill of Entry Port Code".ToLower())
                    {
                        colN = "PortCode";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Bill of Entry Number".ToLower())
                    {
                        colN = "BillNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Bill of Entry Date".ToLower())
                    {
                        colN = "BillDate";
                    }
                    // Note-only headings start here; the note number, date and type checks accept
                    // the heading with or without a trailing asterisk and map both spellings to
                    // one name.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Is this note for a Pre-GST Invoice?".ToLower())
                    {
                        colN = "PreGST";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Reason for issuing CDN".ToLower())
                    {
                        colN = "ReasonNote";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Number".ToLower() || colname[j].ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Number *".ToLower())
                    {
                        colN = "NoteNo";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Date".ToLower() || colname[j].ToLower().Trim().Replace("\"", "") == "Credit/Debit Note Date *".ToLower())
                    {
                        colN = "NoteDate";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Credit(C)/Debit(D) Note Type".ToLower() || colname[j].ToLower().Trim().Replace("\"", "") == "Credit(C)/Debit(D) Note Type *".ToLower())
                    {
                        colN = "NoteType";
                    }

                    // Invoice Type maps to colDoctype here, so the later Contains check adds
                    // colDoctype only for files without that heading; no row default is written
                    // for it.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Type".ToLower())
                    {
                        colN = "colDoctype";
                    }
                    // Amendment headings for the original note get their own names, separate from
                    // the invoice-level Orgidt and OrgInum.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Credit/Debit Note Date (In case of amendment)".ToLower())
                    {
                        colN = "org_nt_dt";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Original Credit/Debit Note Number (In case of amendment)".ToLower())
                    {
                        colN = "org_nt_num";
                    }
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Return Filing Month".ToLower())
                    {
                        colN = "OrgMonth";

                    }

                    // The heading is compared after lower-casing, so the literal is lower-cased
                    // too.
                    if (colname[j].ToLower().Trim().Replace("\"", "") == "Invoice Amount".ToLower())
                    {
                        colN = "InvValue";
                    }
                    // As in the sale method, a second heading producing an existing name makes
                    // Columns.Add throw DuplicateNameException.
                    colN = colN.Replace(" ", "");
                    dtcr.Columns.Add(colN);

                }


                    // The same eight bookkeeping columns as the sale table, appended after the
                    // heading columns so field indexes still line up.
                    dtcr.Columns.AddRange(new DataColumn[] {
                               new DataColumn("Client_Id" ),
                               new DataColumn("FinYear"),
                               new DataColumn("Period"),
                               new DataColumn("supplytype"),
                               new DataColumn("isNotValid"),
                               new DataColumn("Error")});
                    dtcr.Columns.AddRange(new DataColumn[] {
                               new DataColumn("GSTINecom"),
                    new DataColumn("NameOfecom")
                           });
                    // GSTIN and RecName are ensured so the table always carries them; InvValue
                    // must exist because every row writes its computed total into it.
                    if (!dtcr.Columns.Contains("GSTIN"))
                    {
                        dtcr.Columns.AddRange(new DataColumn[] {
                               new DataColumn("GSTIN")
                                });
                    }

                    if (!dtcr.Columns.Contains("RecName"))
                    {
                        dtcr.Columns.AddRange(new DataColumn[] {
                               new DataColumn("RecName")
                                });
                    }
                    if (!dtcr.Columns.Contains("InvValue"))
                    {
                        dtcr.Columns.AddRange(new DataColumn[] {
                               new DataColumn("InvValue")
                                });
                    }



                    // RowIndex is Int32 and holds the line's index in arrNote, starting at 1 for
                    // the first data line.
                    dtcr.Columns.Add(new DataColumn("RowIndex", typeof(System.Int32)));
                    if (!dtcr.Columns.Contains("colDoctype"))
                    {
                        dtcr.Columns.AddRange(new DataColumn[] {
                               new DataColumn("colDoctype")
                                });
                    }

                    // Index 0 holds the heading, so data lines start at 1.
                    for (int z = 1; z < arrNote.Length; z++)
                {
                        // Split on the quote-comma sequence exactly as in the sale method, so
                        // values must be quoted for fields to separate.
                        string[] rwdata = arrNote[z].Replace("\",", "~").Split('~');
                        // Lines whose first part is empty are skipped, leaving gaps in RowIndex.
                        if(rwdata[0] != "")
                        {
                        DataRow dr = null;
                    dr = dtcr.NewRow();


                    // Stamps come from the public fields; unlike sale rows, no colSupType or
                    // colIgstIntra defaults are written.
                    dr["Client_Id"] = Codeno;
                    dr["FinYear"] = FinYear.ToString();
                    dr["Period"] = Period;
                    dr["supplytype"] = supplyType;
                    dr["RowIndex"] = z;
                    dr["GSTINecom"] = ecomtin;
                    dr["NameOfecom"] = ecomname;
                    // Only the heading columns are copied from the file.
                    for (int y = 0; y < colname.Length; y++)
                    {

                        if (dr.Table.Columns[y].ColumnName == "IGST_Rate" || dr.Table.Columns[y].ColumnName == "CGST_Rate" || dr.Table.Columns[y].ColumnName == "SGST_Rate")
                            {
                                if (rwdata[y] == "")
                                {

                                    dr[y] = "0";
                                }

                            }
                            // Both invoice and note numbers lose single and double quotes, so
                            // '00045 is stored as 00045.
                            if (dr.Table.Columns[y].ColumnName == "InvNo" || dr.Table.Columns[y].ColumnName == "NoteNo")
                            {
                            dr[y] = rwdata[y].Replace("'", "").Replace("\"", "");
                            }
                            else if (dr.Table.Columns[y].ColumnName == "Pos")
                            {
                            // Place of supply goes through the inherited getcorrectPos with the
                            // financial year as text.
                            dr[y] = getcorrectPos(rwdata[y].ToString().Replace("\"", ""),FinYear.ToString());
                            }
                            else
                            {
                                // A line with fewer fields than headings leaves its trailing cells
                                // at DBNull.
                                if(y< rwdata.Length)
                                {
                                    dr[y] = rwdata[y].Replace("\"", "");
                                }
                                
                            }
                    }



                    decimal InvValue = 0;
                    decimal cgst = 0;
                    decimal sgst = 0;
                    decimal igst = 0;
                    decimal cess = 0;
                    decimal taxableval = 0;

                        // Amounts that are missing or unparseable count as 0, but the InvTaxValue,
                        // CGST_Amt, SGST_Amt, IGST_Amt and Cess_Amt columns must all exist, or
                        // the indexer throws.
                        decimal.TryParse(dr["InvTaxValue"].ToString(), out taxableval);
                    decimal.TryParse(dr["CGST_Amt"].ToString(), out cgst);
                    decimal.TryParse(dr["SGST_Amt"].ToString(), out sgst);
                    decimal.TryParse(dr["IGST_Amt"].ToString(), out igst);
                    decimal.TryParse(dr["Cess_Amt"].ToString(), out cess);
                    

                    // The same sum as for sales, for example 500 + 45 + 45 + 0 + 0 = 590; note
                    // rows get no combined rate column.
                    InvValue = taxableval + cgst + sgst + igst + cess;                        
                    // This overwrites any Invoice Amount value copied from the file.
                    dr["InvValue"] = InvValue.ToString();
                   

                    // Each row is added only once all of its cells are set.
                    dtcr.Rows.Add(dr);
                        }
                    }


            }


            // Returns the dtcr field itself, not a copy; column names stay internal (InvNo,
            // NoteNo, Pos and so on) because no rename list is applied.
            return dtcr;


        }
    }
}
