/*
 * Exports GST credit and debit notes as one Tally "Import Data" XML file, and builds the id filter
 * used to export advances received, advance adjustments and invoices for a return. makexml_DCnote2
 * walks the notes in the DataSet, swaps in amended figures when an amended note with the same
 * number exists, and appends one TALLYMESSAGE per note to the file. The three *_XmlReturn methods
 * join ids from two tables into one comma-led string, pass it with a procedure name to
 * GetAdvRcvData, and hand the resulting DataSet to the matching Create*_Xml builder. The class
 * members Ammed, nttyDC, rsnDC and invNature are overwritten for every note in the loop.
 */
using System;
using System.IO;
using System.Data;
using GstReporting;



public partial class TallyExport
{
    /// <summary>
    /// ds must hold at least four tables: notes (0), note items (1), amended notes matched by
    /// nt_num (2) and amended items (3). Returns the path of the written file. The header built
    /// here stays in strxml and reaches the file together with the first note; with no notes it is
    /// written along with the closing tags.
    /// </summary>
    public string makexml_DCnote2(string Dirspath, string CodeNo, string compname, DataSet ds, int year)
    {
        String strxml = "";
        if (!(Directory.Exists(Dirspath)))
            Directory.CreateDirectory(Dirspath);
        string path = Dirspath + @"\daybook_Dcnote.xml";
        // The file is built with repeated AppendText calls below, so an older export must be
        // removed first or the new envelope would be appended after it.
        if (File.Exists(path))
            File.Delete(path);

        // Convert.ToChar(13) is a bare carriage return, used between elements throughout. Only the
        // company name goes through SecurityElement.Escape.
        strxml = "<ENVELOPE>" + Convert.ToChar(13);
        strxml = strxml + "<HEADER>" + Convert.ToChar(13);
        strxml = strxml + "<TALLYREQUEST>Import Data</TALLYREQUEST>" + Convert.ToChar(13);
        strxml = strxml + "</HEADER>" + Convert.ToChar(13);
        strxml = strxml + "<BODY>" + Convert.ToChar(13);
        strxml = strxml + "<IMPORTDATA>" + Convert.ToChar(13);
        strxml = strxml + "<REQUESTDESC>" + Convert.ToChar(13);
        strxml = strxml + "<REPORTNAME>All Masters</REPORTNAME>" + Convert.ToChar(13);
        strxml = strxml + "<STATICVARIABLES>" + Convert.ToChar(13);
        strxml = strxml + "<SVCURRENTCOMPANY>" + System.Security.SecurityElement.Escape(compname) + "</SVCURRENTCOMPANY>" + Convert.ToChar(13);
        strxml = strxml + "</STATICVARIABLES>" + Convert.ToChar(13);
        strxml = strxml + "</REQUESTDESC>" + Convert.ToChar(13);
        strxml = strxml + "<REQUESTDATA>" + Convert.ToChar(13);

        // Used only for the round-off amount, for example 0.4 formats as "0.40".
        string fmt = "#######0.00";
        string guid = "";
        string gstin = "";
        string names = "";
        string posnm = "";
        string statenm = "";
        string trnn = "";
        string rvchno = "";
        string rptFromDt = "";
        string cdate = "";
        string J5val = "";
        string cdnote = "";
        decimal diffamt = 0;
        string igsttax = "";
        string csgsttax = "";
        string usgsttax = "";
        string invPeriod;
        string parentid = "";
        string voucherkey = "";

        DCNoteHandler clsdcNote = new DCNoteHandler();
        InvoiceHandler clsInv = new InvoiceHandler();

        DataSet dsadj = null;
        DataSet dsinv = null;


        DataTable dtinvchk = new DataTable();
        DataTable dt = ds.Tables[0];
        DataTable dtAmd = ds.Tables[1];

        // RowFilter values set on these DefaultViews stay on the underlying tables, so each note
        // replaces the filter left by the previous note.
        DataView gv = ds.Tables[0].DefaultView;
        DataView gvAmd = ds.Tables[1].DefaultView;
        DataView gvCrdbnote = ds.Tables[2].DefaultView;
        DataView gvAmendcrdb = ds.Tables[3].DefaultView;

        // ToTable gives a separate copy of the notes, which the loop below reads row by row.
        DataTable dtb2c = gv.ToTable();

        GetsqlRecipientsDtl(CodeNo, year);
        // Goods items, searched by itemname for unit lookups and passed to gstInventoryXml.
        DataTable dtgi = GetsqlGoodsItem(CodeNo, year);

        DataTable dtsritem = new DataTable();
        // Copy of the note items; its DefaultView (goodsView) is filtered per note to collect item
        // descriptions.
        DataTable dtAmend = gvAmd.ToTable();
        DataTable dtamenditem = new DataTable();

        DataRow[] ritems = null;
        DataRow[] ritemsCrdb = null;
        DataRow[] ritemAmnd = null;
        // State list used by gststatenamebygstcode to turn the pos and state_cd codes into names.
        DataTable dtunit = new GstComFun().GetGstStateList().Tables[0].Copy();
        string ntty = "";
        GstPrintReport clsp = new GstPrintReport();
        // Unit table with key and val columns, used to map a GST unit code to the Tally unit name.
        System.Data.DataTable dtcunits = clsp.getunitsTabel();


        for (int i = 0; i < dtb2c.Rows.Count; i++)
        {
            // Ammed is a class member, so it must be reset for every note or an amendment found
            // for one note would carry over to the next.
            Ammed = false;

            rvchno = dtb2c.Rows[i]["noteid"].ToString();

            // Releases the invoice DataSet fetched for the previous note before this note may
            // fetch a new one.
            if (!(dsinv == null))
            {
                dsinv.Dispose();
                dsinv.Clear();
            }
            if (!(dsadj == null))
            {
                dsadj.Dispose();
                dsadj.Clear();
            }

            rvchno = dtb2c.Rows[i]["nt_num"].ToString();
            nttyDC = dtb2c.Rows[i]["ntty"].ToString();
            rsnDC = dtb2c.Rows[i]["rsn"].ToString();
            invNature = dtb2c.Rows[i]["invNature"].ToString();

            // An amended note is found by matching the note number, not the noteid.
            gvCrdbnote.RowFilter = "nt_num='" + rvchno + "' ";

            Ammed = false;


            DataView goodsView = dtAmend.DefaultView;
            // noteid and period are put into the filter unquoted, so both must be numeric. Only
            // goods rows (G or blank goodservice) are kept, and only their descriptions are used
            // for the UNIT elements.
            goodsView.RowFilter = "noteid=" + dtb2c.Rows[i]["noteid"].ToString() + " and (goodservice = 'G' or isnull(goodservice,'') = '') and period = " + dtb2c.Rows[i]["period"].ToString();

            // When an amended note exists, only its first match is used: its noteid and period
            // select the amended items from table 3, which then replace the original items.
            if (gvCrdbnote.Count > 0)
            {
                Ammed = true;
                ritemAmnd = ds.Tables[3].Select("noteid=" + gvCrdbnote[0]["noteid"] + " and period = " + gvCrdbnote[0]["period"].ToString(), "");
                gvAmendcrdb.RowFilter = "noteid=" + gvCrdbnote[0]["noteid"] + " and period = " + gvCrdbnote[0]["period"].ToString();
            }


            // dtamenditem keeps only distinct desc values, so a description shared by several
            // items produces one UNIT block. In the unamended case ritems takes all of the note's
            // items, not only goods.
            if (Ammed)
            {
                dtamenditem = gvAmendcrdb.ToTable(true, new String[] { "desc" });
                ritems = ritemAmnd;
            }
            else
            {
                dtamenditem = goodsView.ToTable(true, new String[] { "desc" });
                ritems = dtAmend.Select("noteid=" + dtb2c.Rows[i]["noteid"] + " and period = " + dtb2c.Rows[i]["period"].ToString(), "");
            }

            // No separate item set is passed; gstStockXml and gstInventoryXml always get null
            // here.
            ritemsCrdb = null;

            guid = dtb2c.Rows[i]["guid"].ToString();

            // Only "D", after trimming and ignoring case, marks a debit note; any other value,
            // blank included, is treated as a credit note.
            if (nttyDC.Trim().ToUpper() == "D")
                ntty = "Debit Note";
            else
                ntty = "Credit Note";

            posnm = gststatenamebygstcode(dtunit, dtb2c.Rows[i]["pos"].ToString());
            statenm = gststatenamebygstcode(dtunit, dtb2c.Rows[i]["state_cd"].ToString());
            voucherkey = dtb2c.Rows[i]["voucherkey"].ToString();

            // Party and tax figures come from the original note row or from the amended note row.
            // The amended row holds the GSTIN in ctin, not cgstin. A blank party name falls back
            // to the GSTIN.
            if (!(Ammed))
            {
                names = dtb2c.Rows[i]["cname"].ToString();
                gstin = dtb2c.Rows[i]["cgstin"].ToString();

                if (names.Trim() == "")
                    names = gstin;

                igsttax = getamt(ritems, "Iamt").ToString();
                csgsttax = getamt(ritems, "camt").ToString();
                usgsttax = getamt(ritems, "samt").ToString();
                cdnote = getamt(ritems, "val").ToString();
                J5val = dtb2c.Rows[i]["val"].ToString();
            }
            else
            {
                names = gvCrdbnote[0]["cname"].ToString();
                gstin = gvCrdbnote[0]["ctin"].ToString();

                if (names.Trim() == "")
                    names = gstin;

                igsttax = getamt(ritemAmnd, "Iamt").ToString();
                csgsttax = getamt(ritemAmnd, "camt").ToString();
                usgsttax = getamt(ritemAmnd, "samt").ToString();
                cdnote = getamt(ritemAmnd, "val").ToString();
                J5val = gvCrdbnote[0]["val"].ToString();
            }

            // Round-off is the note value minus the item value plus all three taxes. Example:
            // J5val 1180.40, cdnote 1000, SGST 90, CGST 90, IGST 0 gives diffamt 0.40.
            diffamt = CDec(J5val) - (CDec(cdnote) + CDec(usgsttax) + CDec(csgsttax) + CDec(igsttax));

            // Only the ampersand is escaped in the party name before it is used in element text.
            names = names.Replace("&", "&amp;");

            trnn = dtb2c.Rows[i]["inum"].ToString();
            // The note date becomes the voucher date and effective date; the invoice date idt
            // becomes the reference date.
            rptFromDt = return_xmldate(dtb2c.Rows[i]["nt_dt"].ToString());
            cdate = return_xmldate(dtb2c.Rows[i]["idt"].ToString());

            strxml = strxml + "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + Convert.ToChar(13);

            // Each message first carries the voucher type, party ledger and round-off masters,
            // then the units and stock items, then the voucher itself.
            strxml = strxml + gstSGST_CGST_IGST_VoucherTXml(ntty);
            strxml = strxml + gstPartynameXml(names, getProperCase(dtb2c.Rows[i]["statename"].ToString()), gstin, "");
            strxml = strxml + gstRoundOffXml(diffamt);

            DataRow[] igsttaxunq = null;
            // For each non-blank description, single quotes are doubled for the Select filter.
            // When the unit from getValidUnit is found in dtcunits, its key becomes the UNIT NAME
            // and GSTREPUOM is written as "val-key". Otherwise the unit itself is the name and
            // GSTREPUOM is left out. NAME is always the unit.
            if (dtamenditem.Rows.Count > 0)
            {
                for (int j = 0; j < dtamenditem.Rows.Count; j++)
                {
                    if (dtamenditem.Rows[j]["desc"].ToString().Trim() != "")
                    {
                        igsttaxunq = dtgi.Select("itemname='" + dtamenditem.Rows[j]["desc"].ToString().Trim().Replace("'", "''") + "'", "");
                        if (igsttaxunq.Length > 0)
                        {
                            string gstunit = getValidUnit(igsttaxunq);
                            if (gstunit.Trim() != "")
                            {
                                DataRow[] dr = dtcunits.Select("val='" + gstunit + "'", "");
                                if (dr.Length > 0)
                                    strxml = strxml + "<UNIT NAME=\"" + dr[0]["key"].ToString() + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
                                else
                                    strxml = strxml + "<UNIT NAME=\"" + gstunit + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);

                                strxml = strxml + "<NAME>" + gstunit + "</NAME>" + Convert.ToChar(13);

                                if (dr.Length > 0)
                                    strxml = strxml + "<GSTREPUOM>" + dr[0]["val"].ToString() + "-" + dr[0]["key"].ToString() + "</GSTREPUOM>" + Convert.ToChar(13);

                                strxml = strxml + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
                                strxml = strxml + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
                                strxml = strxml + "<ISSIMPLEUNIT>Yes</ISSIMPLEUNIT>" + Convert.ToChar(13);
                                strxml = strxml + "<DECIMALPLACES>2</DECIMALPLACES>" + Convert.ToChar(13);

                                strxml = strxml + "</UNIT>" + Convert.ToChar(13);
                            }
                        }
                    }
                }
            }
            // A parent invoice is looked up only when parentinvid is non-blank. Int32.Parse then
            // throws if InvoicePeriod or parentinvid is not an integer. Its nature_disp and ex_tp
            // from the first row feed the stock and inventory XML; without a parent both stay
            // empty.
            parentid = dtb2c.Rows[i]["parentinvid"].ToString();
            invPeriod = dtb2c.Rows[i]["InvoicePeriod"].ToString();
            string invNatureDisp = "";
            string extp = "";
            if (parentid.Trim() != "")
            {
                dsinv = clsInv.GetInvoice(CodeNo, year, Int32.Parse(invPeriod), Int32.Parse(parentid), 0, "Out");
                if (dsinv.Tables[0].Rows.Count > 0)
                {
                    invNatureDisp = dsinv.Tables[0].Rows[0]["nature_disp"].ToString();
                    extp = dsinv.Tables[0].Rows[0]["ex_tp"].ToString();
                }
            }

            strxml = strxml + gstStockXml(ritems, invNatureDisp, ritemsCrdb, gstin, extp);

            // The note's guid becomes the REMOTEID, and the note type ("Debit Note" or "Credit
            // Note") becomes the voucher type.
            strxml = strxml + "<VOUCHER REMOTEID=\"" + guid + "\" VCHTYPE=\"" + ntty + "\" ACTION=\"Create\">" + Convert.ToChar(13);
            strxml = strxml + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
            strxml = strxml + "<USEFORGAINLOSS>No</USEFORGAINLOSS>" + Convert.ToChar(13);
            strxml = strxml + "<USEFORCOMPOUND>No</USEFORCOMPOUND>" + Convert.ToChar(13);
            strxml = strxml + "<VOUCHERTYPENAME>" + ntty + "</VOUCHERTYPENAME>" + Convert.ToChar(13);
            strxml = strxml + "<DATE>" + rptFromDt + "</DATE>" + Convert.ToChar(13);
            strxml = strxml + "<EFFECTIVEDATE>" + rptFromDt + "</EFFECTIVEDATE>" + Convert.ToChar(13);
            strxml = strxml + "<ISCANCELLED>No</ISCANCELLED>" + Convert.ToChar(13);
            strxml = strxml + "<USETRACKINGNUMBER>No</USETRACKINGNUMBER>" + Convert.ToChar(13);
            strxml = strxml + "<ISPOSTDATED>No</ISPOSTDATED>" + Convert.ToChar(13);
            strxml = strxml + "<ISINVOICE>Yes</ISINVOICE>" + Convert.ToChar(13);
            strxml = strxml + "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);
            strxml = strxml + "<VOUCHERNUMBER>" + rvchno + "</VOUCHERNUMBER>" + Convert.ToChar(13);
            strxml = strxml + "<REFERENCE>" + trnn + "</REFERENCE>";
            strxml = strxml + "<REFERENCEDATE>" + cdate + "</REFERENCEDATE>";
            strxml = strxml + "<PARTYLEDGERNAME>" + names + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
            strxml = strxml + "<BASICBASEPARTYNAME>" + names + "</BASICBASEPARTYNAME>" + Convert.ToChar(13);
            strxml = strxml + "<BASICBUYERNAME>" + names + "</BASICBUYERNAME>" + Convert.ToChar(13);
            strxml = strxml + "<ALTERID> 45027</ALTERID>" + Convert.ToChar(13);
            // statenm comes from the state_cd lookup; only the name "overseas", in any case,
            // switches the country.
            if (statenm.ToLower() == "overseas")
                strxml = strxml + "<COUNTRYNAME>United Kingdom</COUNTRYNAME>" + Convert.ToChar(13);
            else
                strxml = strxml + "<COUNTRYNAME>India</COUNTRYNAME>" + Convert.ToChar(13);

            // Debit notes get this GSTNATUREOFRETURN in addition to the one written from rsn
            // below, so they carry two such elements.
            if (nttyDC.Trim().ToUpper() == "D")
                strxml = strxml + "<GSTNATUREOFRETURN>04-Correction in Invoice</GSTNATUREOFRETURN>" + Convert.ToChar(13);

            strxml = strxml + "<PERSISTEDVIEW>Invoice Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);
            if (voucherkey.Trim() != "")
                strxml = strxml + "<VOUCHERKEY>" + voucherkey + "</VOUCHERKEY>" + Convert.ToChar(13);
            strxml = strxml + "<STATENAME>" + statenm + "</STATENAME>" + Convert.ToChar(13);
            strxml = strxml + "<GSTNATUREOFRETURN>" + rsnDC + "</GSTNATUREOFRETURN>" + Convert.ToChar(13);
            // Only the natures B2CL and B2CS write URDORIGINALSALEVALUE; any other nature leaves
            // it out.
            if (invNature.Trim().ToUpper() == "B2CL")
                strxml = strxml + "<URDORIGINALSALEVALUE>Greater than 2.5 lakhs</URDORIGINALSALEVALUE>" + Convert.ToChar(13);
            else if (invNature.Trim().ToUpper() == "B2CS")
                strxml = strxml + "<URDORIGINALSALEVALUE>Lesser than or equal to 2.5 lakhs</URDORIGINALSALEVALUE>" + Convert.ToChar(13);
            strxml = strxml + "<PLACEOFSUPPLY>" + posnm + "</PLACEOFSUPPLY>" + Convert.ToChar(13);

            // Party ledger entry: for a debit note the value is written with a leading minus and
            // ISDEEMEDPOSITIVE Yes; for a credit note it is written as read, with No.
            strxml = strxml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            strxml = strxml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
            if (nttyDC.Trim().ToUpper() == "D")
                strxml = strxml + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            else
                strxml = strxml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
            strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
            strxml = strxml + "<LEDGERNAME>" + names + "</LEDGERNAME>" + Convert.ToChar(13);
            if (nttyDC.Trim().ToUpper() == "D")
                strxml = strxml + "<AMOUNT>-" + J5val + "</AMOUNT>" + Convert.ToChar(13);
            else
                strxml = strxml + "<AMOUNT>" + J5val + "</AMOUNT>" + Convert.ToChar(13);
            strxml = strxml + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
            strxml = strxml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);

