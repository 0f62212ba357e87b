/*
 * Builds the inventory and ledger part of a Tally voucher as XML text from one invoice's line
 * rows, returning a single string that the caller places inside a larger voucher. Each row becomes
 * either a plain ledger entry or a stock-item entry carrying quantity, rate, a fixed batch
 * allocation and an accounting allocation. The class-level nttyDC flag picks which row columns are
 * read and whether amounts are written positive or negative. GoodsItemDtl supplies each item's
 * unit, and getGstNatureofTranM supplies a '~'-separated pair: a GST nature and a suffix for
 * ledger names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.IO.MemoryMappedFiles;

public partial class TallyExport
{
    /// <summary>
    /// Appends one XML block per row of _drtran, in row order, each line ending with a bare
    /// carriage return (char 13); an empty _drtran returns "".
    /// </summary>
    string gstInventoryXml(DataRow[] _drtran, DataTable GoodsItemDtl, string nature_dist, DataRow[] _drtran2, string partygstin, string ex_tp)
    {
        string[] _distype = nature_dist.Split('-');

        if (_distype.Length > 1)
        {
            if (_distype[1].ToString().ToUpper() == "WS")
            {
            }
            else if (_distype[1].ToString().ToUpper() == "IS")
            {
            }

        }
        if (nature_dist.ToUpper() == "DEX" || nature_dist.ToUpper() == "EXP" || nature_dist.ToUpper() == "SEZ")
        {

        }

        // Custom format with no grouping, at least one integer digit and exactly two decimals:
        // 1234.5 gives "1234.50" and 0.456 gives "0.46".
        String _formatval = "#######0.00";
        int i = 0;
        string _drtran_ledger_name = "";
        decimal _drtran_val = 0, _itemqty = 0;
        string _billallocation = "";
        string _valtnuom = "";

        string _itmvltnqty = "", _itmbltng_qty = "", exitm_rt = "";
        string gst_tax_tlyname = "";
        string ty = "";
        string _itemtype = "";
        decimal srt = new decimal(0);
        decimal crt = new decimal(0);
        decimal irt = new decimal(0);
        string[] _taxname = null;
        i = 0;
        for (i = 0; i < _drtran.Length; i++)
        {
            _itemtype = "";
            // The item type comes from _drtran when nttyDC is blank, otherwise from the _drtran2
            // row at the same index, and stays "" if _drtran2 is null or empty.
            if (nttyDC.Trim() == "")
                _itemtype = _drtran[i]["itemtype"].ToString();
            else if (_drtran2 != null && _drtran2.Length > 0)
                _itemtype = _drtran2[i]["itemtype"].ToString();

            // A blank nttyDC reads the columns LEDGERNAME, ty, txval and discount; any other value
            // reads goodservice and val and leaves the ledger name blank.
            if (nttyDC.Trim() == "")
            {
                // SecurityElement.Escape turns &, <, >, quotes and apostrophes into XML entities
                // so the name can sit inside LEDGERNAME.
                if (_drtran[i]["LEDGERNAME"].ToString().Trim() != "")
                    _drtran_ledger_name = System.Security.SecurityElement.Escape(_drtran[i]["LEDGERNAME"].ToString());
                else
                    _drtran_ledger_name = "";
                ty = _drtran[i]["ty"].ToString();
                _drtran_val = new decimal(0);
                // A blank txval counts as 0. When InvoiceFlag is 1 the discount is added back, so
                // txval 900 and discount 100 give an amount of 1000.
                if (_drtran[i]["txval"].ToString().Trim() != "")
                    _drtran_val = Convert.ToDecimal(_drtran[i]["txval"].ToString());
                if (InvoiceFlag == 1 && _drtran[i]["discount"].ToString().Trim() != "")
                    _drtran_val += CDec(_drtran[i]["discount"].ToString());
            }

            else
            {
                // With the ledger name blank, every inventory row from this layout gets its ledger
                // name from the tax-rate fallback further down.
                _drtran_ledger_name = "";
                ty = _drtran[i]["goodservice"].ToString();
                _drtran_val = Convert.ToDecimal(_drtran[i]["val"].ToString());

            }

            // The quantity is only used to derive the rate; the XML quantity text uses the raw qty
            // column.
            _itemqty = CDec(_drtran[i]["qty"].ToString());
            gst_tax_tlyname = _drtran[i]["desc"].ToString();
            // Only & is escaped and % becomes a space, so "Nuts & Bolts 5%" becomes "Nuts &amp;
            // Bolts 5 ".
            gst_tax_tlyname = gst_tax_tlyname.Replace("&", "&amp;");
            gst_tax_tlyname = gst_tax_tlyname.Replace("%", " ");


            // Index 0 of the split feeds GSTOVRDNNATURE and index 1 is appended to ledger names,
            // so the returned string needs at least one '~'.
            _taxname = getGstNatureofTranM(_drtran, nature_dist, _drtran2, partygstin, _itemtype, ex_tp).Split('~');
            // Service rows ("S") become a plain ledger entry named after the description plus the
            // suffix, with no quantity or stock item.
            if (ty.Trim().ToUpper() == "S")
            {
                gst_tax_tlyname = gst_tax_tlyname + _taxname[1].ToString();

                _billallocation += "<LEDGERENTRIES.LIST>" + char.ConvertFromUtf32(13);
                _billallocation = _billallocation + "<LEDGERNAME>" + gst_tax_tlyname + "</LEDGERNAME>" + char.ConvertFromUtf32(13);
                _billallocation += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + char.ConvertFromUtf32(13);
                // A "D" or blank nttyDC writes ISDEEMEDPOSITIVE No with a plain amount. Any other
                // value writes Yes and puts a minus sign before the formatted amount. The same
                // rule repeats for every AMOUNT below.
                if (nttyDC.Trim().ToUpper() == "D" || nttyDC.Trim() == "")
                    _billallocation += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + char.ConvertFromUtf32(13);
                else
                    _billallocation += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + char.ConvertFromUtf32(13);
                _billallocation += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + char.ConvertFromUtf32(13);
                if (nttyDC.Trim().ToUpper() == "D" || nttyDC.Trim() == "")
                    _billallocation += "<AMOUNT>" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);
                else
                    _billallocation += "<AMOUNT>-" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);
                _billallocation += "<GSTOVRDNNATURE>" + _taxname[0].ToString() + "</GSTOVRDNNATURE>" + char.ConvertFromUtf32(13);
                _billallocation += "<GSTOVRDNTAXABILITY>Taxable</GSTOVRDNTAXABILITY>" + char.ConvertFromUtf32(13);
                _billallocation += "</LEDGERENTRIES.LIST>" + char.ConvertFromUtf32(13);
            }
            else
            {

                // Every row that is not "S" becomes a stock-item entry with its own batch and
                // accounting allocations nested inside.
                _billallocation += "<ALLINVENTORYENTRIES.LIST>" + char.ConvertFromUtf32(13);
                _billallocation = _billallocation + "<STOCKITEMNAME>" + gst_tax_tlyname + "</STOCKITEMNAME>" + char.ConvertFromUtf32(13);
                if (nttyDC.Trim().ToUpper() == "D" || nttyDC.Trim() == "")
                    _billallocation += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + char.ConvertFromUtf32(13);
                else
                    _billallocation += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + char.ConvertFromUtf32(13);

                // Quantity and rate are written only for goods rows ("G" or blank type).
                if (ty.Trim().ToUpper() == "G" || ty.Trim() == "")
                {

                    // The lookup uses the raw trimmed description, not the escaped name, and
                    // doubles apostrophes so they stay inside the filter's quoted literal.
                    DataRow[] _drgoods = GoodsItemDtl.Select("itemname='" + _drtran[i]["desc"].ToString().Trim().Replace("'", "''") + "'", "");

                    _valtnuom = "";
                    if (_drgoods.Length > 0)
                        _valtnuom = getValidUnit(_drgoods);


                    // Quantity text is qty, a space and the unit, trimmed: "10" with unit "Nos"
                    // gives "10 Nos", and with no unit just "10".
                    _itmvltnqty = _drtran[i]["qty"].ToString() + " " + _valtnuom; _itmvltnqty = _itmvltnqty.Trim();
                    _itmbltng_qty = _itmvltnqty;
                    _billallocation = _billallocation + "<ACTUALQTY> " + _itmvltnqty + "</ACTUALQTY>" + char.ConvertFromUtf32(13);
                    _billallocation = _billallocation + "<BILLEDQTY> " + _itmbltng_qty + "</BILLEDQTY>" + char.ConvertFromUtf32(13);
                    // The rate is the amount divided by the quantity, followed by "/" and the
                    // unit: 250 over 10 with unit "Nos" gives "25.00/Nos". A zero quantity writes
                    // the whole amount with no unit.
                    if (_itemqty != 0)
                    {
                        exitm_rt = Convert.ToString(_drtran_val / _itemqty);
                        _billallocation = _billallocation + "<RATE>" + Convert.ToDecimal(exitm_rt).ToString(_formatval) + "/" + _valtnuom + "</RATE>" + char.ConvertFromUtf32(13);
                    }
                    else
                        _billallocation = _billallocation + "<RATE>" + _drtran_val.ToString(_formatval) + "</RATE>" + char.ConvertFromUtf32(13);
                }

                if (nttyDC.Trim().ToUpper() == "D" || nttyDC.Trim() == "")
                    _billallocation += "<AMOUNT>" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);
                else
                    _billallocation += "<AMOUNT>-" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);


                // Every stock entry is booked to the fixed godown "Main Location" and batch
                // "Primary Batch", repeating the entry's amount and quantities.
                _billallocation += "<BATCHALLOCATIONS.LIST>" + char.ConvertFromUtf32(13);
                _billallocation += "<GODOWNNAME>Main Location</GODOWNNAME>" + char.ConvertFromUtf32(13);
                _billallocation += "<BATCHNAME>Primary Batch</BATCHNAME>" + char.ConvertFromUtf32(13);
                _billallocation += "<DYNAMICCSTISCLEARED>No</DYNAMICCSTISCLEARED>" + char.ConvertFromUtf32(13);

                if (nttyDC.Trim().ToUpper() == "D" || nttyDC.Trim() == "")
                    _billallocation += "<AMOUNT>" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);
                else
                    _billallocation += "<AMOUNT>-" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);

                _billallocation = _billallocation + "<ACTUALQTY> " + _itmvltnqty + "</ACTUALQTY>" + char.ConvertFromUtf32(13);
                _billallocation = _billallocation + "<BILLEDQTY> " + _itmbltng_qty + "</BILLEDQTY>" + char.ConvertFromUtf32(13);
                _billallocation += "<ORDERNO/>" + char.ConvertFromUtf32(13);
                _billallocation += "</BATCHALLOCATIONS.LIST>" + char.ConvertFromUtf32(13);



                // With no ledger name from the row, one is built from the tax-rate columns srt,
                // crt and irt.
                if (_drtran_ledger_name.Trim() == "")
                {
                    srt = new decimal(0);
                    crt = srt; irt = srt;

                    srt = CDec(_drtran[i]["srt"].ToString());
                    crt = CDec(_drtran[i]["crt"].ToString());
                    irt = CDec(_drtran[i]["irt"].ToString());
                    // A positive irt gives the IGST form: irt 18.00 with suffix S gives "Sales
                    // State IGST S 18%". Replace strips only an exact ".00", so 2.50 stays "2.50".
                    if (CDec(_drtran[i]["irt"].ToString()) > 0)
                        _drtran_ledger_name = "Sales State IGST" + _taxname[1].ToString() + " " + irt.ToString().Replace(".00", "") + "%";
                    else
                    {
                        // Otherwise the two rates are added: srt 9 plus crt 9 gives "Sales State
                        // GST" plus the suffix, " 18%".
                        irt = srt + crt;
                        _drtran_ledger_name = "Sales State GST" + _taxname[1].ToString() + " " + irt.ToString().Replace(".00", "") + "%";
                    }
                }
                // The accounting allocation posts the same amount to the chosen ledger, with the
                // same nature and sign as the stock entry.
                _billallocation += "<ACCOUNTINGALLOCATIONS.LIST>" + char.ConvertFromUtf32(13);
                _billallocation += "<GSTOVRDNNATURE>" + _taxname[0].ToString() + "</GSTOVRDNNATURE>" + char.ConvertFromUtf32(13);
                _billallocation += "<LEDGERNAME>" + _drtran_ledger_name + "</LEDGERNAME>" + char.ConvertFromUtf32(13);
                _billallocation += "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + char.ConvertFromUtf32(13);
                if (nttyDC.Trim().ToUpper() == "D" || nttyDC.Trim() == "")
                    _billallocation += "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + char.ConvertFromUtf32(13);
                else
                    _billallocation += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + char.ConvertFromUtf32(13);
                _billallocation += "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + char.ConvertFromUtf32(13);
                if (nttyDC.Trim().ToUpper() == "D" || nttyDC.Trim() == "")
                    _billallocation += "<AMOUNT>" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);
                else
                    _billallocation += "<AMOUNT>-" + _drtran_val.ToString(_formatval) + "</AMOUNT>" + char.ConvertFromUtf32(13);
                _billallocation += "</ACCOUNTINGALLOCATIONS.LIST>" + char.ConvertFromUtf32(13);


                _billallocation += "</ALLINVENTORYENTRIES.LIST>" + char.ConvertFromUtf32(13);
            }
        }
        // The caller receives the fragments joined with no outer wrapper element.
        return _billallocation;
    }

    /// <summary>
    /// Returns the unit of the matched goods rows, or "" when every unit is blank.
    /// </summary>
    private string getValidUnit(DataRow[] _drgoods)
    {
        string _valueUOM = "";
        // Scans all rows, so the last non-blank unit wins when several matches carry different
        // units.
        for (int k = 0; k < _drgoods.Length; k++)
        {
            if (_drgoods[k]["unit"].ToString().Trim() != "")
                _valueUOM = _drgoods[k]["unit"].ToString();
        }
        return _valueUOM;

    }

}
