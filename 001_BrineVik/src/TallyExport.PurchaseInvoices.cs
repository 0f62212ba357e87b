/*
 * Builds one XML import document of purchase invoices, writes it to a fixed file name in the given
 * folder and returns that path, or a short message when the DataSet has no tables.
 * CreateInvoice_Xml reads invoice headers from the first table of the DataSet and their item lines
 * from the second, matching the two by invid and period. Each invoice gets one TALLYMESSAGE. It
 * first holds the masters the voucher refers to: rate-named purchase ledgers, units, stock items,
 * tax ledgers, the supplier ledger, the voucher type and an optional discount ledger. The purchase
 * voucher follows them. Names built in the master part must therefore match the names the voucher
 * uses. All invoice messages share one envelope whose header and footer are written once, and
 * helper methods of the same partial class supply dates, decimals, groups and GST classifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using GstReporting;

public partial class TallyExport
{
    /// <summary>
    /// Returns the written file's path, or the text No Record(s) available. when the DataSet has no
    /// tables, so callers must tell the two results apart. clientdtl must hold at least two
    /// entries: index 0 is the buying company's name and index 1 its GSTIN. CodeNo and year only
    /// select the goods master that is searched for applicable-from dates. FormType only changes
    /// the parent group of the input tax ledgers.
    /// </summary>
    public string CreateInvoice_Xml(string Dirspath, string CodeNo, string[] clientdtl, DataSet ds, Int32 year, int periodid,
        Int32 FormType)
    {
        string party = clientdtl[0].ToString();
        // The company name feeds SVCURRENTCOMPANY and BASICBUYERNAME as element text, so its
        // ampersands are escaped once here.
        party = party.Replace("&", "&amp;");

        // Written unchanged as CONSIGNEEGSTIN on every voucher in the document.
        string gstin = clientdtl[1].ToString();

        // Holds the envelope header until the first invoice message is appended to SBxml. After
        // that it serves as a per-invoice buffer and is cleared after each invoice.
        string tallyStr = "";

        // The folder is created when missing, so a nonexistent output folder is not an error.
        if (Directory.Exists(Dirspath) == false)
        {
            Directory.CreateDirectory(Dirspath);
        }


        // The file name is fixed, so each call replaces the previous export in the same folder.
        // The old file has to be deleted because the content is later written with
        // File.AppendText, which would otherwise add a second envelope after the old one.
        string pPath = Dirspath + "\\daybook_TaxableSupplies_purchase.xml";
        if (File.Exists(pPath))
            File.Delete(pPath);

        // Every line built in this method ends with a carriage return character only
        // (Convert.ToChar(13)), not a carriage return plus line feed.
        tallyStr = "<ENVELOPE>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<HEADER>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<TALLYREQUEST>Import Data</TALLYREQUEST>" + Convert.ToChar(13);
        tallyStr = tallyStr + "</HEADER>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<BODY>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<IMPORTDATA>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<REQUESTDESC>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<REPORTNAME>All Masters</REPORTNAME>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<STATICVARIABLES>" + Convert.ToChar(13);
        // The import targets the buying company from clientdtl[0], already escaped.
        tallyStr = tallyStr + "<SVCURRENTCOMPANY>" + party + "</SVCURRENTCOMPANY>" + Convert.ToChar(13);
        tallyStr = tallyStr + "</STATICVARIABLES>" + Convert.ToChar(13);
        tallyStr = tallyStr + "</REQUESTDESC>" + Convert.ToChar(13);
        tallyStr = tallyStr + "<REQUESTDATA>" + Convert.ToChar(13);

        // Goods master rows for this code and year. They are only searched by itemname, to find an
        // applicablefrom date for rate ledgers and stock items.
        DataTable dtItems = GetsqlGoodsItem(CodeNo, year);

        // The report object is created only to obtain the unit table. GetUnitNameByKey later looks
        // up unit descriptions in that table for the unit masters.
        GstPrintReport obj = new GstPrintReport();
        DataTable dtunits = obj.getunitsTabel();


        // This check runs after the folder was created and any earlier export deleted, so even
        // this early return leaves no old file behind. Both Tables[0] and Tables[1] are read next,
        // so callers are expected to pass the header and item tables together.
        if (ds.Tables.Count < 1) return ("No Record(s) available.");

        // ds1 holds one row per invoice header. ds2 holds the item lines of all invoices, and each
        // line carries invid and period so it can be matched to its header.
        DataTable ds1 = ds.Tables[0];
        DataTable ds2 = ds.Tables[1];


        // Collects each finished invoice message and then the footer. The ampersand replacements
        // at the end run on the whole builder before it is written.
        StringBuilder SBxml = new StringBuilder();

        // Reverse-charge status of the current invoice. Only the value N (any case) gives the
        // plain ledger names. Any other value, including an empty one, gives the (rchrg) names,
        // while ISREVERSECHARGEAPPLICABLE=Yes is written only for Y.
        string rchrgSts = "";

        // One TALLYMESSAGE per header row. If ds1 has no rows, the body never runs and the header
        // still held in tallyStr is joined directly with the footer, which gives an envelope with
        // no invoices.
        foreach (DataRow dr in ds1.Rows)
        {


            rchrgSts = Convert.ToString(dr["rchrg"]);
            // This date fills DATE, REFERENCEDATE and EFFECTIVEDATE of the voucher. The same
            // column is formatted again later as d-MMM-yyyy for the invoice date-time fields.
            string txdate = GetValidDate(dr["idt"]);
            string partystate = Convert.ToString(dr["StateName"]);
            string partygstin = Convert.ToString(dr["ctin"]);
            string txnum = Convert.ToString(dr["inum"]);
            string partyname = Convert.ToString(dr["cname"]);
            // The supplier name is escaped before the blank check. When it is blank, the supplier
            // GSTIN becomes the party ledger name, and the party ledger and every voucher
            // reference to it use that same text.
            partyname = partyname.Replace("&", "&amp;");
            if (partyname.Trim() == "") partyname = partygstin;

            string placeofsupply = Convert.ToString(dr["pos_StateName"]);


            // ctype is used only together with the supplier GSTIN to derive the registration type
            // and nature of supply for the party ledger.
            string ecocounty = Convert.ToString(dr["ctype"]);
            string PortCode = Convert.ToString(dr["portcd"]);
            string billNum = Convert.ToString(dr["sbnum"]);
            string billDate = Convert.ToString(dr["sbdt"]);
            // The voucher GUID comes from the MannualGuid column unless InvoiceFlag is 0, in which
            // case a fresh GUID is made for each invoice. The same value is written into several
            // masters and the voucher of this invoice, and it also forms REMOTEID and VCHKEY.
            string guid1 = Convert.ToString(dr["MannualGuid"]);
            if (InvoiceFlag == 0) guid1 = Guid.NewGuid().ToString();
            // A blank bill-of-entry date stays blank. Only a filled value goes through
            // GetValidDate.
            if (billDate.Trim() != "") billDate = GetValidDate(billDate);

            // The state name decides the country on the party ledger: Overseas (trimmed, any case)
            // gives United Kingdom, and anything else gives India.
            string country = "India";
            if (partystate.Trim().ToLower() == "overseas") country = "United Kingdom";

            // DefaultView returns the same DataView object on every call, so this RowFilter stays
            // in force on dvpg and dv2 below. That limits the rate ledger and unit lists to this
            // invoice's items. Using a new DataView there, or clearing the filter, would make
            // those lists cover every invoice. Example: invid 42 and period 3 give the filter
            // invid=42 and period = 3.
            DataView dvpt = ds2.DefaultView;
            dvpt.RowFilter = "invid=" + Convert.ToInt32(dr["invid"]).ToString() + " and period = " + dr["period"].ToString();
            // dtitms is a separate table holding only this invoice's item rows. It drives the
            // stock items, the tax totals and the voucher's inventory entries. The rate ledger
            // loop reads dtitms.Rows[0], so each invoice is expected to have at least one item
            // row.
            DataTable dtitms = dvpt.ToTable();

            // All masters and the voucher for this invoice go inside this one message, masters
            // first so the voucher can refer to them by name.
            tallyStr = tallyStr + "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + Convert.ToChar(13);
            // The group that every rate ledger below names as PARENT is emitted before those
            // ledgers.
            tallyStr = tallyStr + GetXMLGroup("Purchase Accounts", "");

            DataView dvpg = ds2.DefaultView;
            // The still-filtered view gives one row per distinct combination of the three rates,
            // supply type and taxability among this invoice's items. Each combination becomes one
            // purchase ledger, so items with identical values share a ledger.
            DataTable dtpg = dvpg.ToTable(true, "irt", "crt", "srt", "ty", "itemtype");

            #region Taxrate Ledgers
            foreach (DataRow dr1 in dtpg.Rows)
            {
                // The description always comes from the invoice's first item, so the
                // applicable-from date of every rate ledger is looked up by that one item name.
                string pdesc = Convert.ToString(dtitms.Rows[0]["desc"]);
                string itemtype = Convert.ToString(dr1["itemtype"]);
                string SGC = Convert.ToString(dr1["ty"]);
                // A ty of s (any case) means Services, any other non-empty value means Goods, and
                // an empty value stays empty.
                if (SGC != "") SGC = SGC.ToLower() == "s" ? "Services" : "Goods";

                decimal irt = GetValidDecimal(dr1["irt"], true);
                decimal crt = GetValidDecimal(dr1["crt"], true);
                decimal srt = GetValidDecimal(dr1["srt"], true);

                bool GSTFlag = false;
                // A positive integrated rate is split evenly into central and state rates and
                // marks the ledger as IGST. Otherwise the integrated rate is rebuilt as the sum of
                // the other two. Example: irt 18 gives crt 9 and srt 9; irt 0 with crt 6 and srt 6
                // gives irt 12 and type CSGST. The three rate elements below show these resulting
                // values.
                if (irt > 0)
                {
                    crt = irt / 2;
                    srt = irt / 2;
                    GSTFlag = true;
                }
                else irt = crt + srt;

                // The rate in the ledger name is the combined rate in either case. Example: 18
                // gives PURCHASE IGST @ 18 % plus any suffix from the helper.
                decimal SupRate = irt;

                // Single quotes are doubled so the name fits inside the filter's quoted literal.
                // The isnull call lets rows with a null itemname match an empty description.
                DataRow[] drp = dtItems.Select("isnull(itemname,'')='" + pdesc.Replace("'", "''")
                        + "'");

                // Fixed fallback used when no goods master row matches. Otherwise the first
                // matching row's applicablefrom value is used.
                string applicableFrom = "20170701";
                if (drp.Length > 0) applicableFrom = GetValidDate(drp[0]["applicablefrom"]);
                string GSTTYPE = GSTFlag == true ? "IGST" : "CSGST";

                string gstTypeSuffix;
                // The helper returns the nature-of-transaction text and, through the out
                // parameter, a suffix that is appended to IGST or CSGST. Here dr1 is a row of the
                // distinct-combination table, so it carries only the irt, crt, srt, ty and
                // itemtype columns.
                string NofTrans = GetGstNatrueOfTransaction(dr, dr1, out gstTypeSuffix);
                GSTTYPE = GSTTYPE + gstTypeSuffix;

                // The voucher's accounting allocations later pick a ledger with the same prefix
                // rule, so these name branches and the ones in the name list below must stay in
                // step with that code.
                if (rchrgSts.ToUpper() == "N")
                {
                    tallyStr = tallyStr + "<LEDGER NAME=\"PURCHASE " + GSTTYPE + " @ " + SupRate + " %\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                }
                else
                {
                    tallyStr = tallyStr + "<LEDGER NAME=\"PURCHASE (rchrg) " + GSTTYPE + " @ " + SupRate + " %\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                }
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);

                // Rate ledgers, units, stock items, the party ledger, the voucher type and the
                // voucher all carry this invoice's guid1.
                tallyStr = tallyStr + "<GUID>" + guid1 + "</GUID>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<PARENT>Purchase Accounts</PARENT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LEDADDLALLOCTYPE/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTTYPE/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<APPROPRIATEFOR/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTTYPEOFSUPPLY>" + SGC + "</GSTTYPEOFSUPPLY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<VATAPPLICABLE>&#4; Applicable</VATAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISBILLWISEON>No</ISBILLWISEON> " + Convert.ToChar(13);
                // Written only for Y. The GST details block below states No for reverse charge in
                // every case.
                if (rchrgSts.ToUpper() == "Y")
                    tallyStr = tallyStr + "<ISREVERSECHARGEAPPLICABLE>Yes</ISREVERSECHARGEAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISINTERESTON>No</ISINTERESTON> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<ALLOWINMOBILE>No</ALLOWINMOBILE> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISCOSTTRACKINGON>No</ISCOSTTRACKINGON> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISBENEFICIARYCODEON>No</ISBENEFICIARYCODEON>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<ASORIGINAL>No</ASORIGINAL> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISCONDENSED>No</ISCONDENSED> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<AFFECTSSTOCK>Yes</AFFECTSSTOCK> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISRATEINCLUSIVEVAT>No</ISRATEINCLUSIVEVAT>" + Convert.ToChar(13);


                // The rate block lists the Central, State and Integrated rates derived above. The
                // Cess head in this block carries no rate.
                tallyStr = tallyStr + "<GSTDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<APPLICABLEFROM>" + applicableFrom + "</APPLICABLEFROM>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<HSNMASTERNAME/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TAXABILITY>" + itemtype + "</TAXABILITY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTNATUREOFTRANSACTION>" + NofTrans + "</GSTNATUREOFTRANSACTION>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<STATENAME>&#4; Any</STATENAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATE> " + crt + "</GSTRATE>" + Convert.ToChar(13); ;
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATE> " + srt + "</GSTRATE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATE> " + irt + "</GSTRATE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTSLABRATES.LIST>        </GSTSLABRATES.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TEMPGSTDETAILSLABRATES.LIST>       </TEMPGSTDETAILSLABRATES.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</GSTDETAILS.LIST>" + Convert.ToChar(13);

                // The language name repeats the ledger name under the same reverse-charge rule as
                // the NAME attribute.
                tallyStr = tallyStr + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                if (rchrgSts.ToUpper() == "N")
                {
                    tallyStr = tallyStr + "<NAME>PURCHASE " + GSTTYPE + " @ " + SupRate + " %</NAME>" + Convert.ToChar(13);
                }
                else
                {
                    tallyStr = tallyStr + "<NAME>PURCHASE (rchrg) " + GSTTYPE + " @ " + SupRate + " %</NAME>" + Convert.ToChar(13);
                }
                tallyStr = tallyStr + "</NAME.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "</LEDGER>" + Convert.ToChar(13);
            }
            #endregion

            #region Unit
            DataView dv2 = ds2.DefaultView;
            // Distinct units among this invoice's items, taken from the still-filtered default
            // view. An empty unit produces no UNIT master.
            DataTable dt2 = dv2.ToTable(true, "itemunit");

            foreach (DataRow dr1 in dt2.Rows)
            {
                string unitnew = Convert.ToString(dr1["itemunit"]);
                if (unitnew != "")
                {
                    // GSTREPUOM becomes the unit key, a hyphen and the description. Example: KGS
                    // with description KILOGRAMS gives KGS-KILOGRAMS. When no description is
                    // found, it is left empty rather than holding the bare key.
                    string unitDesc = GetUnitNameByKey(unitnew, dtunits);
                    string unitname = "";
                    if (unitDesc != "")
                        unitname = unitnew + "-" + unitDesc;

                    tallyStr = tallyStr + "<UNIT NAME=\"" + unitnew + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<NAME>" + unitnew + "</NAME>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<GUID>" + guid1 + "</GUID>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<GSTREPUOM>" + unitname + "</GSTREPUOM>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);

                    tallyStr = tallyStr + "<ISGSTEXCLUDED>No</ISGSTEXCLUDED>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ALTERID> 3617</ALTERID>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "</UNIT>" + Convert.ToChar(13);
                }
            }
            #endregion

            // One STOCKITEM master per item row, so an item that appears on several rows is
            // emitted once per row.
            foreach (DataRow dr1 in dtitms.Rows)
            {
                #region Stock Item
                string desc = Convert.ToString(dr1["desc"]);
                string hsnsc = Convert.ToString(dr1["hsn_sc"]);
                string itemtype = Convert.ToString(dr1["itemtype"]);
                string SGC = Convert.ToString(dr1["ty"]);
                // Same Services/Goods rule as for the rate ledgers.
                if (SGC != "") SGC = SGC.ToLower() == "s" ? "Services" : "Goods";

                decimal irt = GetValidDecimal(dr1["irt"], true);
                decimal crt = GetValidDecimal(dr1["crt"], true);
                decimal srt = GetValidDecimal(dr1["srt"], true);

                // The cess rate appears only in this stock item's Cess head. The rate ledgers
                // leave that head without a rate.
                decimal cess = GetValidDecimal(dr1["cessrate"], true);

                // Same split as for the rate ledgers. No IGST flag is kept here because the stock
                // item states all three rates in every case.
                if (irt > 0)
                {
                    crt = irt / 2;
                    srt = irt / 2;
                }
                else irt = crt + srt;

                DataRow[] drp = dtItems.Select("isnull(itemname,'')='" + desc.Replace("'", "''")
                        + "'");

                string applicableFrom = "20170701";
                if (drp.Length > 0) applicableFrom = GetValidDate(drp[0]["applicablefrom"]);
                string unitname = "";
                string unit = Convert.ToString(dr1["itemunit"]);
                if (unit != "")
                {
                    unitname = GetUnitNameByKey(unit, dtunits);
                    if (unitname != "")
                        unitname = unit + "-" + unitname;
                }

                // Blank or generic names are made distinct by appending the unit and the rate
                // rounded to a whole number. Examples: desc empty, hsn 1001, unit KGS and irt 5
                // give 1001KGS5; desc Others gives OthersKGS5. The voucher's inventory entries
                // rebuild the name with the same rule, so both places must change together.
                if (desc == "") desc = hsnsc + unit + irt.ToString("0");
                else if (desc.Trim().ToLower() == "others" || desc.Trim().ToLower() == "other")
                    desc = desc + unit + irt.ToString("0");


                // The item name appears as the NAME attribute and in the language name list, and
                // the voucher refers to it through STOCKITEMNAME.
                tallyStr = tallyStr + "<STOCKITEM NAME=\"" + desc + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "<GUID>" + guid1 + "</GUID>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<PARENT></PARENT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<CATEGORY/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTTYPEOFSUPPLY>" + SGC + "</GSTTYPEOFSUPPLY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<VATAPPLICABLE>&#4; Not Applicable</VATAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<COSTINGMETHOD>Avg. Cost</COSTINGMETHOD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<VALUATIONMETHOD>Avg. Price</VALUATIONMETHOD>" + Convert.ToChar(13);
                // BASEUNITS takes the raw unit key, and the voucher's RATE and quantity text use
                // the same key.
                tallyStr = tallyStr + "<BASEUNITS>" + unit + "</BASEUNITS>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ADDITIONALUNITS/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<EXCISEITEMCLASSIFICATION/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<VATBASEUNIT>" + unit + ".</VATBASEUNIT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<APPLICABLEFROM>" + applicableFrom + "</APPLICABLEFROM>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<CALCULATIONTYPE>On Value</CALCULATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<HSNCODE>" + hsnsc + "</HSNCODE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<HSNMASTERNAME/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<HSN></HSN>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TAXABILITY>" + itemtype + "</TAXABILITY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<STATENAME> Any</STATENAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATE> " + crt + "</GSTRATE>" + Convert.ToChar(13); ;
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATE> " + srt + "</GSTRATE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATE> " + irt + "</GSTRATE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                // The Cess head carries the item's cessrate. The Cess on Qty head has no rate.
                tallyStr = tallyStr + "<GSTRATE> " + cess + "</GSTRATE>" + Convert.ToChar(13); ;
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Cess on Qty</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Quantity</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "<GSTSLABRATES.LIST>        </GSTSLABRATES.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TEMPGSTDETAILSLABRATES.LIST>       </TEMPGSTDETAILSLABRATES.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</GSTDETAILS.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<NAME>" + desc + "</NAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</NAME.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "</STOCKITEM>" + Convert.ToChar(13);
                #endregion
            }

            // Tax ledger groups, with Duties & Taxes placed under Current Liabilities.
            tallyStr = tallyStr + GetXMLGroup("Current Liabilities", "");
            tallyStr = tallyStr + GetXMLGroup("Duties & Taxes", "Current Liabilities");

            // Totals are summed over this invoice's item rows only, and the filter skips null
            // cells. They decide which tax ledgers are created, the party amount and the tax
            // entries of the voucher.
            decimal total = GetValidDecimal(dtitms.Compute("sum(total)", "total is not null"));
            decimal txval = GetValidDecimal(dtitms.Compute("sum(txval)", "txval is not null"));
            decimal iamt = GetValidDecimal(dtitms.Compute("sum(iamt)", "iamt is not null"));
            decimal camt = GetValidDecimal(dtitms.Compute("sum(camt)", "camt is not null"));
            decimal samt = GetValidDecimal(dtitms.Compute("sum(samt)", "samt is not null"));
            decimal cessamt = GetValidDecimal(dtitms.Compute("sum(cessamt)", "cessamt is not null"));

            // A non-zero discount sum, positive or negative, adds the DISCOUNTPURCHASE ledger and
            // its voucher entry.
            decimal discamt = GetValidDecimal(dtitms.Compute("sum(discount)", "discount is not null"));

            // FormType 4 places the input tax ledgers under Purchase Accounts. Any other value
            // places them under Duties & Taxes.
            string ldgr = "Duties & Taxes";
            if (FormType == 4) ldgr = "Purchase Accounts";

            // The choice uses the invoice-level iamt sum. Any positive integrated tax creates only
            // the INPUT IGST ledger; otherwise both INPUT CGST and INPUT SGST are created. The
            // voucher entries below use the same test, so the ledger names must match.
            if (iamt > 0)
                tallyStr = tallyStr + GetXMLedgerICSgst("invoice", "INPUT IGST", ldgr, "Integrated Tax");
            else
            {
                tallyStr = tallyStr + GetXMLedgerICSgst("invoice", "INPUT CGST", ldgr, "Central Tax");
                tallyStr = tallyStr + GetXMLedgerICSgst("invoice", "INPUT SGST", ldgr, "State Tax");
            }
            // The cess ledger is created for every invoice, even when cess is zero. This matches
            // the cess voucher entry, which is always written for a supplier with a GSTIN.
            tallyStr = tallyStr + GetXMLedgerICSgst("invoice_cess", "CESS", ldgr, "Cess");
            // Parent group of the supplier ledger that follows.
            tallyStr = tallyStr + GetXMLGroup("Sundry Creditors", "Current Liabilities");
            #region Party and VOucher
            // The supplier ledger name is the escaped supplier name or its GSTIN. PARTYNAME,
            // PARTYLEDGERNAME, BASICBASEPARTYNAME and the first ledger entry of the voucher repeat
            // it, so all of them must use the same string.
            tallyStr = tallyStr + "<LEDGER NAME=\"" + partyname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ADDRESS.LIST TYPE=\"String\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ADDRESS></ADDRESS>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</ADDRESS.LIST>" + Convert.ToChar(13);

            tallyStr = tallyStr + "<MAILINGNAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<MAILINGNAME>" + partyname + "</MAILINGNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</MAILINGNAME.LIST>" + Convert.ToChar(13);

            tallyStr = tallyStr + "<GUID>" + guid1 + "</GUID>" + Convert.ToChar(13);

            tallyStr = tallyStr + "<COUNTRYNAME>" + country + "</COUNTRYNAME>" + Convert.ToChar(13);
            // Registration type and nature of supply are derived from the supplier GSTIN and the
            // ctype column. The dictionary must hold the keys regtyp and natofsupp, or its indexer
            // throws KeyNotFoundException. regtyp fills both GSTREGISTRATIONTYPE and
            // VATDEALERTYPE.
            Dictionary<string, string> rst = GetGstRegTyp_NatOfSupp(partygstin, ecocounty);
            tallyStr = tallyStr + "<GSTREGISTRATIONTYPE>" + rst["regtyp"] + "</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<VATDEALERTYPE>" + rst["regtyp"] + "</VATDEALERTYPE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PARENT>Sundry Creditors</PARENT>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISBILLWISEON>Yes</ISBILLWISEON>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<COUNTRYOFRESIDENCE>" + country + "</COUNTRYOFRESIDENCE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<GSTTYPE/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<APPROPRIATEFOR/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PARTYGSTIN>" + partygstin + "</PARTYGSTIN>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<GSTNATUREOFSUPPLY>" + rst["natofsupp"] + "</GSTNATUREOFSUPPLY>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
            // The supplier's state from StateName fills LEDSTATENAME here and STATENAME on the
            // voucher.
            tallyStr = tallyStr + "<LEDSTATENAME>" + partystate + "</LEDSTATENAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<NAME>" + partyname + "</NAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</NAME.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</LEDGER>" + Convert.ToChar(13);

            // A Purchase voucher type master is emitted in every invoice message, each time with
            // that invoice's guid1.
            tallyStr = tallyStr + "<VOUCHERTYPE NAME=\"Purchase\" RESERVEDNAME=\"Purchase\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<GUID>" + guid1 + "</GUID>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PARENT>Purchase</PARENT>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<MAILINGNAME>Purc</MAILINGNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<TAXUNITNAME>&#4; Primary</TAXUNITNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<NUMBERINGMETHOD>Automatic</NUMBERINGMETHOD>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<EXCISEUNITNAME>&#4; Primary</EXCISEUNITNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<CONTRACONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PAYMENTCONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<RECEIPTCONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<JOURNALCONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<CNOTECONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<DNOTECONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<SALESCONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PURCHASECONTRA/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<CREDITCSTCTR/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<DEBITCSTCTR/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PREVIOUSPURCHASE/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PREVIOUSSALES/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PREVIOUSGODOWN/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PREVNARRATION></PREVNARRATION>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LASTNUMBER></LASTNUMBER>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PREVENTDUPLICATES>No</PREVENTDUPLICATES>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PREFILLZERO>No</PREFILLZERO>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PRINTAFTERSAVE>No</PRINTAFTERSAVE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<FORMALRECEIPT>No</FORMALRECEIPT>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ASMFGJRNL>No</ASMFGJRNL>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<EFFECTIVEDATE>No</EFFECTIVEDATE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<COMMONNARRATION>Yes</COMMONNARRATION>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<MULTINARRATION>No</MULTINARRATION>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISTAXINVOICE>No</ISTAXINVOICE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<USEFORPOSINVOICE>No</USEFORPOSINVOICE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<USEFOREXCISETRADERINVOICE>No</USEFOREXCISETRADERINVOICE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<USEFOREXCISE>No</USEFOREXCISE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<USEFORJOBWORK>No</USEFORJOBWORK>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISFORJOBWORKIN>No</ISFORJOBWORKIN>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ALLOWCONSUMPTION>No</ALLOWCONSUMPTION>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<USEFOREXCISEGOODS>No</USEFOREXCISEGOODS>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<USEFOREXCISESUPPLEMENTARY>No</USEFOREXCISESUPPLEMENTARY>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISDEFAULTALLOCENABLED>No</ISDEFAULTALLOCENABLED>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<SORTPOSITION> 30</SORTPOSITION>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ALTERID> 2990</ALTERID>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<BEGINNINGNUMBER> 1</BEGINNINGNUMBER>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<NAME>Purchase</NAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</NAME.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</VOUCHERTYPE>" + Convert.ToChar(13);

            // The discount ledger sits under Indirect Expenses. It is emitted only when the
            // invoice has a non-zero discount, which matches the discount entry in the voucher.
            if (discamt != 0)
            {
                string ledgername = "DISCOUNTPURCHASE";

                tallyStr = tallyStr + "<LEDGER NAME=\"" + ledgername + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<PARENT>Indirect Expenses</PARENT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTAPPLICABLE>&#4; Not Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TAXCLASSIFICATIONNAME />" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTTYPE />" + Convert.ToChar(13);
                tallyStr = tallyStr + "<APPROPRIATEFOR>GST</APPROPRIATEFOR>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTAPPROPRIATETO>Goods</GSTAPPROPRIATETO>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<EXCISELEDGERCLASSIFICATION />" + Convert.ToChar(13);
                tallyStr = tallyStr + "<EXCISEALLOCTYPE>Based on Value</EXCISEALLOCTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<NAME>" + ledgername + "</NAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</NAME.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "</LEDGER>" + Convert.ToChar(13);
            }

            #endregion

            #region Voucher
            // When InvoiceFlag is 0, the taxable value replaces the summed total column as the
            // base amount. The same substitution is made per item below, so the party amount and
            // the item amounts use the same base.
            if (InvoiceFlag == 0) total = txval;
            // The party's bill amount is the base plus all tax heads. Example: txval 1000 and iamt
            // 180, with no CGST, SGST or cess and InvoiceFlag 0, give TotAmt 1180.
            decimal TotAmt = total + iamt + camt + samt + cessamt;

            // REMOTEID and VCHKEY both come from guid1, and VCHKEY adds a fixed suffix to it.
            // ACTION=Create asks for a new voucher.
            tallyStr = tallyStr + "<VOUCHER REMOTEID=\"" + guid1 + "\" VCHKEY=\"" + guid1 + ":00000008\" VCHTYPE=\"Purchase\" ACTION=\"Create\" OBJVIEW=\"Invoice Voucher View\">"
                + Convert.ToChar(13);

            tallyStr = tallyStr + "<ADDRESS.LIST TYPE=\"String\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ADDRESS></ADDRESS>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</ADDRESS.LIST>" + Convert.ToChar(13);

            tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);

            // DATE, REFERENCEDATE and EFFECTIVEDATE all take the invoice date. The bill-of-entry
            // date stays empty unless sbdt was filled.
            tallyStr = tallyStr + "<DATE>" + txdate + "</DATE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<BILLOFENTRYDATE>" + billDate + "</BILLOFENTRYDATE>" + Convert.ToChar(13);

            tallyStr = tallyStr + "<REFERENCEDATE>" + txdate + "</REFERENCEDATE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<GUID>" + guid1 + "</GUID>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<STATENAME>" + partystate + "</STATENAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PARTYGSTIN>" + partygstin + "</PARTYGSTIN>" + Convert.ToChar(13);

            tallyStr = tallyStr + "<PARTYNAME>" + partyname + "</PARTYNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<VOUCHERTYPENAME>Purchase</VOUCHERTYPENAME>" + Convert.ToChar(13);
            // The invoice number serves as REFERENCE and VOUCHERNUMBER, and again as the bill name
            // in the party's bill allocation.
            tallyStr = tallyStr + "<REFERENCE>" + txnum + "</REFERENCE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<VOUCHERNUMBER>" + txnum + "</VOUCHERNUMBER>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PARTYLEDGERNAME>" + partyname + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<BASICBASEPARTYNAME>" + partyname + "</BASICBASEPARTYNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<CSTFORMISSUETYPE/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<CSTFORMRECVTYPE/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<FBTPAYMENTTYPE>Default</FBTPAYMENTTYPE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PERSISTEDVIEW>Invoice Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);

            // The bill-of-entry number and port code are copied as read, and are empty when their
            // columns are blank.
            tallyStr = tallyStr + "<BILLOFENTRYNO>" + billNum + "</BILLOFENTRYNO>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<PORTCODE>" + PortCode + "</PORTCODE>" + Convert.ToChar(13);


            // Buyer details come from clientdtl, not from the invoice row: the GSTIN from index 1
            // and the escaped company name from index 0.
            tallyStr = tallyStr + "<CONSIGNEEGSTIN>" + gstin + "</CONSIGNEEGSTIN>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<BASICBUYERNAME>" + party + "</BASICBUYERNAME>" + Convert.ToChar(13);

            // The invoice date is reformatted as d-MMM-yyyy and given a fixed time of day. The
            // same text fills the removal date-time.
            tallyStr = tallyStr + "<BASICDATETIMEOFINVOICE>" + GetValidDate(dr["idt"], "d-MMM-yyyy") + " at 14:14</BASICDATETIMEOFINVOICE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<BASICDATETIMEOFREMOVAL>" + GetValidDate(dr["idt"], "d-MMM-yyyy") + " at 14:14</BASICDATETIMEOFREMOVAL>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<VCHGSTCLASS/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<VOUCHERTYPEORIGNAME>Purchase</VOUCHERTYPEORIGNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISMSTFROMSYNC>No</ISMSTFROMSYNC>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<AUDITED>No</AUDITED>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<FORJOBCOSTING>No</FORJOBCOSTING>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<EFFECTIVEDATE>" + txdate + "</EFFECTIVEDATE>" + Convert.ToChar(13);

            #region Party Amounts
            // In the ledger entries the party gets the positive total, and each other entry
            // (discount, taxes, items) gets a negative amount. Continuing the example: party 1180,
            // INPUT IGST -180, Cess 0 and item -1000 add up to zero.
            tallyStr = tallyStr + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
            tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
            tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LEDGERNAME>" + partyname + "</LEDGERNAME>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<GSTCLASS/>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<AMOUNT>" + TotAmt + "</AMOUNT>" + Convert.ToChar(13);

            // The bill allocation opens a new reference named by the invoice number and carrying
            // the full party amount.
            tallyStr = tallyStr + "<BILLALLOCATIONS.LIST>" + Convert.ToChar(13);
            tallyStr = tallyStr + "<NAME>" + txnum + "</NAME> " + Convert.ToChar(13);
            tallyStr = tallyStr + " <BILLTYPE>New Ref</BILLTYPE> " + Convert.ToChar(13);
            tallyStr = tallyStr + "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE> " + Convert.ToChar(13);
            tallyStr = tallyStr + "<AMOUNT>" + TotAmt + "</AMOUNT> " + Convert.ToChar(13);
            tallyStr = tallyStr + "<INTERESTCOLLECTION.LIST /> " + Convert.ToChar(13);

            tallyStr = tallyStr + "<STBILLCATEGORIES.LIST /> " + Convert.ToChar(13);
            tallyStr = tallyStr + "</BILLALLOCATIONS.LIST>" + Convert.ToChar(13);

            tallyStr = tallyStr + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            #endregion

            #region Discount entry
            if (discamt != 0)
            {
                tallyStr = tallyStr + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LEDGERNAME>DISCOUNTPURCHASE</LEDGERNAME>" + Convert.ToChar(13);
                // The discount is written negated, so a discount sum of 50 gives -50. It is not
                // part of TotAmt.
                tallyStr = tallyStr + "<AMOUNT>" + discamt * -1 + "</AMOUNT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            }
            #endregion

            // Tax ledger entries are written only when the supplier has a GSTIN. For a supplier
            // without one, the tax is instead folded into each item's amount below.
            if (partygstin.Trim() != "")
            {
                // Same invoice-level test as for the tax ledger masters. A positive iamt writes
                // only the IGST entry; otherwise CGST and SGST entries are both written, even if
                // one of them is zero.
                if (iamt > 0)
                {
                    tallyStr = tallyStr + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ROUNDTYPE>Normal Rounding</ROUNDTYPE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<LEDGERNAME>INPUT IGST</LEDGERNAME>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<GSTCLASS/>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    // AMOUNT and VATEXPAMOUNT both carry the negated tax sum.
                    tallyStr = tallyStr + "<AMOUNT>" + iamt * -1 + "</AMOUNT>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<VATEXPAMOUNT>" + iamt * -1 + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
                else
                {
                    tallyStr = tallyStr + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ROUNDTYPE>Normal Rounding</ROUNDTYPE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<LEDGERNAME>INPUT CGST</LEDGERNAME>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<GSTCLASS/>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<AMOUNT>" + camt * -1 + "</AMOUNT>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<VATEXPAMOUNT>" + camt * -1 + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);

                    tallyStr = tallyStr + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ROUNDTYPE>Normal Rounding</ROUNDTYPE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<LEDGERNAME>INPUT SGST</LEDGERNAME>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<GSTCLASS/>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<AMOUNT>" + samt * -1 + "</AMOUNT>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "<VATEXPAMOUNT>" + samt * -1 + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                    tallyStr = tallyStr + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }
                #region CESS
                // The cess entry is written for every supplier with a GSTIN, with an amount of 0
                // when the invoice has no cess.
                tallyStr = tallyStr + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ROUNDTYPE/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LEDGERNAME>Cess</LEDGERNAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTCLASS/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<AMOUNT>" + cessamt * -1 + "</AMOUNT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<VATEXPAMOUNT>" + cessamt * -1 + "</VATEXPAMOUNT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                #endregion
            }


            #region Items in voucher
            // One inventory entry per item row, in the same order as the stock item masters.
            foreach (DataRow dr1 in dtitms.Rows)
            {
                string hsnsc = Convert.ToString(dr1["hsn_sc"]);
                string pdesc = Convert.ToString(dr1["desc"]);

                string unit = Convert.ToString(dr1["itemunit"]);
                // The rate and quantity are written as read, with the unit key appended, while the
                // amounts feed the item's value.
                decimal supRate = GetValidDecimal(dr1["rate"]);
                decimal tamt1 = GetValidDecimal(dr1["total"]);
                decimal qty = GetValidDecimal(dr1["qty"]);


                decimal txvalue = GetValidDecimal(dr1["txval"]);
                decimal iamt1 = GetValidDecimal(dr1["iamt"]);
                decimal camt1 = GetValidDecimal(dr1["camt"]);
                decimal samt1 = GetValidDecimal(dr1["samt"]);
                decimal cessamt1 = GetValidDecimal(dr1["cessamt"]);

                // Same base substitution as for the invoice total: with InvoiceFlag 0, the item's
                // taxable value becomes its amount.
                if (InvoiceFlag == 0) tamt1 = txvalue;


                // TotAmt1 is used only when the supplier has no GSTIN. The item amount then
                // becomes the base plus all its taxes, so the item entries alone balance the party
                // amount. Example: txval 1000 and iamt 180 give an item amount of -1180 against a
                // party amount of 1180.
                decimal TotAmt1 = tamt1 + iamt1 + camt1 + samt1 + cessamt1;


                if (partygstin.Trim() == "") tamt1 = TotAmt1;

                // The rates here are taken raw, with no split, unlike in the master sections. The
                // IGST/CSGST choice depends only on irt being positive.
                decimal irt = GetValidDecimal(dr1["irt"], true);
                decimal crt = GetValidDecimal(dr1["crt"], true);
                decimal srt = GetValidDecimal(dr1["srt"], true);
                decimal cessrt = GetValidDecimal(dr1["cessrate"], true);

                // tottax names the allocation ledger and includes cess. Examples: irt 18 with the
                // others 0 gives Purchase IGST @ 18 %; crt 9 and srt 9 give Purchase CSGST @ 18 %,
                // each plus any suffix.
                decimal tottax = irt + crt + srt + cessrt;
                bool GSTAPPLICABLE = false;

                if (irt > 0)
                    GSTAPPLICABLE = true;

                string GSTTYPE = GSTAPPLICABLE == true ? "IGST" : "CSGST";
                string gstTypeSuffix;
                // Here the helper receives the full item row, whereas the rate ledger loop passed
                // a distinct-combination row. Its result goes to GSTOVRDNNATURE.
                string GSTNOFTRANS = GetGstNatrueOfTransaction(dr, dr1, out gstTypeSuffix);
                GSTTYPE = GSTTYPE + gstTypeSuffix;

                // Rebuilds the stock item name with the master's rule. tottax - cessrt equals irt
                // + crt + srt, which matches the master's derived irt when either only IGST or
                // only CGST and SGST are filled. Example: crt 9 and srt 9 give 18 in both places.
                if (pdesc == "") pdesc = hsnsc + unit + (tottax - cessrt).ToString("0");
                else if (pdesc.Trim().ToLower() == "others" || pdesc.Trim().ToLower() == "other")
                    pdesc = pdesc + unit + (tottax - cessrt).ToString("0");




                tallyStr = tallyStr + "<ALLINVENTORYENTRIES.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<STOCKITEMNAME>" + pdesc + "</STOCKITEMNAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISLASTDEEMEDPOSITIVE>Yes</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISAUTONEGATE>No</ISAUTONEGATE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISCUSTOMSCLEARANCE>No</ISCUSTOMSCLEARANCE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISTRACKCOMPONENT>No</ISTRACKCOMPONENT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISTRACKPRODUCTION>No</ISTRACKPRODUCTION>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISPRIMARYITEM>No</ISPRIMARYITEM>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISSCRAP>No</ISSCRAP>" + Convert.ToChar(13);
                // RATE is the rate per unit key, for example 50/KGS. ACTUALQTY and BILLEDQTY are
                // the quantity followed by the unit, for example 20 KGS.
                tallyStr = tallyStr + "<RATE>" + supRate + "/" + unit + "</RATE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<AMOUNT>" + tamt1 * -1 + "</AMOUNT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ACTUALQTY> " + qty + " " + unit + "</ACTUALQTY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<BILLEDQTY> " + qty + " " + unit + "</BILLEDQTY>" + Convert.ToChar(13);

                // All stock is booked to one fixed location and batch, with the same amount and
                // quantity as the inventory entry.
                tallyStr = tallyStr + "<BATCHALLOCATIONS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GODOWNNAME>Main Location</GODOWNNAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<BATCHNAME>Primary Batch</BATCHNAME>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<DESTINATIONGODOWNNAME>Main Location</DESTINATIONGODOWNNAME> " + Convert.ToChar(13);
                tallyStr = tallyStr + "<INDENTNO/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ORDERNO/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<TRACKINGNUMBER/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<DYNAMICCSTISCLEARED>No</DYNAMICCSTISCLEARED>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<AMOUNT>" + tamt1 * -1 + "</AMOUNT>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ACTUALQTY> " + qty + " " + unit + "</ACTUALQTY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<BILLEDQTY> " + qty + " " + unit + "</BILLEDQTY>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</BATCHALLOCATIONS.LIST>" + Convert.ToChar(13);

                // Each item's value is allocated to the purchase ledger for its rate, with the
                // same amount as the inventory entry.
                tallyStr = tallyStr + "<ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
                tallyStr = tallyStr + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);

                // Prefix rule matching the rate ledger masters: N gives a ledger starting with
                // Purchase, and any other status gives PURCHASE (rchrg).
                if (rchrgSts.ToUpper() == "N")
                {
                    tallyStr = tallyStr + "<LEDGERNAME>Purchase " + GSTTYPE + " @ " + tottax + " %</LEDGERNAME>" + Convert.ToChar(13);
                }
                else
                {
                    tallyStr = tallyStr + "<LEDGERNAME>PURCHASE (rchrg) " + GSTTYPE + " @ " + tottax + " %</LEDGERNAME>" + Convert.ToChar(13);
                }

                tallyStr = tallyStr + "<GSTCLASS/>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTOVRDNNATURE>" + GSTNOFTRANS + "</GSTOVRDNNATURE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISLASTDEEMEDPOSITIVE>Yes</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<AMOUNT>" + tamt1 * -1 + "</AMOUNT>" + Convert.ToChar(13);

                // The duty-head rate rows of the allocation carry no GSTRATE value.
                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + " </RATEDETAILS.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + " <GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + " </RATEDETAILS.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                tallyStr = tallyStr + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</RATEDETAILS.LIST>" + Convert.ToChar(13);

                tallyStr = tallyStr + "</ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);
                tallyStr = tallyStr + "</ALLINVENTORYENTRIES.LIST>" + Convert.ToChar(13);
            }
            #endregion
            // Closes the voucher. The message for this invoice is closed next.
            tallyStr = tallyStr + "</VOUCHER>" + Convert.ToChar(13);
            #endregion


            tallyStr = tallyStr + "</TALLYMESSAGE>" + Convert.ToChar(13);
            // The finished invoice message, which for the first invoice also carries the envelope
            // header, is moved into SBxml. tallyStr is then cleared so the next invoice starts
            // empty.
            SBxml.Append(tallyStr);
            tallyStr = "";
        }

        // The footer closes the REQUESTDATA, IMPORTDATA, BODY and ENVELOPE elements opened before
        // the loop.
        tallyStr = tallyStr + "</REQUESTDATA>" + Convert.ToChar(13);
        tallyStr = tallyStr + "</IMPORTDATA>" + Convert.ToChar(13);
        tallyStr = tallyStr + "</BODY>" + Convert.ToChar(13);
        tallyStr = tallyStr + "</ENVELOPE>" + Convert.ToChar(13);


        SBxml.Append(tallyStr);


        // Ampersands in free text that were not escaped earlier (descriptions, supplier state, the
        // "Duties & Taxes" group) are escaped here over the whole document. Only spaced " & " and
        // "&SERVICES" forms are caught; an "&amp;" already escaped has no spaces around it, so it
        // is not escaped twice.
        SBxml.Replace(" & ", " &amp; ");
        SBxml.Replace("&SERVICES", " &amp; SERVICES ");
        // Because the old file was deleted earlier, AppendText creates a new file, so the file
        // holds exactly this document. It is written in one call and then closed.
        System.IO.StreamWriter pFile = File.AppendText(pPath);
        pFile.Write(SBxml.ToString());
        pFile.Close();

        tallyStr = "";

        // The same path is returned for a document with invoices and for one with none.
        return pPath;
    }
}