            // A tax ledger entry is written only for a non-blank, non-zero amount, in the order
            // SGST, CGST, IGST. Debit notes post positive amounts to the SGST, CGST and IGST
            // ledgers. Credit notes post negated amounts to the OUTPUT ledgers.
            if (usgsttax.Trim() != "" && Convert.ToDecimal(usgsttax.Trim()) != 0)
            {
                strxml = strxml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                strxml = strxml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                if (nttyDC.Trim().ToUpper() == "D")
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>SGST</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>" + usgsttax + "</AMOUNT>" + Convert.ToChar(13);
                }
                else
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>OUTPUT SGST</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>-" + usgsttax + "</AMOUNT>" + Convert.ToChar(13);
                }
                strxml = strxml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                strxml = strxml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            }

            if (csgsttax.Trim() != "" && Convert.ToDecimal(csgsttax.Trim()) != 0)
            {
                strxml = strxml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                strxml = strxml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                if (nttyDC.Trim().ToUpper() == "D")
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>CGST</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>" + csgsttax + "</AMOUNT>" + Convert.ToChar(13);
                }
                else
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>OUTPUT CGST</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>-" + csgsttax + "</AMOUNT>" + Convert.ToChar(13);
                }
                strxml = strxml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                strxml = strxml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            }

            if (igsttax.Trim() != "" && Convert.ToDecimal(igsttax.Trim()) != 0)
            {
                strxml = strxml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                strxml = strxml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                if (nttyDC.Trim().ToUpper() == "D")
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>IGST</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>" + igsttax + "</AMOUNT>" + Convert.ToChar(13);
                }
                else
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>OUTPUT IGST</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<METHODTYPE>GST</METHODTYPE>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>-" + igsttax + "</AMOUNT>" + Convert.ToChar(13);
                }
                strxml = strxml + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
                strxml = strxml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            }

            // A zero difference writes no round-off entry. For a credit note a negative difference
            // is written as a positive amount with ISDEEMEDPOSITIVE No and a positive difference is
            // written negated with ISDEEMEDPOSITIVE Yes; a debit note takes the opposite sides.
            if (diffamt != 0)
            {
                strxml = strxml + "<LEDGERENTRIES.LIST>" + Convert.ToChar(13);
                strxml = strxml + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
                // This is true when exactly one of "negative difference" and "debit note" holds.
                // Example: a credit note with diffamt -0.40 writes 0.40 and No; a debit note with
                // diffamt 0.40 also writes 0.40 and No.
                if ((diffamt < 0) != (nttyDC.Trim().ToUpper() == "D"))
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>Round Off A/c.</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>" + Math.Abs(diffamt).ToString(fmt) + "</AMOUNT>" + Convert.ToChar(13);
                }
                else
                {
                    strxml = strxml + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
                    strxml = strxml + "<LEDGERNAME>Round Off A/c.</LEDGERNAME>" + Convert.ToChar(13);
                    strxml = strxml + "<AMOUNT>-" + Math.Abs(diffamt).ToString(fmt) + "</AMOUNT>" + Convert.ToChar(13);
                }
                strxml = strxml + "</LEDGERENTRIES.LIST>" + Convert.ToChar(13);
            }

            // Inventory entries follow the ledger entries inside the same voucher.
            strxml = strxml + gstInventoryXml(ritems, dtgi, invNatureDisp, ritemsCrdb, gstin, extp);

            strxml = strxml + "</VOUCHER>" + Convert.ToChar(13);
            strxml = strxml + "</TALLYMESSAGE>" + Convert.ToChar(13);

            // Each note's message is appended and the file closed straight away. strxml is then
            // cleared, so the buffer holds one note at a time.
            StreamWriter sw1 = File.AppendText(path);
            sw1.Write(strxml);
            sw1.Close();
            strxml = "";
        }

        // These closing tags are appended after the last note; when there are no notes this write
        // also carries the header.
        strxml = strxml + "</REQUESTDATA>" + Convert.ToChar(13);
        strxml = strxml + "</IMPORTDATA>" + Convert.ToChar(13);
        strxml = strxml + "</BODY>" + Convert.ToChar(13);
        strxml = strxml + "</ENVELOPE>" + Convert.ToChar(13);

        StreamWriter sw = File.AppendText(path);
        sw.Write(strxml);
        sw.Close();
        strxml = "";

        return path;
    }

    /// <summary>
    /// Ids of retained rows whose source is "software" (any case) are collected, followed by ids of
    /// every row of NEwInvoice. Each id is preceded by a comma, so invid 5 (software), invid 7
    /// (other source) and a new invid 9 give ",5,9"; two empty tables give "". The list then goes
    /// to GetAdvRcvData with the procedure name and to CreateAdvRcv_Xml.
    /// </summary>
    public string CreateAdvRcv_XmlReturn(string Dirspath, string CodeNo, string[] clientdtl, DataTable RetainOneInvoice, DataTable NEwInvoice, int year, int periodid, string supp_type)
    {


        string rr = "";

        foreach (DataRow freq in RetainOneInvoice.Rows)
        {
            if (freq["source"].ToString().ToLower() == "software")
                rr = rr + "," + freq["invid"].ToString();
        }

        foreach (DataRow irp in NEwInvoice.Rows)
        {
            rr = rr + "," + irp["invid"].ToString();
        }

        DataSet ds = new DataSet();
        ds = GetAdvRcvData("get_advrcvdata_ret", CodeNo, year, periodid, supp_type, "N", "", "", rr);
        return CreateAdvRcv_Xml(Dirspath, CodeNo, clientdtl, ds, year, periodid);
    }

    /// <summary>
    /// Builds the id list the same way as CreateAdvRcv_XmlReturn, but fetches with
    /// get_advadjdata_ret and builds the output with CreateAdvAdj_Xml.
    /// </summary>
    public string CreateAdvAdj_XmlReturn(string Dirspath, string CodeNo, string[] clientdtl, DataTable RetainOneInvoice, DataTable NEwInvoice, int year, int periodid, string supp_type)
    {

        string rr = "";

        foreach (DataRow freq in RetainOneInvoice.Rows)
        {
            if (freq["source"].ToString().ToLower() == "software")
                rr = rr + "," + freq["invid"].ToString();
        }

        foreach (DataRow irp in NEwInvoice.Rows)
        {
            rr = rr + "," + irp["invid"].ToString();
        }

        DataSet ds = new DataSet();
        ds = GetAdvRcvData("get_advadjdata_ret", CodeNo, year, periodid, supp_type, "N", "", "", rr);
        return CreateAdvAdj_Xml(Dirspath, CodeNo, clientdtl, ds, year, periodid);
    }


    /// <summary>
    /// Same pattern, but retained rows qualify when src is "s" (any case) and the list is built
    /// from inum, not invid. The data is fetched with get_invoicedata_ret and passed to
    /// CreateInvoice_Xml with a final argument of 0.
    /// </summary>
    public string CreateInvoice_XmlReturn(string Dirspath, string CodeNo, string[] clientdtl, DataTable RetainOneInvoice, DataTable NEwInvoice, int year, int periodid, string supp_type)
    {


        string rr = "";

        foreach (DataRow freq in RetainOneInvoice.Rows)
        {
            if (freq["src"].ToString().ToLower() == "s")
                rr = rr + "," + freq["inum"].ToString();
        }

        foreach (DataRow irp in NEwInvoice.Rows)
        {
            rr = rr + "," + irp["inum"].ToString();
        }


        DataSet ds = new DataSet();
        ds = GetAdvRcvData("get_invoicedata_ret", CodeNo, year, periodid, supp_type, "N", "", "", rr);
        return CreateInvoice_Xml(Dirspath, CodeNo, clientdtl, ds, year, periodid, 0);
    }

}
