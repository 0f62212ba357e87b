/*
 * Builds one string of XML fragments holding sales ledger and stock item masters, working through
 * the transaction rows one at a time. For each row, the goods-or-service flag and the ledger name
 * come from different columns, chosen by whether the shared field nttyDC is blank. The rates are
 * then filled in so that central, state and integrated values all exist. A per-row result from
 * getGstNatureofTranM is split on '~': its first part fills GSTNATUREOFTRANSACTION and its second
 * is appended to generated names. Goods rows produce a ledger, written once per distinct name, and
 * a STOCKITEM; service rows produce only a ledger.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using Excel;
using NativeExcel;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Practices.EnterpriseLibrary.Data;
using ICSharpCode.SharpZipLib.Zip;

public partial class TallyExport
{
    /// <summary>
    /// Returns the fragments for every row of _drtran joined together, or "" when _drtran has no
    /// rows. When nttyDC is not blank and _drtran2 has rows, _drtran2 is read at the same index as
    /// _drtran, so it needs at least as many rows.
    /// </summary>
    private string gstStockXml(DataRow[] _drtran, string nature_dist, DataRow[] _drtran2, string partygstin, string ex_tp)
    {
        // isWS and isIS look only at the second '-' segment of nature_dist, compared without
        // regard to case. For example, "X-ws" sets isWS, while "X" or "X-Y-WS" sets neither flag.
        bool isWS = false;
        bool isIS = false;
        string[] splitmod = nature_dist.Split('-');
        if (splitmod.Length > 1)
        {
            if (splitmod[1].ToString().ToUpper() == "WS") isWS = true;
            if (splitmod[1].ToString().ToUpper() == "IS") isIS = true;
        }
        // Every emitted line ends with a carriage return (char 13) only, with no line feed; the
        // whole result builds up in this string.
        string var_xml = "";
        string description;
        string var_ldgname = "";
        string bt1 = "";
        string unit;
        int k;
        string hsn = "";
        string tstbat = "";
        string tstype = "";
        // Holds the '~'-split lookup result; index 0 and index 1 are both read below, so the
        // lookup string must contain at least one '~' or the indexing throws.
        string[] dt141;
        k = 0;
        // Each row is processed on its own; only tstbat and var_xml carry over from one row to the
        // next.
        for (k = 0; k < _drtran.Length; k++)
        {
            if (nttyDC.Trim() == "")
            {
                bt1 = _drtran[k]["ty"].ToString();
                var_ldgname = _drtran[k]["LEDGERNAME"].ToString();
            }
            else
            {
                bt1 = _drtran[k]["goodservice"].ToString();
                var_ldgname = "";
            }
            tstype = "";
            // tstype stays "" when nttyDC is set and _drtran2 is null or empty; the value is
            // passed to the nature-of-transaction lookup.
            if (nttyDC.Trim() == "")
                tstype = _drtran[k]["itemtype"].ToString();
            else if (_drtran2 != null && _drtran2.Length > 0)
                tstype = _drtran2[k]["itemtype"].ToString();

            // srt and cgt feed the State Tax and Central Tax rate rows and irt feeds the
            // Integrated Tax row; each is read through CDec from its string form.
            decimal irt = 0, cgt = 0, srt = 0, trt = 0;
            srt = CDec(_drtran[k]["srt"].ToString());
            cgt = CDec(_drtran[k]["crt"].ToString());
            irt = CDec(_drtran[k]["irt"].ToString());
            // A missing integrated rate is derived from the two halves, so srt 9 and cgt 9 with
            // irt 0 give irt 18.
            if (irt == 0) irt = srt + cgt;
            if (srt == 0 && cgt == 0 && irt > 0)
            {
                srt = irt / 2;
                cgt = irt / 2;
            }
            unit = _drtran[k]["Itemunit"].ToString();
            description = _drtran[k]["desc"].ToString();
            hsn = _drtran[k]["hsn_sc"].ToString();
            // The description and ledger name are escaped for XML. "%" is replaced by a space, so
            // "5% pack" becomes "5 pack".
            description = System.Security.SecurityElement.Escape(description);
            description = description.Replace("%", " ");
            var_ldgname = System.Security.SecurityElement.Escape(var_ldgname);
            // The lookup is called once per row with the whole row arrays plus this row's tstype.
            // Its result decides the nature text and the name suffix used below.
            dt141 = getGstNatureofTranM(_drtran, nature_dist, _drtran2, partygstin, tstype, ex_tp).Split('~');
            
            // Only a blank ledger name is replaced. The else belongs to the inner if, so it picks
            // between IGST and GST naming and reads the raw "irt" column, not the derived irt. For
            // example, irt 18.00 with suffix S gives "Sales State IGST" + S + " 18%", because
            // ".00" is removed from the rate.
            if (var_ldgname.Trim() == "") if (CDec(_drtran[k]["irt"].ToString()) > 0) var_ldgname = "Sales State IGST" + dt141[1].ToString() + " " + irt.ToString().Replace(".00","") + "%"; else { irt = cgt + srt;  var_ldgname = "Sales State GST" + dt141[1].ToString() + " " + irt.ToString().Replace(".00", "") + "%"; }

            // The ledger block is written only for goods rows (flag "G" or blank) whose name is
            // not yet in tstbat. Service ledgers further down are written for every service row
            // without this check.
            if (!tstbat.Trim().Contains("~" + var_ldgname + "~"))
                if (bt1.Trim().ToUpper() == "G" || bt1.Trim() == "")
                {
                    tstbat = tstbat + "~" + var_ldgname + "~";
                    // The escaped ledger name goes both into the NAME attribute and into the NAME
                    // element below.
                    var_xml = var_xml + "<LEDGER NAME=\"" + var_ldgname + "\" RESERVEDNAME=\"\">" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<PARENT>Sales Accounts</PARENT>" + System.Convert.ToChar(13);
                    // The "&#4;" prefix is kept as it is on applicable and state-name values in
                    // every record.
                    var_xml = var_xml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<TAXCLASSIFICATIONNAME />" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<TAXTYPE>Others</TAXTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTTYPE />" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<AFFECTSSTOCK>Yes</AFFECTSSTOCK>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<APPROPRIATEFOR />" + System.Convert.ToChar(13);
                    if (bt1.Trim().ToUpper() == "G" || bt1.Trim() == "")
                        var_xml = var_xml + "<GSTTYPEOFSUPPLY>Goods</GSTTYPEOFSUPPLY>" + System.Convert.ToChar(13);
                    else
                        var_xml = var_xml + "<GSTTYPEOFSUPPLY>Services</GSTTYPEOFSUPPLY>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<EXCISELEDGERCLASSIFICATION />" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<LANGUAGENAME.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<NAME.LIST TYPE=\"String\">" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<NAME>" + var_ldgname + "</NAME>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</NAME.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</LANGUAGENAME.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<APPLICABLEFROM>20170701</APPLICABLEFROM>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<TAXABILITY>Taxable</TAXABILITY>" + System.Convert.ToChar(13);
                    // The first part of the lookup result goes here as the ledger's nature of
                    // transaction.
                    var_xml = var_xml + "<GSTNATUREOFTRANSACTION>" + dt141[0].ToString() + "</GSTNATUREOFTRANSACTION>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<ISACTIVE>Yes</ISACTIVE> " + System.Convert.ToChar(13);
                    var_xml = var_xml + "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + System.Convert.ToChar(13);
                    var_xml = var_xml + " <INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<STATEWISEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<STATENAME>&#4; Any</STATENAME>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    // The rate rows come in the order central (cgt), state (srt), integrated
                    // (irt). The two cess rows that follow carry no GSTRATE element.
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    // The decimal rates are turned into text by string concatenation, so their
                    // format follows decimal.ToString under the current culture. In the goods
                    // ledger and stock item blocks a space comes before the value.
                    var_xml = var_xml + "<GSTRATE> " + cgt + "</GSTRATE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATE> " + srt + "</GSTRATE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATE> " + irt + "</GSTRATE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Cess on Qty</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Quantity</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</STATEWISEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</GSTDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</LEDGER>" + System.Convert.ToChar(13);
                }

            // A service row gets a ledger named after its description, not a stock item.
            if (bt1.Trim().ToUpper() == "S")
            {
                description = description + dt141[1].ToString();

                var_xml = var_xml + "<LEDGER NAME=\"" + description + "\" RESERVEDNAME=\"\">" + System.Convert.ToChar(13);
                var_xml = var_xml + "<PARENT>Sales Accounts</PARENT>" + System.Convert.ToChar(13);
                if (!isWS && !isIS) var_xml = var_xml + "<GSTAPPLICABLE>&#4; Not Applicable</GSTAPPLICABLE>" + System.Convert.ToChar(13);
                else var_xml = var_xml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<TAXCLASSIFICATIONNAME />" + System.Convert.ToChar(13);
                var_xml = var_xml + "<TAXTYPE>Others</TAXTYPE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTTYPE />" + System.Convert.ToChar(13);
                var_xml = var_xml + "<AFFECTSSTOCK>Yes</AFFECTSSTOCK>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<APPROPRIATEFOR />" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTTYPEOFSUPPLY>Services</GSTTYPEOFSUPPLY>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<EXCISELEDGERCLASSIFICATION />" + System.Convert.ToChar(13);
                var_xml = var_xml + "<LANGUAGENAME.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<NAME.LIST TYPE=\"String\">" + System.Convert.ToChar(13);
                var_xml = var_xml + "<NAME>" + description + "</NAME>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</NAME.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</LANGUAGENAME.LIST>" + System.Convert.ToChar(13);
                if (isWS || isIS)
                {
                    var_xml = var_xml + "<GSTDETAILS.LIST>" + System.Convert.ToChar(13);

                    var_xml = var_xml + "<APPLICABLEFROM>20170701</APPLICABLEFROM>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<TAXABILITY>Taxable</TAXABILITY>" + System.Convert.ToChar(13);


                    var_xml = var_xml + "<GSTNATUREOFTRANSACTION>" + dt141[0].ToString() + "</GSTNATUREOFTRANSACTION>" + System.Convert.ToChar(13);

                    var_xml = var_xml + "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + System.Convert.ToChar(13);
                    var_xml = var_xml + " <INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<STATEWISEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<STATENAME>&#4; Any</STATENAME>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    // Unlike the goods blocks, the service rates have no space before the value.
                    var_xml = var_xml + "<GSTRATE>" + cgt + "</GSTRATE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATE>" + srt + "</GSTRATE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATE>" + irt + "</GSTRATE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEDUTYHEAD>Cess on Qty</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Quantity</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</STATEWISEDETAILS.LIST>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "</GSTDETAILS.LIST>" + System.Convert.ToChar(13);
                }
                var_xml = var_xml + "</LEDGER>" + System.Convert.ToChar(13);
            }

            // A goods row, with flag "G" or blank, also gets a STOCKITEM named by its escaped
            // description. This is in addition to the ledger, which may have been written by this
            // row or an earlier one.
            if (bt1.Trim().ToUpper() == "G" || bt1.Trim() == "")
            {//Stock Item
                var_xml = var_xml + "<STOCKITEM NAME=\"" + description + "\" RESERVEDNAME=\"\">" + System.Convert.ToChar(13);
                var_xml = var_xml + "<LANGUAGENAME.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<NAME.LIST TYPE=\"String\">" + System.Convert.ToChar(13);
                var_xml = var_xml + "<NAME>" + description + "</NAME>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</NAME.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</LANGUAGENAME.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + " <PARENT />" + System.Convert.ToChar(13);
                var_xml = var_xml + "<CATEGORY />" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTAPPLICABLE>&#4; Applicable</GSTAPPLICABLE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<TAXCLASSIFICATIONNAME />" + System.Convert.ToChar(13);
                if (bt1.Trim().ToUpper() == "G" || bt1.Trim() == "")
                {
                    var_xml = var_xml + "<GSTTYPEOFSUPPLY>Goods</GSTTYPEOFSUPPLY>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<COSTINGMETHOD>Avg. Cost</COSTINGMETHOD>" + System.Convert.ToChar(13);
                    var_xml = var_xml + "<VALUATIONMETHOD>Avg. Price</VALUATIONMETHOD>" + System.Convert.ToChar(13);
                }
                else
                    var_xml = var_xml + "<GSTTYPEOFSUPPLY>Services</GSTTYPEOFSUPPLY>" + System.Convert.ToChar(13);
                // BASEUNITS is emitted only for a non-blank unit; a blank unit leaves the element
                // out.
                if(bt1.Trim().ToUpper() == "G" || bt1.Trim() == "")
                if (unit.Trim() != "")
                {
                    var_xml = var_xml + "<BASEUNITS>" + unit + "</BASEUNITS>" + System.Convert.ToChar(13);
                }
                var_xml = var_xml + "<GSTDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<APPLICABLEFROM>20170701</APPLICABLEFROM>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<CALCULATIONTYPE>On Value</CALCULATIONTYPE>" + System.Convert.ToChar(13);
                // HSNCODE appears only when the row's hsn_sc value is not blank.
                if (hsn.Trim() != "") var_xml = var_xml + "<HSNCODE>" + hsn + "</HSNCODE>" + System.Convert.ToChar(13);
                // The HSN element holds the escaped description. It is appended without a trailing
                // carriage return, so TAXABILITY follows it on the same line.
                if (bt1.Trim().ToUpper() == "G" || bt1.Trim() == "")
                    var_xml = var_xml + "<HSN>" + description + "</HSN>";
                var_xml = var_xml + "<TAXABILITY>Taxable</TAXABILITY>" + System.Convert.ToChar(13);


                var_xml = var_xml + "<ISREVERSECHARGEAPPLICABLE>No</ISREVERSECHARGEAPPLICABLE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<ISNONGSTGOODS>No</ISNONGSTGOODS>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTINELIGIBLEITC>No</GSTINELIGIBLEITC>" + System.Convert.ToChar(13);
                var_xml = var_xml + " <INCLUDEEXPFORSLABCALC>No</INCLUDEEXPFORSLABCALC>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<STATEWISEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<STATENAME>&#4; Any</STATENAME>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEDUTYHEAD>Central Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                // The stock item repeats the same three rates as its ledger, in the same central,
                // state and integrated order.
                var_xml = var_xml + "<GSTRATE> " + cgt + "</GSTRATE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEDUTYHEAD>State Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATE> " + srt + "</GSTRATE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEDUTYHEAD>Integrated Tax</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATE> " + irt + "</GSTRATE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEDUTYHEAD>Cess</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Value</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEDUTYHEAD>Cess on Qty</GSTRATEDUTYHEAD>" + System.Convert.ToChar(13);
                var_xml = var_xml + "<GSTRATEVALUATIONTYPE>Based on Quantity</GSTRATEVALUATIONTYPE>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</RATEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</STATEWISEDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</GSTDETAILS.LIST>" + System.Convert.ToChar(13);
                var_xml = var_xml + "</STOCKITEM>" + System.Convert.ToChar(13);
            }//Stock Item

        }
        // The result is plain concatenated fragments with no enclosing root element; any element
        // that wraps them is added outside this method.
        return var_xml;
    }
}
