/*
 * Turns a DataSet of purchase debit and credit notes into one XML import envelope and writes it to
 * a fixed file in the given directory, returning that file's path. For each header row in the
 * first table, it filters that note's item rows from the second table. It then emits one
 * TALLYMESSAGE holding the masters the voucher refers to (groups, rate-specific purchase ledgers,
 * units, stock items, tax ledgers, the party ledger and the note voucher type), followed by the
 * voucher itself. Names written in the masters must match those used later in the voucher entries.
 * All sections share one GUID per note. Text is built by string concatenation, collected in a
 * StringBuilder, escaped once at the end and appended to the file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using GstReporting;

public partial class TallyExport
{
    /// <summary>
    /// clientdtl must hold at least two entries: index 0 becomes the company name in the request
    /// header and index 1 is read as the GSTIN. Returns either the written file path or, when ds
    /// has no tables, a plain message string, so callers cannot treat the result as a path without
    /// checking it.
    /// </summary>
    public string CreateDCNote_Xml(string Dirspath, string CodeNo, string[] clientdtl, DataSet ds, int year, int periodid, int FormType)
    {
        string clientname = clientdtl[0].ToString();
        string gstNo = clientdtl[1].ToString();
        string xml = "";

        // The file name is fixed, so every call in the same directory replaces the previous
        // export. The old file is deleted before any data is checked, which means an early return
        // below still leaves no file behind.
        if (!Directory.Exists(Dirspath)) Directory.CreateDirectory(Dirspath);
        string pathofxml = Dirspath + "\\daybook_DCNote_" + "purchase" + ".xml";
        if (File.Exists(pathofxml)) File.Delete(pathofxml);

        // Every element is followed by a carriage return, Convert.ToChar(13), with no line feed.
        // Text is built by plain concatenation; apart from the company name, which is escaped, a
        // name containing '<' or a lone '&' lands in the output unchanged. Otherwise only the two
        // Replace calls at the end escape anything.
        xml = @"<ENVELOPE>" + Convert.ToChar(13);
        xml = xml + "<HEADER>" + Convert.ToChar(13);
        xml = xml + "<TALLYREQUEST>Import Data</TALLYREQUEST>" + Convert.ToChar(13);
        xml = xml + "</HEADER>" + Convert.ToChar(13);
        xml = xml + "<BODY>" + Convert.ToChar(13);
        xml = xml + "<IMPORTDATA>" + Convert.ToChar(13);
        xml = xml + "<REQUESTDESC>" + Convert.ToChar(13);
        xml = xml + "<REPORTNAME>All Masters</REPORTNAME>" + Convert.ToChar(13);
        xml = xml + "<STATICVARIABLES>" + Convert.ToChar(13);
        xml = xml + "<SVCURRENTCOMPANY>" + System.Security.SecurityElement.Escape(clientname) + "</SVCURRENTCOMPANY>" + Convert.ToChar(13);
        xml = xml + "</STATICVARIABLES>" + Convert.ToChar(13);
        xml = xml + "</REQUESTDESC>" + Convert.ToChar(13);
        xml = xml + "<REQUESTDATA>" + Convert.ToChar(13);

        // Item master rows for this code and year. They are matched below by itemname against each
        // item description to take an applicablefrom date for the GST details.
        DataTable dtsqlGoodsItem = GetsqlGoodsItem(CodeNo, year);

        GstPrintReport clsprint = new GstPrintReport();
        // Unit lookup table that GetUnitNameByKey reads to turn a unit code into the name written
        // in GSTREPUOM.
        DataTable dtunitMain = clsprint.getunitsTabel();

        // This guard only covers a DataSet with no tables at all. The next lines also need a
        // second table of item rows, and that table must exist for the index to succeed.
        if (ds.Tables.Count < 1) return "No Record(s) available.";

        // Table 0 holds one row per note (dates, numbers, party, states, reason). Table 1 holds
        // item rows that are tied to a note by noteid and period.
        DataTable dthead = ds.Tables[0];
        DataTable dtitems = ds.Tables[1];

        StringBuilder sb = new StringBuilder();

        // Each note gets its own complete message. Groups, ledgers, units and stock items are
        // emitted again for every note, so the output repeats a master whenever several notes
        // share it.
        foreach (DataRow dr in dthead.Rows)
        {
            string ExportDate = GetValidDate(dr["idt"]);
            string InvNo = Convert.ToString(dr["inum"]);

            string noteDate = GetValidDate(dr["nt_dt"]);
            string noteNo = Convert.ToString(dr["nt_num"]);
            string noteType_paymentType = Convert.ToString(dr["ntty"]);
            // Only "d" in any case maps to Debit. Every other value, including an empty one, maps
            // to Credit. The result names the voucher type, e.g. "Debit Note".
            noteType_paymentType = noteType_paymentType.ToLower() == "d" ? "Debit" : "Credit";
            string stateName = Convert.ToString(dr["StateName"]);
            string gstinNo = Convert.ToString(dr["ctin"]);
            string ledgerName = Convert.ToString(dr["cname"]);
            // A party with a blank name is named by its GSTIN. The same string is then used as the
            // ledger name, mailing name, party name and buyer name, so all of them stay
            // consistent.
            if (ledgerName.Trim() == "") ledgerName = gstinNo;
            string company_stateName = Convert.ToString(dr["pos_StateName"]);
            string gstType = Convert.ToString(dr["ctype"]);
            string natureOfTrans = Convert.ToString(dr["rsn"]);

            string guidID = Convert.ToString(dr["MannualGuid"]);
            // When InvoiceFlag is 0, the stored MannualGuid is replaced by a fresh GUID. In either
            // case this single value is written into every ledger, unit, stock item, voucher type
            // and voucher of the message, and it forms the voucher's REMOTEID and VCHKEY.
            if (InvoiceFlag == 0) guidID = Guid.NewGuid().ToString();

            DataView dv = dtitems.DefaultView;
            // Filters dtitems' shared DefaultView to this note. noteid is formatted as an integer
            // and period is inserted as its raw string. This filter stays on the view, so dv1 and
            // dv2 below, which are the same view object, also see only this note's rows.
            dv.RowFilter = "noteid=" + Convert.ToInt32(dr["noteid"]) + " and period = " + dr["period"].ToString();
            DataTable dtiefilter = dv.ToTable();

            string countryName = "India";
            // A state of "Overseas" (trimmed, case-insensitive) switches the country written on
            // the party ledger and voucher. Every other state gives India.
            if (stateName.Trim().ToLower() == "overseas") countryName = "United Kingdom";

            // Schema-only table. NewRow on it produces detached rows carrying itemtype and ty for
            // GetGstNatrueOfTransaction, and no row is ever added to it.
            DataTable dtgstSlabs = new DataTable();
            dtgstSlabs.Columns.Add("itemtype", typeof(string));
            dtgstSlabs.Columns.Add("ty", typeof(string));

            xml = xml + "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + Convert.ToChar(13);


            //// GROUP =============  "Purchase Accounts"       
            xml = xml + GetXMLGroup("Purchase Accounts", "");

            // LEDGER ========
            // for IGST - PURCHASE IGST, for CGST - PURCHASE CSGST
            DataView dv1 = dtitems.DefaultView;
            // Distinct combinations of IGST, CGST and SGST rates and supply type among this note's
            // items, because the view is still filtered. One purchase ledger is emitted for each
            // combination, e.g. two items at 18% IGST with type "G" yield a single ledger.
            DataTable dtitemsunq = dv1.ToTable(true, "irt", "crt", "srt", "ty");
            foreach (DataRow dr1 in dtitemsunq.Rows)
            {
                // Always takes the first item of the note, not one tied to this rate combination.
                // Its description supplies the applicable-from lookup for every ledger, and the
                // note needs at least one item row or this index throws.
                string unitDesc = Convert.ToString(dtiefilter.Rows[0]["desc"]);

                string tyType = Convert.ToString(dr1["ty"]);
                // An empty type stays empty in GSTTYPEOFSUPPLY. "s" in any case becomes Services
                // and any other non-empty value becomes Goods.
                if (tyType != "") tyType = tyType.ToLower() == "s" ? "Services" : "Goods";

                decimal rt1 = GetValidDecimal(dr1["irt"], true);
                decimal cst = GetValidDecimal(dr1["crt"], true);
                decimal sgt = GetValidDecimal(dr1["srt"], true);
                bool isIGST = false;

                // Rate derivation: if irt is 18, central and state become 9 and 9, the total stays
                // 18 and the ledger is IGST. If irt is 0 with crt 6 and srt 6, the total becomes
                // 12 and the ledger is CSGST. All zeros give a total of 0 and "Nil Rated".
                if (rt1 > 0)
                {
                    // GST
                    cst = rt1 / 2;
                    sgt = rt1 / 2;
                    isIGST = true;
                }
                else
                {
                    rt1 = cst + sgt;
                }

                decimal rt = rt1;
                string itemType = rt > 0 ? "Taxable" : "Nil Rated";

                // Carries the taxability and the raw type code into GetGstNatrueOfTransaction
                // together with the header row. Its out value is a suffix appended to the ledger
                // name.
                DataRow drgstSlab = dtgstSlabs.NewRow();
                drgstSlab["itemtype"] = itemType;
                drgstSlab["ty"] = Convert.ToString(dr1["ty"]);

                // Apostrophes are doubled for the filter syntax, so a description "Men's" is
                // searched as 'Men''s'. isnull lets an empty description match items whose
                // itemname is null.
                DataRow[] drcheckunit = dtsqlGoodsItem.Select("isnull(itemname,'')='" + unitDesc.Replace("'", "''") + "'");
                // Fallback in yyyyMMdd form, used when no item master row has this description.
                string applicableFrom = "20170701";
                if (drcheckunit.Length > 0)
                    applicableFrom = GetValidDate(drcheckunit[0]["applicablefrom"]);


                string ledgerNameItem = isIGST ? "IGST" : "CSGST";


                string PurchAccLedger_Addition = "";

                string gstnatureOftrans = GetGstNatrueOfTransaction(dr, drgstSlab, out PurchAccLedger_Addition);

                ledgerNameItem = ledgerNameItem + PurchAccLedger_Addition;

                // The ledger name has the form "PURCHASE IGST<suffix> @ 18 %". rt is printed with
                // decimal's default formatting, so its scale shows as stored. The inventory
                // allocations later name a purchase ledger by the same pattern, so changes to this
                // name must be mirrored there.
                xml = xml + "<LEDGER NAME=\"PURCHASE " + ledgerNameItem + " @ " + rt + " %\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GUID>" + guidID + "</GUID>" + Convert.ToChar(13);
                xml = xml + "<PARENT>Purchase Accounts</PARENT>" + Convert.ToChar(13);
                // The &#4; entity is kept as is in these fields, ahead of values like "Applicable"
                // and "Any". It comes before the text the import reads.
                xml = xml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                xml = xml + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
                xml = xml + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
                xml = xml + "<LEDADDLALLOCTYPE/>" + Convert.ToChar(13);
                xml = xml + "<GSTTYPE/>" + Convert.ToChar(13);
                xml = xml + "<APPROPRIATEFOR/>" + Convert.ToChar(13);
                xml = xml + "<GSTTYPEOFSUPPLY>" + tyType + "</GSTTYPEOFSUPPLY>" + Convert.ToChar(13);
                xml = xml + "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
                xml = xml + "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
                xml = xml + "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
                xml = xml + "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
                xml = xml + "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
                xml = xml + "<VATAPPLICABLE>&#4; Applicable</VATAPPLICABLE>" + Convert.ToChar(13);
                xml = xml + "<ISBILLWISEON>No</ISBILLWISEON> " + Convert.ToChar(13);
                xml = xml + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON> " + Convert.ToChar(13);
                xml = xml + "<ISINTERESTON>No</ISINTERESTON> " + Convert.ToChar(13);
                xml = xml + "<ALLOWINMOBILE>No</ALLOWINMOBILE> " + Convert.ToChar(13);
                xml = xml + "<ISCOSTTRACKINGON>No</ISCOSTTRACKINGON> " + Convert.ToChar(13);
                xml = xml + "<ISBENEFICIARYCODEON>No</ISBENEFICIARYCODEON>" + Convert.ToChar(13);
                xml = xml + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID> " + Convert.ToChar(13);
                xml = xml + "<ASORIGINAL>No</ASORIGINAL> " + Convert.ToChar(13);
                xml = xml + "<ISCONDENSED>No</ISCONDENSED> " + Convert.ToChar(13);
                xml = xml + "<AFFECTSSTOCK>Yes</AFFECTSSTOCK> " + Convert.ToChar(13);
                xml = xml + "<ISRATEINCLUSIVEVAT>No</ISRATEINCLUSIVEVAT>" + Convert.ToChar(13);
                xml = xml + "<GSTDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<APPLICABLEFROM>" + applicableFrom + "</APPLICABLEFROM>" + Convert.ToChar(13);
                xml = xml + "<HSNMASTERNAME/>" + Convert.ToChar(13);
                xml = xml + "<TAXABILITY>" + itemType + "</TAXABILITY>" + Convert.ToChar(13);
                xml = xml + "<GSTNATUREOFTRANSACTION>" + gstnatureOftrans + "</GSTNATUREOFTRANSACTION>" + Convert.ToChar(13);
                xml = xml + "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + Convert.ToChar(13);
                xml = xml + "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + Convert.ToChar(13);
                xml = xml + "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + Convert.ToChar(13);
                xml = xml + "<INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + Convert.ToChar(13);
                xml = xml + "<STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<STATENAME>&#4; Any</STATENAME>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                // The three rate heads receive the central, state and total values derived above:
                // 9, 9 and 18 for an 18% IGST combination, or 6, 6 and 12 for a 6+6 CSGST one. The
                // Cess head below has no rate in these ledgers.
                xml = xml + "<GSTRATE> " + cst + "</GSTRATE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "<GSTRATE> " + sgt + "</GSTRATE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "<GSTRATE> " + rt1 + "</GSTRATE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTSLABRATES.LIST>        </GSTSLABRATES.LIST>" + Convert.ToChar(13);
                xml = xml + "</STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<TEMPGSTDETAILSLABRATES.LIST>       </TEMPGSTDETAILSLABRATES.LIST>" + Convert.ToChar(13);
                xml = xml + "</GSTDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                xml = xml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                xml = xml + "<NAME>PURCHASE " + ledgerNameItem + " @ " + rt + " %</NAME>" + Convert.ToChar(13);
                xml = xml + "</NAME.LIST>" + Convert.ToChar(13);
                xml = xml + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
                xml = xml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
                xml = xml + "</LEDGER>" + Convert.ToChar(13);
            }

            //// STOCK ITEMS CREATE ========  all unique items 
            DataView dv2 = dtitems.DefaultView;
            // Distinct unit codes among this note's items, because the shared view is still
            // filtered. Empty codes are skipped, so no unit master is created for items without a
            // unit.
            DataTable dtitemsunqunit = dv2.ToTable(true, "itemunit");
            foreach (DataRow drunit in dtitemsunqunit.Rows)
            {
                string unitUQC = Convert.ToString(drunit["itemunit"]);
                if (unitUQC != "")
                {
                    string unitGstRep = GetUnitNameByKey(unitUQC, dtunitMain);
                    // Pairs the code with its looked-up name, e.g. "NOS-NUMBERS" when the lookup
                    // returns "NUMBERS". An empty lookup result leaves GSTREPUOM empty.
                    string gstrepUom = unitGstRep != "" ? unitUQC + "-" + unitGstRep : "";

                    xml = xml + "<UNIT NAME=\"" + unitUQC + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                    xml = xml + "<NAME>" + unitUQC + "</NAME>" + Convert.ToChar(13);
                    xml = xml + "<GUID>" + guidID + "</GUID>" + Convert.ToChar(13);
                    xml = xml + "<GSTREPUOM>" + gstrepUom + "</GSTREPUOM>" + Convert.ToChar(13);
                    xml = xml + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
                    xml = xml + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
                    xml = xml + "<ISGSTEXCLUDED>No</ISGSTEXCLUDED>" + Convert.ToChar(13);
                    xml = xml + "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + Convert.ToChar(13);
                    xml = xml + "<ALTERID> 3617</ALTERID>" + Convert.ToChar(13);
                    xml = xml + "</UNIT>" + Convert.ToChar(13);
                }
            }

            // One stock item per item row, not per distinct description, so two rows with the same
            // description produce the same stock item twice in this message.
            foreach (DataRow dr45 in dtiefilter.Rows)
            {
                string unitDesc = Convert.ToString(dr45["desc"]);
                string hsnNo = Convert.ToString(dr45["hsn_sc"]);
                string tyType = Convert.ToString(dr45["ty"]);
                if (tyType != "") tyType = tyType.ToLower() == "s" ? "Services" : "Goods";

                decimal rt1 = GetValidDecimal(dr45["irt"], true);
                decimal cst = GetValidDecimal(dr45["crt"], true);
                decimal sgt = GetValidDecimal(dr45["srt"], true);
                // csrt is read here only for the stock items, where it becomes the rate under the
                // Cess head.
                decimal cst_qty = GetValidDecimal(dr45["csrt"], true);

                // Same derivation as in the ledger loop: a positive irt is split in half for
                // central and state, otherwise the total is the sum of crt and srt.
                if (rt1 > 0)
                {
                    cst = rt1 / 2;
                    sgt = rt1 / 2;
                }
                else
                {
                    rt1 = cst + sgt;
                }

                decimal rt = rt1;

                string itemType = rt > 0 ? "Taxable" : "Nil Rated";

                // Same item master lookup as for ledgers, but keyed on this row's own description
                // rather than the first item's.
                DataRow[] drcheckunit = dtsqlGoodsItem.Select("isnull(itemname,'')='" + unitDesc.Replace("'", "''") + "'");
                string applicableFrom = "20170701";
                if (drcheckunit.Length > 0)
                    applicableFrom = GetValidDate(drcheckunit[0]["applicablefrom"]);

                string unitUQC = Convert.ToString(dr45["itemunit"]);
                string unitGstRep = "";
                if (unitUQC != "")
                {
                    unitGstRep = GetUnitNameByKey(unitUQC, dtunitMain);
                }


                // Blank or generic descriptions get a synthetic name from the HSN code, the unit
                // code and the total rate with no decimals. For example, HSN "1001", unit "KGS"
                // and rate 5 give "1001KGS5", and "Other" becomes "OtherKGS5". The inventory loop
                // below builds STOCKITEMNAME with the same rule, so the two blocks must stay in
                // step.
                if (unitDesc == "")
                    unitDesc = hsnNo + unitUQC + rt1.ToString("0");
                else if (unitDesc.Trim().ToLower() == "others" || unitDesc.Trim().ToLower() == "other")
                    unitDesc = unitDesc + unitUQC + rt1.ToString("0");

                xml = xml + "<STOCKITEM NAME=\"" + unitDesc + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GUID>" + guidID + "</GUID>" + Convert.ToChar(13);

                xml = xml + "<PARENT></PARENT>" + Convert.ToChar(13);
                xml = xml + "<CATEGORY/>" + Convert.ToChar(13);
                xml = xml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                xml = xml + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
                xml = xml + "<GSTTYPEOFSUPPLY>" + tyType + "</GSTTYPEOFSUPPLY>" + Convert.ToChar(13);
                xml = xml + "<VATAPPLICABLE>&#4; Not Applicable</VATAPPLICABLE>" + Convert.ToChar(13);
                xml = xml + "<COSTINGMETHOD>Avg. Cost</COSTINGMETHOD>" + Convert.ToChar(13);
                xml = xml + "<VALUATIONMETHOD>Avg. Price</VALUATIONMETHOD>" + Convert.ToChar(13);
                // Base unit is the raw unit code, which matches a UNIT master emitted above only
                // when that code is non-empty. VATBASEUNIT adds a trailing dot.
                xml = xml + "<BASEUNITS>" + unitUQC + "</BASEUNITS>" + Convert.ToChar(13);
                xml = xml + "<ADDITIONALUNITS/>" + Convert.ToChar(13);
                xml = xml + "<EXCISEITEMCLASSIFICATION/>" + Convert.ToChar(13);
                xml = xml + "<VATBASEUNIT>" + unitUQC + ".</VATBASEUNIT>" + Convert.ToChar(13);
                xml = xml + "<GSTDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<APPLICABLEFROM>" + applicableFrom + "</APPLICABLEFROM>" + Convert.ToChar(13);
                xml = xml + "<CALCULATIONTYPE>On Value</CALCULATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "<HSNCODE>" + hsnNo + "</HSNCODE>" + Convert.ToChar(13);
                xml = xml + "<HSNMASTERNAME/>" + Convert.ToChar(13);
                xml = xml + "<HSN></HSN>" + Convert.ToChar(13);
                xml = xml + "<TAXABILITY>" + itemType + "</TAXABILITY>" + Convert.ToChar(13);
                xml = xml + "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + Convert.ToChar(13);
                xml = xml + "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + Convert.ToChar(13);
                xml = xml + "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + Convert.ToChar(13);
                xml = xml + "<INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + Convert.ToChar(13);
                xml = xml + "<STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                // Unlike the ledgers, the state name here has no &#4; prefix.
                xml = xml + "<STATENAME> Any</STATENAME>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "<GSTRATE> " + cst + "</GSTRATE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "<GSTRATE> " + sgt + "</GSTRATE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "<GSTRATE> " + rt1 + "</GSTRATE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                // Cess rate from csrt. Unlike the ledgers, stock items also carry a quantity-based
                // cess head, which has no rate.
                xml = xml + "<GSTRATE> " + cst_qty + "</GSTRATE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEDUTYHEAD>Cess on Qty</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                xml = xml + "<GSTRATEVALUATIONTYPE>Based on Quantity</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                xml = xml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<GSTSLABRATES.LIST>        </GSTSLABRATES.LIST>" + Convert.ToChar(13);
                xml = xml + "</STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<TEMPGSTDETAILSLABRATES.LIST>       </TEMPGSTDETAILSLABRATES.LIST>" + Convert.ToChar(13);
                xml = xml + "</GSTDETAILS.LIST>" + Convert.ToChar(13);
                xml = xml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                xml = xml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                xml = xml + "<NAME>" + unitDesc + "</NAME>" + Convert.ToChar(13);
                xml = xml + "</NAME.LIST>" + Convert.ToChar(13);
                xml = xml + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
                xml = xml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
                xml = xml + "</STOCKITEM>" + Convert.ToChar(13);
            }


            // LEDGER ========  :: CREATE ==================================
            xml = xml + GetXMLGroup("Current Liabilities", "");

            xml = xml + GetXMLGroup("Duties & Taxes", "Current Liabilities");
            string parentLedger = "Duties & Taxes";
            // FormType 4 files the input tax and cess ledgers under Purchase Accounts instead of
            // Duties & Taxes. Every other value keeps Duties & Taxes.
            if (FormType == 4) // DCNote__Isd
                parentLedger = "Purchase Accounts";

            // An interstate test by trimmed, case-insensitive comparison of the party state with
            // the place-of-supply state. Different states create one INPUT IGST ledger, and equal
            // states create INPUT CGST and INPUT SGST. The voucher's tax entries below use the
            // same test.
            if (stateName.Trim().ToLower() != company_stateName.Trim().ToLower())
                xml = xml + GetXMLedgerICSgst("invoice", "INPUT IGST", parentLedger, "Integrated Tax");
            else
            {
                xml = xml + GetXMLedgerICSgst("invoice", "INPUT CGST", parentLedger, "Central Tax");
                xml = xml + GetXMLedgerICSgst("invoice", "INPUT SGST", parentLedger, "State Tax");
            }

            // The cess ledger is created for every note, whatever the state comparison gives.
            xml = xml + GetXMLedgerICSgst("invoice_cess", "CESS", parentLedger, "Cess");

            xml = xml + GetXMLGroup("Sundry Creditors", "Current Liabilities");

            // The party ledger is emitted under Sundry Creditors with bill-wise tracking on. The
            // voucher's party entry names it by the same ledgerName string.
            xml = xml + "<LEDGER NAME=\"" + ledgerName + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
            xml = xml + "<ADDRESS.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml = xml + "<ADDRESS></ADDRESS>" + Convert.ToChar(13);
            xml = xml + "</ADDRESS.LIST>" + Convert.ToChar(13);
            xml = xml + "<MAILINGNAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml = xml + "<MAILINGNAME>" + ledgerName + "</MAILINGNAME>" + Convert.ToChar(13);
            xml = xml + "</MAILINGNAME.LIST>" + Convert.ToChar(13);
            xml = xml + "<GUID>" + guidID + "</GUID>" + Convert.ToChar(13);
            xml = xml + "<COUNTRYNAME>" + countryName + "</COUNTRYNAME>" + Convert.ToChar(13);

            // The returned dictionary must contain "regtyp" and "natofsupp", because the indexers
            // below throw KeyNotFoundException for a missing key. regtyp is written as both the
            // GST registration type and the VAT dealer type.
            Dictionary<string, string> drCheckGstType = GetGstRegTyp_NatOfSupp(gstinNo, gstType);
            xml = xml + "<GSTREGISTRATIONTYPE>" + drCheckGstType["regtyp"] + "</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
            xml = xml + "<VATDEALERTYPE>" + drCheckGstType["regtyp"] + "</VATDEALERTYPE>" + Convert.ToChar(13);

            xml = xml + "<PARENT>Sundry Creditors</PARENT>" + Convert.ToChar(13);
            xml = xml + "<ISBILLWISEON>Yes</ISBILLWISEON>" + Convert.ToChar(13);
            xml = xml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
            xml = xml + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
            xml = xml + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
            xml = xml + "<COUNTRYOFRESIDENCE>" + countryName + "</COUNTRYOFRESIDENCE>" + Convert.ToChar(13);
            xml = xml + "<GSTTYPE/>" + Convert.ToChar(13);
            xml = xml + "<APPROPRIATEFOR/>" + Convert.ToChar(13);
            xml = xml + "<PARTYGSTIN>" + gstinNo + "</PARTYGSTIN>" + Convert.ToChar(13);
            xml = xml + "<GSTNATUREOFSUPPLY>" + drCheckGstType["natofsupp"] + "</GSTNATUREOFSUPPLY>" + Convert.ToChar(13);
            xml = xml + "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
            xml = xml + "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
            xml = xml + "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
            xml = xml + "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
            xml = xml + "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
            xml = xml + "<LEDSTATENAME>" + stateName + "</LEDSTATENAME>" + Convert.ToChar(13);
            xml = xml + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
            xml = xml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml = xml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml = xml + "<NAME>" + ledgerName + "</NAME>" + Convert.ToChar(13);
            xml = xml + "</NAME.LIST>" + Convert.ToChar(13);
            xml = xml + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            xml = xml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml = xml + "</LEDGER>" + Convert.ToChar(13);
            // =========  :: CREATE ==================================

            xml = xml + "<VOUCHERTYPE NAME=\"" + noteType_paymentType + " Note\" RESERVEDNAME=\"" + noteType_paymentType + " Note\">" + Convert.ToChar(13);
            xml = xml + "<GUID>" + guidID + "</GUID>" + Convert.ToChar(13);
            xml = xml + "<PARENT>" + noteType_paymentType + " Note</PARENT>" + Convert.ToChar(13);
            xml = xml + "<MAILINGNAME>" + noteType_paymentType.Substring(0, 1) + "/Note</MAILINGNAME>" + Convert.ToChar(13);
            xml = xml + "<TAXUNITNAME>&#4; Primary</TAXUNITNAME>" + Convert.ToChar(13);
            xml = xml + "<NUMBERINGMETHOD>Automatic</NUMBERINGMETHOD>" + Convert.ToChar(13);
            xml = xml + "<EXCISEUNITNAME>&#4; Primary</EXCISEUNITNAME>" + Convert.ToChar(13);
            xml = xml + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
            xml = xml + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            xml = xml + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml = xml + "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
            xml = xml + "<PREVENTDUPLICATES>No</PREVENTDUPLICATES>" + Convert.ToChar(13);
            xml = xml + "<PREFILLZERO>No</PREFILLZERO>" + Convert.ToChar(13);
            xml = xml + "<PRINTAFTERSAVE>No</PRINTAFTERSAVE>" + Convert.ToChar(13);
            xml = xml + "<FORMALRECEIPT>No</FORMALRECEIPT>" + Convert.ToChar(13);
            xml = xml + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            xml = xml + "<ASMFGJRNL>No</ASMFGJRNL>" + Convert.ToChar(13);
            xml = xml + "<EFFECTIVEDATE>No</EFFECTIVEDATE>" + Convert.ToChar(13);
            xml = xml + "<COMMONNARRATION>Yes</COMMONNARRATION>" + Convert.ToChar(13);
            xml = xml + "<MULTINARRATION>No</MULTINARRATION>" + Convert.ToChar(13);
            xml = xml + "<ISTAXINVOICE>No</ISTAXINVOICE>" + Convert.ToChar(13);
            xml = xml + "<USEFORPOSINVOICE>No</USEFORPOSINVOICE>" + Convert.ToChar(13);
            xml = xml + "<USEFOREXCISETRADERINVOICE>No</USEFOREXCISETRADERINVOICE>" + Convert.ToChar(13);
            xml = xml + "<USEFOREXCISE>No</USEFOREXCISE>" + Convert.ToChar(13);
            xml = xml + "<USEFORJOBWORK>No</USEFORJOBWORK>" + Convert.ToChar(13);
            xml = xml + "<ISFORJOBWORKIN>No</ISFORJOBWORKIN>" + Convert.ToChar(13);
            xml = xml + "<ALLOWCONSUMPTION>No</ALLOWCONSUMPTION>" + Convert.ToChar(13);
            xml = xml + "<USEFOREXCISEGOODS>No</USEFOREXCISEGOODS>" + Convert.ToChar(13);
            xml = xml + "<USEFOREXCISESUPPLEMENTARY>No</USEFOREXCISESUPPLEMENTARY>" + Convert.ToChar(13);
            xml = xml + "<ISDEFAULTALLOCENABLED>No</ISDEFAULTALLOCENABLED>" + Convert.ToChar(13);
            xml = xml + "<SORTPOSITION> 60</SORTPOSITION>" + Convert.ToChar(13);
            xml = xml + "<ALTERID> 38</ALTERID>" + Convert.ToChar(13);
            xml = xml + "<BEGINNINGNUMBER> 1</BEGINNINGNUMBER>" + Convert.ToChar(13);
            xml = xml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml = xml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml = xml + "<NAME>" + noteType_paymentType + " Note</NAME>" + Convert.ToChar(13);
            xml = xml + "</NAME.LIST>" + Convert.ToChar(13);
            xml = xml + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            xml = xml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            xml = xml + "<RESTARTFROMLIST.LIST>" + Convert.ToChar(13);
            // Numbering restart is anchored at this note's date with yearly restart and a start of
            // 1.
            xml = xml + "<DATE>" + noteDate + "</DATE>" + Convert.ToChar(13);
            xml = xml + "<RESTARTFROM>Yearly</RESTARTFROM>" + Convert.ToChar(13);
            xml = xml + "<PERIODBEGINNIGNUM> 1</PERIODBEGINNIGNUM>" + Convert.ToChar(13);
            xml = xml + "<LASTNUMBERLIST.LIST>       </LASTNUMBERLIST.LIST>" + Convert.ToChar(13);
            xml = xml + "</RESTARTFROMLIST.LIST>" + Convert.ToChar(13);
            xml = xml + "</VOUCHERTYPE>" + Convert.ToChar(13);




            // Sums over this note's item rows only. The "is not null" filters skip DBNull values.
            // With no matching rows Compute returns DBNull, which then goes through
            // GetValidDecimal.
            decimal totalAmt = GetValidDecimal(dtiefilter.Compute("sum(total)", "total is not null"));
            decimal varAmt = GetValidDecimal(dtiefilter.Compute("sum(val)", "val is not null"));
            decimal iTaxAmt = GetValidDecimal(dtiefilter.Compute("sum(iamt)", "iamt is not null"));
            decimal cTaxAmt = GetValidDecimal(dtiefilter.Compute("sum(camt)", "camt is not null"));
            decimal sTaxAmt = GetValidDecimal(dtiefilter.Compute("sum(samt)", "samt is not null"));
            decimal csTaxAmt = GetValidDecimal(dtiefilter.Compute("sum(csamt)", "csamt is not null"));

            // With InvoiceFlag 0, the taxable value replaces the line total as the base amount,
            // mirroring the per-row choice in the inventory loop.
            if (InvoiceFlag == 0) totalAmt = varAmt;

            // Example: a taxable value of 1000 with 180 IGST and no other tax gives a net of 1180.
            // The party entry below posts this amount as -1180.
            decimal netTotal = totalAmt + iTaxAmt + cTaxAmt + sTaxAmt + csTaxAmt;

            // The voucher is created with VCHTYPE Purchase while VOUCHERTYPENAME carries the note
            // type. REMOTEID and VCHKEY both derive from the shared GUID.
            xml = xml + "<VOUCHER REMOTEID=\"" + guidID + "\" VCHKEY=\"" + guidID + ":00000008\" VCHTYPE=\"Purchase\" ACTION=\"Create\" OBJVIEW=\"Invoice Voucher View\">" + Convert.ToChar(13);
            xml = xml + "<ADDRESS.LIST TYPE=\"String\">" + Convert.ToChar(13);
            xml = xml + "<ADDRESS></ADDRESS>" + Convert.ToChar(13);
            xml = xml + "</ADDRESS.LIST>" + Convert.ToChar(13);
            xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            xml = xml + "<DATE>" + noteDate + "</DATE>" + Convert.ToChar(13);
            // The voucher date is the note date, while REFERENCEDATE and REFERENCE carry the
            // original invoice's date and number. VOUCHERNUMBER is the note number.
            xml = xml + "<REFERENCEDATE>" + ExportDate + "</REFERENCEDATE>" + Convert.ToChar(13);
            xml = xml + "<VATPARTYTRANSRETURNDATE>" + noteDate + "</VATPARTYTRANSRETURNDATE>" + Convert.ToChar(13);
            xml = xml + "<GUID>" + guidID + "</GUID>" + Convert.ToChar(13);
            xml = xml + "<STATENAME>" + stateName + "</STATENAME>" + Convert.ToChar(13);
            xml = xml + "<COUNTRYOFRESIDENCE>" + countryName + "</COUNTRYOFRESIDENCE>" + Convert.ToChar(13);
            xml = xml + "<PARTYGSTIN>" + gstinNo + "</PARTYGSTIN>" + Convert.ToChar(13);
            xml = xml + "<PARTYNAME>" + ledgerName + "</PARTYNAME>" + Convert.ToChar(13);
            xml = xml + "<VOUCHERTYPENAME>" + noteType_paymentType + " Note</VOUCHERTYPENAME>" + Convert.ToChar(13);
            xml = xml + "<REFERENCE>" + InvNo + "</REFERENCE>" + Convert.ToChar(13);
            xml = xml + "<VOUCHERNUMBER>" + noteNo + "</VOUCHERNUMBER>" + Convert.ToChar(13);
            xml = xml + "<PARTYLEDGERNAME>" + ledgerName + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
            xml = xml + "<BASICBASEPARTYNAME>" + ledgerName + "</BASICBASEPARTYNAME>" + Convert.ToChar(13);
            xml = xml + "<CSTFORMISSUETYPE/>" + Convert.ToChar(13);
            xml = xml + "<CSTFORMRECVTYPE/>" + Convert.ToChar(13);
            xml = xml + "<FBTPAYMENTTYPE>Default</FBTPAYMENTTYPE>" + Convert.ToChar(13);
            xml = xml + "<PERSISTEDVIEW>Invoice Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);
            xml = xml + "<VATPARTYTRANSRETURNNUMBER>" + noteNo + "</VATPARTYTRANSRETURNNUMBER>" + Convert.ToChar(13);
            xml = xml + "<GSTNATUREOFRETURN>" + natureOfTrans + "</GSTNATUREOFRETURN>" + Convert.ToChar(13);
            xml = xml + "<GSTACTIVITYSTATUS>New</GSTACTIVITYSTATUS>" + Convert.ToChar(13);
            xml = xml + "<CONSIGNEEGSTIN>" + gstinNo + "</CONSIGNEEGSTIN>" + Convert.ToChar(13);
            xml = xml + "<BASICBUYERNAME>" + ledgerName + "</BASICBUYERNAME>" + Convert.ToChar(13);
            // The note date is reformatted as d-MMM-yyyy and given a fixed clock time, both for
            // the invoice time and for the removal time.
            xml = xml + "<BASICDATETIMEOFINVOICE>" + GetValidDate(dr["nt_dt"], "d-MMM-yyyy") + " at 14:14</BASICDATETIMEOFINVOICE>" + Convert.ToChar(13);
            xml = xml + "<BASICDATETIMEOFREMOVAL>" + GetValidDate(dr["nt_dt"], "d-MMM-yyyy") + " at 14:14</BASICDATETIMEOFREMOVAL>" + Convert.ToChar(13);
            xml = xml + "<VCHGSTCLASS/>" + Convert.ToChar(13);
            xml = xml + "<CONSIGNEESTATENAME>" + stateName + "</CONSIGNEESTATENAME>" + Convert.ToChar(13);
            xml = xml + "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);
            xml = xml + "<ISMSTFROMSYNC>No</ISMSTFROMSYNC>" + Convert.ToChar(13);
            xml = xml + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            xml = xml + "<AUDITED>No</AUDITED>" + Convert.ToChar(13);
            xml = xml + "<FORJOBCOSTING>No</FORJOBCOSTING>" + Convert.ToChar(13);
            xml = xml + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            xml = xml + "<EFFECTIVEDATE>" + noteDate + "</EFFECTIVEDATE>" + Convert.ToChar(13);
            xml = xml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            xml = xml + "<LEDGERNAME>" + ledgerName + "</LEDGERNAME>" + Convert.ToChar(13);
            xml = xml + "<GSTCLASS/>" + Convert.ToChar(13);
            xml = xml + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml = xml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            xml = xml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            xml = xml + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
            xml = xml + "<ISLASTDEEMEDPOSITIVE>Yes</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
            xml = xml + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
            // The party is the deemed-positive entry, with the net total negated. With a GSTIN,
            // the tax entries (positive) and the inventory amounts (positive, without tax) are set
            // against it. Without a GSTIN there are no tax entries, and each inventory amount
            // already includes its own taxes, so they sum to the net.
            xml = xml + "<AMOUNT>" + netTotal * -1 + "</AMOUNT>" + Convert.ToChar(13);
            xml = xml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);

            // Tax ledger entries are written only for a party with a non-blank GSTIN. This pairs
            // with the inventory loop, which folds taxes into the item amount when the GSTIN is
            // blank.
            if (gstinNo.Trim() != "")
            {
                // Same interstate test as for the ledger masters. Differing states post only the
                // IGST sum, and equal states post the CGST and SGST sums as separate entries.
                if (stateName.Trim().ToLower() != company_stateName.Trim().ToLower())
                {   // IGST
                    xml = xml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    xml = xml + "<ROUNDTYPE>Normal Rounding</ROUNDTYPE>" + Convert.ToChar(13);
                    xml = xml + "<LEDGERNAME>INPUT IGST</LEDGERNAME>" + Convert.ToChar(13);
                    xml = xml + "<GSTCLASS/>" + Convert.ToChar(13);
                    xml = xml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml = xml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xml = xml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xml = xml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xml = xml + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml = xml + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    xml = xml + "<AMOUNT>" + iTaxAmt + "</AMOUNT>" + Convert.ToChar(13);
                    xml = xml + "<VATEXPAMOUNT>" + iTaxAmt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    xml = xml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
                else
                {
                    xml = xml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    xml = xml + "<ROUNDTYPE>Normal Rounding</ROUNDTYPE>" + Convert.ToChar(13);
                    xml = xml + "<LEDGERNAME>INPUT CGST</LEDGERNAME>" + Convert.ToChar(13);
                    xml = xml + "<GSTCLASS/>" + Convert.ToChar(13);
                    xml = xml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml = xml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xml = xml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xml = xml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xml = xml + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml = xml + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    xml = xml + "<AMOUNT>" + cTaxAmt + "</AMOUNT>" + Convert.ToChar(13);
                    xml = xml + "<VATEXPAMOUNT>" + cTaxAmt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    xml = xml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);

                    xml = xml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    xml = xml + "<ROUNDTYPE>Normal Rounding</ROUNDTYPE>" + Convert.ToChar(13);
                    xml = xml + "<LEDGERNAME>INPUT SGST</LEDGERNAME>" + Convert.ToChar(13);
                    xml = xml + "<GSTCLASS/>" + Convert.ToChar(13);
                    xml = xml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml = xml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    xml = xml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    xml = xml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    xml = xml + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    xml = xml + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    xml = xml + "<AMOUNT>" + sTaxAmt + "</AMOUNT>" + Convert.ToChar(13);
                    xml = xml + "<VATEXPAMOUNT>" + sTaxAmt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    xml = xml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
                // The cess entry is posted for every party with a GSTIN, even when the cess sum is
                // zero, because REMOVEZEROENTRIES is No.
                xml = xml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                xml = xml + "<ROUNDTYPE/>" + Convert.ToChar(13);
                xml = xml + "<LEDGERNAME>Cess</LEDGERNAME>" + Convert.ToChar(13);
                xml = xml + "<GSTCLASS/>" + Convert.ToChar(13);
                xml = xml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xml = xml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                xml = xml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                xml = xml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                xml = xml + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xml = xml + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                xml = xml + "<AMOUNT>" + csTaxAmt + "</AMOUNT>" + Convert.ToChar(13);
                xml = xml + "<VATEXPAMOUNT>" + csTaxAmt + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                xml = xml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            }





            // One inventory entry per item row of the note, each with a single accounting
            // allocation to a rate-specific purchase ledger.
            foreach (DataRow drs in dtiefilter.Rows)
            {
                // getting inventory item details :: qty and rate ::
                string itemName = Convert.ToString(drs["hsn_sc"]);

                string unitDesc = Convert.ToString(drs["desc"]);
                string unitUQC = Convert.ToString(drs["itemunit"]);
                decimal rate = GetValidDecimal(drs["rate"]);
                decimal totAmt = GetValidDecimal(drs["total"]);
                decimal qty = GetValidDecimal(drs["qty"]);

                decimal varAmt1 = GetValidDecimal(drs["val"]);
                decimal iTaxAmt1 = GetValidDecimal(drs["iamt"]);
                decimal cTaxAmt1 = GetValidDecimal(drs["camt"]);
                decimal sTaxAmt1 = GetValidDecimal(drs["samt"]);
                decimal csTaxAmt1 = GetValidDecimal(drs["csamt"]);
                // Same base-amount choice as the voucher totals. When the GSTIN is blank, the
                // line's taxes are added into its amount, e.g. 1000 plus 180 IGST is posted as
                // 1180.
                if (InvoiceFlag == 0) totAmt = varAmt1;
                decimal netTotal1 = iTaxAmt1 + cTaxAmt1 + sTaxAmt1 + csTaxAmt1 + totAmt;
                if (gstinNo.Trim() == "") totAmt = netTotal1;

                // In this loop the variable names hold different columns than in the loops above:
                // cst is irt, sgt is crt, rt1 is srt. rt is their sum plus csrt, and isIGST
                // depends on irt alone.
                decimal cst = GetValidDecimal(drs["irt"], true);
                decimal sgt = GetValidDecimal(drs["crt"], true);
                decimal rt1 = GetValidDecimal(drs["srt"], true);
                decimal cst_qty = GetValidDecimal(drs["csrt"], true);

                decimal rt = cst + sgt + rt1 + cst_qty;

                bool isIGST = false;

                if (cst > 0) isIGST = true;

                // Taxability ignores the cess rate, so an item with only cess is still Nil Rated.
                // The same rt - cst_qty value drives the stock item name below.
                string itemType = rt - cst_qty > 0 ? "Taxable" : "Nil Rated";


                DataRow drgstSlab = dtgstSlabs.NewRow();
                drgstSlab["itemtype"] = itemType;
                drgstSlab["ty"] = Convert.ToString(drs["ty"]);

                string ledgerNameItem = isIGST ? "IGST" : "CSGST";


                string natTransaction;
                // Only the out suffix is used here. The returned nature-of-transaction string is
                // discarded.
                GetGstNatrueOfTransaction(dr, drgstSlab, out natTransaction);

                ledgerNameItem = ledgerNameItem + natTransaction;


                // itemName
                if (unitDesc == "")
                    unitDesc = itemName + unitUQC + (rt - cst_qty).ToString("0");
                else if (unitDesc.Trim().ToLower() == "others" || unitDesc.Trim().ToLower() == "other")
                    unitDesc = unitDesc + unitUQC + (rt - cst_qty).ToString("0");


                xml = xml + "<ALLINVENTORYENTRIES.LIST>" + Convert.ToChar(13);
                xml = xml + "<STOCKITEMNAME>" + unitDesc + "</STOCKITEMNAME>" + Convert.ToChar(13);
                xml = xml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xml = xml + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xml = xml + "<ISAUTONEGATE>No</ISAUTONEGATE>" + Convert.ToChar(13);
                xml = xml + "<ISCUSTOMSCLEARANCE>No</ISCUSTOMSCLEARANCE>" + Convert.ToChar(13);
                xml = xml + "<ISTRACKCOMPONENT>No</ISTRACKCOMPONENT>" + Convert.ToChar(13);
                xml = xml + "<ISTRACKPRODUCTION>No</ISTRACKPRODUCTION>" + Convert.ToChar(13);
                xml = xml + "<ISPRIMARYITEM>No</ISPRIMARYITEM>" + Convert.ToChar(13);
                xml = xml + "<ISSCRAP>No</ISSCRAP>" + Convert.ToChar(13);
                // Rate is written as "amount/unit", e.g. "50/KGS". Quantities carry a leading
                // space and the unit code.
                xml = xml + "<RATE>" + rate + "/" + unitUQC + "</RATE>" + Convert.ToChar(13);  // rate / qtt 
                xml = xml + "<AMOUNT>" + totAmt + "</AMOUNT>" + Convert.ToChar(13);
                xml = xml + "<ACTUALQTY> " + qty + " " + unitUQC + "</ACTUALQTY>" + Convert.ToChar(13);
                xml = xml + "<BILLEDQTY> " + qty + " " + unitUQC + "</BILLEDQTY>" + Convert.ToChar(13);
                xml = xml + "<BATCHALLOCATIONS.LIST>" + Convert.ToChar(13);
                // Each entry is allocated in full to a fixed location and batch, with the same
                // amount and quantity as the entry itself.
                xml = xml + "<GODOWNNAME>Main Location</GODOWNNAME>" + Convert.ToChar(13);
                xml = xml + "<BATCHNAME>Primary Batch</BATCHNAME>" + Convert.ToChar(13);
                xml = xml + "<INDENTNO/>" + Convert.ToChar(13);
                xml = xml + "<ORDERNO/>" + Convert.ToChar(13);
                xml = xml + "<TRACKINGNUMBER/>" + Convert.ToChar(13);
                xml = xml + "<DYNAMICCSTISCLEARED>No</DYNAMICCSTISCLEARED>" + Convert.ToChar(13);
                xml = xml + "<AMOUNT>" + totAmt + "</AMOUNT>" + Convert.ToChar(13);
                xml = xml + "<ACTUALQTY> " + qty + " " + unitUQC + "</ACTUALQTY>" + Convert.ToChar(13);
                xml = xml + "<BILLEDQTY> " + qty + " " + unitUQC + "</BILLEDQTY>" + Convert.ToChar(13);
                xml = xml + "</BATCHALLOCATIONS.LIST>" + Convert.ToChar(13);
                xml = xml + "<ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                xml = xml + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                xml = xml + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                // Names the purchase ledger by the pattern "Purchase <IGST|CSGST><suffix> @ <rate>
                // %". Here the rate includes csrt, so for a cess-free 18% IGST item it reads
                // "Purchase IGST<suffix> @ 18 %".
                xml = xml + "<LEDGERNAME>Purchase " + ledgerNameItem + " @ " + rt + " %</LEDGERNAME>" + Convert.ToChar(13);
                xml = xml + "<GSTCLASS/>" + Convert.ToChar(13);
                xml = xml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xml = xml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                xml = xml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                xml = xml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                xml = xml + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                xml = xml + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                xml = xml + "<AMOUNT>" + totAmt + "</AMOUNT>" + Convert.ToChar(13);
                xml = xml + "</ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);
                xml = xml + "</ALLINVENTORYENTRIES.LIST>" + Convert.ToChar(13);
            }

            xml = xml + "</VOUCHER>" + Convert.ToChar(13);
            xml = xml + "</TALLYMESSAGE>" + Convert.ToChar(13);

            // Each finished note is moved into the builder and xml is reset. The closing tags
            // below therefore start from an empty string instead of re-concatenating all earlier
            // notes.
            sb.Append(xml);
            xml = "";
        }

        // Closes the envelope opened before the loop. With no header rows the file contains only
        // the header and these closing tags.
        xml = xml + "</REQUESTDATA>" + Convert.ToChar(13);
        xml = xml + "</IMPORTDATA>" + Convert.ToChar(13);
        xml = xml + "</BODY>" + Convert.ToChar(13);
        xml = xml + "</ENVELOPE>" + Convert.ToChar(13);

        sb.Append(xml);

        // Escaping is done once over the whole output. Only an ampersand with a space on each
        // side, such as "Duties & Taxes", and the exact sequence "&SERVICES" are escaped. Any
        // other '&' in names is left unescaped, and the &#4; entities are not touched.
        sb.Replace(" & ", " &amp; ");
        // Also inserts spaces around the replacement, so "GOODS&SERVICES" becomes "GOODS &amp;
        // SERVICES ".
        sb.Replace("&SERVICES", " &amp; SERVICES ");

        // The file was deleted at the start of the call, so appending here writes a fresh file.
        // Close flushes the buffered text, and the output is incomplete on disk without it.
        StreamWriter sw = File.AppendText(pathofxml);
        sw.Write(sb.ToString());
        sw.Close();

        xml = "";
        // Success returns the full file path, built as Dirspath plus a backslash and the fixed
        // file name.
        return pathofxml;
    }
}
