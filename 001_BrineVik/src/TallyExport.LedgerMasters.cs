/*
 * Builds fragments of accounting-import XML as plain strings. The fragments cover ledger and
 * voucher-type masters for service lines, parties, round-off and the three GST duty heads, plus
 * the ledger entries that post service lines against those ledgers. Each method concatenates
 * elements separated by a carriage return and returns the fragment. gstServiceXmlmaster and
 * gstServiceXml read the same DataRow columns and apply the same description escaping and
 * rate-based naming, so both work with matching ledger names. gstSGST_CGST_IGST_VoucherTXml reads
 * the shared nttyDC field, so its output depends on that field's value at call time.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Xml.Serialization;
using NativeExcel;
using System.Web.UI.HtmlControls;

/// <summary>
///  class to Export Data to Tally
/// </summary>
public partial class TallyExport
{
    /// <summary>
    /// Emits up to two LEDGER masters for each row of _drtran: a sales ledger when the row's
    /// LEDGERNAME is blank, then a service ledger named after the escaped description and carrying
    /// GST rate details. Rates come from the srt, crt and irt columns through CDec, while txval
    /// only decides the parent group. An empty array returns an empty string. Rows with repeated
    /// descriptions yield repeated LEDGER blocks of the same name, since nothing here merges them.
    /// </summary>
    private string gstServiceXmlmaster(DataRow[] _drtran)
    {
        string newXml = "";
        string feet = "";
        string den2led = "";
        int k = 0;
        decimal itemrat = 0;
        k = 0;
        for (k = 0; k < _drtran.Length; k++)
        {
            den2led = _drtran[k]["LEDGERNAME"].ToString();
            decimal nrt = 0;
            decimal plntrt = nrt;
            decimal droptrt = nrt;
            decimal submtrt = nrt;
            // submtrt takes srt and droptrt takes crt. Further down, droptrt fills the Central Tax
            // rate row and submtrt fills the State Tax row.
            submtrt = CDec(_drtran[k]["srt"].ToString());
            droptrt = CDec(_drtran[k]["crt"].ToString());
            plntrt = CDec(_drtran[k]["irt"].ToString());
            itemrat = CDec(_drtran[k]["txval"].ToString());
            // A missing integrated rate is derived from the two halves: srt 9 and crt 9 with irt 0
            // give plntrt 18, which then fills the Integrated Tax row.
            if (plntrt == 0) plntrt = submtrt + droptrt;
            // The reverse case splits the integrated rate: srt and crt both 0 with irt 12 give 6
            // and 6. When all three are 0, every rate stays 0.
            if (submtrt == 0 && droptrt == 0 && plntrt > 0)
            {
                submtrt = plntrt / 2;
                droptrt = plntrt / 2;
            }

            string units = _drtran[k]["Itemunit"].ToString();
            feet = _drtran[k]["desc"].ToString();
            string hsn = _drtran[k]["hsn_sc"].ToString();
            // The description becomes a ledger name, so ampersands are escaped for the XML
            // attribute and percent signs become spaces. gstServiceXml applies the same two
            // replacements, so its entry LEDGERNAME values match these masters.
            feet = feet.Replace("&", "&amp;");
            feet = feet.Replace("%", " ");

            // A sales ledger master is emitted only for rows without a LEDGERNAME, using the
            // rate-based name pattern gstServiceXml also generates for such rows. Named rows get
            // no sales ledger here.
            if (den2led.Trim() == "")
            {
                // This tests the raw irt column rather than plntrt, because plntrt may already
                // hold srt plus crt from above; only rows with their own integrated rate get the
                // IGST name. Replace drops a literal .00 from the printed decimal, so 18.00 gives
                // Sales State IGST 18%, while 9.50 stays 9.50.
                if (CDec(_drtran[k]["irt"].ToString()) !=0)
                    den2led = "Sales State IGST " + plntrt.ToString().Replace(".00", "") + "%";
                else
                {
                    // With irt 0, this sum equals what the earlier derivation already set. A row
                    // whose rates are all zero is therefore named Sales State GST 0%.
                    plntrt = submtrt + droptrt;
                    den2led = "Sales State GST " + plntrt.ToString().Replace(".00", "") + "%";
                }

                // Convert.ToChar(13) appends a carriage return after each element, and every
                // builder in this class uses it as the separator.
                newXml = newXml + "<LEDGER NAME=\"" + den2led + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                newXml = newXml + "<PARENT>Sales Accounts</PARENT>" + Convert.ToChar(13);
                newXml = newXml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
                newXml = newXml + "<TAXCLASSIFICATIONNAME />" + Convert.ToChar(13);
                newXml = newXml + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
                newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
                newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
                newXml = newXml + "<NAME>" + den2led + "</NAME>" + Convert.ToChar(13);
                newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
                newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
                newXml = newXml + "</LEDGER>" + Convert.ToChar(13);
            }



            // Every row, named or not, gets this service ledger keyed by its escaped description.
            newXml = newXml + "<LEDGER NAME=\"" + feet + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
            newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            newXml = newXml + "<NAME>" + feet + "</NAME>" + Convert.ToChar(13);
            newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
            newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
            // The sign of txval picks the group: zero or positive amounts go under Indirect
            // Expenses, negative ones under Indirect Incomes.
            if (itemrat >=0) newXml = newXml + "<PARENT>Indirect Expenses</PARENT>" + Convert.ToChar(13);
            else newXml = newXml + "<PARENT>Indirect Incomes</PARENT>" + Convert.ToChar(13);

            newXml = newXml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + Convert.ToChar(13);
            newXml = newXml + "<APPROPRIATEFOR>GST</APPROPRIATEFOR>" + Convert.ToChar(13);
            newXml = newXml + "<GSTAPPROPRIATETO>Services</GSTAPPROPRIATETO>" + Convert.ToChar(13);
            newXml = newXml + "<GSTTYPEOFSUPPLY>Services</GSTTYPEOFSUPPLY>" + Convert.ToChar(13);
            newXml = newXml + "<GSTDETAILS.LIST>" + Convert.ToChar(13);

            newXml = newXml + "<APPLICABLEFROM>20170701</APPLICABLEFROM>" + Convert.ToChar(13);
            newXml = newXml + "<CALCULATIONTYPE>On Value</CALCULATIONTYPE>" + Convert.ToChar(13);
            // HSNCODE is left out for a blank hsn_sc, whereas the HSN element is always written
            // and carries the escaped description.
            if (hsn.Trim() != "")
                newXml = newXml + "<HSNCODE>" + hsn + "</HSNCODE>" + Convert.ToChar(13);
            newXml = newXml + "<HSN>" + feet + "</HSN>" + Convert.ToChar(13);
            newXml = newXml + "<TAXABILITY>Taxable</TAXABILITY>" + Convert.ToChar(13);
            newXml = newXml + "<STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<STATENAME>Any</STATENAME>" + Convert.ToChar(13);
            // Three rate rows follow in fixed order: Central Tax with the crt-derived rate, State
            // Tax with the srt-derived rate, then Integrated Tax with plntrt. Each rate is written
            // as the decimal's default string after a leading space.
            newXml = newXml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATE> " + droptrt + "</GSTRATE>" + Convert.ToChar(13);
            newXml = newXml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATE> " + submtrt + "</GSTRATE>" + Convert.ToChar(13);
            newXml = newXml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
                newXml = newXml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
                newXml = newXml + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
                newXml = newXml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
                newXml = newXml + "<GSTRATE> " + plntrt + "</GSTRATE>" + Convert.ToChar(13);
                newXml = newXml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);


            // The two cess rows carry only a duty head and a valuation type, with no GSTRATE
            // element.
            newXml = newXml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
            newXml = newXml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<RATEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEDUTYHEAD>Cess on Qty</GSTRATEDUTYHEAD>" + Convert.ToChar(13);
            newXml = newXml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + Convert.ToChar(13);
            newXml = newXml + "</RATEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "</STATEWISEDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "</GSTDETAILS.LIST>" + Convert.ToChar(13);
            newXml = newXml + "</LEDGER>" + Convert.ToChar(13);
        }
        return newXml;
    }

    /// <summary>
    /// Builds one party LEDGER master. A party named CASH, compared trimmed and case-insensitively,
    /// goes under Cash-in-hand with no country, GST or state data. Any other party goes under
    /// Sundry Debtors with bill-wise tracking on and GST registration details chosen from gstin and
    /// ctype.
    /// </summary>
    private string gstPartynameXml(string Partyname, string state_str, string gstin, string ctype)
    {
        // Only state_str is escaped, and the escaped text is what the overseas tests and
        // LEDSTATENAME below see.
        state_str= state_str.Replace("&", "&amp;");

        string newXml = "";
        newXml = newXml + "<LEDGER NAME=\"" + Partyname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
        if (Partyname.Trim().ToUpper() == "CASH")
        {
            newXml = newXml + "<PARENT>Cash-in-hand</PARENT>" + Convert.ToChar(13);
            newXml = newXml + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
        }
        else
        {

            // A state of overseas, compared trimmed and case-insensitively, sets both the country
            // and, further down, the country of residence to United Kingdom. Any other value,
            // blank included, gives India.
            if (state_str.Trim().ToLower() == "overseas")
                newXml = newXml + "<COUNTRYNAME>United Kingdom</COUNTRYNAME>" + Convert.ToChar(13);
            else
                newXml = newXml + "<COUNTRYNAME>India</COUNTRYNAME>" + Convert.ToChar(13);

            // Registration type depends on ctype only when a GSTIN is present; a blank gstin
            // yields Unregistered whatever ctype holds.
            if (gstin.Trim() != "")
            {
                newXml = newXml + "<PARTYGSTIN>" + gstin + "</PARTYGSTIN>" + Convert.ToChar(13);
                // ctype is matched trimmed and case-insensitively. Composition gives Composition,
                // Deemed Exp and EOU both give Regular with a Deemed Export nature of supply, and
                // SEZ gives Regular with SEZ. Any other value, blank included, gives plain
                // Regular.
                if (ctype.Trim().ToUpper() == "Composition".ToUpper())
                    newXml = newXml + "<GSTREGISTRATIONTYPE>Composition</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
                else if (ctype.Trim().ToUpper() == "Deemed Exp".ToUpper() || ctype.Trim().ToUpper() == "EOU".ToUpper())
                {
                    newXml = newXml + "<GSTREGISTRATIONTYPE>Regular</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
                    newXml = newXml + "<GSTNATUREOFSUPPLY>Deemed Export</GSTNATUREOFSUPPLY>" + Convert.ToChar(13);
                }
                else if (ctype.Trim().ToUpper() == "SEZ".ToUpper())
                {
                    newXml = newXml + "<GSTREGISTRATIONTYPE>Regular</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
                    newXml = newXml + "<GSTNATUREOFSUPPLY>SEZ</GSTNATUREOFSUPPLY>" + Convert.ToChar(13);
                }
                else
                    newXml = newXml + "<GSTREGISTRATIONTYPE>Regular</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);

                newXml = newXml + "<VATDEALERTYPE>Regular</VATDEALERTYPE>" + Convert.ToChar(13);
            }
            else
            {
                newXml = newXml + "<GSTREGISTRATIONTYPE>Unregistered</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
                newXml = newXml + "<VATDEALERTYPE>Unregistered</VATDEALERTYPE>" + Convert.ToChar(13);
            }

            newXml = newXml + "<PARENT>Sundry Debtors</PARENT>" + Convert.ToChar(13);
            newXml = newXml + "<ISBILLWISEON>Yes</ISBILLWISEON>" + Convert.ToChar(13);
            newXml = newXml + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
            newXml = newXml + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
            if (state_str.Trim().ToLower() == "overseas")
                newXml = newXml + "<COUNTRYOFRESIDENCE>United Kingdom</COUNTRYOFRESIDENCE>" + Convert.ToChar(13);
            else
                newXml = newXml + "<COUNTRYOFRESIDENCE>India</COUNTRYOFRESIDENCE>" + Convert.ToChar(13);

            // A blank state omits LEDSTATENAME entirely rather than writing an empty element.
            if (state_str.Trim() != "")
                newXml = newXml + "<LEDSTATENAME>" + state_str + "</LEDSTATENAME>" + Convert.ToChar(13);
            newXml = newXml + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
        }
        // The name list closes the ledger in both the cash and debtor branches.
        newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
        newXml = newXml + "<NAME>" + Partyname + "</NAME>" + Convert.ToChar(13);
        newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "</LEDGER>" + Convert.ToChar(13);

        return newXml;
    }

    /// <summary>
    /// Returns an empty string when roundoffamt is zero. Any other amount, positive or negative,
    /// yields the same fixed Round Off A/c. ledger under Indirect Expenses, since the value itself
    /// is never written.
    /// </summary>
    private string gstRoundOffXml(decimal roundoffamt)
    {

        string newXml = "";
        if (roundoffamt != 0)
        {
            string Partyname = "Round Off A/c.";
            newXml = newXml + "<LEDGER NAME=\"" + Partyname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
            newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            newXml = newXml + "<NAME>" + Partyname + "</NAME>" + Convert.ToChar(13);
            newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
            newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);


            // From here on, every element holds a fixed value, none depending on the input.
            newXml = newXml + "<ADDITIONALNAME>" + Partyname + "</ADDITIONALNAME>" + Convert.ToChar(13);
            newXml = newXml + "<ISINTERESTON>No</ISINTERESTON>" + Convert.ToChar(13);
            newXml = newXml + "<VATDEALERTYPE>Regular</VATDEALERTYPE>" + Convert.ToChar(13);

            newXml = newXml + "<PARENT>Indirect Expenses</PARENT>" + Convert.ToChar(13);

            newXml = newXml + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
            newXml = newXml + "<ISBILLWISEON>No</ISBILLWISEON>" + Convert.ToChar(13);
            newXml = newXml + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
            newXml = newXml + "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
            newXml = newXml + "<ISCONDENSED>No</ISCONDENSED>" + Convert.ToChar(13);
            newXml = newXml + "<INTERESTONBILLWISE>No</INTERESTONBILLWISE>" + Convert.ToChar(13);
            newXml = newXml + "<OVERRIDEINTEREST>No</OVERRIDEINTEREST>" + Convert.ToChar(13);
            newXml = newXml + "<OVERRIDEADVINTEREST>No</OVERRIDEADVINTEREST>" + Convert.ToChar(13);
            newXml = newXml + "<FORPAYROLL>No</FORPAYROLL>" + Convert.ToChar(13);
            newXml = newXml + "<PAYTYPE/>" + Convert.ToChar(13);
            newXml = newXml + "<SHOWINPAYSLIP>No</SHOWINPAYSLIP>" + Convert.ToChar(13);
            newXml = newXml + "<ASSLABRATE>No</ASSLABRATE>" + Convert.ToChar(13);
            newXml = newXml + "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + Convert.ToChar(13);
            newXml = newXml + "<TDSDEDUCTEEISCACERTIFIED>No</TDSDEDUCTEEISCACERTIFIED>" + Convert.ToChar(13);
            newXml = newXml + "<ISTDSAPPLICABLE>No</ISTDSAPPLICABLE>" + Convert.ToChar(13);
            newXml = newXml + "<USEFORVAT>No</USEFORVAT>" + Convert.ToChar(13);
            newXml = newXml + "<IGNORETDSEXEMPT>No</IGNORETDSEXEMPT>" + Convert.ToChar(13);
            newXml = newXml + "<TDSDEDUCTEETYPE/>" + Convert.ToChar(13);
            newXml = newXml + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
            newXml = newXml + "<TDSRATENAME/>" + Convert.ToChar(13);

            newXml = newXml + "</LEDGER>" + Convert.ToChar(13);
        }
        return newXml;
    }

    /// <summary>
    /// Emits the SGST, CGST and IGST duty ledgers under Duties &amp; Taxes, each tagged with its
    /// duty head, then optionally a voucher type named vtypename. When the shared field nttyDC
    /// trims and uppercases to C, each ledger name gets an OUTPUT prefix. nttyDC must hold a
    /// non-null string before the call, since it is trimmed without a null check.
    /// </summary>
    private string gstSGST_CGST_IGST_VoucherTXml(string vtypename)
    {
        string newXml = "";

        string Ledname = "SGST";
        if (nttyDC.Trim().ToUpper() == "C") Ledname = "OUTPUT SGST";
        newXml = newXml + "<LEDGER NAME=\"" + Ledname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
        newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
        newXml = newXml + "<NAME>" + Ledname + "</NAME>" + Convert.ToChar(13);
        newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);

        newXml = newXml + "<PARENT>Duties &amp; Taxes</PARENT>" + Convert.ToChar(13);
        newXml = newXml + "<TAXTYPE>GST</TAXTYPE>" + Convert.ToChar(13);

        newXml = newXml + "<GSTDUTYHEAD>State Tax</GSTDUTYHEAD>" + Convert.ToChar(13);

        newXml = newXml + "</LEDGER>" + Convert.ToChar(13);


         Ledname = "CGST";
        if (nttyDC.Trim().ToUpper() == "C") Ledname = "OUTPUT CGST";
        newXml = newXml + "<LEDGER NAME=\"" + Ledname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
        newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
        newXml = newXml + "<NAME>" + Ledname + "</NAME>" + Convert.ToChar(13);
        newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);

        newXml = newXml + "<PARENT>Duties &amp; Taxes</PARENT>" + Convert.ToChar(13);
        newXml = newXml + "<TAXTYPE>GST</TAXTYPE>" + Convert.ToChar(13);

        newXml = newXml + "<GSTDUTYHEAD>Central Tax</GSTDUTYHEAD>" + Convert.ToChar(13);
        newXml = newXml + "</LEDGER>" + Convert.ToChar(13);


        Ledname = "IGST";
        if (nttyDC.Trim().ToUpper() == "C") Ledname = "OUTPUT IGST";
        newXml = newXml + "<LEDGER NAME=\"" + Ledname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
        newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
        newXml = newXml + "<NAME>" + Ledname + "</NAME>" + Convert.ToChar(13);
        newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
        newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);

        newXml = newXml + "<PARENT>Duties &amp; Taxes</PARENT>" + Convert.ToChar(13);
        newXml = newXml + "<TAXTYPE>GST</TAXTYPE>" + Convert.ToChar(13);

        newXml = newXml + "<GSTDUTYHEAD>Integrated Tax</GSTDUTYHEAD>" + Convert.ToChar(13);

        newXml = newXml + "</LEDGER>" + Convert.ToChar(13);

        // A blank vtypename skips the voucher type, leaving only the three duty ledgers.
        if (vtypename.Trim() != "")
        {

            Ledname = vtypename;

            newXml = newXml + "<VOUCHERTYPE NAME=\"" + Ledname + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
            newXml = newXml + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
            newXml = newXml + "<NAME>" + Ledname + "</NAME>" + Convert.ToChar(13);
            newXml = newXml + "</NAME.LIST>" + Convert.ToChar(13);
            newXml = newXml + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);

            // By default the voucher type sits under Sales with ISDEEMEDPOSITIVE Yes. For nttyDC
            // D, the parent becomes the voucher type's own name and the mailing name D/Note,
            // keeping Yes. For C, the parent is likewise its own name, with mailing name C/Note
            // and the flag No. Any other nttyDC value keeps the defaults.
            string Parname = "Sales", preventamend = "Yes";

            if (nttyDC.Trim().ToUpper() == "D")
            {
                 Parname = Ledname;
                preventamend = "Yes";
                newXml = newXml + "<MAILINGNAME>D/Note</MAILINGNAME>" + Convert.ToChar(13);
            }
            if (nttyDC.Trim().ToUpper() == "C")
            {
                Parname = Ledname;
                preventamend = "No";
                newXml = newXml + "<MAILINGNAME>C/Note</MAILINGNAME>" + Convert.ToChar(13);
            }

            newXml = newXml + "<PARENT>" + Parname + "</PARENT>" + Convert.ToChar(13);
            newXml = newXml + "<ISDEEMEDPOSITIVE>" + preventamend + "</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            newXml = newXml + "</VOUCHERTYPE>" + Convert.ToChar(13);
        }


        return newXml;
    }


    /// <summary>
    /// Builds one LEDGERENTRIES.LIST per row of _drtran, posting the txval text against a ledger
    /// named by the escaped description. Each entry has one accounting allocation of the same
    /// amount. The allocation ledger is the row's LEDGERNAME or, when that is blank, a name
    /// generated from its rates in the pattern gstServiceXmlmaster uses. An empty array returns an
    /// empty string.
    /// </summary>
    private string gstServiceXml(DataRow[] _drtran)
    {
        string newXml = "";

        int k = 0;
        string aledname = "", feet = "", itemrat = "";
        decimal nrt = 0, plntrt = nrt, droptrt = nrt, submtrt = nrt;
        k = 0;
        for (k = 0; k < _drtran.Length; k++)
        {
            // aledname is reset for every row and assigned only from a non-blank LEDGERNAME, so
            // a row with a blank name never reuses an earlier row's name.
            aledname = "";
            if (_drtran[k]["LEDGERNAME"].ToString().Trim() != "")
                aledname = _drtran[k]["LEDGERNAME"].ToString();
            // This is the same escaping as in gstServiceXmlmaster, so the LEDGERNAME written here
            // matches the description ledger built there.
            feet = _drtran[k]["desc"].ToString();
            feet = feet.Replace("&", "&amp;");
            feet = feet.Replace("%", " ");
            // txval is kept as text, not converted, so the amount appears exactly as the DataRow
            // formats it, in both the entry and its allocation.
            itemrat = _drtran[k]["txval"].ToString();

            newXml = newXml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            newXml = newXml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            newXml = newXml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            newXml = newXml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            newXml = newXml + "<LEDGERNAME>" + feet + "</LEDGERNAME>" + Convert.ToChar(13);
            newXml = newXml + "<AMOUNT>" + (itemrat) + "</AMOUNT>" + Convert.ToChar(13);
            newXml = newXml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
            // The else branch runs when this row has no name. Its generated name applies to this
            // row only.
            if (aledname.Trim() != "")
            {
                newXml = newXml + "<ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);
                newXml = newXml + "<LEDGERNAME>" + aledname + "</LEDGERNAME>" + Convert.ToChar(13);
                newXml = newXml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                newXml = newXml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                newXml = newXml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                newXml = newXml + "<AMOUNT>" + (itemrat) + "</AMOUNT>" + Convert.ToChar(13);
                newXml = newXml + "</ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);

            }
            else
            {
                // Rates are reloaded for each unnamed row. Here droptrt takes srt and submtrt
                // takes crt, the reverse of gstServiceXmlmaster; the generated name is unaffected
                // because only their sum is used.
                plntrt = nrt;
                submtrt = nrt;
                droptrt = nrt;
                droptrt = CDec(_drtran[k]["srt"].ToString());
                submtrt = CDec(_drtran[k]["crt"].ToString());
                plntrt = CDec(_drtran[k]["irt"].ToString());
                // A positive irt yields the IGST name. Otherwise the name uses srt plus crt: two
                // rates printing as 9.00 sum to 18.00, which Replace turns into Sales State GST
                // 18%.
                if (plntrt > 0) aledname = "Sales State IGST " + plntrt.ToString().Replace(".00", "") + "%";
                else
                {
                    plntrt = submtrt + droptrt;
                    aledname = "Sales State GST " + plntrt.ToString().Replace(".00", "") + "%";

                }
                newXml = newXml + "<ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);
                newXml = newXml + "<LEDGERNAME>" + aledname + "</LEDGERNAME>" + Convert.ToChar(13);
                newXml = newXml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                newXml = newXml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                newXml = newXml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                newXml = newXml + "<AMOUNT>" + (itemrat) + "</AMOUNT>" + Convert.ToChar(13);
                newXml = newXml + "</ACCOUNTINGALLOCATIONS.LIST>" + Convert.ToChar(13);

            }
            newXml = newXml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
        }

        return newXml;
    }

}
