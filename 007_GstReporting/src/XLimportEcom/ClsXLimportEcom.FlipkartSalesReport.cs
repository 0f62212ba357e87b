/*
 * Reads a marketplace sales workbook, held as a DataSet with a "Sales Report" sheet and an
 * optional "Cash Back Report" sheet, and turns its rows into sale, credit-note and cash-back
 * tables that are then posted as voucher, ledger and inventory rows. A first pass over the headers
 * of both sheets builds the schemas of the class-level tables dtsale, dtcr and dtcashBack, and a
 * block of guarded column adds then fills in fixed columns. A second pass reads the data rows,
 * routing each Sales Report row to dtsale or dtcr by its event columns and splitting cash-back
 * rows into sales and notes. The results go either into shared multi-source tables on `common` or
 * into local tables that are bulk inserted into tempdb, chosen by isAmazonEcom_Multi. Much of the
 * input and output lives in class fields (Codeno, FinYear, Period, supplyType, ecomtin, dtcancel,
 * dtCanSale, tblError), so those must be set before the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvraNia.Function;
using EvraNia;
using System.Data.SqlClient;
using System.Data.OleDb;

using NativeExcel;
using RTFDoc;
using GstReporting;
using Gst_XLimport;
using Newtonsoft.Json;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace XLimportEcom
{
    public partial class ClsXLimportEcom : ClsXLimport
    {

        /// <summary>
        /// Returns the class field tblError, which this method never fills itself; the same table
        /// object is returned both on the early exit for an empty Sales Report and at the end.
        /// Sheets are found by exact table name, and Sales Report cells are also read by position
        /// (columns 1, 7 and 8), so the sheet layout is part of the contract.
        /// </summary>
        public DataTable importFlipKartXLdata(DataSet dsFK)
        {
            // The connection string depends on the database ID and the financial year; FinYear
            // must convert to Int32 or Convert.ToInt32 throws. It is used later only in the
            // non-multi branch, for table creation and the tempdb bulk inserts.
            consString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(FinYear));


            // dtsale and dtcr are rebuilt on every call, so their columns come only from this
            // workbook's headers. dtcashBack and dtcancel are not recreated here, which is why
            // every column add below on those tables is guarded by Columns.Contains; adding an
            // existing name again would throw DuplicateNameException.
            dtsale = new System.Data.DataTable();
            dtcr = new System.Data.DataTable();

            // An empty placeholder, so a workbook without a "Sales Report" sheet reaches the
            // zero-row check below and returns tblError instead of failing on null.
            System.Data.DataTable dtImported = new System.Data.DataTable();
            if (dsFK.Tables["Sales Report"] != null)
            {
                dtImported = dsFK.Tables["Sales Report"];
            }

            // These two counts are taken from the Sales Report only; the header loop below
            // recomputes the column count per sheet.
            int iRowCount = dtImported.Rows.Count;
            int iColCount = dtImported.Columns.Count;

            // Any sheet wider than 100 columns is read only up to its first 60 columns. For
            // example, a 150-column export has columns 60 to 149 ignored both when building
            // schemas and when copying cells.
            if (iColCount > 100)
            {
                iColCount = 60;
            }

            // An empty or missing Sales Report ends the import before any schema work, even when a
            // Cash Back Report sheet has rows.
            if (iRowCount == 0)
            {
                return tblError;
            }

            // Gated on the Sales Report having columns, but the loop inside walks every table in
            // the DataSet.
            if (dtImported.Columns.Count > 0)
            {
                // Schema pass: each header is mapped to an internal column name and that column is
                // added to the target table. No row data is read here.
                for (int k = 0; k < dsFK.Tables.Count; k++)
                {
                    dtImported = dsFK.Tables[k];
                    iColCount = dtImported.Columns.Count;

                    if (iColCount > 100)
                    {
                        iColCount = 60;
                    }
                    for (int n = 0; n < iColCount; n++)
                    {

                        // Sheets other than the two report sheets leave the column loop on their
                        // first column, so they add no columns. The name test ignores case but
                        // needs the exact words and spacing.
                        if (dtImported.TableName.ToLower() != "Cash Back Report".ToLower() && dtImported.TableName.ToLower() != "Sales Report".ToLower())
                        {
                            break;
                        }

                        string strname = "";
                        // Headers are trimmed and lower-cased before matching. The tests below are
                        // independent ifs, not else-ifs, so when two patterns match the same
                        // header the later one decides. Most tests also remove spaces from both
                        // sides: "Invoice Number" and "InvoiceNumber" both become InvNo, while the
                        // first few tests need the exact spacing.
                        string colName = dtImported.Columns[n].ToString().Trim().ToLower();
                        if (colName == "Buyer Invoice ID".ToLower())
                        {
                            strname = "InvNo";
                        }
                        if (colName == ("Product Title/Description").ToLower())
                        {
                            strname = "HSNServ_Name";
                        }
                        if (colName == ("Buyer Invoice Date").ToLower())
                        {
                            strname = "InvDate";
                        }
                        // "Item Quantity" and plain "Quantity" both become Qty.
                        if (colName == "Item Quantity".ToLower() || colName == "Quantity".ToLower())
                        {
                            strname = "Qty";
                        }

                        if (colName == "HSN Code".ToLower() || colName == "HSN Code".ToLower())
                        {
                            strname = "HSN";
                        }
                        // Delivery state and billing state are told apart by these exact
                        // phrasings, with or without the apostrophe.
                        if (colName == "Customer's Delivery State".ToLower() || colName == "Customers Delivery State".ToLower())
                        {
                            strname = "StateName";
                        }
                        if (colName == "Customer's Billing State".ToLower() || colName == "Customers Billing State".ToLower())
                        {
                            strname = "Pos";
                        }

                        // The "Invoice Number" and "Invoice Date" forms map to the same InvNo and
                        // InvDate columns as the "Buyer Invoice" forms, so either export layout
                        // fills one schema.
                        if (colName.Replace(" ", "") == "Invoice Number".ToLower().Replace(" ", ""))
                        {
                            strname = "InvNo";
                        }
                        if (colName.Replace(" ", "") == ("Invoice Date").ToLower().Replace(" ", ""))
                        {
                            strname = "InvDate";
                        }
                        if (colName.Replace(" ", "") == ("Product Name").ToLower().Replace(" ", "") || colName.Replace(" ", "") == ("Product/Service Name").ToLower().Replace(" ", ""))
                        {
                            strname = "HSNServ_Name";
                        }

                        if (colName.Replace(" ", "") == "Customer Name".ToLower().Replace(" ", "") || colName.Replace(" ", "") == ("Customer/Supplier Name").ToLower().Replace(" ", ""))
                        {
                            strname = "RecName";
                        }

                        if (colName.Replace(" ", "") == ("Customer/Supplier GSTIN").ToLower().Replace(" ", ""))
                        {
                            strname = "GSTIN";
                        }
                        // A plain "State" header is treated as place of supply (Pos), like the
                        // billing state.
                        if (colName == ("State").ToLower())
                        {
                            strname = "Pos";
                        }
                        if (colName == ("Unit").ToLower())
                        {
                            strname = "Unit";
                        }

                        if (colName.Replace(" ", "") == ("Cgst").ToLower().Replace(" ", ""))
                        {
                            strname = "CGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("Scgst").ToLower().Replace(" ", ""))
                        {
                            strname = "SGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("Igst").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Amt";
                        }
                        // With spaces removed, "Buyer Invoice Amount" becomes "buyerinvoiceamount"
                        // and matches here, giving InvValue.
                        if (colName.Replace(" ", "") == "BuyerInvoiceAmount".ToLower().Replace(" ", "") || colName.Replace(" ", "") == "InvoiceAmount".ToLower().Replace(" ", ""))
                        {
                            strname = "InvValue";
                        }
                        // Taxable value can arrive under several headers. The long "(Final Invoice
                        // Amount -Taxes)" form matches here once spaces are stripped, and the next
                        // test catches "Taxable Value" or "Taxable Amount" in the same way, so all
                        // of them fill InvTaxValue.
                        if (colName.Replace(" ", "") == "TaxableValue(FinalInvoiceAmount-Taxes)".ToLower().Replace(" ", "") || colName == "TaxableValue".ToLower().Replace(" ", ""))
                        {
                            strname = "InvTaxValue";
                        }

                        if (colName.Replace(" ", "") == "TaxableValue".ToLower() || colName.Replace(" ", "") == "TaxableAmount".ToLower())
                        {
                            strname = "InvTaxValue";
                        }

                        if (colName.Replace(" ", "") == ("CGST Rate").ToLower().Replace(" ", "").Replace(" ", ""))
                        {
                            strname = "CGST_Rate";
                        }
                        if (colName.Replace(" ", "") == ("SGST Rate (or UTGST as applicable)").ToLower().Replace(" ", ""))
                        {
                            strname = "SGST_Rate";
                        }
                        if (colName.Replace(" ", "") == ("IGST Rate").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Rate";
                        }
                        // Cess maps to "cessAmt", a separate name from the typed "Cess_Amt" column
                        // added later. Because "cessAmt" is not in the decimal list below, it is
                        // created as a string column.
                        if (colName.Replace(" ", "") == ("Line CESS Amount").ToLower().Replace(" ", "") || colName.Replace(" ", "") == ("CESS Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "cessAmt";
                        }

                        if (colName.Replace(" ", "") == ("CGST Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "CGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("SGST Amount (Or UTGST as applicable)").ToLower().Replace(" ", ""))
                        {
                            strname = "SGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("IGST Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Amt";
                        }

                        if (colName.Replace(" ", "") == ("IGST Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Amt";
                        }
                        // Order ID and the note ID are mapped for every sheet. In the Sales Report
                        // they land in dtsale as well as dtcr.
                        if (colName.Replace(" ", "") == ("Order ID").ToLower().Replace(" ", ""))
                        {
                            strname = "OrderId";
                        }
                        if (colName.Replace(" ", "") == ("Credit Note ID/ Debit Note ID").ToLower().Replace(" ", ""))
                        {
                            strname = "NoteNo";
                        }

                        strname = strname.Replace(" ", "");

                        // Cash Back Report columns go only to dtcashBack. "Invoice Date" is
                        // remapped to NoteDate here, replacing the InvDate chosen above, and the
                        // two document-type headers add NoteType and TranType; TranType later
                        // drives the sale/note split. Every column added in this branch is an
                        // untyped string column.
                        if (dtImported.TableName.ToLower() == "Cash Back Report".ToLower())
                        {
                            if (colName.Replace(" ", "") == ("Invoice Date").ToLower().Replace(" ", ""))
                            {
                                strname = "NoteDate";
                            }

                            if (colName.Replace(" ", "") == ("Document Type").ToLower().Replace(" ", ""))
                            {
                                strname = "NoteType";
                            }
                            if (colName.Replace(" ", "") == ("Document Sub Type").ToLower().Replace(" ", ""))
                            {
                                strname = "TranType";
                            }
                            if (strname != "" && !dtcashBack.Columns.Contains(strname))
                            {
                                dtcashBack.Columns.Add(strname);
                            }
                        }
                        else
                        {
                            // Sales Report headers feed two schemas. The name as mapped so far
                            // goes into dtsale, with amount columns typed as decimal so the values
                            // parse as numbers when assigned.
                            if (strname != "")
                            {
                                if (strname == "CGST_Amt" || strname == "SGST_Amt" || strname == "IGST_Amt" || strname == "DiffValue" || strname == "InvValue" || strname == "InvTaxValue" || strname == "Cess_Amt")
                                {
                                    if (!dtsale.Columns.Contains(strname))
                                    {
                                        dtsale.Columns.Add(strname, typeof(decimal));
                                    }
                                }
                                else
                                {
                                    if (!dtsale.Columns.Contains(strname))
                                    {
                                        dtsale.Columns.Add(strname);
                                    }
                                }
                            }

                            // These remaps build the credit-note schema. Buyer invoice ID and date
                            // become NoteNo and NoteDate in dtcr, and "Event Type" adds NoteType,
                            // which dtsale never gets. The row pass repeats this remap for return
                            // rows, so the two must stay in step.
                            if (colName.Replace(" ", "") == ("Buyer Invoice ID").ToLower().Replace(" ", ""))
                            {
                                strname = "NoteNo";
                            }

                            if (colName.Replace(" ", "") == ("Buyer Invoice Date").ToLower().Replace(" ", ""))
                            {
                                strname = "NoteDate";
                            }

                            if (colName.Replace(" ", "") == ("Event Type").ToLower().Replace(" ", ""))
                            {
                                strname = "NoteType";
                            }

                            if (strname != "")
                            {
                                // Same typing rule as for dtsale, without Cess_Amt; dtcr gets a
                                // typed Cess_Amt column further down.
                                if (strname == "CGST_Amt" || strname == "SGST_Amt" || strname == "IGST_Amt" || strname == "DiffValue" || strname == "InvValue" || strname == "InvTaxValue")
                                {
                                    if (!dtcr.Columns.Contains(strname))
                                    {
                                        dtcr.Columns.Add(strname, typeof(decimal));
                                    }
                                }
                                else
                                {
                                    if (!dtcr.Columns.Contains(strname))
                                    {
                                        dtcr.Columns.Add(strname);
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Fixed columns for all three tables, filled from class fields on every row. Each
            // group is guarded only by its first name, so the whole group is added or skipped
            // together.
            if (!dtsale.Columns.Contains("Client_Id"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("Client_Id"),
                new DataColumn("FinYear"),
                new DataColumn("Period"),
                new DataColumn("supplytype"),
                new DataColumn("isNotValid"),
                new DataColumn("Error")
            });

            if (!dtcr.Columns.Contains("Client_Id"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("Client_Id"),
                new DataColumn("FinYear"),
                new DataColumn("Period"),
                new DataColumn("supplytype"),
                new DataColumn("isNotValid"),
                new DataColumn("Error")
            });

            if (!dtcashBack.Columns.Contains("Client_Id"))
                dtcashBack.Columns.AddRange(new DataColumn[] {
                new DataColumn("Client_Id"),
                new DataColumn("FinYear"),
                new DataColumn("Period"),
                new DataColumn("supplytype"),
                new DataColumn("isNotValid"),
                new DataColumn("Error")
            });

            // This group depends on GSTIN alone: when the cash-back headers already produced a
            // GSTIN column, none of these six columns is added here. InvNo and InvDate are the
            // targets that cash-back sale rows copy their note number and date into.
            if (!dtcashBack.Columns.Contains("GSTIN"))
                dtcashBack.Columns.AddRange(new DataColumn[] {
                new DataColumn("GSTIN"),
                new DataColumn("RecName"),
                new DataColumn("GSTINecom"),
                new DataColumn("NameOfecom"),
                new DataColumn("InvNo"),
                new DataColumn("InvDate")              
            });

            // The remaining guarded adds make sure every column that is later written by name
            // exists even when the sheet lacks the header. For example, RecName is always set to
            // "URD" and GSTINecom to ecomtin, and setting a missing column by name throws
            // ArgumentException.
            if (!dtcashBack.Columns.Contains("Cess_Amt"))
                dtcashBack.Columns.AddRange(new DataColumn[] {
                new DataColumn("Cess_Amt",typeof(decimal)),

                            
                
            });

            if (!dtcashBack.Columns.Contains("StateName"))
                dtcashBack.Columns.AddRange(new DataColumn[] {
                new DataColumn("StateName")
                            
                
            });

            if (!dtcashBack.Columns.Contains("Pos"))
                dtcashBack.Columns.AddRange(new DataColumn[] {
                new DataColumn("Pos"),                          
                
            });

            if (!dtcashBack.Columns.Contains("HSN"))
                dtcashBack.Columns.AddRange(new DataColumn[] {
                new DataColumn("HSN")                            
                
            });


            if (!dtcashBack.Columns.Contains("HSNServ_Name"))
                dtcashBack.Columns.AddRange(new DataColumn[] {
                new DataColumn("HSNServ_Name")                            
                
            });

            // dtsale gets the same set of always-present columns as dtcr below. Rates and Cess_Amt
            // are typed decimal; the rest are strings.
            if (!dtsale.Columns.Contains("Pos"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("Pos")                            
                
            });


            if (!dtsale.Columns.Contains("HSN"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("HSN")                            
                
            });


            if (!dtsale.Columns.Contains("HSNServ_Name"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("HSNServ_Name")                            
                
            });



            if (!dtsale.Columns.Contains("StateName"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("StateName")
                            
                
            });



            if (!dtsale.Columns.Contains("GSTIN"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("GSTIN")                            
                
            });


            if (!dtsale.Columns.Contains("RecName"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("RecName")                            
                
            });

            if (!dtsale.Columns.Contains("GSTINecom"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("GSTINecom")                            
                
            });

            if (!dtsale.Columns.Contains("NameOfecom"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("NameOfecom")                            
                
            });

            if (!dtsale.Columns.Contains("Cess_Amt"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("Cess_Amt",typeof(decimal))                            
                
            });

            // Rate columns are decimal, so a rate cell that cannot be converted fails when it is
            // assigned in the row pass.
            if (!dtsale.Columns.Contains("IGST_Rate"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("IGST_Rate",typeof(decimal) )                            
                
            });

            if (!dtsale.Columns.Contains("CGST_Rate"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("CGST_Rate",typeof(decimal))                            
                
            });

            if (!dtsale.Columns.Contains("SGST_Rate"))
                dtsale.Columns.AddRange(new DataColumn[] {
                new DataColumn("SGST_Rate",typeof(decimal))                            
                
            });



            // dtcr mirrors the dtsale set of always-present columns and types.
            if (!dtcr.Columns.Contains("Pos"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("Pos")                            
                
            });


            if (!dtcr.Columns.Contains("HSN"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("HSN")                            
                
            });


            if (!dtcr.Columns.Contains("HSNServ_Name"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("HSNServ_Name")                            
                
            });



            if (!dtcr.Columns.Contains("StateName"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("StateName")
                            
                
            });



            if (!dtcr.Columns.Contains("GSTIN"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("GSTIN")                            
                
            });


            if (!dtcr.Columns.Contains("RecName"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("RecName")                            
                
            });

            if (!dtcr.Columns.Contains("GSTINecom"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("GSTINecom")                            
                
            });

            if (!dtcr.Columns.Contains("NameOfecom"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("NameOfecom")                            
                
            });

            if (!dtcr.Columns.Contains("Cess_Amt"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("Cess_Amt",typeof(decimal))                            
                
            });

            if (!dtcr.Columns.Contains("IGST_Rate"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("IGST_Rate",typeof(decimal) )                            
                
            });

            if (!dtcr.Columns.Contains("CGST_Rate"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("CGST_Rate",typeof(decimal))                            
                
            });

            if (!dtcr.Columns.Contains("SGST_Rate"))
                dtcr.Columns.AddRange(new DataColumn[] {
                new DataColumn("SGST_Rate",typeof(decimal))                            
                
            });



            // dtcancel collects Sales Report return cancellations: order id, a note flag and the
            // buyer invoice id. "invno" is lower-case here, and DataTable column lookup ignores
            // case when there is no exact-case match.
            if (!dtcancel.Columns.Contains("OrderId"))
                dtcancel.Columns.Add(new DataColumn("OrderId"));

            if (!dtcancel.Columns.Contains("isNote"))
                dtcancel.Columns.Add(new DataColumn("isNote"));

            if (!dtcancel.Columns.Contains("invno"))
                dtcancel.Columns.Add(new DataColumn("invno"));

            // RowIndex keeps the zero-based source row number j, so an output row can be traced
            // back to its spreadsheet row.
            if (!dtsale.Columns.Contains("RowIndex"))
                dtsale.Columns.Add(new DataColumn("RowIndex", typeof(Int32)));

            if (!dtcr.Columns.Contains("RowIndex"))
                dtcr.Columns.Add(new DataColumn("RowIndex", typeof(Int32)));

            if (!dtcashBack.Columns.Contains("RowIndex"))
                dtcashBack.Columns.Add(new DataColumn("RowIndex", typeof(Int32)));

            //Sales Report Data
            dtImported = dsFK.Tables["Sales Report"];
            // Row pass over the Sales Report. The sheet is known to exist here, because a missing
            // sheet already returned at the zero-row check.
            iRowCount = dtImported.Rows.Count;
            iColCount = dtImported.Columns.Count;

            if (iColCount > 100)
            {
                iColCount = 60;
            }

            // Each row writes a space to the HTTP response and flushes it, before and after
            // processing, so output keeps streaming during a long import. HttpContext.Current must
            // be non-null, which means this only runs inside a web request.
            for (int j = 0; j < iRowCount; j++)
            {
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();

                DataRow dr = null;
                dr = dtImported.Rows[j];

                // Column 7, read by position, is the event type. Rows where it is blank are
                // skipped entirely: no table row, no cancellation record.
                if (dr[7].ToString().Trim().ToLower() != "")
                {
                    DataRow drNew = null;

                    // Routing by columns 7 and 8: ("Return", "Return Cancellation") goes to
                    // dtsale; "Return" with any other column-8 value goes to dtcr as a credit
                    // note; any other non-blank event goes to dtsale.
                    if (dr[7].ToString().Trim().ToLower() == "Return".ToLower())
                    {
                        if (dr[8].ToString().Trim().ToLower() == "Return Cancellation".ToLower())
                        {
                            drNew = dtsale.NewRow();
                        }
                        else
                        {
                            drNew = dtcr.NewRow();
                        }
                    }
                    else
                    {
                        drNew = dtsale.NewRow();
                    }

                    // Identity fields come from class state rather than the sheet, so every row of
                    // one import carries the same client, year, period, supply type and
                    // marketplace GSTIN and name.
                    drNew["Client_Id"] = Codeno;
                    drNew["FinYear"] = FinYear.ToString();
                    drNew["Period"] = Period;
                    drNew["supplytype"] = supplyType;
                    drNew["RowIndex"] = j;

                    drNew["GSTINecom"] = ecomtin;
                    drNew["NameOfecom"] = ecomname;

                    // The per-cell mapping repeats the schema-pass mapping exactly. A header
                    // mapped here but not there would make drNew[strname] throw, so any new header
                    // rule has to be added in both places and in the same order.
                    for (int i = 0; i < iColCount; i++)
                    {
                        string strname = "";
                        string colName = dtImported.Columns[i].ToString().Trim().ToLower();
                        if (colName == "Buyer Invoice ID".ToLower())
                        {
                            strname = "InvNo";
                        }
                        if (colName == ("Product Title/Description").ToLower())
                        {
                            strname = "HSNServ_Name";
                        }
                        if (colName == ("Buyer Invoice Date").ToLower())
                        {
                            strname = "InvDate";
                        }
                        if (colName == "Item Quantity".ToLower() || colName == "Quantity".ToLower())
                        {
                            strname = "Qty";
                        }

                        if (colName == "HSN Code".ToLower() || colName == "HSN Code".ToLower())
                        {
                            strname = "HSN";
                        }
                        if (colName == "Customer's Delivery State".ToLower() || colName == "Customers Delivery State".ToLower())
                        {
                            strname = "StateName";
                        }

                        if (colName == "Customer's Billing State".ToLower() || colName == "Customers Billing State".ToLower())
                        {
                            strname = "Pos";
                        }



                        if (colName.Replace(" ", "") == "Invoice Number".ToLower().Replace(" ", ""))
                        {
                            strname = "InvNo";
                        }
                        if (colName.Replace(" ", "") == ("Invoice Date").ToLower().Replace(" ", ""))
                        {
                            strname = "InvDate";
                        }
                        if (colName.Replace(" ", "") == ("Product Name").ToLower().Replace(" ", "") || colName.Replace(" ", "") == ("Product/Service Name").ToLower().Replace(" ", ""))
                        {
                            strname = "HSNServ_Name";
                        }

                        if (colName.Replace(" ", "") == "Customer Name".ToLower().Replace(" ", "") || colName.Replace(" ", "") == ("Customer/Supplier Name").ToLower().Replace(" ", ""))
                        {
                            strname = "RecName";
                        }

                        if (colName.Replace(" ", "") == ("Customer/Supplier GSTIN").ToLower().Replace(" ", ""))
                        {
                            strname = "GSTIN";
                        }
                        if (colName == ("State").ToLower())
                        {
                            strname = "Pos";
                        }
                        if (colName == ("Unit").ToLower())
                        {
                            strname = "Unit";
                        }

                        if (colName.Replace(" ", "") == ("Cgst").ToLower().Replace(" ", ""))
                        {
                            strname = "CGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("Scgst").ToLower().Replace(" ", ""))
                        {
                            strname = "SGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("Igst").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Amt";
                        }
                        if (colName.Replace(" ", "") == "BuyerInvoiceAmount".ToLower().Replace(" ", "") || colName.Replace(" ", "") == "InvoiceAmount".ToLower().Replace(" ", ""))
                        {
                            strname = "InvValue";
                        }
                        if (colName.Replace(" ", "") == "TaxableValue(FinalInvoiceAmount-Taxes)".ToLower().Replace(" ", "") || colName == "TaxableValue".ToLower().Replace(" ", ""))
                        {
                            strname = "InvTaxValue";
                        }

                        if (colName.Replace(" ", "") == "TaxableValue".ToLower() || colName.Replace(" ", "") == "TaxableAmount".ToLower())
                        {
                            strname = "InvTaxValue";
                        }

                        if (colName.Replace(" ", "") == ("CGST Rate").ToLower().Replace(" ", "").Replace(" ", ""))
                        {
                            strname = "CGST_Rate";
                        }
                        if (colName.Replace(" ", "") == ("SGST Rate (or UTGST as applicable)").ToLower().Replace(" ", ""))
                        {
                            strname = "SGST_Rate";
                        }
                        if (colName.Replace(" ", "") == ("IGST Rate").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Rate";
                        }
                        if (colName.Replace(" ", "") == ("Line CESS Amount").ToLower().Replace(" ", "") || colName.Replace(" ", "") == ("CESS Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "cessAmt";
                        }

                        if (colName.Replace(" ", "") == ("CGST Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "CGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("SGST Amount (Or UTGST as applicable)").ToLower().Replace(" ", ""))
                        {
                            strname = "SGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("IGST Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Amt";
                        }

                        if (colName.Replace(" ", "") == ("IGST Amount").ToLower().Replace(" ", ""))
                        {
                            strname = "IGST_Amt";
                        }
                        if (colName.Replace(" ", "") == ("Order ID").ToLower().Replace(" ", ""))
                        {
                            strname = "OrderId";
                        }
                        if (colName.Replace(" ", "") == ("Credit Note ID/ Debit Note ID").ToLower().Replace(" ", ""))
                        {
                            strname = "NoteNo";
                        }

                        strname = strname.Replace(" ", "");

                        // The cell text is trimmed and any doubled double-quotes are removed
                        // before it is stored.
                        string columnvalue = dtImported.Rows[j][i].ToString().Trim();

                        columnvalue = columnvalue.Replace("\"\"", "").Replace("\"\"", "");

                        // For credit-note rows only, the buyer invoice ID and date and the event
                        // type are redirected to NoteNo, NoteDate and NoteType, matching the dtcr
                        // schema. Sale rows keep InvNo and InvDate, and their "Event Type" cell
                        // maps to nothing.
                        if ((dr[7].ToString().Trim().ToLower() == "Return".ToLower() && dr[8].ToString().Trim().ToLower() != "Return Cancellation".ToLower()))
                        {
                            if (colName == "Buyer Invoice ID".ToLower())
                            {
                                strname = "NoteNo";
                            }

                            if (colName == ("Buyer Invoice Date").ToLower())
                            {
                                strname = "NoteDate";
                            }

                            if (colName == ("Event Type").ToLower())
                            {
                                strname = "NoteType";
                            }
                        }
                        if (strname != "")
                        {
                            // State text for Pos and StateName goes through common.getcorrectPos
                            // with the financial year before it is stored.
                            if (strname == "Pos" || strname == "StateName")
                            {
                                columnvalue = common.getcorrectPos(columnvalue, FinYear.ToString());

                            }
                            // Cells whose header mapped to no name are dropped. The value is
                            // written into whichever table drNew came from, so the name must exist
                            // in that table.
                            drNew[strname] = columnvalue;
                        }

                    }
                    // The customer name is always "URD" after the cell loop, replacing any mapped
                    // customer name.
                    drNew["RecName"] = "URD";
                    if (dr[7].ToString().Trim().ToLower() == "Return".ToLower())
                    {
                        if (dr[8].ToString().Trim().ToLower() == "Return Cancellation".ToLower())
                        {
                            // Minus signs are removed by text replacement: a stored -118.00 is
                            // read as "-118.00" and written back as "118.00". These five columns
                            // are needed in the row's table, so the sheet must have headers that
                            // map to each of them.
                            drNew["InvValue"] = drNew["InvValue"].ToString().Replace("-", "");
                            drNew["InvTaxValue"] = drNew["InvTaxValue"].ToString().Replace("-", "");
                            drNew["IGST_Amt"] = drNew["IGST_Amt"].ToString().Replace("-", "");
                            drNew["CGST_Amt"] = drNew["CGST_Amt"].ToString().Replace("-", "");
                            drNew["SGST_Amt"] = drNew["SGST_Amt"].ToString().Replace("-", "");
                            dtsale.Rows.Add(drNew);
                            // In multi-source mode the row is also copied into the shared sale and
                            // note tables, with a label naming the source sheet.
                            if (isAmazonEcom_Multi)
                            {
                              common.fillincommon_table("sale", "Sales Report Flipkart", drNew,ref dtsale_common,ref dtcr_common);
                            }
                        }
                        else
                        {
                            // Credit-note rows get NoteType "Cr" whatever the Event Type cell
                            // held, and their amounts are made positive the same way as for
                            // cancelled returns.
                            drNew["NoteType"] = "Cr";
                            drNew["InvValue"] = drNew["InvValue"].ToString().Replace("-", "");
                            drNew["InvTaxValue"] = drNew["InvTaxValue"].ToString().Replace("-", "");
                            drNew["IGST_Amt"] = drNew["IGST_Amt"].ToString().Replace("-", "");
                            drNew["CGST_Amt"] = drNew["CGST_Amt"].ToString().Replace("-", "");
                            drNew["SGST_Amt"] = drNew["SGST_Amt"].ToString().Replace("-", "");
                            dtcr.Rows.Add(drNew);
                            if (isAmazonEcom_Multi)
                            {
                                common.fillincommon_table("note", "Sales Report Flipkart", drNew, ref dtsale_common, ref dtcr_common);
                            }
                        }
                    }
                    else
                    {
                        dtsale.Rows.Add(drNew);
                        if (isAmazonEcom_Multi)
                        {
                            common.fillincommon_table("sale", "Sales Report Flipkart", drNew, ref dtsale_common, ref dtcr_common);
                        }
                    }

                    // A return cancellation also leaves two records. In dtcancel, "Buyer Invoice
                    // ID" is read by header name but the order id by position, from column 1. In
                    // dtCanSale, which this method never creates columns for, so it must already
                    // have them, the row gets Fnd "N", all amounts "0" and the invoice date with
                    // every double-quote removed.
                    if (dr[8].ToString().Trim().ToLower() == "Return Cancellation".ToLower())
                    {
                        DataRow dr1 = null;
                        dr1 = dtcancel.NewRow();
                        dr1["isNote"] = "1";
                        dr1["invno"] = dr["Buyer Invoice ID"];
                        dr1["OrderId"] = dr[1];
                        dtcancel.Rows.Add(dr1);


                        DataRow drCansale = dtCanSale.NewRow();
                        drCansale["OrderId"] = dr[1];

                        drCansale["invno"] = dr["Buyer Invoice ID"];
                        drCansale["InvDate"] = dr["Buyer Invoice Date"].ToString().Replace("\"", "");
                        drCansale["Fnd"] = "N";
                        drCansale["InvValue"] = drCansale["InvTaxValue"] = drCansale["IGST_Amt"] = drCansale["CGST_Amt"] = drCansale["SGST_Amt"] = drCansale["Cess_Amt"] = "0";
                        dtCanSale.Rows.Add(drCansale);
                    }

                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                }
            }
            //--------------Sales Report Ends


            //---------------Cash Back---------------

            int CbbRows = 0, CbbCol = 0;
            // The cash-back sheet is optional. Without it CbbRows stays 0, the row loop is
            // skipped, and dtSrc and dtCBASale end up with no rows from this workbook.
            if (dsFK.Tables["Cash Back Report"] != null)
            {
                CbbRows = dsFK.Tables["Cash Back Report"].Rows.Count;
                CbbCol = dsFK.Tables["Cash Back Report"].Columns.Count;
                dtImported = dsFK.Tables["Cash Back Report"];
            }
            // Both start empty; they receive the cash-back split further down.
            System.Data.DataTable dtSrc = new System.Data.DataTable();
            System.Data.DataTable dtCBASale = new System.Data.DataTable();

            for (int j = 0; j < CbbRows; j++)
            {
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();

                DataRow drNew = null;
                drNew = dtcashBack.NewRow();

                drNew["Client_Id"] = Codeno;
                drNew["FinYear"] = FinYear.ToString();
                drNew["Period"] = Period;
                drNew["supplytype"] = supplyType;
                drNew["RowIndex"] = j;
                drNew["GSTINecom"] = ecomtin;
                drNew["NameOfecom"] = ecomname;

                // Cash-back headers are matched exactly after trim and lower-case, with no space
                // stripping except for "Document Sub Type". Here the delivery state maps to Pos
                // and the billing state to StateName.
                for (int i = 0; i < CbbCol; i++)
                {
                    string strname = "";
                    string colName = dtImported.Columns[i].ToString().Trim().ToLower();
                    if (colName == ("Buyer Invoice ID").ToLower())
                    {
                        strname = "InvNo";
                    }
                    if (colName == ("Product Title/Description").ToLower())
                    {
                        strname = "HSNServ_Name";
                    }
                    if (colName == ("Buyer Invoice Date").ToLower())
                    {
                        strname = "InvDate";
                    }
                    if (colName == ("Item Quantity").ToLower())
                    {
                        strname = "Qty";
                    }

                    if (colName == ("HSN Code").ToLower())
                    {
                        strname = "HSN";
                    }
                    if (colName == "Customer's Delivery State".ToLower() || colName == "Customers Delivery State".ToLower())
                    {
                        strname = "Pos";
                    }
                    if (colName == "Customer's Billing State".ToLower() || colName == "Customers Billing State".ToLower())
                    {
                        strname = "StateName";
                    }

                    if (colName == ("Buyer Invoice Amount").ToLower() || colName == ("Invoice Amount").ToLower())
                    {
                        strname = "InvValue";
                    }
                    if (colName == ("Taxable Value (Final Invoice Amount -Taxes)").ToLower() || colName == ("Taxable Value").ToLower())
                    {
                        strname = "InvTaxValue";
                    }

                    if (colName == ("CGST Rate").ToLower())
                    {
                        strname = "CGST_Rate";
                    }
                    if (colName == ("SGST Rate (or UTGST as applicable)").ToLower())
                    {
                        strname = "SGST_Rate";
                    }
                    if (colName == ("IGST Rate").ToLower())
                    {
                        strname = "IGST_Rate";
                    }
                    if (colName == ("CGST Amount").ToLower())
                    {
                        strname = "CGST_Amt";
                    }
                    if (colName == ("SGST Amount (Or UTGST as applicable)").ToLower())
                    {
                        strname = "SGST_Amt";
                    }
                    if (colName == ("IGST Amount").ToLower())
                    {
                        strname = "IGST_Amt";
                    }
                    if (colName == ("Order ID").ToLower())
                    {
                        strname = "OrderId";
                    }
                    strname = strname.Replace(" ", "");
                    // The value comes from the named sheet, which is the same table dtImported
                    // points at here.
                    string columnvalue = dsFK.Tables["Cash Back Report"].Rows[j][i].ToString().Trim();

                    columnvalue = columnvalue.Replace("\"\"", "").Replace("\"\"", "");

                    // Note fields are remapped after the value is read. "Invoice Date" here yields
                    // NoteDate, and the document type and sub type yield NoteType and TranType.
                    if (colName == ("Credit Note ID/ Debit Note ID").ToLower())
                    {
                        strname = "NoteNo";
                    }

                    if (colName == ("Invoice Date").ToLower())
                    {
                        strname = "NoteDate";
                    }
                    if (colName == ("Document Type").ToLower())
                    {
                        strname = "NoteType";
                    }

                    if (colName.Replace(" ", "") == ("Document Sub Type").ToLower().Replace(" ", ""))
                    {
                        strname = "TranType";
                    }

                    if (strname != "")
                    {
                        if (strname == "Pos" || strname == "StateName")
                        {
                            columnvalue = common.getcorrectPos(columnvalue, FinYear.ToString());
                        }
                        // Both "Credit Note" and "Debit Note" are stored as "Cr"; any other
                        // document type text is kept as it is. The test is case-sensitive.
                        if (strname == "NoteType" && columnvalue == "Credit Note")
                        {
                            columnvalue = "Cr";
                        }
                        if (strname == "NoteType" && columnvalue == "Debit Note")
                        {
                            columnvalue = "Cr";
                        }
                        // Only cells with a mapped name are stored. The name must exist in
                        // dtcashBack from the schema pass or the guarded adds, or the assignment
                        // throws.
                        drNew[strname] = columnvalue;
                    }

                    // These run inside the cell loop, so they repeat after every column. After the
                    // last column RecName is "URD" and the five amount columns hold no minus
                    // signs. Each of the five must exist in dtcashBack.
                    drNew["RecName"] = "URD";

                    drNew["InvValue"] = drNew["InvValue"].ToString().Replace("-", "");
                    drNew["InvTaxValue"] = drNew["InvTaxValue"].ToString().Replace("-", "");
                    drNew["IGST_Amt"] = drNew["IGST_Amt"].ToString().Replace("-", "");
                    drNew["CGST_Amt"] = drNew["CGST_Amt"].ToString().Replace("-", "");
                    drNew["SGST_Amt"] = drNew["SGST_Amt"].ToString().Replace("-", "");
                }

                // In multi-source mode, and only when the sheet had a document sub type, rows with
                // TranType "Sale" go to the shared sale table and "Cancellation" or "Return" rows
                // go to the note table, ignoring case. Rows with any other TranType are not
                // copied.
                dtcashBack.Rows.Add(drNew);
                if (isAmazonEcom_Multi && dtcashBack.Columns.Contains("TranType"))
                {
                    if (drNew["TranType"].ToString().ToLower() == ("Sale").ToLower())
                    {
                        common.fillincommon_table("sale", "Cash Back Report Flipkart", drNew, ref dtsale_common, ref dtcr_common);
                    }
                    if (drNew["TranType"].ToString().ToLower() == ("Cancellation").ToLower() || drNew["TranType"].ToString().ToLower() == ("Return").ToLower())
                    {
                        common.fillincommon_table("note", "Cash Back Report Flipkart", drNew, ref dtsale_common, ref dtcr_common);
                    }
                }
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();
            }

            // With a TranType column, cash-back rows are split into copies: "Sale" rows become
            // dtCBASale, and "Cancellation" or "Return" rows become dtSrc. Rows with any other
            // TranType end up in neither. The filter is case-sensitive and stays set on
            // dtcashBack's shared DefaultView afterwards, because dv and dv1 are the same view
            // object.
            if (dtcashBack.Columns.Contains("TranType"))
            {
                var dv = new DataView();
                dv = dtcashBack.DefaultView;
                dv.RowFilter = "TranType='Sale'";
                dtCBASale = dv.ToTable();
                for (int i = 0; i < dtCBASale.Rows.Count; i++)
                {
                    // Cash-back sales are posted as invoices, so the note number and date are
                    // copied into the invoice columns. "invno" and "invdate" resolve to InvNo and
                    // InvDate because column lookup ignores case.
                    dtCBASale.Rows[i]["invno"] = dtCBASale.Rows[i]["NoteNo"].ToString();
                    dtCBASale.Rows[i]["invdate"] = dtCBASale.Rows[i]["NoteDate"].ToString();
                }


                var dv1 = new DataView();
                dv1 = dtcashBack.DefaultView;
                dv1.RowFilter = "TranType in ('Cancellation','Return')";
                dtSrc = dv1.ToTable();
            }
            else
            {
                // Without a sub type, every cash-back row is treated as a note, and dtSrc is
                // dtcashBack itself rather than a copy.
                dtSrc = dtcashBack;
            }



            //---------------------Cash Back-----------end


            createxmlfile_ofcancel(dtSummary1, ref dtsale, dtcancel, "flipkartxl");

            // Blank rows are removed from dtsale and dtcashBack only, after the cash-back copies
            // were taken with ToTable. Removals from dtcashBack therefore do not reach dtCBASale,
            // or dtSrc when it is a filtered copy.
            removeBlankRow(dtsale);
            removeBlankRow(dtcashBack);

            EvraNia.Coffice fun = new EvraNia.Coffice();
            // The client's own GSTIN is read from the client detail row for Codeno and passed to
            // each voucher fill as tin.
            DataRow CRow = fun.GetClientDetailDro("Name", Codeno, 0);
            string tin = CRow["GSTIN"].ToString();

            // Runs before any voucher fill. Period must be numeric text or Convert.ToInt32 throws
            // FormatException.
            getendstartdate(Convert.ToInt32(Period), FinYear);

            // The local tables are named after their tempdb targets and are used only in the
            // non-multi branch.
            System.Data.DataTable tbl_gst_tally_vouchers = new System.Data.DataTable("tbl_gst_tally_vouchers");
            System.Data.DataTable tbl_gst_tally_ledgers = new System.Data.DataTable("tbl_gst_tally_ledgers");
            System.Data.DataTable tbl_gst_tally_inventory = new System.Data.DataTable("tbl_gst_tally_inventory");

            // Multi-source mode writes into the shared common tables and bulk inserts nothing
            // here. EcomSheetName, startMxRow and notcaltax are class fields read by the fill
            // calls, so each must be set before the fill it applies to: sales and credit notes
            // under the sales-sheet label, then cash-back notes and sales under the cash-back
            // label.
            if (isAmazonEcom_Multi)
            {
                startMxRow = startMxRow_Multi;
                EcomSheetName = ("Sales Report Flipkart");
                notcaltax = 1;
                // The supply type picks the voucher kind: "out" gives "Sales" and anything else
                // gives "Purchase", under section "b2b". Credit notes always post as "Credit Note"
                // under "cdnr".
                fillinvoucher_ledger_inv(dtsale, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, tin, false, true);
                fillinvoucher_ledger_inv(dtcr, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, tin, false, true);

                EcomSheetName = ("Cash Back Report Flipkart");

                fillinvoucher_ledger_inv(dtSrc, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, tin, false, true);
                fillinvoucher_ledger_inv(dtCBASale, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, tin, false,true);

                // Each table is passed by ref with the section name for its kind: sale rows under
                // the outward-supply name and note rows under the credit/debit-note name, each
                // with the sheet suffix.
                remveinvalidenteries(ref dtsale, ("Outward Supply Flipkart"), supplyType, Codeno, Period, FinYear.ToString());
                remveinvalidenteries(ref dtCBASale, ("Outward Supply Flipkart"), supplyType, Codeno, Period, FinYear.ToString());

                remveinvalidenteries(ref dtcr, ("CRDRNOTE Flipkart"), supplyType, Codeno, Period, FinYear.ToString());
                remveinvalidenteries(ref dtSrc, ("CRDRNOTE Flipkart"), supplyType, Codeno, Period, FinYear.ToString());


            }
            else
            {
                // Standalone mode first sets up the three local tables for this year, client,
                // period and supply type using consString. The fills below add rows to them, and
                // only after that are the tables bulk inserted.
                createVoucherLedgerInventoryTable(ref tbl_gst_tally_vouchers, ref tbl_gst_tally_ledgers, ref tbl_gst_tally_inventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, ExecutionSource.Software, consString, false);


                // Fixed start row and plain sheet labels for standalone mode, where the
                // multi-source labels carry a sheet suffix. The label changes to the cash-back
                // name before the cash-back fills.
                startMxRow = 2;
                EcomSheetName = ("Sales Report");
                notcaltax = 1;
                fillinvoucher_ledger_inv(dtsale, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, tin, false, true);
                fillinvoucher_ledger_inv(dtcr, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, tin, false, true);

                EcomSheetName = ("Cash Back Report");
                fillinvoucher_ledger_inv(dtSrc, tbl_gst_tally_vouchers, tbl_gst_tally_ledgers, tbl_gst_tally_inventory, "Credit Note", "cdnr", Codeno, FinYear.ToString(), Period, supplyType, tin, false, true);
                //CBA Separted CBASale
                fillinvoucher_ledger_inv(dtCBASale, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2b", Codeno, FinYear.ToString(), Period, supplyType, tin, false, true);

                // Section names here have no sheet suffix. The order is sales first, then notes,
                // matching the multi-source branch.
                remveinvalidenteries(ref dtsale, ("Outward Supply"), supplyType, Codeno, Period,FinYear.ToString());
                remveinvalidenteries(ref dtCBASale, ("Outward Supply"), supplyType, Codeno, Period, FinYear.ToString());

                remveinvalidenteries(ref dtcr, ("CRDRNOTE"), supplyType, Codeno, Period, FinYear.ToString());
                remveinvalidenteries(ref dtSrc, ("CRDRNOTE"), supplyType, Codeno, Period, FinYear.ToString());
                // The three filled tables are bulk inserted into tempdb tables of the same names
                // through consString. getdupdataofecom is then called once all three inserts are
                // done.
                bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_vouchers, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_ledgers, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, tbl_gst_tally_inventory, "tempdb.dbo.tbl_gst_tally_inventory");
                getdupdataofecom();
            }



            // The same tblError field is returned whichever branch ran.
            return tblError;

        }
    }


}
