/*
 * Builds a Tally import file of GST debit and credit note vouchers for a chosen set of notes.
 * makexml_DCnote gets its note list in one of two ways, depending on the InvoiceFlag member: it
 * either queries notes by a list of invoice numbers or takes them straight from the passed table.
 * For each note it loads the header, line and extra tables, plus the linked invoice when one is
 * set. It then appends unit masters, stock items and a voucher, with party, tax and round-off
 * ledger entries and inventory entries, to one XML string. That string is flushed to the file
 * after every note. nttyDC, rsnDC and invNature are class members that the loop sets for each
 * note, and getamt totals one column over a set of rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Xml;
using GstReporting;

public partial class TallyExport
{

    #region DC NOTE XML
    /// <summary>
    /// Writes daybook_Dcnote.xml under Dirspath, creating the folder if needed, and returns the
    /// full path. Every row of the note table, from either source, must carry noteid, period,
    /// nt_num, ntty, rsn and invNature columns, since the loop reads all of them.
    /// </summary>
    public string makexml_DCnote(string Dirspath, string CodeNo, string compname, DataTable RetainOneInvoice, DataTable NEwInvoice, Int32 year, Int32 periodid)
    {
        string s = "";
        if (System.IO.Directory.Exists(Dirspath) == false)
            System.IO.Directory.CreateDirectory(Dirspath);
        string path = Dirspath + "\\daybook_Dcnote.xml";

        // The file is deleted up front because every later write appends; a leftover file would
        // keep its old envelope ahead of the new one.
        if (File.Exists(path))
            File.Delete(path);


        // The envelope opening stays in s and reaches the file together with the first note's
        // message. Each line ends with a carriage return, char 13, and no line feed.
        s += "<ENVELOPE>" + Convert.ToChar(13);
        s += "<HEADER>" + Convert.ToChar(13);
        s += "<TALLYREQUEST>Import Data</TALLYREQUEST>" + Convert.ToChar(13);
        s += "</HEADER>" + Convert.ToChar(13);
        s += "<BODY>" + Convert.ToChar(13);
        s += "<IMPORTDATA>" + Convert.ToChar(13);
        s += "<REQUESTDESC>" + Convert.ToChar(13);
        s += "<REPORTNAME>All Masters</REPORTNAME>" + Convert.ToChar(13);
        s += "<STATICVARIABLES>" + Convert.ToChar(13);
        s += "<SVCURRENTCOMPANY>" + System.Security.SecurityElement.Escape(compname) + "</SVCURRENTCOMPANY>" + Convert.ToChar(13);
        s += "</STATICVARIABLES>" + Convert.ToChar(13);
        s += "</REQUESTDESC>" + Convert.ToChar(13);
        s += "<REQUESTDATA>" + Convert.ToChar(13);

        // Round-off amounts use this format: at least one integer digit and exactly two decimals,
        // so 0.4 becomes 0.40 and 1234.5 becomes 1234.50.
        String mformat = "#######0.00";


        string valStr = "";
        string custState = "";
        string _nttyRTN = "";
        string _nntDT = "";
        string mstrguid = "";
        string refInvNum = "";
        string refInvDate = "";
        string name = "";
        string tamount = "0";
        string noteValue = "0";
        string invPeriod = "";

        decimal _roundozamt = 0;

        string voucherkeyval = "";
        string cgstamt = voucherkeyval, sgstamt = voucherkeyval, igstamt = voucherkeyval;

        DCNoteHandler exp = new DCNoteHandler();
        InvoiceHandler exp_inv = new InvoiceHandler();
        // These are reused across notes and are disposed and cleared at the top of each iteration
        // before being refilled.
        System.Data.DataSet exp_ds = null, pbilld = null;

        String noteid = "";
        String p_inv = "";
        string INvnum = "";

        INvnum = "";
        // InvoiceFlag 0 means an SQL IN list of invoice numbers is built and used to query the
        // notes; any other value means NEwInvoice already lists the notes by nt_num.
        if (InvoiceFlag == 0)
        {


            foreach (System.Data.DataRow dr2 in RetainOneInvoice.Rows)
            {
                // From RetainOneInvoice only rows whose src is S, in any letter case, are taken.
                // Single quotes are doubled so each number stays one SQL string literal.
                if (dr2["src"].ToString().ToUpper() == "S")
                    INvnum += ",'" + dr2["inum"].ToString().Replace("'", "''") + "'";

            }
            foreach (System.Data.DataRow dr2 in NEwInvoice.Rows)
            {
                INvnum += ",'" + dr2["inum"].ToString().Replace("'", "''") + "'";

            }

        }
        else
        {
            foreach (System.Data.DataRow dr2 in NEwInvoice.Rows)
            {
                INvnum += ",'" + dr2["nt_num"].ToString().Replace("'", "''") + "'";
            }
        }

        // Drops the leading comma and wraps the list in brackets; for A1 and B'2 the result is
        // ('A1','B''2'). At least one value is needed, because Substring(1) on an empty string
        // throws.
        INvnum = INvnum.Substring(1);
        INvnum = "(" + INvnum + ")";

        System.Data.DataTable dtParent = null;
        if (InvoiceFlag == 0)
            dtParent = GetsqlDCnote(CodeNo, year, periodid, INvnum);
        else
            dtParent = NEwInvoice;


        GetsqlRecipientsDtl(CodeNo, year);
        DataTable dt_goodsitem = GetsqlGoodsItem(CodeNo, year);

        DataTable dt_head = new DataTable();
        DataTable dt_tran = new DataTable();
        DataTable dt_hsnsum = new DataTable();


        string totval = "";
       
        DataRow[] _dr_tran = null;
        DataRow[] _dr_hsn = null;

        // A copy of the GST state list, used to turn state codes into names for the place of
        // supply and the customer state.
        DataTable statetable = new GstComFun().GetGstStateList().Tables[0].Copy();
        int i = 0;
        string place = "";

        string mystr_gstno = "";

        GstPrintReport objprintdt = new GstPrintReport();
        DataTable dt_untis = objprintdt.getunitsTabel();
        DataRow[] foundrow1 = null;

        // A note whose detail fetch returns no header row writes nothing to the file.
        for (int iCounter = 0; iCounter < dtParent.Rows.Count; iCounter++)
        {

            // noteid first holds the numeric key used to fetch the note and is then overwritten
            // with nt_num, so the fetch must stay before that reassignment. A non-numeric key
            // makes int.Parse throw.
            noteid = dtParent.Rows[iCounter]["noteid"].ToString();

            if (pbilld != null)
            {
                pbilld.Dispose();
                pbilld.Clear();
            }
            if (exp_ds != null)
            {
                exp_ds.Dispose();
                exp_ds.Clear();
            }
            // In table mode each note carries its own period, which replaces the periodid
            // argument; Convert.ToInt16 limits it to the short range.
            if (InvoiceFlag == 1)
                periodid = Convert.ToInt16(dtParent.Rows[iCounter]["period"].ToString());
            exp_ds = exp.GetDCNote(CodeNo, year, periodid, (long)int.Parse(noteid), "Out", 0);

            noteid = dtParent.Rows[iCounter]["nt_num"].ToString();
            nttyDC = dtParent.Rows[iCounter]["ntty"].ToString();
            rsnDC = dtParent.Rows[iCounter]["rsn"].ToString();
            invNature = dtParent.Rows[iCounter]["invNature"].ToString();

            // Table 0 gives the header fields and table 1 the lines; table 2, when present, is
            // passed to the stock and inventory builders.
            dt_head = exp_ds.Tables[0];
            dt_tran = exp_ds.Tables[1];
            if (exp_ds.Tables.Count > 2)
                dt_hsnsum = exp_ds.Tables[2];


            // The filter keeps goods lines of this note and period, where goodservice is G, empty
            // or null. ToTable with distinct set keeps one row per description, and those rows
            // drive the unit masters below. noteid and period go in unquoted, so they must be
            // numeric.
            DataView dtview = dt_tran.DefaultView;

               dtview.RowFilter = "noteid=" + dtParent.Rows[iCounter]["noteid"].ToString()
                   + " and (goodservice = 'G' or isnull(goodservice,'') = '') and period = " + dtParent.Rows[iCounter]["period"].ToString();

               System.Data.DataTable dt_tran_temp = dtview.ToTable(true, new string[] { "desc" });


            // These are the lines of just this note and period, handed to the stock and inventory
            // builders. The tax and value sums below are instead computed over every row of table
            // 1.
            _dr_tran = dt_tran.Select("noteid=" + dtParent.Rows[iCounter]["noteid"].ToString() + " and period = " + dtParent.Rows[iCounter]["period"].ToString(), "");
            _dr_hsn = dt_hsnsum.Select("", "");

            if (dt_head.Rows.Count > 0)
            {

                // The chosen guid becomes the voucher REMOTEID: guid in query mode, mannualguid in
                // table mode.
                if (InvoiceFlag == 0)
                    mstrguid = dt_head.Rows[0]["guid"].ToString();
                else
                    mstrguid = dt_head.Rows[0]["mannualguid"].ToString();
               

                // Only ntty D makes a debit note; every other value, blank included, is written as
                // a credit note. The same D test sets the side of each ledger entry below.
                if (nttyDC.Trim().ToUpper() == "D")
                    _nttyRTN = "Debit Note";
                else
                    _nttyRTN = "Credit Note";


                // pos gives the place of supply, and state_cd gives the customer state written as
                // STATENAME.
                valStr = dt_head.Rows[0]["pos"].ToString();
                place = gststatenamebygstcode(statetable, valStr);
                valStr = dt_head.Rows[0]["state_cd"].ToString();
                custState = gststatenamebygstcode(statetable, valStr);

                tamount = dt_head.Rows[0]["voucherkey"].ToString();

                name =
                   dt_head.Rows[0]["cname"].ToString();


                mystr_gstno =
                dt_head.Rows[0]["cgstin"].ToString();
                // When the customer name is blank, the GSTIN is used as the party name.
                if (name.Trim() == "")
                    name = mystr_gstno;

                // Compute over a table with no rows yields DBNull, whose ToString is empty. The
                // tax entries below test for an empty string before parsing.
                igstamt = dt_tran.Compute("sum(Iamt)", "").ToString();
                cgstamt = dt_tran.Compute("sum(Camt)", "").ToString();
                sgstamt = dt_tran.Compute("sum(Samt)", "").ToString();
                totval = dt_tran.Compute("sum(val)", "").ToString();

                noteValue = dt_head.Rows[0]["val"].ToString();

                
                // Round-off is the note value less the taxable value and the three taxes. A note
                // of 1180.48 with value 1000, SGST 90, CGST 90 and IGST 0 gives 0.48.
                _roundozamt = CDec(noteValue) - (CDec(totval) + CDec(sgstamt) + CDec(cgstamt) + CDec(igstamt));

                // The party name is escaped for XML here. The note number, reference and return
                // nature are escaped where they are written.
                name = System.Security.SecurityElement.Escape(name);
                refInvNum = dt_head.Rows[0]["inum"].ToString();
                refInvDate = return_xmldate(dt_head.Rows[0]["idt"].ToString());
                _nntDT = return_xmldate(dt_head.Rows[0]["nt_dt"].ToString());


                #region Invoice Xml

                string pInvNoteTy_Str = "";
                string pInvEx_tp_Str = "";
                p_inv = dt_head.Rows[0]["parentinvid"].ToString();
                invPeriod = dt_head.Rows[0]["InvoicePeriod"].ToString();
                

                // The linked invoice is read only when parentinvid is set, and InvoicePeriod must
                // then parse as an integer. Its nature_disp and ex_tp go to the stock and
                // inventory builders; both stay empty when no invoice row comes back.
                if (p_inv.Trim() != "")
                {
                    pbilld = exp_inv.GetInvoice(CodeNo, year, Int32.Parse(invPeriod), int.Parse(p_inv), 0, "Out");
                    if (pbilld.Tables[0].Rows.Count > 0)
                    {
                        pInvNoteTy_Str = pbilld.Tables[0].Rows[0]["nature_disp"].ToString();
                        pInvEx_tp_Str = pbilld.Tables[0].Rows[0]["ex_tp"].ToString();
                    }
                }

                // Fragments go in this order: the output of the voucher-type, party and round-off
                // builders, then unit masters, stock items and finally the voucher itself.
                s = s + "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + Convert.ToChar(13);
                s += gstSGST_CGST_IGST_VoucherTXml(_nttyRTN);
                s += gstPartynameXml(name, getProperCase(dt_head.Rows[0]["statename"].ToString()), mystr_gstno, "");
                s += gstRoundOffXml(_roundozamt);


                #region unit xml
               
                i = 0;


                // Each distinct description is matched to a goods item by exact itemname. When
                // getValidUnit yields a unit, a UNIT master is written, named by the units table
                // key if the unit's val is found there and by the unit value otherwise. GSTREPUOM,
                // as val-key, is added only in the found case.
                for (; i <
                    dt_tran_temp.Rows.Count; i++)
                {

                    if (dt_tran_temp.Rows[i]["desc"].ToString().Trim() != "")
                    {
                        foundrow1 = dt_goodsitem.Select("itemname='"
                            + dt_tran_temp.Rows[i]["desc"].ToString().Trim().Replace("'","''") + "'", "");
                       
                        if (foundrow1.Length > 0)
                        {
                            string myUnitVal = getValidUnit(foundrow1);
                            if (myUnitVal.Trim() != "")
                            {
                                DataRow[] foundrow2 = dt_untis.Select("val='" + myUnitVal + "'", "");
                                if (foundrow2.Length > 0)
                                    s = s + "<UNIT NAME=\"" + foundrow2[0]["key"].ToString() + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                                else
                                    s = s + "<UNIT NAME=\"" + myUnitVal + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                                s = s + "<NAME>" + myUnitVal + "</NAME>" + Convert.ToChar(13);
                                if (foundrow2.Length > 0)
                                    s = s + "<GSTREPUOM>" + foundrow2[0]["val"].ToString() + "-" + foundrow2[0]["key"].ToString() + "</GSTREPUOM>" + Convert.ToChar(13);
                                s = s + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
                                s = s + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
                                s = s + "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + Convert.ToChar(13);
                                s = s + "<DECIMALPLACES>2</DECIMALPLACES>" + Convert.ToChar(13);
                                s = s + "</UNIT>" + Convert.ToChar(13);
                            }
                        }
                    }
                }
                #endregion unit ml


                // Stock items are built from this note's lines together with the linked invoice's
                // nature and type and the party GSTIN.
                s = s + gstStockXml(_dr_tran, pInvNoteTy_Str, _dr_hsn, mystr_gstno, pInvEx_tp_Str);

                s = s + "<VOUCHER REMOTEID=\"" + mstrguid + "\" VCHTYPE=\"" + _nttyRTN + "\" ACTION=\"Create\">" + Convert.ToChar(13);

                s = s + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
                s = s + "<USEFORGAINLOSS>No</USEFORGAINLOSS>" + Convert.ToChar(13);
                s = s + "<USEFORCOMPOUND>No</USEFORCOMPOUND>" + Convert.ToChar(13);

                s = s + "<VOUCHERTYPENAME>" + _nttyRTN + "</VOUCHERTYPENAME>" + Convert.ToChar(13);
                s = s + "<DATE>" + _nntDT + "</DATE>" + Convert.ToChar(13);
                s = s + "<EFFECTIVEDATE>" + _nntDT + "</EFFECTIVEDATE>" + Convert.ToChar(13);
                s = s + "<ISCANCELLED>No</ISCANCELLED>" + Convert.ToChar(13);
                s = s + "<USETRACKINGNUMBER>No</USETRACKINGNUMBER>" + Convert.ToChar(13);
                s = s + "<ISPOSTDATED>No</ISPOSTDATED>" + Convert.ToChar(13);
                s = s + "<ISINVOICE>Yes</ISINVOICE>" + Convert.ToChar(13);
                s = s + "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);

                


                // At this point noteid holds nt_num, not the key used for the fetch.
                s = s + "<VOUCHERNUMBER>" + System.Security.SecurityElement.Escape(noteid) + "</VOUCHERNUMBER>" + Convert.ToChar(13);

                // These two elements end without the carriage return used elsewhere.
                s = s + "<REFERENCE>" + System.Security.SecurityElement.Escape(refInvNum) + "</REFERENCE>";
                s = s + "<REFERENCEDATE>" + refInvDate + "</REFERENCEDATE>";

                s = s + "<PARTYLEDGERNAME>" + name + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
                s = s + "<BASICBASEPARTYNAME>" + name + "</BASICBASEPARTYNAME>" + Convert.ToChar(13);
                s = s + "<BASICBUYERNAME>" + name + "</BASICBUYERNAME>" + Convert.ToChar(13);


                s = s + "<ALTERID> 45027</ALTERID>" + Convert.ToChar(13);

                
                // A customer state named overseas, in any case, switches the country name; every
                // other state gives India.
                if (custState.ToLower() == "overseas")
                    s = s + "<COUNTRYNAME>United Kingdom</COUNTRYNAME>" + Convert.ToChar(13);
                else
                    s = s + "<COUNTRYNAME>India</COUNTRYNAME>" + Convert.ToChar(13);

                // A debit note gets a fixed nature-of-return element here and the rsn element
                // further down, so it carries two of them.
                if (nttyDC.Trim().ToUpper() == "D")
                    s = s + "<GSTNATUREOFRETURN>04-Correction in Invoice</GSTNATUREOFRETURN>" + Convert.ToChar(13);
                

                        s = s + "<PERSISTEDVIEW>Invoice Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);


                // VOUCHERKEY is written only when the header value is non-blank.
                if (tamount.Trim() != "")
                {
                    s = s + "<VOUCHERKEY>" + tamount + "</VOUCHERKEY>" + Convert.ToChar(13);
                }


                s = s + "<STATENAME>" + custState + "</STATENAME>" + Convert.ToChar(13);
                s = s + "<GSTNATUREOFRETURN>" + System.Security.SecurityElement.Escape(rsnDC) + "</GSTNATUREOFRETURN>" + Convert.ToChar(13);
                // The sale value band is written only for natures B2CL and B2CS, compared after
                // trimming and in upper case; other natures leave it out.
                if (invNature.Trim().ToUpper() == "B2CL")
                    s = s + "<URDORIGINALSALEVALUE>Greater than 2.5 lakhs</URDORIGINALSALEVALUE>" + Convert.ToChar(13);
                else if (invNature.Trim().ToUpper() == "B2CS")
                    s = s + "<URDORIGINALSALEVALUE>Lesser than or equal to 2.5 lakhs</URDORIGINALSALEVALUE>" + Convert.ToChar(13);
                s = s + "<PLACEOFSUPPLY>" + place + "</PLACEOFSUPPLY>" + Convert.ToChar(13);


                 // The party entry carries the whole note value, written as stored and not
                 // reformatted. A debit note is deemed positive with a negated amount; a credit
                 // note is not, and keeps the amount unsigned.
                 s = s + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                 s = s + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                if(nttyDC.Trim().ToUpper() == "D")
                    s = s + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                else
                    s = s + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                s = s + "<LEDGERNAME>" + name + "</LEDGERNAME>" + Convert.ToChar(13);
                if(nttyDC.Trim().ToUpper() == "D")
                    s = s + "<AMOUNT>-" + noteValue + "</AMOUNT>" + Convert.ToChar(13);
                else
                    s = s + "<AMOUNT>" + noteValue + "</AMOUNT>" + Convert.ToChar(13);
                s = s + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
                s = s + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);




                // Each tax gets its own entry only when its total is non-empty and non-zero. A
                // debit note posts it to ledger SGST, not deemed positive, with the plain amount.
                // A credit note posts it to OUTPUT SGST, deemed positive, with a minus sign.
                // Either way it sits on the side opposite the party entry, and CGST and IGST
                // follow the same pattern.
                if (sgstamt.Trim() != "" && Convert.ToDecimal( sgstamt.Trim()) !=0 )
                {
                    s = s + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    s = s + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    if (nttyDC.Trim().ToUpper() == "D")
                    {
                        s = s + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>SGST</LEDGERNAME>" + Convert.ToChar(13);
                        s = s + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                        s = s + "<AMOUNT>" + sgstamt + "</AMOUNT>" + Convert.ToChar(13);
                    }
                    else
                    {
                        s = s + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>OUTPUT SGST</LEDGERNAME>" + Convert.ToChar(13);
                        s = s + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                        s = s + "<AMOUNT>-" + sgstamt + "</AMOUNT>" + Convert.ToChar(13);
                    }
                    s = s + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    s = s + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);


                }

               

                if (cgstamt.Trim() != ""  && Convert.ToDecimal( cgstamt.Trim()) !=0 )
                {
                    s = s + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    s = s + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    if (nttyDC.Trim().ToUpper() == "D")
                    {
                        s = s + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>CGST</LEDGERNAME>" + Convert.ToChar(13);
                        s = s + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                        s = s + "<AMOUNT>" + cgstamt + "</AMOUNT>" + Convert.ToChar(13);
                    }
                    else
                    {
                        s = s + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>OUTPUT CGST</LEDGERNAME>" + Convert.ToChar(13);
                        s = s + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                        s = s + "<AMOUNT>-" + cgstamt + "</AMOUNT>" + Convert.ToChar(13);
                    }
                    s = s + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    s = s + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);


                }

                if (igstamt.Trim() != "" && Convert.ToDecimal(igstamt.Trim()) !=0 )
                {
                    s = s + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    s = s + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    if (nttyDC.Trim().ToUpper() == "D")
                    {
                        s = s + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>IGST</LEDGERNAME>" + Convert.ToChar(13);
                        s = s + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                        s = s + "<AMOUNT>" + igstamt + "</AMOUNT>" + Convert.ToChar(13);
                    }
                    else
                    {
                        s = s + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>OUTPUT IGST</LEDGERNAME>" + Convert.ToChar(13);
                        s = s + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                        s = s + "<AMOUNT>-" + igstamt + "</AMOUNT>" + Convert.ToChar(13);
                    }
                    s = s + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                    s = s + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);


                }


                // No entry is written for a zero round-off. On a credit note a negative difference
                // is posted as not deemed positive with its absolute value, and a positive one is
                // deemed positive and negated; with the 0.48 example the amount is "-0.48". A
                // debit note takes the opposite sides.
                if (_roundozamt != 0)
                {
                    s = s + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                    s = s + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                    // Comparing the two booleans with != acts as exclusive or: this branch holds
                    // for a negative round-off on a credit note or a positive one on a debit note.
                    if ((_roundozamt < 0) != (nttyDC.Trim().ToUpper() == "D"))
                    {
                        s = s + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>Round Off A/c.</LEDGERNAME>" + Convert.ToChar(13);

                        s = s + "<AMOUNT>"
                           + Math.Abs(_roundozamt).ToString(mformat) + "</AMOUNT>" + Convert.ToChar(13);
                    }
                    else
                    {
                        s = s + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                        s = s + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                        s = s + "<LEDGERNAME>Round Off A/c.</LEDGERNAME>" + Convert.ToChar(13);

                        s = s + "<AMOUNT>-"
                           + Math.Abs(_roundozamt).ToString(mformat) + "</AMOUNT>" + Convert.ToChar(13);
                    }
                   
                    s = s + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                }

                // Inventory entries are written inside the voucher, after all ledger entries, from
                // the same lines, goods items and invoice details as the stock items.
                s = s + gstInventoryXml(_dr_tran, dt_goodsitem, pInvNoteTy_Str, _dr_hsn, mystr_gstno, pInvEx_tp_Str);


                
                s = s + "</VOUCHER>" + Convert.ToChar(13);
                s = s + "</TALLYMESSAGE>" + Convert.ToChar(13);

                #endregion


                // The finished message is appended and s is emptied. The file therefore gains one
                // message per note, and the string never holds more than one note, plus the
                // envelope header the first time.
                System.IO.StreamWriter sw23 = System.IO.File.AppendText(path);
                // Write to the file.
                sw23.Write(s);
                // Close the stream.
                sw23.Close();
                s = "";

            }


        }

        // The closing tags go out last. If no note had a header row, the opening and closing of
        // the envelope are written together here and nothing lies between them.
        s = s + "</REQUESTDATA>" + Convert.ToChar(13);
        s = s + "</IMPORTDATA>" + Convert.ToChar(13);
        s = s + "</BODY>" + Convert.ToChar(13);
        s = s + "</ENVELOPE>" + Convert.ToChar(13);

        System.IO.StreamWriter sw3 = System.IO.File.AppendText(path);
        // Write to the file.
        sw3.Write(s);
        // Close the stream.
        sw3.Close();
        s = "";
        return path;
    }
    #endregion DC NOTE XML



    /// <summary>
    /// Adds the named field of every given row through CDec, in row order; an empty array gives 0.
    /// </summary>
    private decimal getamt(DataRow[] _drtran, string fld)
    {
        decimal amt = 0;
        for (int _indrow = 0; _indrow < _drtran.Length; _indrow++)
            amt += CDec(_drtran[_indrow][fld].ToString());
        return amt;
    }
}
