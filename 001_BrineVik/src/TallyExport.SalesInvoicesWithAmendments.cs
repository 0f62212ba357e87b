/*
 * Builds a Tally import XML file of sales vouchers, one voucher for each invoice row in
 * ds.Tables[0]. When ds.Tables[2] holds a row with the same invoice number, the party, date, value
 * and item rows come from that row and ds.Tables[3]; otherwise they come from ds.Tables[0] and
 * ds.Tables[1]. The envelope header is written first, and then each invoice's TALLYMESSAGE is
 * appended to the file as soon as it is built. The closing tags are appended last, so the file is
 * only complete XML once the loop ends. The class-level InvoiceFlag and Ammed values choose
 * between branches, and Ammed is reset for every invoice.
 */
using System;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data;


using System.Net.Security;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Net.Mail;
using System.Web;
using System.IO;
using System.Data.OleDb;

using System.Security.Cryptography.X509Certificates;

using Newtonsoft.Json;
using System.Web.Script.Serialization;

using System.Drawing.Drawing2D;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using System.Windows;
using System.Data.Common;
using System.Xml.Serialization;
using System.Security.Cryptography;

using System.Drawing.Printing;
using System.Drawing.Imaging;
using Excel=Microsoft.Office.Interop.Excel;
using GstReporting;
/// <summary>
/// Summary description for TallyExport
/// </summary>
public partial class TallyExport
{
   /// <summary>
   /// Returns the full path of the written file. The directory is created when missing, and ds must
   /// hold at least four tables with the column names read below.
   /// </summary>
   public string makexml_new2(string Dirspath, string CodeNo, string compname, DataSet ds,int year)
    {
        string xmlstr = "";

        if (!Directory.Exists(Dirspath))
            Directory.CreateDirectory(Dirspath);


        // The file name is fixed, so each call replaces the previous export in the same directory.
        string filename = Dirspath + "\\daybook_TaxableSupplies.xml";

        // Every write below goes through File.AppendText, so an old file is removed first to keep
        // its content from sitting in front of the new header.
        if (File.Exists(filename))
            File.Delete(filename);

        // Each line ends with Convert.ToChar(13), a carriage return with no line feed. This header
        // opens ENVELOPE through REQUESTDATA, and those elements are closed only after the loop.
        xmlstr = "<ENVELOPE>" + Convert.ToChar(13);
        xmlstr += "<HEADER>" +Convert.ToChar(13);
        xmlstr += "<TALLYREQUEST>Import Data</TALLYREQUEST>" + Convert.ToChar(13);
        xmlstr += "</HEADER>" + Convert.ToChar(13);
        xmlstr += "<BODY>" + Convert.ToChar(13);
        xmlstr += "<IMPORTDATA>" + Convert.ToChar(13);
        xmlstr += "<REQUESTDESC>" + Convert.ToChar(13);
        xmlstr += "<REPORTNAME>All Masters</REPORTNAME>" + Convert.ToChar(13);
        xmlstr += "<STATICVARIABLES>" + Convert.ToChar(13);
        // SecurityElement.Escape replaces <, >, &, double quotes and apostrophes with XML
        // entities.
        xmlstr += "<SVCURRENTCOMPANY>" + System.Security.SecurityElement.Escape(compname) + "</SVCURRENTCOMPANY>" + Convert.ToChar(13);
        xmlstr += "</STATICVARIABLES>" + Convert.ToChar(13);
        xmlstr += "</REQUESTDESC>" + Convert.ToChar(13);
        xmlstr += "<REQUESTDATA>" + Convert.ToChar(13);

        DataRow[] unitsRow = null;

        // Scratch strings are reused across iterations: s holds the XML date, p the guid, q and r
        // the place-of-supply and state names, t the voucher number, cn and ce the party name and
        // ctin, and x the escaped reference.
        string s="",p = "",q="",r="",t="",cn="",ce="",x="";
        // da, te and ary hold the summed Samt, Camt and Iamt, and mib holds the invoice value.
        // card stays "0" in this method, so the discount ledger blocks run only if it holds
        // another value.
        string da="",te="";
        string formtype = "";
        string voucherray = "";
        string ary="";
        string mib = "0";
        string card = "0";
        decimal RoundOffValue = 0;
        string discountledger = "";

        new InvoiceHandler();
        GetsqlRecipientsDtl(CodeNo, year);

        // Rows of dtsql are looked up by itemname in the InvoiceFlag 0 unit branch, and the table
        // is also passed to gstInventoryXml.
        DataTable dtsql = GetsqlGoodsItem(CodeNo, year);
        DataRow[] hsrow = null;
        string txval = "";
        // gststatenamebygstcode uses this copied state list to turn the pos and state_cd codes
        // into state names.
        DataTable gststatetable = new GstComFun().GetGstStateList().Tables[0].Copy();
        int goods=0;
        GstPrintReport labels = new GstPrintReport();
        DataTable dtgstUnits = labels.getunitsTabel();
        DataTable drorgItems = null;
        // RowFilter on these shared views stays in force between iterations, so each filter is set
        // again before the view is read for a new invoice.
        DataView inv = ds.Tables[0].DefaultView;
        DataView invitem = ds.Tables[1].DefaultView;
        DataView namended = ds.Tables[2].DefaultView;
        DataView amendedItems = ds.Tables[3].DefaultView;
        DataRow[] ropg = null;
        DataRow[] oldamend = null;
        Ammed = false;
        int smallcustomer = 0;
        StreamWriter SSK0;
        for (int drow = 0; drow < inv.Count; drow++)
        {
            t = inv[drow]["inum"].ToString();
            // The item rows for an invoice are matched on both invid and period. The values are
            // inserted without quotes, so they are compared as numbers.
            invitem.RowFilter = "invid=" + inv[drow]["invid"].ToString() + " and period = " + inv[drow]["period"].ToString();
            // An amendment is found by matching the invoice number as text.
            namended.RowFilter = "inum='" + t + "' ";
            
            // The bulk-entry check ignores case and surrounding spaces. Matching rows get a
            // made-up voucher number of the form BTCS/year/counter. The counter runs across the
            // whole call and is not reset per year, so the third match dated in year Y becomes
            // BTCS/Y/3.
            if (inv[drow]["cname"].ToString().Trim().ToLower() == "Small Customer Bulk Entry".ToLower())
            {
                smallcustomer++;
                t = "BTCS/" + Convert.ToDateTime(inv[drow]["idt"].ToString()).Year.ToString() + "/"+ smallcustomer.ToString();
            }

            // Ammed is cleared here so that an amendment found for the previous invoice does not
            // carry over.
            Ammed = false;
            if (namended.Count > 0)
            {
                Ammed = true;
                // Only the first matching amendment row is used, and its invid selects the
                // replacement item rows.
                oldamend = ds.Tables[3].Select("invid=" + namended[0]["invid"].ToString(), "");
                amendedItems.RowFilter = "invid=" + namended[0]["invid"].ToString();
            }

            if (Ammed)
            {
                // ToTable(true, ...) keeps distinct desc/ItemUnit pairs, so repeated lines for the
                // same item and unit produce one pass of the unit loop.
                drorgItems = amendedItems.ToTable(true, new string[] {"desc","ItemUnit"});
                ropg = oldamend;
            }
            else
            {
                drorgItems = invitem.ToTable(true, new string[] { "desc", "ItemUnit" });
                // ropg keeps every item row, not only the distinct ones, because the stock and
                // inventory XML need each line.
                ropg = ds.Tables[1].Select("invid=" + inv[drow]["invid"].ToString() + " and period = " + inv[drow]["period"].ToString(), "");
            }
            
            p = inv[drow]["guid"].ToString();
            formtype = inv[drow]["vouchertypename_org"].ToString();          
            q = gststatenamebygstcode(gststatetable, inv[drow]["pos"].ToString());
            r = gststatenamebygstcode(gststatetable, inv[drow]["state_cd"].ToString());
            voucherray = inv[drow]["voucherkey"].ToString();
            if (Ammed)
            {
                cn = namended[0]["cname"].ToString();
                ce = namended[0]["ctin"].ToString();
                // A blank party name falls back to the ctin value.
                if (cn.Trim() == "") cn = ce;
                // Compute("sum(...)") returns DBNull over zero rows, and its ToString is an empty
                // string. The tax ledger checks further down skip blank sums for this reason.
                ary = amendedItems.ToTable().Compute("sum(Iamt)", "").ToString();
                te = amendedItems.ToTable().Compute("sum(Camt)", "").ToString();
                da = amendedItems.ToTable().Compute("sum(Samt)", "").ToString();
                txval = amendedItems.ToTable().Compute("sum(txval)", "").ToString();
                mib = namended[0]["val"].ToString();
            }
            else
            {
                cn = inv[drow]["cname"].ToString();
                ce = inv[drow]["ctin"].ToString();
                if (cn.Trim() == "") cn = ce;
                ary = invitem.ToTable().Compute("sum(Iamt)", "").ToString();
                te = invitem.ToTable().Compute("sum(Camt)", "").ToString();
                da = invitem.ToTable().Compute("sum(Samt)", "").ToString();
                txval = invitem.ToTable().Compute("sum(txval)", "").ToString();
                mib = inv[drow]["val"].ToString();

            }


            // Round-off is the invoice value minus the taxable value and the three taxes. For
            // example, a value of 1181 with txval 1000, Samt 90, Camt 90 and Iamt 0 gives 1181 −
            // 1180 = 1.00, while a value of 1180 gives 0 and no round-off entry.
            RoundOffValue = CDec(mib) - (CDec(txval) + CDec(da) + CDec(te) + CDec(ary));
            // The party name, reference, company and unit text are escaped for XML.
            cn = System.Security.SecurityElement.Escape(cn);
                    

            x = System.Security.SecurityElement.Escape(inv[drow]["reference"].ToString());
          

            // An amended invoice takes its date from the amendment row.
            if (Ammed)
                s = return_xmldate(namended[0]["idt"].ToString());
            else
                s = return_xmldate(inv[drow]["idt"].ToString());



            // Inside each message, the voucher type, party ledger, round-off, unit, stock and
            // discount-ledger XML are written before the VOUCHER element.
            xmlstr += "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + Convert.ToChar(13);

            xmlstr += gstSGST_CGST_IGST_VoucherTXml(formtype);

            xmlstr += gstPartynameXml(cn, getProperCase(inv[drow]["statename"].ToString()), ce, inv[drow]["ctype"].ToString());





            xmlstr += gstRoundOffXml(RoundOffValue);

            // unitsDetails is reset for each invoice, so a unit is written once per invoice
            // message but may appear again for later invoices.
            string unitsDetails = "";
          
            for (goods = 0; goods < drorgItems.Rows.Count; goods++)
            {
                // Rows with a blank description add no unit.
                if (drorgItems.Rows[goods]["desc"].ToString().Trim() != "")
                {
                    // When InvoiceFlag is 0, units are written only for items found in dtsql by
                    // name. Apostrophes are doubled so the name stays valid inside the quoted
                    // filter literal.
                    if (InvoiceFlag == 0)
                    {
                        DataRow[] itemsRows = dtsql.Select("itemname='" + drorgItems.Rows[goods]["desc"].ToString().Trim().Replace("'", "''")+"'", "");
                        if (itemsRows.Length > 0)
                        {
                            string unitname1 = "";
                            string unitval = drorgItems.Rows[goods]["itemunit"].ToString();
                            // A blank unit on the line is filled in from the matched item rows
                            // through getValidUnit.
                            if (unitval.Trim() == "")
                                unitval = getValidUnit(itemsRows);
                            if (unitval.Trim() != "")
                            {
                                // dtgstUnits maps a val column to a key column. When unitval
                                // equals a row's val, the unit is named by that row's key and
                                // GSTREPUOM becomes val-key. Otherwise the raw unit text is used
                                // as the name and no GSTREPUOM is written.
                                unitsRow = dtgstUnits.Select("val='" + unitval + "'", "");
                                if (unitsRow.Length > 0)
                                    unitname1 = unitsRow[0]["key"].ToString();
                                else
                                    unitname1 = unitval;

                                // Each written unit name is recorded as a ~name~ token, so a
                                // second item using the same unit does not write another UNIT
                                // block.
                                if (!unitsDetails.Contains("~" + unitname1 + "~"))
                                {
                                    xmlstr += "<UNIT NAME=\"" + System.Security.SecurityElement.Escape(unitname1) + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                                    xmlstr += "<NAME>" + System.Security.SecurityElement.Escape(unitval) + "</NAME>" + Convert.ToChar(13);
                                    if (unitsRow.Length > 0)
                                        xmlstr += "<GSTREPUOM>" + unitsRow[0]["val"].ToString() + "-" + unitsRow[0]["key"].ToString() + "</GSTREPUOM>" + Convert.ToChar(13);
                                    xmlstr += "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
                                    xmlstr += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
                                    xmlstr += "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + Convert.ToChar(13);
                                    xmlstr += "<DECIMALPLACES>2</DECIMALPLACES>" + Convert.ToChar(13);
                                    xmlstr += "</UNIT>" + Convert.ToChar(13);
                                    unitsDetails = unitsDetails + "~" + unitname1 + "~";
                                }
                            }
                        }
                    }
                    else
                    {
                        // When InvoiceFlag is not 0, there is no item lookup and no token check. A
                        // UNIT block is written for every distinct description/unit pair that has
                        // a non-blank unit.
                        string unitval = drorgItems.Rows[goods]["itemunit"].ToString();
                        if (unitval.Trim() != "")
                        {
                            unitsRow = dtgstUnits.Select("val='" + unitval + "'", "");
                            if (unitsRow.Length > 0)
                            {
                                xmlstr += "<UNIT NAME=\"" + unitsRow[0]["key"].ToString() + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                            }
                            else
                            {
                                xmlstr += "<UNIT NAME=\"" + System.Security.SecurityElement.Escape(unitval) + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                            }
                            xmlstr += "<NAME>" + System.Security.SecurityElement.Escape(unitval) + "</NAME>" + Convert.ToChar(13);
                            if (unitsRow.Length > 0)
                            {
                                xmlstr += "<GSTREPUOM>" + unitsRow[0]["val"].ToString() + "-" + unitsRow[0]["key"].ToString() + "</GSTREPUOM>" + Convert.ToChar(13);
                            }
                            xmlstr += "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
                            xmlstr += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
                            xmlstr += "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + Convert.ToChar(13);
                            xmlstr += "<DECIMALPLACES>2</DECIMALPLACES>" + Convert.ToChar(13);
                            xmlstr += "</UNIT>" + Convert.ToChar(13);
                        }
                    }
                }
            }

            // Stock XML is built from all item rows of the invoice together with its nature_disp
            // and ex_tp values.
            xmlstr += gstStockXml(ropg, inv[drow]["nature_disp"].ToString(), hsrow, ce, inv[drow]["ex_tp"].ToString());

            // The discount ledger master is written only when InvoiceFlag is 1 and card is neither
            // "0" nor "0.00".
            if (InvoiceFlag == 1)
            {
                if (card != "0" && card != "0.00")
                {
                    discountledger = "DISCOUNTSALES";
                    xmlstr += "<LEDGER NAME=\"" + discountledger + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                    xmlstr += "<PARENT>Indirect Expenses</PARENT>" + Convert.ToChar(13);
                    xmlstr += "<GSTAPPLICABLE>&#4; Not Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                    xmlstr += "<TAXCLASSIFICATIONNAME />" + Convert.ToChar(13);
                    xmlstr += "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
                    xmlstr += "<GSTTYPE />" + Convert.ToChar(13);
                    xmlstr += "<APPROPRIATEFOR>GST</APPROPRIATEFOR>" + Convert.ToChar(13);
                    xmlstr += "<GSTAPPROPRIATETO>Goods</GSTAPPROPRIATETO>" + Convert.ToChar(13);
                    xmlstr += "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
                    xmlstr += "<EXCISELEDGERCLASSIFICATION />" + Convert.ToChar(13);
                    xmlstr += "<EXCISEALLOCTYPE>Based on Value</EXCISEALLOCTYPE>" + Convert.ToChar(13);
                    xmlstr += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                    xmlstr += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                    xmlstr += "<NAME>" + discountledger + "</NAME>" + Convert.ToChar(13);
                    xmlstr += "</NAME.LIST>" + Convert.ToChar(13);
                    xmlstr += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
                    xmlstr += "</LEDGER>" + Convert.ToChar(13);
                }
            }
            // The voucher type comes from vouchertypename_org and defaults to Sales when that is
            // blank. The same rule decides VOUCHERTYPENAME below.
            if (formtype.Trim() != "")
            {
                xmlstr += "<VOUCHER REMOTEID=\"" + p + "\" VCHTYPE=\"" + formtype + "\" ACTION=\"Create\">" + Convert.ToChar(13);
            }
            else
            {
                xmlstr += "<VOUCHER REMOTEID=\"" + p + "\" VCHTYPE=\"Sales\" ACTION=\"Create\">" + Convert.ToChar(13);
            }
            xmlstr += "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            xmlstr += "<USEFORGAINLOSS>No</USEFORGAINLOSS>" + Convert.ToChar(13);
            xmlstr += "<USEFORCOMPOUND>No</USEFORCOMPOUND>" + Convert.ToChar(13);

            if (formtype.Trim() != "")
                xmlstr += "<VOUCHERTYPENAME>" + formtype + "</VOUCHERTYPENAME>" + Convert.ToChar(13);
            else
                xmlstr += "<VOUCHERTYPENAME>Sales</VOUCHERTYPENAME>" + Convert.ToChar(13);
            // The same converted date fills DATE, REFERENCEDATE and EFFECTIVEDATE.
            xmlstr += "<DATE>" + s + "</DATE>" + Convert.ToChar(13);
            xmlstr += "<REFERENCEDATE>" + s + "</REFERENCEDATE>" + Convert.ToChar(13);
            xmlstr += "<EFFECTIVEDATE>" + s + "</EFFECTIVEDATE>" + Convert.ToChar(13);
            xmlstr += "<ISCANCELLED>No</ISCANCELLED>" + Convert.ToChar(13);
            xmlstr += "<USETRACKINGNUMBER>No</USETRACKINGNUMBER>" + Convert.ToChar(13);
            xmlstr += "<ISPOSTDATED>No</ISPOSTDATED>" + Convert.ToChar(13);
            xmlstr += "<ISINVOICE>Yes</ISINVOICE>" + Convert.ToChar(13);
            xmlstr += "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);

            xmlstr += "<VOUCHERNUMBER>" + t + "</VOUCHERNUMBER>" + Convert.ToChar(13);


            // A blank reference falls back to the voucher number, and a reference of exactly "0"
            // writes no REFERENCE element. This element gets no trailing carriage return.
            if (x != "")
            {
                if (x != "0")
                    xmlstr += "<REFERENCE>" + x + "</REFERENCE>";
            }
            else
                xmlstr += "<REFERENCE>" + t + "</REFERENCE>";


            xmlstr += "<PARTYLEDGERNAME>" + cn + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
            xmlstr += "<BASICBASEPARTYNAME>" + cn + "</BASICBASEPARTYNAME>" + Convert.ToChar(13);
            xmlstr += "<BASICBUYERNAME>" + cn + "</BASICBUYERNAME>" + Convert.ToChar(13);

            xmlstr += "<ALTERID> 45027</ALTERID>" + Convert.ToChar(13);

            // The state name r is compared ignoring case. Only "overseas" switches COUNTRYNAME
            // away from India.
            if (r.Trim().ToLower() == "overseas")
                xmlstr += "<COUNTRYNAME>United Kingdom</COUNTRYNAME>" + Convert.ToChar(13);
            else
                xmlstr += "<COUNTRYNAME>India</COUNTRYNAME>" + Convert.ToChar(13);

            xmlstr += "<PERSISTEDVIEW>Invoice Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);

            // VOUCHERKEY is written only when the invoice row has a non-blank voucherkey.
            if (voucherray.Trim() != "")
            {
                xmlstr += "<VOUCHERKEY>" + voucherray + "</VOUCHERKEY>" + Convert.ToChar(13);
            }

            xmlstr += "<STATENAME>" + r + "</STATENAME>" + Convert.ToChar(13);
            xmlstr += "<PLACEOFSUPPLY>" + q + "</PLACEOFSUPPLY>" + Convert.ToChar(13);

            // The party ledger line and its New Ref bill allocation both carry the invoice value.
            // The bill is named by the voucher number, and the amount is negated by putting a
            // minus sign in front of the text.
            xmlstr += "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            xmlstr += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            xmlstr += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xmlstr += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            xmlstr += "<LEDGERNAME>" + cn + "</LEDGERNAME>" + Convert.ToChar(13);
            xmlstr += "<AMOUNT>-" + mib + "</AMOUNT>" + Convert.ToChar(13);
            xmlstr += "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
            xmlstr += "<BILLALLOCATIONS.LIST>" + Convert.ToChar(13);
            xmlstr += "<NAME>" + t + "</NAME>" + Convert.ToChar(13);
            xmlstr += "<BILLTYPE>New Ref</BILLTYPE>" + Convert.ToChar(13);
            xmlstr += "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + Convert.ToChar(13);
            xmlstr += "<AMOUNT>-" + mib + "</AMOUNT>" + Convert.ToChar(13);
            xmlstr += "<INTERESTCOLLECTION.LIST /> " + Convert.ToChar(13);
            xmlstr += "<STBILLCATEGORIES.LIST /> " + Convert.ToChar(13);

            xmlstr += "</BILLALLOCATIONS.LIST>" + Convert.ToChar(13);

            xmlstr += "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);


            // The discount ledger line uses the same InvoiceFlag and card test as the discount
            // master above, so the line is written only when its ledger was defined.
            if (InvoiceFlag == 1)
            {
                if (card != "0" && card != "0.00")
                {
                    xmlstr += "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xmlstr += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xmlstr += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xmlstr += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xmlstr += "<LEDGERNAME>DISCOUNTSALES</LEDGERNAME>" + Convert.ToChar(13);
                    xmlstr += "<AMOUNT>-" + card + "</AMOUNT>" + Convert.ToChar(13);
                    xmlstr += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xmlstr += "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
            }

            // Inventory entries are built from the same item rows as the stock XML, plus the dtsql
            // item table.
            xmlstr += gstInventoryXml(ropg, dtsql, inv[drow]["nature_disp"].ToString(), hsrow, ce, inv[drow]["ex_tp"].ToString());

            // Tax ledger lines are written in the order SGST, CGST, IGST. Each is added only when
            // its sum is non-blank and not zero, so an intra-state invoice usually gets SGST and
            // CGST and an inter-state one gets IGST.
            if (da.Trim() != "" && Convert.ToDecimal(da.Trim()) != 0)
            {

                xmlstr += "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                xmlstr += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                xmlstr += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xmlstr += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                xmlstr += "<LEDGERNAME>SGST</LEDGERNAME>" + Convert.ToChar(13);
                xmlstr += "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                xmlstr += "<AMOUNT>" + da + "</AMOUNT>" + Convert.ToChar(13);
                xmlstr += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                xmlstr += "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);

            }

            if (te.Trim() != "" && Convert.ToDecimal(te.Trim()) != 0)
            {

                xmlstr += "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                xmlstr += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                xmlstr += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xmlstr += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                xmlstr += "<LEDGERNAME>CGST</LEDGERNAME>" + Convert.ToChar(13);
                xmlstr += "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                xmlstr += "<AMOUNT>" + te + "</AMOUNT>" + Convert.ToChar(13);
                xmlstr += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                xmlstr += "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);

            }



            if (ary.Trim() != "" && Convert.ToDecimal(ary.Trim()) != 0)
            {
                xmlstr += "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                xmlstr += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                xmlstr += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xmlstr += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                xmlstr += "<LEDGERNAME>IGST</LEDGERNAME>" + Convert.ToChar(13);
                xmlstr += "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                xmlstr += "<AMOUNT>" + ary + "</AMOUNT>" + Convert.ToChar(13);
                xmlstr += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                xmlstr += "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);

            }

            // The "#######0.00" format always keeps at least one integer digit and exactly two
            // decimals, so 0.5 is written as 0.50 and -0.3 as -0.30.
            if (RoundOffValue != 0)
            {
                xmlstr += "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                xmlstr += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                xmlstr += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xmlstr += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                xmlstr += "<LEDGERNAME>Round Off A/c.</LEDGERNAME>" + Convert.ToChar(13);
                xmlstr += "<AMOUNT>" + RoundOffValue.ToString("#######0.00") + "</AMOUNT>" + Convert.ToChar(13);
                xmlstr += "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            }
            xmlstr += "</VOUCHER>" + Convert.ToChar(13);
            xmlstr += "</TALLYMESSAGE>" + Convert.ToChar(13);

            // Each invoice is appended and then the buffer is cleared, so only one invoice's XML
            // is held in memory at a time. File.AppendText creates the file if it does not exist.
            SSK0 = File.AppendText(filename);
            SSK0.Write(xmlstr);
            SSK0.Close();
            xmlstr = "";



        }

        

        // The closing tags are appended after all invoices. With no invoice rows, the file holds
        // only the header and these closing tags.
        xmlstr += "</REQUESTDATA>" + Convert.ToChar(13);
        xmlstr += "</IMPORTDATA>" + Convert.ToChar(13);
        xmlstr += "</BODY>" + Convert.ToChar(13);
        xmlstr += "</ENVELOPE>" + Convert.ToChar(13);


        SSK0 = File.AppendText(filename);
        SSK0.Write(xmlstr);
        SSK0.Close();
        xmlstr = "";
        // The path returned is the same one built from Dirspath, which lets the caller locate the
        // finished file.
        return filename;
    }

}
