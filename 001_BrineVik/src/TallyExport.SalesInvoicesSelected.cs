/*
 * Writes selected GST sales invoices into a Tally "Import Data" XML file, one TALLYMESSAGE per
 * invoice that has a header row. The invoice list comes either from a query over the invoice
 * numbers passed in (InvoiceFlag 0) or straight from the NEwInvoice table (InvoiceFlag 1). Each
 * invoice is loaded with InvoiceHandler.GetInvoice, and its header and detail rows drive the unit
 * masters, stock and ledger fragments and then the sales voucher. The envelope header is built in
 * memory, each finished message is appended to the file, and the closing tags are appended last,
 * so the file is complete only after the method returns.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using GstReporting;

public partial class TallyExport
{
    #region Tally xml export

    /// <summary>
    /// Returns the path of the written file. CodeNo is passed to GetInvoice, while the query
    /// helpers receive codeNo instead. drLedger stays null and is handed unchanged to gstStockXml
    /// and gstInventoryXml.
    /// </summary>
    public string makexml_new(string Dirspath, string CodeNo, string compname, DataTable RetainOneInvoice, DataTable NEwInvoice, int year, int periodid)
    {

        String xmlStr = "";
        if (!Directory.Exists(Dirspath))
            Directory.CreateDirectory(Dirspath);

        // The output file name is fixed, so each call replaces the previous export in the same
        // directory.
        string xmlFilePath = Dirspath + @"\daybook_TaxableSupplies.xml";

        // The old file is deleted first because every later write appends; leaving it would put a
        // second envelope after the first.
        if (File.Exists(xmlFilePath))
            File.Delete(xmlFilePath);

        // Tags are separated with a carriage return only, (char)13, and no line feed. This header
        // stays in xmlStr until the first invoice's message is appended to the file with it.
        xmlStr = "<ENVELOPE>" + (char)13;
        xmlStr = xmlStr + "<HEADER>" + (char)13;
        xmlStr = xmlStr + "<TALLYREQUEST>Import Data</TALLYREQUEST>" + (char)13;
        xmlStr = xmlStr + "</HEADER>" + (char)13;
        xmlStr = xmlStr + "<BODY>" + (char)13;
        xmlStr = xmlStr + "<IMPORTDATA>" + (char)13;
        xmlStr = xmlStr + "<REQUESTDESC>" + (char)13;
        xmlStr = xmlStr + "<REPORTNAME>All Masters</REPORTNAME>" + (char)13;
        xmlStr = xmlStr + "<STATICVARIABLES>" + (char)13;
        // Only the company name is escaped here; the party name below has just "&" replaced.
        xmlStr = xmlStr + "<SVCURRENTCOMPANY>" + System.Security.SecurityElement.Escape(compname) + "</SVCURRENTCOMPANY>" + (char)13;
        xmlStr = xmlStr + "</STATICVARIABLES>" + (char)13;
        xmlStr = xmlStr + "</REQUESTDESC>" + (char)13;
        xmlStr = xmlStr + "<REQUESTDATA>" + (char)13;
        DataRow[] drLedger = null;
        // Used only for the round-off amount. For example, -0.4 formats as "-0.40" and 12 as
        // "12.00".
        String Number_Format = "#######0.00";
        string vchGuid = "";
        string Date = "";
        string ledgerName = "";
        string partyName = "";
        string Amount = "0";
        string Discount = "0";
        decimal roundoff = 0;
        String SGSTAmt = "";
        String CGSTAmt = "";
        String IGSTAmt = "";
        string placeofsupply = "";
        string invoiceVoucherName = "";
        string gststatename = "";
        string voucherKey = "";

        InvoiceHandler invoicehd = new InvoiceHandler();
        DataSet ds = null;
        DataTable subdt = new DataTable();// invoices header dt
        DataTable subdt1 = new DataTable(); //invoices details dt
        String Taxableamount = "";
        DataRow[] icolla = null;
        // State list used to turn the pos and state_cd codes into state names through
        // gststatenamebygstcode.
        DataTable dtstatelist = new GstComFun().GetGstStateList().Tables[0].Copy();
        int i;
        string gstregistrationtype = "";
        GstPrintReport objgstprint1 = new GstPrintReport();
        // Unit table matched on its "val" column; its "key" column is used as the unit name in the
        // Tally output.
        DataTable ReportUnitTable = objgstprint1.getunitsTabel();
        DataRow[] rowUnit = null;

        string InNums = "";

        // In mode 0 only retained rows whose src is "S" (case-insensitive) are added, per the
        // existing comment on credit notes. In mode 1 RetainOneInvoice is not read at all.
        if (InvoiceFlag == 0)
        {
            foreach (DataRow rto in RetainOneInvoice.Rows)
                if (rto["src"].ToString().ToUpper() == "S") //Not considering CN for donwload since they were created manually
                    InNums = InNums + ",'" + rto["inum"].ToString().Replace("'", "''") + "'";
        }

        // Each number is quoted and its single quotes are doubled. For example, A1 and B'2 give
        // ",'A1','B''2'".
        foreach (DataRow rto in NEwInvoice.Rows)
            InNums = InNums + ",'" + rto["inum"].ToString().Replace("'", "''") + "'";

        // Removes the leading comma, giving "'A1','B''2'". When no numbers were collected the
        // string stays empty.
        if (InNums.Trim() != "")
            InNums = InNums.Substring(1);

        // Wraps the list for an SQL IN clause, so the example becomes "('A1','B''2')", and an
        // empty list becomes "()".
        InNums ="(" + InNums + ")";

        DataTable getinids = null;
        // In mode 1 the passed table is used directly, so it must carry invid, inum and period
        // columns; mode 0 gets those rows from Getsql.
        if (InvoiceFlag == 0)
            getinids = Getsql(codeNo, year, periodid, InNums);
        else
            getinids = NEwInvoice;

        // Its return value is not kept; goods items, by contrast, are needed for unit lookups and
        // gstInventoryXml.
        GetsqlRecipientsDtl(codeNo, year);
        DataTable invoiceitemsdt = new DataTable();

        invoiceitemsdt = GetsqlGoodsItem(codeNo, year);

        // Loops over invoices in the row order of getinids. Rows with no header are skipped and
        // add nothing to the file.
        for (int j = 0; j < getinids.Rows.Count; j++)
        {
            // InNums is reused: first it holds the numeric invid for GetInvoice, then the invoice
            // number for voucher fields.
            InNums = getinids.Rows[j]["invid"].ToString();

            if (ds != null)
            {
                ds.Dispose();
                ds.Clear();
            }
            // In mode 1 each invoice supplies its own period, overriding the periodid argument.
            // Convert.ToInt16 throws if the value falls outside -32768 to 32767.
            if (InvoiceFlag == 1)
                periodid = Convert.ToInt16(getinids.Rows[j]["period"].ToString());
            // int.Parse throws on a non-numeric invid. Table 0 holds the invoice header and table
            // 1 its detail rows.
            ds = invoicehd.GetInvoice(CodeNo, year, periodid, int.Parse(InNums), 0, "Out");
            // From here on InNums is the printable invoice number, used as VOUCHERNUMBER, the bill
            // name and the fallback reference.
            InNums = getinids.Rows[j]["inum"].ToString();
            subdt = ds.Tables[0];
            subdt1 = ds.Tables[1];

            //for taxable supplies some invoice has ref invoice attached which needs to be removed for tally

            DataView dview = subdt1.DefaultView;
            // Keeps only goods lines (ty = 'G') of this invoice. invid is put in the filter
            // without quotes, so it must be numeric.
            dview.RowFilter = "invid=" + getinids.Rows[j]["invid"].ToString() + " and ty = 'G'";
            DataTable subdt3;
            // ToTable(true, ...) returns distinct rows. Mode 0 de-duplicates on description alone;
            // mode 1 on description plus ItemUnit, so one item sold in two units yields two unit
            // masters.
            if(InvoiceFlag == 0)
                subdt3 = dview.ToTable(true, "desc");
            else
                subdt3 = dview.ToTable(true, "desc","ItemUnit");

            // icolla holds all detail lines of this invoice, of every type. It feeds the discount
            // total, the stock fragment and the inventory fragment.
            icolla = subdt1.Select("invid=" + getinids.Rows[j]["invid"].ToString(), "");

            // In mode 0 Discount is never set, so it keeps its initial "0" and the discount ledger
            // parts below are skipped.
            if (InvoiceFlag == 1)
                Discount = GetisocuntAmount(icolla).ToString();

            //If num of type inv withoutGrid is retained then invoice wont be found so condition shd be > 0
            if (subdt.Rows.Count > 0)
            {
                // The voucher REMOTEID comes from "guid" in mode 0 and from "mannualguid" in mode
                // 1.
                if(InvoiceFlag == 0) 
                    vchGuid = subdt.Rows[0]["guid"].ToString();
                else
                    vchGuid = subdt.Rows[0]["mannualguid"].ToString();

                invoiceVoucherName = subdt.Rows[0]["vouchertypename_org"].ToString();

                // Both names come from the same state list: pos gives the place of supply, and
                // state_cd gives the party's state.
                placeofsupply = gststatenamebygstcode(dtstatelist, subdt.Rows[0]["pos"].ToString());
                gststatename = gststatenamebygstcode(dtstatelist, subdt.Rows[0]["state_cd"].ToString());
                voucherKey = subdt.Rows[0]["voucherkey"].ToString();

                // Only ampersands are escaped before the name goes into XML element text.
                partyName = subdt.Rows[0]["cname"].ToString();
                partyName = partyName.Replace("&","&amp;");

                gstregistrationtype = subdt.Rows[0]["ctin"].ToString();
                // A party with no name is identified by its ctin value, so the voucher always has
                // a non-blank party ledger name.
                if (partyName.Trim() == "")
                    partyName = gstregistrationtype;

                decimal valroudoff = 0;
                // These totals are taken over the rows of ds.Tables[1] that belong to this
                // invoice, the same rows as icolla.
                IGSTAmt = subdt1.Compute("sum(Iamt)", "invid=" + getinids.Rows[j]["invid"].ToString()).ToString();
                CGSTAmt = subdt1.Compute("sum(Camt)", "invid=" + getinids.Rows[j]["invid"].ToString()).ToString();
                SGSTAmt = subdt1.Compute("sum(Samt)", "invid=" + getinids.Rows[j]["invid"].ToString()).ToString();
                Taxableamount = subdt1.Compute("sum(txval)", "invid=" + getinids.Rows[j]["invid"].ToString()).ToString();
                Amount = subdt.Rows[0]["val"].ToString();

                // Round-off is whatever the invoice value exceeds the taxable value plus taxes.
                // For example, val 1180.40, txval 1000, SGST 90, CGST 90 and IGST 0 give 0.40; val
                // 1179.60 gives -0.40.
                valroudoff = CDec(Amount) - (CDec(Taxableamount)
                                            + CDec(SGSTAmt)
                                            + CDec(CGSTAmt)
                                            + CDec(IGSTAmt));

                roundoff = valroudoff;

                string vchRefNo = subdt.Rows[0]["reference"].ToString();

                // return_xmldate converts idt, and the result is used for both DATE and
                // EFFECTIVEDATE.
                Date = return_xmldate(subdt.Rows[0]["idt"].ToString());

                // Master fragments are written inside the same TALLYMESSAGE ahead of the VOUCHER
                // element that uses them.
                xmlStr = xmlStr + "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + (char)13;

                // The voucher-type, party and round-off fragments all come from helpers, built
                // from this invoice's header values and computed round-off.
                xmlStr = xmlStr + gstSGST_CGST_IGST_VoucherTXml(invoiceVoucherName);

                xmlStr = xmlStr + gstPartynameXml(partyName, getProperCase(subdt.Rows[0]["state_str"].ToString()), gstregistrationtype, subdt.Rows[0]["ctype"].ToString());

                xmlStr = xmlStr + gstRoundOffXml(roundoff);

                // Emits one UNIT master per distinct description with a non-blank unit. The same
                // unit can repeat across lines and invoices.
                for (i = 0; i < subdt3.Rows.Count; i++)
                {
                    if (subdt3.Rows[i]["desc"].ToString().Trim() != "")
                    {
                        if (InvoiceFlag == 0)
                        {
                            // In mode 0 the unit comes from the goods-item list, matched on the
                            // trimmed description with quotes doubled. Items not found there get
                            // no unit master.
                            DataRow[] drinvitems = invoiceitemsdt.Select("itemname='" + subdt3.Rows[i]["desc"].ToString().Trim().Replace("'", "''") + "'", "");
                            if (drinvitems.Length > 0)
                            {
                                string itemUnit = getValidUnit(drinvitems);
                                if (itemUnit.Trim() != "")
                                {
                                    // The unit string is put into the filter unquoted-escaped, so
                                    // a unit containing a single quote would break this Select.
                                    rowUnit = ReportUnitTable.Select("val='" + itemUnit + "'", "");

                                    if (rowUnit.Length > 0)
                                        xmlStr = xmlStr + "<UNIT NAME=\"" + rowUnit[0]["key"].ToString() + "\" RESERVEDNAME=\"\">" + (char)13;
                                    else
                                        xmlStr = xmlStr + "<UNIT NAME=\"" + itemUnit + "\" RESERVEDNAME=\"\">" + (char)13;

                                    // NAME always carries the raw unit, even when the NAME
                                    // attribute above uses the mapped key.
                                    xmlStr = xmlStr + "<NAME>" + itemUnit + "</NAME>" + (char)13;

                                    // GSTREPUOM is written only when the unit is found in the unit
                                    // table, formatted as val, a hyphen, then key.
                                    if (rowUnit.Length > 0)
                                        xmlStr = xmlStr + "<GSTREPUOM>" + rowUnit[0]["val"].ToString() + "-" + rowUnit[0]["key"].ToString() + "</GSTREPUOM>" + (char)13;

                                    xmlStr = xmlStr + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + (char)13;
                                    xmlStr = xmlStr + "<ASORIGINAL>No</ASORIGINAL>" + (char)13;
                                    xmlStr = xmlStr + "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + (char)13;
                                    xmlStr = xmlStr + "<DECIMALPLACES>2</DECIMALPLACES>" + (char)13;

                                    xmlStr = xmlStr + "</UNIT>" + (char)13;
                                }
                            }
                        }
                        else
                        {
                            // Mode 1 takes the unit straight from the detail row and emits the
                            // same UNIT block as above.
                            string itemUnit = subdt3.Rows[i]["itemunit"].ToString();
                            if (itemUnit.Trim() != "")
                            {
                                rowUnit = ReportUnitTable.Select("val='" + itemUnit + "'", "");
                                if (rowUnit.Length > 0)
                                    xmlStr = xmlStr + "<UNIT NAME=\"" + rowUnit[0]["key"].ToString() + "\" RESERVEDNAME=\"\">" + (char)13;
                                else
                                    xmlStr = xmlStr + "<UNIT NAME=\"" + itemUnit + "\" RESERVEDNAME=\"\">" + (char)13;

                                xmlStr = xmlStr + "<NAME>" + itemUnit + "</NAME>" + (char)13;

                                if (rowUnit.Length > 0)
                                    xmlStr = xmlStr + "<GSTREPUOM>" + rowUnit[0]["val"].ToString() + "-" + rowUnit[0]["key"].ToString() + "</GSTREPUOM>" + (char)13;

                                xmlStr = xmlStr + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + (char)13;
                                xmlStr = xmlStr + "<ASORIGINAL>No</ASORIGINAL>" + (char)13;
                                xmlStr = xmlStr + "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + (char)13;
                                xmlStr = xmlStr + "<DECIMALPLACES>2</DECIMALPLACES>" + (char)13;

                                xmlStr = xmlStr + "</UNIT>" + (char)13;
                            }
                        }
                    }
                }

                // Stock entries for the invoice lines, built from all of this invoice's detail
                // rows, its nature_disp and ex_tp values and the ctin value.
                xmlStr = xmlStr + gstStockXml(icolla, subdt.Rows[0]["nature_disp"].ToString(), drLedger, gstregistrationtype, subdt.Rows[0]["ex_tp"].ToString());

                // A DISCOUNTSALES ledger master under Indirect Expenses is sent only when mode 1
                // has a discount. A value whose string form is "0" or "0.00" counts as none.
                if (InvoiceFlag == 1 && Discount != "0" && Discount != "0.00")
                {

                    ledgerName = "DISCOUNTSALES";

                    xmlStr = xmlStr + "<LEDGER NAME=\"" + ledgerName + "\" RESERVEDNAME=\"\">" + (char)13;

                    xmlStr = xmlStr + "<PARENT>Indirect Expenses</PARENT>" + (char)13;
                    xmlStr = xmlStr + "<GSTAPPLICABLE>&#4; Not Applicable</GSTAPPLICABLE>" + (char)13;
                    xmlStr = xmlStr + "<TAXCLASSIFICATIONNAME />" + (char)13;
                    xmlStr = xmlStr + "<TAXTYPE>Others</TAXTYPE>" + (char)13;
                    xmlStr = xmlStr + "<GSTTYPE />" + (char)13;
                    xmlStr = xmlStr + "<APPROPRIATEFOR>GST</APPROPRIATEFOR>" + (char)13;
                    xmlStr = xmlStr + "<GSTAPPROPRIATETO>Goods</GSTAPPROPRIATETO>" + (char)13;
                    xmlStr = xmlStr + "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + (char)13;
                    xmlStr = xmlStr + "<EXCISELEDGERCLASSIFICATION />" + (char)13;
                    xmlStr = xmlStr + "<EXCISEALLOCTYPE>Based on Value</EXCISEALLOCTYPE>" + (char)13;

                    xmlStr = xmlStr + "<LANGUAGENAME.LIST>" + (char)13;
                    xmlStr = xmlStr + "<NAME.LIST TYPE=\"String\">" + (char)13;
                    xmlStr = xmlStr + "<NAME>" + ledgerName + "</NAME>" + (char)13;
                    xmlStr = xmlStr + "</NAME.LIST>" + (char)13;

                    xmlStr = xmlStr + "</LANGUAGENAME.LIST>" + (char)13;
                    xmlStr = xmlStr + "</LEDGER>" + (char)13;
                }

                // A blank vouchertypename_org falls back to the plain "Sales" voucher type, both
                // here and in VOUCHERTYPENAME.
                if (invoiceVoucherName.Trim() != "")
                    xmlStr = xmlStr + "<VOUCHER REMOTEID=\"" + vchGuid + "\" VCHTYPE=\"" + invoiceVoucherName + "\" ACTION=\"Create\">" + (char)13;
                else
                    xmlStr = xmlStr + "<VOUCHER REMOTEID=\"" + vchGuid + "\" VCHTYPE=\"Sales\" ACTION=\"Create\">" + (char)13;

                xmlStr = xmlStr + "<ISOPTIONAL>No</ISOPTIONAL>" + (char)13;
                xmlStr = xmlStr + "<USEFORGAINLOSS>No</USEFORGAINLOSS>" + (char)13;
                xmlStr = xmlStr + "<USEFORCOMPOUND>No</USEFORCOMPOUND>" + (char)13;

                if (invoiceVoucherName.Trim() != "")
                    xmlStr = xmlStr + "<VOUCHERTYPENAME>" + invoiceVoucherName + "</VOUCHERTYPENAME>" + (char)13;
                else
                    xmlStr = xmlStr + "<VOUCHERTYPENAME>Sales</VOUCHERTYPENAME>" + (char)13;

                xmlStr = xmlStr + "<DATE>" + Date + "</DATE>" + (char)13;
                xmlStr = xmlStr + "<EFFECTIVEDATE>" + Date + "</EFFECTIVEDATE>" + (char)13;
                xmlStr = xmlStr + "<ISCANCELLED>No</ISCANCELLED>" + (char)13;
                xmlStr = xmlStr + "<USETRACKINGNUMBER>No</USETRACKINGNUMBER>" + (char)13;
                xmlStr = xmlStr + "<ISPOSTDATED>No</ISPOSTDATED>" + (char)13;
                xmlStr = xmlStr + "<ISINVOICE>Yes</ISINVOICE>" + (char)13;
                xmlStr = xmlStr + "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + (char)13;
                // The same invoice number is used as the voucher number and the bill allocation
                // name.
                xmlStr = xmlStr + "<VOUCHERNUMBER>" + InNums + "</VOUCHERNUMBER>" + (char)13;

                // A blank reference falls back to the invoice number; a reference of "0" writes no
                // REFERENCE element at all.
                if (vchRefNo != "")
                {
                    if (vchRefNo != "0")
                        xmlStr = xmlStr + "<REFERENCE>" + vchRefNo + "</REFERENCE>";
                }
                else
                    xmlStr = xmlStr + "<REFERENCE>" + InNums + "</REFERENCE>";

                xmlStr = xmlStr + "<PARTYLEDGERNAME>" + partyName + "</PARTYLEDGERNAME>" + (char)13;

                xmlStr = xmlStr + "<BASICBASEPARTYNAME>" + partyName + "</BASICBASEPARTYNAME>" + (char)13;
                xmlStr = xmlStr + "<BASICBUYERNAME>" + partyName + "</BASICBUYERNAME>" + (char)13;

                xmlStr = xmlStr + "<ALTERID> 45027</ALTERID>" + (char)13;

                // The trimmed state name is compared without regard to case, so "Overseas" and "
                // OVERSEAS" both select the non-India country.
                if (gststatename.Trim().ToLower() == "overseas")
                    xmlStr = xmlStr + "<COUNTRYNAME>United Kingdom</COUNTRYNAME>" + (char)13;
                else
                    xmlStr = xmlStr + "<COUNTRYNAME>India</COUNTRYNAME>" + (char)13;

                xmlStr = xmlStr + "<PERSISTEDVIEW>Invoice Voucher View</PERSISTEDVIEW>" + (char)13;

                // VOUCHERKEY is written only when the header supplies one.
                if (voucherKey.Trim() != "")
                {
                    xmlStr = xmlStr + "<VOUCHERKEY>" + voucherKey + "</VOUCHERKEY>" + (char)13;
                }

                xmlStr = xmlStr + "<STATENAME>" + gststatename + "</STATENAME>" + (char)13;

                xmlStr = xmlStr + "<PLACEOFSUPPLY>" + placeofsupply + "</PLACEOFSUPPLY>" + (char)13;

                // The party entry is written as a deemed-positive line with the invoice value
                // negated. Its bill allocation repeats the same negated amount under a new
                // reference.
                xmlStr = xmlStr + "<LEDGERENTRIES.LIST>" + (char)13;
                xmlStr = xmlStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + (char)13;
                xmlStr = xmlStr + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + (char)13;
                xmlStr = xmlStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + (char)13;

                xmlStr = xmlStr + "<LEDGERNAME>" + partyName + "</LEDGERNAME>" + (char)13;

                // The minus sign is prefixed as text to the value string, so val must be stored
                // without a sign of its own.
                xmlStr = xmlStr + "<AMOUNT>-" + Amount + "</AMOUNT>" + (char)13;
                xmlStr = xmlStr + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + (char)13;

                xmlStr = xmlStr + "<BILLALLOCATIONS.LIST>" + (char)13;

                xmlStr = xmlStr + "<NAME>" + InNums + "</NAME>" + (char)13;

                xmlStr = xmlStr + "<BILLTYPE>New Ref</BILLTYPE>" + (char)13;
                xmlStr = xmlStr + "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + (char)13;

                xmlStr = xmlStr + "<AMOUNT>-" + Amount + "</AMOUNT>" + (char)13;
                xmlStr = xmlStr + "<INTERESTCOLLECTION.LIST /> " + (char)13;
                xmlStr = xmlStr + "<STBILLCATEGORIES.LIST /> " + (char)13;

                xmlStr = xmlStr + "</BILLALLOCATIONS.LIST>" + (char)13;

                xmlStr = xmlStr + "</LEDGERENTRIES.LIST>" + (char)13;



                // The discount line uses the same sign convention as the party line, with the
                // amount negated and prefixed as text, but ISDEEMEDPOSITIVE is No here.
                if (InvoiceFlag == 1 && Discount != "0" && Discount != "0.00")
                {
                    xmlStr = xmlStr + "<LEDGERENTRIES.LIST>" + (char)13;
                    xmlStr = xmlStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + (char)13;
                    xmlStr = xmlStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + (char)13;

                    xmlStr = xmlStr + "<LEDGERNAME>DISCOUNTSALES</LEDGERNAME>" + (char)13;

                    xmlStr = xmlStr + "<AMOUNT>-" + Discount + "</AMOUNT>" + (char)13;
                    xmlStr = xmlStr + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + (char)13;

                    xmlStr = xmlStr + "</LEDGERENTRIES.LIST>" + (char)13;
                }

                // Inventory entries come between the party or discount lines and the tax lines.
                // They use the goods-item table alongside this invoice's detail rows.
                xmlStr = xmlStr + gstInventoryXml(icolla, invoiceitemsdt, subdt.Rows[0]["nature_disp"].ToString(), drLedger, gstregistrationtype, subdt.Rows[0]["ex_tp"].ToString());

                // Compute over rows holding no values returns DBNull, whose string is empty. The
                // blank check therefore skips the tax line before Convert.ToDecimal could fail,
                // and a zero total skips it too.
                if (SGSTAmt.Trim() != "" && Convert.ToDecimal(SGSTAmt.Trim()) != 0)
                {
                    xmlStr = xmlStr + "<LEDGERENTRIES.LIST>" + (char)13;
                    xmlStr = xmlStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + (char)13;
                    xmlStr = xmlStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERNAME>SGST</LEDGERNAME>" + (char)13;
                    xmlStr = xmlStr + "<METHODTYPE>GST</METHODTYPE>" + (char)13;

                    xmlStr = xmlStr + "<AMOUNT>" + SGSTAmt + "</AMOUNT>" + (char)13;
                    xmlStr = xmlStr + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + (char)13;

                    xmlStr = xmlStr + "</LEDGERENTRIES.LIST>" + (char)13;
                }

                if (CGSTAmt.Trim() != "" && Convert.ToDecimal(CGSTAmt.Trim()) != 0)
                {
                    xmlStr = xmlStr + "<LEDGERENTRIES.LIST>" + (char)13;
                    xmlStr = xmlStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + (char)13;
                    xmlStr = xmlStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERNAME>CGST</LEDGERNAME>" + (char)13;
                    xmlStr = xmlStr + "<METHODTYPE>GST</METHODTYPE>" + (char)13;

                    xmlStr = xmlStr + "<AMOUNT>" + CGSTAmt + "</AMOUNT>" + (char)13;
                    xmlStr = xmlStr + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + (char)13;

                    xmlStr = xmlStr + "</LEDGERENTRIES.LIST>" + (char)13;
                }

                if (IGSTAmt.Trim() != "" && Convert.ToDecimal(IGSTAmt.Trim()) != 0)
                {
                    xmlStr = xmlStr + "<LEDGERENTRIES.LIST>" + (char)13;
                    xmlStr = xmlStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + (char)13;
                    xmlStr = xmlStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERNAME>IGST</LEDGERNAME>" + (char)13;
                    xmlStr = xmlStr + "<METHODTYPE>GST</METHODTYPE>" + (char)13;

                    xmlStr = xmlStr + "<AMOUNT>" + IGSTAmt + "</AMOUNT>" + (char)13;
                    xmlStr = xmlStr + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + (char)13;

                    xmlStr = xmlStr + "</LEDGERENTRIES.LIST>" + (char)13;
                }

                // The round-off line is added only for a nonzero difference, positive or negative,
                // formatted with Number_Format.
                if (roundoff != 0)
                {
                    xmlStr = xmlStr + "<LEDGERENTRIES.LIST>" + (char)13;
                    xmlStr = xmlStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + (char)13;
                    xmlStr = xmlStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + (char)13;
                    xmlStr = xmlStr + "<LEDGERNAME>Round Off A/c.</LEDGERNAME>" + (char)13;

                    xmlStr = xmlStr + "<AMOUNT>" + roundoff.ToString(Number_Format) + "</AMOUNT>" + (char)13;
                    xmlStr = xmlStr + "</LEDGERENTRIES.LIST>" + (char)13;
                }

                xmlStr = xmlStr + "</VOUCHER>" + (char)13;
                xmlStr = xmlStr + "</TALLYMESSAGE>" + (char)13;

                //write to file
                StreamWriter oWriter1 = File.AppendText(xmlFilePath);
                // The writer is closed before the next invoice, so each message reaches the file
                // before the loop continues. xmlStr is then emptied to start the next message.
                oWriter1.Write(xmlStr);
                oWriter1.Close();
                xmlStr = "";
            }
        }

        xmlStr = xmlStr + "</REQUESTDATA>" + (char)13;
        xmlStr = xmlStr + "</IMPORTDATA>" + (char)13;
        xmlStr = xmlStr + "</BODY>" + (char)13;
        xmlStr = xmlStr + "</ENVELOPE>" + (char)13;

        //write to file
        StreamWriter oWriter = File.AppendText(xmlFilePath);
        // Appends the closing tags. If no invoice had a header row, the opening header built
        // earlier is written here together with them.
        oWriter.Write(xmlStr);
        oWriter.Close();
        xmlStr = "";
        // Only the path is returned; the XML itself is in the file.
        return xmlFilePath;
    }
    #endregion
}
