/*
 * Builds a Tally import file of advance receipts from a DataSet whose table 0 holds receipt rows
 * and table 1 holds item rows linked to them by invid. For each receipt row it writes one
 * TALLYMESSAGE. That message holds the account groups, the tax ledgers, a party ledger, the Cash
 * ledger, the units, one stock item per item row, a Receipt voucher against Cash and a Journal
 * voucher that raises the tax liability. Each message is built in a plain string, appended to a
 * StringBuilder and cleared, so the header text goes in with the first message and the footer with
 * the last append. The whole buffer is then written to daybook_AdvRcv.xml in the given folder, and
 * the file's path is returned. Dates, decimals, unit names and registration types come from
 * helpers on the same partial class: GetValidDate, GetValidDecimal, GetUnitNameByKey and
 * GetGstRegTyp_NatOfSupp.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Excel;
using GstReporting;

public partial class TallyExport
{
    /// <summary>
    /// Returns the written file's path, or the text "No Record(s) available." when the DataSet has
    /// no tables, so callers must tell the two apart. clientdtl[0] is the company name for
    /// SVCURRENTCOMPANY, and clientdtl[1] is the company GSTIN, whose first two characters give the
    /// company's state code. CodeNo and year only select the goods master rows that supply each
    /// stock item's applicable-from date.
    /// </summary>
    public string CreateAdvRcv_Xml(string Dirspath, string CodeNo, string[] clientdtl, DataSet ds, int year, int periodid)
    {
       
        // clientdtl needs at least two elements, or these index reads throw
        // IndexOutOfRangeException before any file work starts.
        string cname = clientdtl[0].ToString();
        string gstin = clientdtl[1].ToString();
        // xml holds the text of the section being built. It is not cleared before the loop, so the
        // envelope header written below goes out together with the first receipt's message.
        string xml = "";
        // The folder is created when missing and any earlier output is deleted. This matters
        // because the file is opened later with File.AppendText, which would otherwise add a
        // second envelope after the old one.
        if (!Directory.Exists(Dirspath))
            Directory.CreateDirectory(Dirspath);
        string flname = Dirspath + "\\daybook_AdvRcv.xml";
        if (File.Exists(flname))
            File.Delete(flname);
        // Every element ends with Convert.ToChar(13), a bare carriage return without a line feed.
        // The header asks for Import Data into the company named in SVCURRENTCOMPANY. That name is
        // escaped so an ampersand or angle bracket in it keeps the XML well formed.
        xml = "<ENVELOPE>" + Convert.ToChar(13);
        xml += "<HEADER>" + Convert.ToChar(13);
        xml += "<TALLYREQUEST>Import Data</TALLYREQUEST>" + Convert.ToChar(13);
        xml += "</HEADER>" + Convert.ToChar(13);
        xml += "<BODY>" + Convert.ToChar(13);
        xml += "<IMPORTDATA>" + Convert.ToChar(13);
        xml += "<REQUESTDESC>" + Convert.ToChar(13);
        xml += "<REPORTNAME>All Masters</REPORTNAME>" + Convert.ToChar(13);
        xml += "<STATICVARIABLES>" + Convert.ToChar(13);
        xml += "<SVCURRENTCOMPANY>" + System.Security.SecurityElement.Escape(cname) + "</SVCURRENTCOMPANY>" + Convert.ToChar(13);
        xml += "</STATICVARIABLES>" + Convert.ToChar(13);
        xml += "</REQUESTDESC>" + Convert.ToChar(13);
        xml += "<REQUESTDATA>" + Convert.ToChar(13);
        // Goods master rows for CodeNo and year. They are searched by itemname in the stock item
        // loop to find each item's applicablefrom date.
        DataTable hsn_master_item_name = GetsqlGoodsItem(CodeNo, year);
        GstPrintReport gsttrp = new GstPrintReport();
        // Unit table that GetUnitNameByKey uses to turn an item's unit key into a unit name. Both
        // the unit masters and each stock item's BASEUNITS need it.
        DataTable dt_unitstable = gsttrp.getunitsTabel();
        // This check runs after the folder has been created and any old file deleted, so an empty
        // DataSet leaves no output file and the caller gets a message instead of a path. Tables[1]
        // is read two lines below, so the code needs both tables to be present.
        if (ds.Tables.Count < 1)
            return "No Record(s) available.";
        // The receipt table supplies doc_dt, StateName, ctin, doc_num, cname, pos_StateName,
        // ctype, MannualGuid, invid and pos_code. The item table supplies invid, txval, iamt,
        // camt, samt, cessamt, irt, crt, srt, cessrate, desc, hsn_sc, ty and itemunit.
        DataTable dtINVOICE = ds.Tables[0];
        DataTable dtITEMS = ds.Tables[1];

        // Collects each finished message, so the xml string only ever holds one receipt's text at
        // a time before it is cleared at the end of the loop.
        StringBuilder AdvRcvblExpXml = new StringBuilder();
        string bill_date = "", POS = "", party_ctin = "", invoice_no = "", cname_bname = "", pos_state = "", rgtyp = "", evoucher_guid = "";
        Dictionary<string, string> dic_gstin_reg_num;
        string country = "India";
        DataView dvblitems;
        DataTable dtblitems;
        // Each receipt row becomes one self-contained message that carries its own copies of the
        // groups, ledgers, units, stock items and voucher types. A party or item that appears in
        // several receipts is therefore written again in every one of them.
        foreach (DataRow row in dtINVOICE.Rows)//invoice
        {
            // bill_date is used for the DATE and EFFECTIVEDATE of both vouchers and for the
            // journal type's restart-from date.
            bill_date = GetValidDate(row["doc_dt"]);
            // StateName feeds the party ledger's LEDSTATENAME and the receipt's STATENAME and
            // PLACEOFSUPPLY. pos_StateName, read below, is used only for the journal's
            // PLACEOFSUPPLY.
            POS = Convert.ToString(row["StateName"]);
            party_ctin = Convert.ToString(row["ctin"]);
            invoice_no = Convert.ToString(row["doc_num"]);
            cname_bname = Convert.ToString(row["cname"]);
            // A blank or whitespace-only name falls back to the party GSTIN, so the party ledger
            // always has a name when ctin is filled. The escape runs after the fallback so either
            // form is escaped, and the escaped text is used both inside the NAME attribute and in
            // the elements.
            if (cname_bname.Trim() == "")
                cname_bname = party_ctin;
            cname_bname = System.Security.SecurityElement.Escape(cname_bname);
            pos_state = Convert.ToString(row["pos_StateName"]);
            rgtyp = Convert.ToString(row["ctype"]);
            evoucher_guid = Convert.ToString(row["MannualGuid"]);
            // When InvoiceFlag is 0 a new GUID replaces the stored value, so every run gives the
            // receipt different ids. Otherwise the row's MannualGuid is used exactly as stored.
            if (InvoiceFlag == 0)
                evoucher_guid = Guid.NewGuid().ToString();
            // The returned dictionary must hold the key "regtyp". It is read for the party ledger
            // and for both vouchers, and a missing key throws KeyNotFoundException.
            dic_gstin_reg_num = GetGstRegTyp_NatOfSupp(party_ctin, rgtyp);
            // Reset for every row so an overseas receipt doesn't carry its country into the next
            // one.
            country = "India";
            // The comparison trims and lowercases POS, so "Overseas" or " OVERSEAS " both match.
            // The chosen country goes into both COUNTRYNAME and COUNTRYOFRESIDENCE.
            if (POS.Trim().ToLower() == "overseas")
                country = "United Kingdom";
            dvblitems = dtITEMS.DefaultView;
            // The filter is set on the item table's shared DefaultView, and invid is converted to
            // int so the filter compares numbers. ToTable copies only the matching rows into
            // dtblitems. The filter stays on the DefaultView after this, which the unit step below
            // relies on.
            dvblitems.RowFilter = "invid=" + Convert.ToInt32(row["invid"]);
            dtblitems = dvblitems.ToTable();
            xml += "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + Convert.ToChar(13);
            // The parent groups are written before their children within the same message: Sundry
            // Debtors under Current Assets, and Duties & Taxes under Current Liabilities.
            xml += GetXMLGroup("Current Assets", "");
            xml += GetXMLGroup("Sundry Debtors", "Current Assets");
            xml += GetXMLGroup("Current Liabilities", "");
            xml += GetXMLGroup("Duties & Taxes", "Current Liabilities");

            // Takes the company state code as the first two characters of the company GSTIN. After
            // the first receipt, gstin already holds just those two characters, so later passes
            // leave it unchanged. A GSTIN shorter than two characters makes Substring throw, and
            // non-digits make ToInt32 throw FormatException.
            gstin = gstin.Substring(0, 2);
            int p_gstin = Convert.ToInt32(gstin);
            int c_gstin = Convert.ToInt32(Convert.ToString(row["pos_code"]));
            // For example, a company GSTIN starting with 27 gives 27. A pos_code of 29 then
            // creates only the IGST ledger, while a pos_code of 27 creates the CGST and SGST
            // ledgers. Only the ledger masters depend on this comparison.
            if (p_gstin != c_gstin)
                xml += GetXMLedgerICSgst("advrcv", "IGST", "Duties & Taxes", "Integrated Tax");
            else
            {
                xml += GetXMLedgerICSgst("advrcv", "CGST", "Duties & Taxes", "Central Tax");
                xml += GetXMLedgerICSgst("advrcv", "SGST", "Duties & Taxes", "State Tax");
            }
            // The journal below posts the cess of the receipt's items to this ledger.
            xml += GetXMLedgerICSgst("advrcv", "CESS", "Duties & Taxes", "Cess");
            // The party ledger sits under Sundry Debtors with bill-wise tracking switched on. Both
            // vouchers later allocate their amounts to a bill named with invoice_no against this
            // ledger.
            xml += "<LEDGER NAME=\"" + cname_bname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
            xml += "<ADDRESS.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml += "<ADDRESS></ADDRESS>" + Convert.ToChar(13);
            xml += "</ADDRESS.LIST>" + Convert.ToChar(13);
            xml += "<MAILINGNAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml += "<MAILINGNAME>" + cname_bname + "</MAILINGNAME>" + Convert.ToChar(13);
            xml += "</MAILINGNAME.LIST>" + Convert.ToChar(13);
            // This one GUID is shared by the party ledger, the Cash ledger, the units, every stock
            // item and the Receipt voucher type and voucher of this receipt. Only the Journal
            // objects get a suffixed form of it.
            xml += "<GUID>" + evoucher_guid + "</GUID>" + Convert.ToChar(13);
            xml += "<COUNTRYNAME>" + country + "</COUNTRYNAME>" + Convert.ToChar(13);
            xml += "<GSTREGISTRATIONTYPE>" + dic_gstin_reg_num["regtyp"] + "</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
            xml += "<VATDEALERTYPE>" + dic_gstin_reg_num["regtyp"] + "</VATDEALERTYPE>" + Convert.ToChar(13);
            xml += "<PARENT>Sundry Debtors</PARENT>" + Convert.ToChar(13);
            xml += "<ISBILLWISEON>Yes</ISBILLWISEON>" + Convert.ToChar(13); // to track invoice
            xml += "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
            xml += "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
            xml += "<COUNTRYOFRESIDENCE>" + country + "</COUNTRYOFRESIDENCE>" + Convert.ToChar(13);
            xml += "<GSTTYPE/>" + Convert.ToChar(13);
            xml += "<APPROPRIATEFOR/>" + Convert.ToChar(13);
            xml += "<PARTYGSTIN>" + party_ctin + "</PARTYGSTIN>" + Convert.ToChar(13);
            xml += "<GSTNATUREOFSUPPLY/>" + Convert.ToChar(13);
            xml += "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
            xml += "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
            xml += "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
            xml += "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
            xml += "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
            xml += "<LEDSTATENAME>" + POS + "</LEDSTATENAME>" + Convert.ToChar(13);
            xml += "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
            xml += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml += "<NAME>" + cname_bname + "</NAME>" + Convert.ToChar(13);
            xml += "</NAME.LIST>" + Convert.ToChar(13);
            xml += "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            xml += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += "</LEDGER>" + Convert.ToChar(13);

            // The Cash ledger under Cash-in-hand is the receiving side of every receipt voucher
            // written here.
            xml += "<LEDGER NAME=\"Cash\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            xml += "<GUID>" + evoucher_guid + "</GUID>" + Convert.ToChar(13);
            xml += "<PRICELEVEL>Selling Price</PRICELEVEL>" + Convert.ToChar(13);
            xml += "<PARENT>Cash-in-hand</PARENT>" + Convert.ToChar(13);
            xml += "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
            xml += "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
            xml += "<GSTTYPE/>" + Convert.ToChar(13);
            xml += "<APPROPRIATEFOR/>" + Convert.ToChar(13);
            xml += "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
            xml += "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
            xml += "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
            xml += "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
            xml += "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
            xml += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml += "<NAME>Cash</NAME>" + Convert.ToChar(13);
            xml += "</NAME.LIST>" + Convert.ToChar(13);
            xml += "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            xml += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += "</LEDGER>" + Convert.ToChar(13);
            // Per-receipt totals over the filtered items, where each filter skips null cells.
            // bill_amount is the gross advance. For example, txval 1000 and iamt 180 with the
            // other amounts empty give ival 1000 and bill_amount 1180.
            decimal ival = GetValidDecimal(dtblitems.Compute("sum(txval)", "txval is not null"));
            decimal tiamt = GetValidDecimal(dtblitems.Compute("sum(iamt)", "iamt is not null"));
            decimal tcamt = GetValidDecimal(dtblitems.Compute("sum(camt)", "camt is not null"));
            decimal tsamt = GetValidDecimal(dtblitems.Compute("sum(samt)", "samt is not null"));
            decimal tcessamt = GetValidDecimal(dtblitems.Compute("sum(cessamt)", "cessamt is not null"));
            decimal bill_amount = ival + tiamt + tcamt + tsamt + tcessamt;

            // Because the DefaultView still carries the invid filter set above, ToTable(true,
            // "itemunit") yields one row per distinct unit among this receipt's items only, not
            // the whole item table.
            DataView itemunitdw = dtITEMS.DefaultView;
            DataTable itemunitdr = itemunitdw.ToTable(true, "itemunit");
            foreach (DataRow itemunitrw in itemunitdr.Rows)
            {
                string itemunit = Convert.ToString(itemunitrw["itemunit"]);
                // Rows with an empty unit key are skipped. If GetUnitNameByKey finds no name, a
                // UNIT with an empty name and an empty GSTREPUOM is still written.
                if (itemunit != "")
                {
                    string Simpleunit = GetUnitNameByKey(itemunit, dt_unitstable);
                    // GSTREPUOM joins the key and the looked-up name. For example, key K with name
                    // N gives "K-N", and an empty name gives an empty string.
                    string Compoundunit = Simpleunit != "" ? itemunit + "-" + Simpleunit : "";
                    xml += "<UNIT NAME=\"" + Simpleunit + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                    xml += "<NAME>" + Simpleunit + "</NAME>" + Convert.ToChar(13);
                    xml += "<GUID>" + evoucher_guid + "</GUID>" + Convert.ToChar(13);
                    xml += "<GSTREPUOM>" + Compoundunit + "</GSTREPUOM>" + Convert.ToChar(13);
                    xml += "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
                    xml += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
                    xml += "<ISGSTEXCLUDED>No</ISGSTEXCLUDED>" + Convert.ToChar(13);
                    xml += "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + Convert.ToChar(13);
                    xml += "<ALTERID> 3617</ALTERID>" + Convert.ToChar(13);
                    xml += "</UNIT>" + Convert.ToChar(13);
                }
            }

            // One STOCKITEM is written per item row, so two rows with the same desc produce the
            // same-named stock item twice in one message.
            foreach (DataRow item in dtblitems.Rows)
            {
                string itemname = Convert.ToString(item["desc"]);
                string itemcode = Convert.ToString(item["hsn_sc"]);
                string ty = Convert.ToString(item["ty"]);
                // Only "s", in either case, maps to Services, and any other non-empty value maps
                // to Goods. An empty ty stays empty and leaves GSTTYPEOFSUPPLY empty.
                if (ty != "")
                    ty = ty.ToLower() == "s" ? "Services" : "Goods";
                decimal igst = GetValidDecimal(item["irt"], true);
                decimal cgst = GetValidDecimal(item["crt"], true);
                decimal sgst = GetValidDecimal(item["srt"], true);
                decimal cessrate = GetValidDecimal(item["cessrate"], true);
                // Normalizes the rates so the master lists all three heads. irt 18 gives cgst 9,
                // sgst 9 and igst 18. irt 0 with crt 9 and srt 9 gives igst 18. These normalized
                // values are local to this loop, and the voucher loops read the raw rates again.
                if (igst > 0)
                {
                    cgst = igst / 2;
                    sgst = igst / 2;
                }
                else
                   igst = cgst + sgst;

                // The search uses the raw desc, before any name is made up or escaped. Doubling
                // single quotes keeps a description containing an apostrophe from breaking the
                // filter expression, and isnull lets a master row with a null name match an empty
                // desc. When several rows match, the first one supplies the date.
                DataRow[] drs = hsn_master_item_name.Select("isnull(itemname,'')='" + itemname.Replace("'", "''") + "'");
                // This fixed string is kept when no master row matches.
                string effectfrom1 = "20170701";
                if (drs.Length > 0)
                    effectfrom1 = GetValidDate(drs[0]["applicablefrom"]);

                string Simpleunit1 = "";
                string itemunit = Convert.ToString(item["itemunit"]);
                if (itemunit != "")
                {
                    // The looked-up unit name goes into BASEUNITS. The made-up item name below
                    // uses the raw unit key instead.
                    Simpleunit1 = GetUnitNameByKey(itemunit, dt_unitstable);
                    string Compoundunit = Simpleunit1 != "" ? itemunit + "-" + Simpleunit1 : "";
                }

                // A missing description is replaced by hsn_sc, the unit key and the whole-number
                // IGST rate. For example, 1001, KGS and 18 give "1001KGS18". A description of
                // "Others" or "other" gets the same suffix, giving "OthersKGS18". Trim and
                // lowercase are used only for the comparison, so the original text is kept. The
                // receipt's advance tax loop builds the name the same way.
                if (itemname == "")
                    itemname = itemcode + itemunit + igst.ToString("0");
                else if (itemname.Trim().ToLower() == "others" || itemname.Trim().ToLower() == "other")
                    itemname = itemname + itemunit + igst.ToString("0");
                // The name is escaped after it is composed, and that escaped form is used in the
                // NAME attribute and the HSN and NAME elements.
                itemname = System.Security.SecurityElement.Escape(itemname);

                xml += "<STOCKITEM NAME=\"" + itemname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                xml += "<GUID>" + evoucher_guid + "</GUID>" + Convert.ToChar(13);
                xml += "<PARENT></PARENT>" + Convert.ToChar(13);
                xml += "<CATEGORY/>" + Convert.ToChar(13);
                xml += "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                xml += "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
                xml += "<GSTTYPEOFSUPPLY>" + ty + "</GSTTYPEOFSUPPLY>" + Convert.ToChar(13);
                xml += "<VATAPPLICABLE>&#4; Not Applicable</VATAPPLICABLE>" + Convert.ToChar(13);
                xml += "<COSTINGMETHOD>Avg. Cost</COSTINGMETHOD>" + Convert.ToChar(13);
                xml += "<VALUATIONMETHOD>Avg. Price</VALUATIONMETHOD>" + Convert.ToChar(13);
                xml += "<BASEUNITS>" + Simpleunit1 + "</BASEUNITS>" + Convert.ToChar(13);
                xml += "<ADDITIONALUNITS/>" + Convert.ToChar(13);
                xml += "<EXCISEITEMCLASSIFICATION/>" + Convert.ToChar(13);
                xml += "<GSTDETAILS.LIST>" + Convert.ToChar(13);
                // effectfrom1 is the master row's applicablefrom as formatted by GetValidDate, or
                // the fixed default when nothing matched.
                xml += "<APPLICABLEFROM>" + effectfrom1 + "</APPLICABLEFROM>" + Convert.ToChar(13);
                xml += "<CALCULATIONTYPE>On Value</CALCULATIONTYPE>" + Convert.ToChar(13);
                xml += "<HSNCODE>" + itemcode + "</HSNCODE>" + Convert.ToChar(13);
                xml += "<HSNMASTERNAME/>" + Convert.ToChar(13);
                xml += "<HSN>" + itemname + "</HSN>" + Convert.ToChar(13);
                xml += "<TAXABILITY>Taxable</TAXABILITY>" + Convert.ToChar(13);
                xml += "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + Convert.ToChar(13);
                xml += "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + Convert.ToChar(13);
                xml += "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + Convert.ToChar(13);
                xml += "<INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + Convert.ToChar(13);
                xml += "<STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<STATENAME> Any</STATENAME>" + Convert.ToChar(13);
                // All three rate heads are written with the normalized rates, whichever kind of
                // supply the item is.
                xml += "<RATEDETAILS.LIST>" + Convert.ToChar(13);    // cgst
                xml += "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml += "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml += "<GSTRATE> " + cgst + "</GSTRATE>" + Convert.ToChar(13);
                xml += "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<RATEDETAILS.LIST>" + Convert.ToChar(13);         //sgst
                xml += "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml += "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml += "<GSTRATE> " + sgst + "</GSTRATE>" + Convert.ToChar(13);
                xml += "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<RATEDETAILS.LIST>" + Convert.ToChar(13);    //igst
                xml += "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml += "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml += "<GSTRATE> " + igst + "</GSTRATE>" + Convert.ToChar(13);
                xml += "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<RATEDETAILS.LIST>" + Convert.ToChar(13);     //cess
                xml += "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml += "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml += "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<RATEDETAILS.LIST>" + Convert.ToChar(13);     //cesson qnty
                xml += "<GSTRATEDUTYHEAD>Cess on Qty</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml += "<GSTRATEVALUATIONTYPE>Based on Quantity</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml += "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<GSTSLABRATES.LIST>        </GSTSLABRATES.LIST>" + Convert.ToChar(13);
                xml += "</STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<TEMPGSTDETAILSLABRATES.LIST>       </TEMPGSTDETAILSLABRATES.LIST>" + Convert.ToChar(13);
                xml += "</GSTDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                xml += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                xml += "<NAME>" + itemname + "</NAME>" + Convert.ToChar(13);
                xml += "</NAME.LIST>" + Convert.ToChar(13);
                xml += "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
                xml += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
                // Each stock item gets a single batch allocation to Main Location and Primary
                // Batch with empty opening values.
                xml += "<BATCHALLOCATIONS.LIST>" + Convert.ToChar(13);
                xml += "<GODOWNNAME>Main Location</GODOWNNAME>" + Convert.ToChar(13);
                xml += "<BATCHNAME>Primary Batch</BATCHNAME>" + Convert.ToChar(13);
                xml += "<OPENINGBALANCE></OPENINGBALANCE>" + Convert.ToChar(13);
                xml += "<OPENINGVALUE></OPENINGVALUE>" + Convert.ToChar(13);
                xml += "<OPENINGRATE></OPENINGRATE>" + Convert.ToChar(13);
                xml += "</BATCHALLOCATIONS.LIST>" + Convert.ToChar(13);
                xml += "</STOCKITEM>" + Convert.ToChar(13);
            }
            // The Receipt voucher type master is written again in every message and carries this
            // receipt's GUID.
            xml += "<VOUCHERTYPE NAME=\"Receipt\" RESERVEDNAME=\"Receipt\">" + Convert.ToChar(13);
            xml += "<GUID>" + evoucher_guid + "</GUID>" + Convert.ToChar(13);
            xml += "<PARENT>Receipt</PARENT>" + Convert.ToChar(13);
            xml += "<MAILINGNAME>Rcpt</MAILINGNAME>" + Convert.ToChar(13);
            xml += "<TAXUNITNAME>&#4; Primary</TAXUNITNAME>" + Convert.ToChar(13);
            xml += "<NUMBERINGMETHOD>Automatic</NUMBERINGMETHOD>" + Convert.ToChar(13);
            xml += "<EXCISEUNITNAME>&#4; Primary</EXCISEUNITNAME>" + Convert.ToChar(13);
            xml += "<CONTRACONTRA/>" + Convert.ToChar(13);
            xml += "<PAYMENTCONTRA/>" + Convert.ToChar(13);
            xml += "<RECEIPTCONTRA/>" + Convert.ToChar(13);
            xml += "<JOURNALCONTRA/>" + Convert.ToChar(13);
            xml += "<CNOTECONTRA/>" + Convert.ToChar(13);
            xml += "<DNOTECONTRA/>" + Convert.ToChar(13);
            xml += "<SALESCONTRA/>" + Convert.ToChar(13);
            xml += "<PURCHASECONTRA/>" + Convert.ToChar(13);
            xml += "<CREDITCSTCTR/>" + Convert.ToChar(13);
            xml += "<DEBITCSTCTR/>" + Convert.ToChar(13);
            xml += "<PREVIOUSPURCHASE/>" + Convert.ToChar(13);
            xml += "<PREVIOUSSALES/>" + Convert.ToChar(13);
            xml += "<PREVIOUSGODOWN/>" + Convert.ToChar(13) + "<PREVNARRATION>Advance against order.</PREVNARRATION>" + Convert.ToChar(13);
            xml += "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
            xml += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            xml += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
            xml += "<PREVENTDUPLICATES>No</PREVENTDUPLICATES>" + Convert.ToChar(13);
            xml += "<PREFILLZERO>No</PREFILLZERO>" + Convert.ToChar(13);
            xml += "<PRINTAFTERSAVE>No</PRINTAFTERSAVE>" + Convert.ToChar(13);
            xml += "<FORMALRECEIPT>No</FORMALRECEIPT>" + Convert.ToChar(13);
            xml += "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            xml += "<ASMFGJRNL>No</ASMFGJRNL>" + Convert.ToChar(13);
            xml += "<EFFECTIVEDATE>No</EFFECTIVEDATE>" + Convert.ToChar(13);
            xml += "<COMMONNARRATION>Yes</COMMONNARRATION>" + Convert.ToChar(13);
            xml += "<MULTINARRATION>No</MULTINARRATION>" + Convert.ToChar(13);
            xml += "<ISTAXINVOICE>No</ISTAXINVOICE>" + Convert.ToChar(13);
            xml += "<USEFORPOSINVOICE>No</USEFORPOSINVOICE>" + Convert.ToChar(13);
            xml += "<USEFOREXCISETRADERINVOICE>No</USEFOREXCISETRADERINVOICE>" + Convert.ToChar(13);
            xml += "<USEFOREXCISE>No</USEFOREXCISE>" + Convert.ToChar(13);
            xml += "<USEFORJOBWORK>No</USEFORJOBWORK>" + Convert.ToChar(13);
            xml += "<ISFORJOBWORKIN>No</ISFORJOBWORKIN>" + Convert.ToChar(13);
            xml += "<ALLOWCONSUMPTION>No</ALLOWCONSUMPTION>" + Convert.ToChar(13);
            xml += "<USEFOREXCISEGOODS>No</USEFOREXCISEGOODS>" + Convert.ToChar(13);
            xml += "<USEFOREXCISESUPPLEMENTARY>No</USEFOREXCISESUPPLEMENTARY>" + Convert.ToChar(13);
            xml += "<ISDEFAULTALLOCENABLED>No</ISDEFAULTALLOCENABLED>" + Convert.ToChar(13);
            xml += "<SORTPOSITION> 30</SORTPOSITION>" + Convert.ToChar(13);
            xml += "<ALTERID> 2990</ALTERID>" + Convert.ToChar(13);
            xml += "<BEGINNINGNUMBER> 1</BEGINNINGNUMBER>" + Convert.ToChar(13);
            xml += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml += "<NAME>Receipt</NAME>" + Convert.ToChar(13);
            xml += "</NAME.LIST>" + Convert.ToChar(13);
            xml += "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            xml += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += "</VOUCHERTYPE>" + Convert.ToChar(13);
            // REMOTEID is the GUID, and VCHKEY is the GUID followed by ":00000010". The journal
            // voucher uses the suffixed GUID with a different key suffix, so the two vouchers of
            // one receipt don't share ids.
            xml += "<VOUCHER REMOTEID=\"" + evoucher_guid + "\" VCHKEY=\"" + evoucher_guid + ":00000010\" VCHTYPE=\"Receipt\" ACTION=\"Create\" OBJVIEW=\"Accounting Voucher View\">" + Convert.ToChar(13);
            xml += "<ADDRESS.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml += "<ADDRESS></ADDRESS>" + Convert.ToChar(13);
            xml += "</ADDRESS.LIST>" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            // The voucher number is the raw doc_num, and the same value names the bill allocations
            // in both vouchers.
            xml += "<DATE>" + bill_date + "</DATE>" + Convert.ToChar(13);
            xml += "<GUID>" + evoucher_guid + "</GUID>" + Convert.ToChar(13);
            xml += "<STATENAME>" + POS + "</STATENAME>" + Convert.ToChar(13);
            xml += "<GSTREGISTRATIONTYPE>" + dic_gstin_reg_num["regtyp"] + "</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
            xml += "<PARTYGSTIN>" + party_ctin + "</PARTYGSTIN>" + Convert.ToChar(13);
            xml += "<PARTYNAME>" + cname_bname + "</PARTYNAME>" + Convert.ToChar(13);
            xml += "<VOUCHERTYPENAME>Receipt</VOUCHERTYPENAME>" + Convert.ToChar(13);
            xml += "<VOUCHERNUMBER>" + invoice_no + "</VOUCHERNUMBER>" + Convert.ToChar(13);
            xml += "<PARTYLEDGERNAME>" + cname_bname + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
            xml += "<CSTFORMISSUETYPE/>" + Convert.ToChar(13);
            xml += "<CSTFORMRECVTYPE/>" + Convert.ToChar(13);
            xml += "<FBTPAYMENTTYPE>Default</FBTPAYMENTTYPE>" + Convert.ToChar(13);
            // Marks this voucher as an advance receipt. The journal below uses Increase of Tax
            // Liability instead.
            xml += "<TAXADJUSTMENT>Advance Receipt</TAXADJUSTMENT>" + Convert.ToChar(13);
            xml += "<PERSISTEDVIEW>Accounting Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);
            xml += "<PLACEOFSUPPLY>" + POS + "</PLACEOFSUPPLY>" + Convert.ToChar(13);
            xml += "<VCHGSTCLASS/>" + Convert.ToChar(13);
            xml += "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);
            xml += "<ISMSTFROMSYNC>No</ISMSTFROMSYNC>" + Convert.ToChar(13);
            xml += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            xml += "<AUDITED>No</AUDITED>" + Convert.ToChar(13);
            xml += "<FORJOBCOSTING>No</FORJOBCOSTING>" + Convert.ToChar(13);
            xml += "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            xml += "<EFFECTIVEDATE>" + bill_date + "</EFFECTIVEDATE>" + Convert.ToChar(13);
            // The party entry carries the gross as a positive amount with ISDEEMEDPOSITIVE No. The
            // Cash entry below carries its negation with Yes, so 1180 and -1180 balance.
            xml += "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            xml += "<LEDGERNAME>" + cname_bname + "</LEDGERNAME>" + Convert.ToChar(13);
            xml += "<GSTCLASS/>" + Convert.ToChar(13);
            xml += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            xml += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            xml += "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
            xml += "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
            xml += "<AMOUNT>" + bill_amount + "</AMOUNT>" + Convert.ToChar(13);
            // The whole gross is allocated to the bill named invoice_no with bill type Agst Ref.
            xml += "<BILLALLOCATIONS.LIST>" + Convert.ToChar(13);
            xml += "<NAME>" + invoice_no + "</NAME>" + Convert.ToChar(13);
            xml += "<BILLTYPE>Agst Ref</BILLTYPE>" + Convert.ToChar(13);
            xml += "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + Convert.ToChar(13);
            xml += "<AMOUNT>" + bill_amount + "</AMOUNT>" + Convert.ToChar(13);
            xml += "</BILLALLOCATIONS.LIST>" + Convert.ToChar(13);

            // Advance tax details are nested inside the party entry, one block per item row of
            // this receipt.
            foreach (DataRow item in dtblitems.Rows)
            {
                string itemcode = Convert.ToString(item["hsn_sc"]);
                string itemname = Convert.ToString(item["desc"]);
                string Simpleunit = Convert.ToString(item["itemunit"]);
                decimal txval = GetValidDecimal(item["txval"]);
                decimal iamt = GetValidDecimal(item["iamt"]);
                decimal camt = GetValidDecimal(item["camt"]);
                decimal samt = GetValidDecimal(item["samt"]);
                decimal cessamt = GetValidDecimal(item["cessamt"]);
                // The per-item gross. For example, txval 1000 and iamt 180 give AMOUNT 1000 and
                // ADVANCEAMOUNT 1180.
                decimal billamt = txval + iamt + camt + samt + cessamt;
                decimal igst = GetValidDecimal(item["irt"], true);
                decimal cgst = GetValidDecimal(item["crt"], true);
                decimal sgst = GetValidDecimal(item["srt"], true);
                decimal cessrate = GetValidDecimal(item["cessrate"], true);
                // gstrate minus cessrate equals irt plus crt plus srt, using the raw rates. irt 18
                // gives 18, and crt 9 with srt 9 gives 18, the same digits the stock item loop
                // used. In those cases STOCKITEMNAME names the stock item written above.
                decimal gstrate = igst + cgst + sgst + cessrate;
                if (itemname == "")
                    itemname = itemcode + Simpleunit + (gstrate - cessrate).ToString("0");
                else if (itemname.Trim().ToLower() == "others" || itemname.Trim().ToLower() == "other")
                    itemname = itemname + Simpleunit + (gstrate - cessrate).ToString("0");
                itemname = System.Security.SecurityElement.Escape(itemname);
                xml += "<ADVANCETAXDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<STOCKITEMNAME>" + itemname + "</STOCKITEMNAME>" + Convert.ToChar(13);
                xml += "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + Convert.ToChar(13);
                xml += "<AMOUNT>" + txval + "</AMOUNT>" + Convert.ToChar(13);
                xml += "<ADVANCEAMOUNT>" + billamt + "</ADVANCEAMOUNT>" + Convert.ToChar(13);
                // This branch reads the raw irt. A positive irt writes one Integrated Tax detail.
                // Otherwise Central Tax and State Tax details are written with the raw crt and srt
                // and with camt and samt.
                if (igst > 0)
                {
                    xml += "<TAXDETAILS.LIST>" + Convert.ToChar(13);
                    xml += "<TAXTYPE>Integrated Tax</TAXTYPE>" + Convert.ToChar(13);
                    xml += "<TAXRATE> " + igst + "</TAXRATE>" + Convert.ToChar(13);
                    xml += "<AMOUNT>" + iamt + "</AMOUNT>" + Convert.ToChar(13);
                    xml += "</TAXDETAILS.LIST>" + Convert.ToChar(13);
                }
                else
                {
                    xml += "<TAXDETAILS.LIST>" + Convert.ToChar(13);
                    xml += "<TAXTYPE>Central Tax</TAXTYPE>" + Convert.ToChar(13);
                    xml += "<TAXRATE> " + cgst + "</TAXRATE>" + Convert.ToChar(13);
                    xml += "<AMOUNT>" + camt + "</AMOUNT>" + Convert.ToChar(13);
                    xml += "</TAXDETAILS.LIST>" + Convert.ToChar(13);
                    xml += "<TAXDETAILS.LIST>" + Convert.ToChar(13);
                    xml += "<TAXTYPE>State Tax</TAXTYPE>" + Convert.ToChar(13);
                    xml += "<TAXRATE> " + sgst + "</TAXRATE>" + Convert.ToChar(13);
                    xml += "<AMOUNT>" + samt + "</AMOUNT>" + Convert.ToChar(13);
                    xml += "</TAXDETAILS.LIST>" + Convert.ToChar(13);
                }
                // The Cess detail is always written, but its AMOUNT appears only when cessamt is
                // above zero. The Cess on Qty detail is always written empty.
                xml += "<TAXDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<TAXTYPE>Cess</TAXTYPE>" + Convert.ToChar(13);
                if (cessamt > 0)
                    xml += "<AMOUNT>" + cessamt + "</AMOUNT>" + Convert.ToChar(13);
                xml += "</TAXDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<TAXDETAILS.LIST>" + Convert.ToChar(13);
                xml += "<TAXTYPE>Cess on Qty</TAXTYPE>" + Convert.ToChar(13);
                xml += "</TAXDETAILS.LIST>" + Convert.ToChar(13);
                xml += "</ADVANCETAXDETAILS.LIST>" + Convert.ToChar(13);
            }
            xml += "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
            xml += "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            xml += "<LEDGERNAME>Cash</LEDGERNAME>" + Convert.ToChar(13);   //Cash
            xml += "<GSTCLASS/>" + Convert.ToChar(13);
            xml += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            xml += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            xml += "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
            xml += "<ISLASTDEEMEDPOSITIVE>Yes</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
            // The Cash line is the negated gross, so the two receipt lines add up to zero.
            xml += "<AMOUNT>" + (bill_amount)*-1 + "</AMOUNT>" + Convert.ToChar(13);
            xml += "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
            xml += "</VOUCHER>" + Convert.ToChar(13);

            xml += "<VOUCHERTYPE NAME=\"Journal\" RESERVEDNAME=\"Journal\">" + Convert.ToChar(13);
            // Suffixing the GUID with "-0000000a" gives the Journal voucher type and voucher ids
            // of their own, separate from the Receipt objects that share the plain GUID.
            xml += "<GUID>" + evoucher_guid + "-0000000a</GUID>" + Convert.ToChar(13);
            xml += "<PARENT>Journal</PARENT>" + Convert.ToChar(13);
            xml += "<MAILINGNAME>Jrnl</MAILINGNAME>" + Convert.ToChar(13);
            xml += "<TAXUNITNAME>&#4; Primary</TAXUNITNAME>" + Convert.ToChar(13);
            xml += "<NUMBERINGMETHOD>Automatic</NUMBERINGMETHOD>" + Convert.ToChar(13);
            xml += "<EXCISEUNITNAME>&#4; Primary</EXCISEUNITNAME>" + Convert.ToChar(13);
            xml += "<CONTRACONTRA/>" + Convert.ToChar(13);
            xml += "<PAYMENTCONTRA/>" + Convert.ToChar(13);
            xml += "<RECEIPTCONTRA/>" + Convert.ToChar(13);
            xml += "<JOURNALCONTRA/>" + Convert.ToChar(13);
            xml += "<CNOTECONTRA/>" + Convert.ToChar(13);
            xml += "<DNOTECONTRA/>" + Convert.ToChar(13);
            xml += "<SALESCONTRA/>" + Convert.ToChar(13);
            xml += "<PURCHASECONTRA/>" + Convert.ToChar(13);
            xml += "<CREDITCSTCTR/>" + Convert.ToChar(13);
            xml += "<DEBITCSTCTR/>" + Convert.ToChar(13);
            xml += "<PREVIOUSPURCHASE/>" + Convert.ToChar(13);
            xml += "<PREVIOUSSALES/>" + Convert.ToChar(13);
            xml += "<PREVIOUSGODOWN/>" + Convert.ToChar(13);
            xml += "<PREVNARRATION>GST Accounting Expense</PREVNARRATION>" + Convert.ToChar(13);
            xml += "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
            xml += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            xml += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
            xml += "<PREVENTDUPLICATES>No</PREVENTDUPLICATES>" + Convert.ToChar(13);
            xml += "<PREFILLZERO>No</PREFILLZERO>" + Convert.ToChar(13);
            xml += "<PRINTAFTERSAVE>No</PRINTAFTERSAVE>" + Convert.ToChar(13);
            xml += "<FORMALRECEIPT>No</FORMALRECEIPT>" + Convert.ToChar(13);
            xml += "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            xml += "<ASMFGJRNL>No</ASMFGJRNL>" + Convert.ToChar(13);
            xml += "<EFFECTIVEDATE>No</EFFECTIVEDATE>" + Convert.ToChar(13);
            xml += "<COMMONNARRATION>Yes</COMMONNARRATION>" + Convert.ToChar(13);
            xml += "<MULTINARRATION>No</MULTINARRATION>" + Convert.ToChar(13);
            xml += "<ISTAXINVOICE>No</ISTAXINVOICE>" + Convert.ToChar(13);
            xml += "<USEFORPOSINVOICE>No</USEFORPOSINVOICE>" + Convert.ToChar(13);
            xml += "<USEFOREXCISETRADERINVOICE>No</USEFOREXCISETRADERINVOICE>" + Convert.ToChar(13);
            xml += "<USEFOREXCISE>No</USEFOREXCISE>" + Convert.ToChar(13);
            xml += "<USEFORJOBWORK>No</USEFORJOBWORK>" + Convert.ToChar(13);
            xml += "<ISFORJOBWORKIN>No</ISFORJOBWORKIN>" + Convert.ToChar(13);
            xml += "<ALLOWCONSUMPTION>No</ALLOWCONSUMPTION>" + Convert.ToChar(13);
            xml += "<USEFOREXCISEGOODS>No</USEFOREXCISEGOODS>" + Convert.ToChar(13);
            xml += " <USEFOREXCISESUPPLEMENTARY>No</USEFOREXCISESUPPLEMENTARY>" + Convert.ToChar(13);
            xml += "<ISDEFAULTALLOCENABLED>No</ISDEFAULTALLOCENABLED>" + Convert.ToChar(13);
            xml += "<SORTPOSITION> 40</SORTPOSITION>" + Convert.ToChar(13);
            xml += "<ALTERID> 2991</ALTERID>" + Convert.ToChar(13);
            xml += "<BEGINNINGNUMBER> 1</BEGINNINGNUMBER>" + Convert.ToChar(13);
            xml += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml += "<NAME>Journal</NAME>" + Convert.ToChar(13);
            xml += "</NAME.LIST>" + Convert.ToChar(13);
            xml += "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            xml += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml += " <AUDITDETAILS.LIST>      </AUDITDETAILS.LIST>" + Convert.ToChar(13);
            xml += "<EXCISETARIFFDETAILS.LIST>      </EXCISETARIFFDETAILS.LIST>" + Convert.ToChar(13);
            xml += "<PREFIXLIST.LIST>      </PREFIXLIST.LIST>" + Convert.ToChar(13);
            xml += "<SUFFIXLIST.LIST>      </SUFFIXLIST.LIST>" + Convert.ToChar(13);
            xml += " <RESTARTFROMLIST.LIST>" + Convert.ToChar(13);
            // The restart-from date is the receipt's bill_date.
            xml += "<DATE>" + bill_date + "</DATE>" + Convert.ToChar(13);
            xml += "<RESTARTFROM>Yearly</RESTARTFROM>" + Convert.ToChar(13);
            xml += "<PERIODBEGINNIGNUM> 1</PERIODBEGINNIGNUM>" + Convert.ToChar(13);
            xml += "<LASTNUMBERLIST.LIST>       </LASTNUMBERLIST.LIST>" + Convert.ToChar(13);
            xml += "</RESTARTFROMLIST.LIST>" + Convert.ToChar(13);
            xml += "<VOUCHERCLASSLIST.LIST>      </VOUCHERCLASSLIST.LIST>" + Convert.ToChar(13);
            xml += "<PRODUCTCODEDETAILS.LIST>      </PRODUCTCODEDETAILS.LIST>" + Convert.ToChar(13);
            xml += "</VOUCHERTYPE>" + Convert.ToChar(13);
            // The journal's VCHKEY is the suffixed GUID followed by ":00000008".
            xml += "<VOUCHER REMOTEID=\"" + evoucher_guid + "-0000000a\" VCHKEY=\"" + evoucher_guid + "-0000000a:00000008\" VCHTYPE=\"Journal\" ACTION=\"Create\" OBJVIEW=\"Accounting Voucher View\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            xml += "<DATE>" + bill_date + "</DATE>" + Convert.ToChar(13);
            xml += " <GUID>" + evoucher_guid + "-0000000a</GUID>" + Convert.ToChar(13);
            xml += "<GSTREGISTRATIONTYPE>" + dic_gstin_reg_num["regtyp"] + "</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
            xml += " <PARTYGSTIN>" + party_ctin + "</PARTYGSTIN>" + Convert.ToChar(13);
            xml += "<PARTYNAME>" + cname_bname + "</PARTYNAME>" + Convert.ToChar(13);
            xml += "<VOUCHERTYPENAME>Journal</VOUCHERTYPENAME>" + Convert.ToChar(13);
            xml += "<VOUCHERNUMBER>" + invoice_no + "</VOUCHERNUMBER>" + Convert.ToChar(13);
            xml += " <PARTYLEDGERNAME>" + cname_bname + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
            xml += " <STATPAYMENTTYPE>GST</STATPAYMENTTYPE>" + Convert.ToChar(13);
            xml += " <CSTFORMISSUETYPE/>" + Convert.ToChar(13);
            xml += "<CSTFORMRECVTYPE/>" + Convert.ToChar(13);
            xml += "<FBTPAYMENTTYPE>Default</FBTPAYMENTTYPE>" + Convert.ToChar(13);
            // The journal raises the tax liability on account of the advance receipt. Its
            // PLACEOFSUPPLY takes pos_StateName, while the receipt voucher used StateName.
            xml += "<TAXADJUSTMENT>Increase of Tax Liability</TAXADJUSTMENT>" + Convert.ToChar(13);
            xml += "<PERSISTEDVIEW>Accounting Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);
            xml += "<GSTADDITIONALDETAILS>On Account of Advance Receipts</GSTADDITIONALDETAILS>" + Convert.ToChar(13);
            xml += "<PLACEOFSUPPLY>" + pos_state + "</PLACEOFSUPPLY>" + Convert.ToChar(13);
            xml += "<VCHGSTCLASS/>" + Convert.ToChar(13);
            xml += "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);
            xml += "<ISMSTFROMSYNC>No</ISMSTFROMSYNC>" + Convert.ToChar(13);
            xml += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            xml += "<AUDITED>No</AUDITED>" + Convert.ToChar(13);
            xml += "<FORJOBCOSTING>No</FORJOBCOSTING>" + Convert.ToChar(13);
            xml += "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            xml += "<EFFECTIVEDATE>" + bill_date + "</EFFECTIVEDATE>" + Convert.ToChar(13);
            xml += "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            xml += "<LEDGERNAME>" + cname_bname + "</LEDGERNAME>" + Convert.ToChar(13);
            xml += "<GSTCLASS/>" + Convert.ToChar(13);
            xml += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            xml += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            xml += "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
            xml += "<ISLASTDEEMEDPOSITIVE>Yes</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml += "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
            // The party line in the journal carries only the tax portion, negated. For example,
            // 1180 - 1000 = 180 gives -180. That portion includes cess as well, which the CESS
            // lines below post.
            xml += "<AMOUNT>" + (bill_amount - ival) * -1 + "</AMOUNT>" + Convert.ToChar(13);
            // VATEXPAMOUNT repeats the party line's negated tax portion.
            xml += "<VATEXPAMOUNT>" + (bill_amount - ival) * -1 + "</VATEXPAMOUNT>" + Convert.ToChar(13);
            xml += "<SERVICETAXDETAILS.LIST>       </SERVICETAXDETAILS.LIST>" + Convert.ToChar(13);
            xml += "<BANKALLOCATIONS.LIST>       </BANKALLOCATIONS.LIST>" + Convert.ToChar(13);
            xml += "<BILLALLOCATIONS.LIST>" + Convert.ToChar(13);
            xml += "<NAME>" + invoice_no + "</NAME>" + Convert.ToChar(13);
            // The same bill name as the receipt, but with bill type Advance and only the negated
            // tax portion rather than the gross.
            xml += "<BILLTYPE>Advance</BILLTYPE>" + Convert.ToChar(13);
            xml += "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + Convert.ToChar(13);
            xml += "<AMOUNT>" + (bill_amount - ival) * -1 + "</AMOUNT>" + Convert.ToChar(13);
            xml += "<INTERESTCOLLECTION.LIST>        </INTERESTCOLLECTION.LIST>" + Convert.ToChar(13);
            xml += "<STBILLCATEGORIES.LIST>        </STBILLCATEGORIES.LIST>" + Convert.ToChar(13);
            xml += "</BILLALLOCATIONS.LIST>" + Convert.ToChar(13);
            xml += "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);

            foreach (DataRow item in dtblitems.Rows)
            {
                // itemrate holds the item's taxable value txval, not a rate. It is written as the
                // GSTASSESSABLEVALUE of each tax line.
                decimal itemrate = GetValidDecimal(item["txval"]);
                decimal iamt = GetValidDecimal(item["iamt"]);
                decimal camt = GetValidDecimal(item["camt"]);
                decimal samt = GetValidDecimal(item["samt"]);
                decimal cessamt = GetValidDecimal(item["cessamt"]);
                decimal igst = GetValidDecimal(item["irt"], true);
                decimal cgst = GetValidDecimal(item["crt"], true);
                decimal sgst = GetValidDecimal(item["srt"], true);
                decimal cessrate = GetValidDecimal(item["cessrate"], true);
                // There is one tax ledger line per item, chosen by that item's raw irt. Integrated
                // items post iamt to IGST; the others post camt to CGST and samt to SGST, each
                // with the taxable value as the assessable value. An item with cess also posts
                // cessamt to CESS, so the lines add up to the party line.
                if (igst > 0)
                {
                    xml += "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    xml += "<LEDGERNAME>IGST</LEDGERNAME>" + Convert.ToChar(13);
                    xml += "<GSTCLASS/>" + Convert.ToChar(13);
                    xml += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xml += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xml += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xml += "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    xml += "<GSTTAXRATE> " + igst + "</GSTTAXRATE>" + Convert.ToChar(13);
                    // For example, txval 1000 at irt 18 with iamt 180 posts 180 to IGST. The party
                    // line above carries -180, so the journal balances.
                    xml += "<AMOUNT>" + iamt + "</AMOUNT>" + Convert.ToChar(13);
                    xml += "<GSTASSESSABLEVALUE>" + itemrate + "</GSTASSESSABLEVALUE>" + Convert.ToChar(13);
                    xml += "<VATEXPAMOUNT>" + iamt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    xml += "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
                else
                {
                    xml += "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    xml += "<LEDGERNAME>CGST</LEDGERNAME>" + Convert.ToChar(13);
                    xml += "<GSTCLASS/>" + Convert.ToChar(13);
                    xml += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xml += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xml += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xml += "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    xml += "<GSTTAXRATE> " + cgst + "</GSTTAXRATE>" + Convert.ToChar(13);
                    // An intrastate item with crt 9, srt 9, camt 90 and samt 90 posts 90 to CGST
                    // and 90 to SGST, against a party line of -180.
                    xml += "<AMOUNT>" + camt + "</AMOUNT>" + Convert.ToChar(13);
                    xml += "<GSTASSESSABLEVALUE>" + itemrate + "</GSTASSESSABLEVALUE>" + Convert.ToChar(13);
                    xml += "<VATEXPAMOUNT>" + camt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    xml += "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml += "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    xml += "<LEDGERNAME>SGST</LEDGERNAME>" + Convert.ToChar(13);
                    xml += "<GSTCLASS/>" + Convert.ToChar(13);
                    xml += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xml += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xml += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xml += "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    xml += "<GSTTAXRATE> " + sgst + "</GSTTAXRATE>" + Convert.ToChar(13);
                    xml += "<AMOUNT>" + samt + "</AMOUNT>" + Convert.ToChar(13);
                    xml += "<GSTASSESSABLEVALUE>" + itemrate + "</GSTASSESSABLEVALUE>" + Convert.ToChar(13);
                    xml += "<VATEXPAMOUNT>" + samt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    xml += "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
                // This check is != 0, so a negative cess also posts a CESS line, while the
                // receipt's Cess detail shows an amount only above zero.
                if (cessamt != 0)
                {
                    xml += "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    xml += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    xml += "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    xml += "<LEDGERNAME>CESS</LEDGERNAME>" + Convert.ToChar(13);
                    xml += "<GSTCLASS/>" + Convert.ToChar(13);
                    xml += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xml += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xml += "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xml += "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml += "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    xml += "<GSTTAXRATE> " + cessrate + "</GSTTAXRATE>" + Convert.ToChar(13);
                    xml += "<AMOUNT>" + cessamt + "</AMOUNT>" + Convert.ToChar(13);
                    xml += "<GSTASSESSABLEVALUE>" + itemrate + "</GSTASSESSABLEVALUE>" + Convert.ToChar(13);
                    xml += "<VATEXPAMOUNT>" + cessamt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    xml += "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
            }

            xml += "</VOUCHER>" + Convert.ToChar(13);
            xml += "</TALLYMESSAGE>" + Convert.ToChar(13);
            // The finished message is moved into the buffer and xml is cleared, so the next
            // receipt starts from an empty string and the envelope header appears only once.
            AdvRcvblExpXml.Append(xml);
            xml = "";
        }

        // Closes the envelope. When there are no receipt rows, the header and this footer go into
        // the buffer together as an empty import.
        xml += "</REQUESTDATA>" + Convert.ToChar(13);
        xml += "</IMPORTDATA>" + Convert.ToChar(13);
        xml += "</BODY>" + Convert.ToChar(13);
        xml += "</ENVELOPE>" + Convert.ToChar(13);
        AdvRcvblExpXml.Append(xml);
        // Only an ampersand with a space on each side, and "&SERVICES", are escaped. Customer and
        // item names are already escaped above.
        AdvRcvblExpXml.Replace(" & ", " &amp; ");
        // An already escaped "&amp;" matches neither pattern, so these replacements don't escape
        // it twice. "&SERVICES" gains spaces on both sides, so "A&SERVICES" becomes "A &amp;
        // SERVICES ".
        AdvRcvblExpXml.Replace("&SERVICES", " &amp; SERVICES ");
        // The file was deleted at the start, so AppendText creates a new file, which
        // File.AppendText writes as UTF-8.
        StreamWriter sw = File.AppendText(flname);
        sw.Write(AdvRcvblExpXml.ToString());
        sw.Close();

        xml = "";
        // The caller receives the full path of the written file.
        return flname;
    }

}
