/*
 * Turns a fetched 3B return object into the page's template tables and an offset table, then
 * replaces the stored data for one period. Convert3bDataToTabls copies each template table from
 * dataGSTR3B and writes values from the matching section of obj3bget into fixed rows, picked by id
 * or by mst_id and id. For inter-state supplies it appends new rows instead. It returns the tables
 * in a new DataSet and hands back a separate offset table through its ref parameter.
 * DeleteInsertBulkData deletes the period's stored rows through a stored procedure and calls
 * BulkInsert with a converted set and an offset set, both inside one transaction.
 * GetSatateNameByStateCode turns place-of-supply codes into state names for the appended rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.Policy;
using Ionic.Zip;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Xml.Serialization.Advanced;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Data;
using System.Transactions;
using RTFDoc;
using Newtonsoft.Json;
using GSTRJsonGet;
using GSTREFiling;
using System.Web.SessionState;
using Newtonsoft.Json.Linq;

public partial class BrineVik_servicepage : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// dataGSTR3B must hold the tables point_3_1, point_3_2, point_3_2_list, point_4, point_5,
    /// point_5_1 and statelist. The indexer returns null for a missing name, so Copy on a required
    /// table throws. point_3_11 is optional. When obj3bget is null, each template is copied
    /// unchanged and point_3_2 still gets its statecode column. The offset table then has no
    /// payment rows, only the itc_net row built from point_4's template values.
    /// </summary>
    private DataSet Convert3bDataToTabls(DataSet dataGSTR3B, GSTR3bGet obj3bget, int period, string codeno, ref DataSet dsoffset)
    {
        // Only copies go into this set, so the template tables in dataGSTR3B keep their values and
        // can be converted again for another period.
        DataSet consolidatedDs = new DataSet();
        DataTable dt3point1 = new DataTable();
        DataTable dt3point2 = new DataTable();
        DataTable dt4 = new DataTable();
        DataTable dt5 = new DataTable();
        DataTable dt5_1 = new DataTable();
        // If point_3_11 is absent, this empty table is kept and is still added to the result at
        // the end, so the result always has six tables.
        DataTable dt3_11 = new DataTable();
        // One view variable is reused. It is pointed at each table's DefaultView in turn, and the
        // RowFilter is reset before every lookup.
        DataView view = null;

        try
        {

            // Copy takes the schema and the rows, so the writes below touch only this copy.
            dt3point1 = dataGSTR3B.Tables["point_3_1"].Copy();
            if (obj3bget != null && obj3bget.sup_details != null)
            {

                // Writes through view[0] change the underlying DataRow in dt3point1. Only the
                // first row matching a filter is set. If no row matches, that section is skipped
                // without error.
                view = dt3point1.DefaultView;
                view.RowFilter = "id = 1";
                if (view.Count > 0)
                {
                    // A null osup_det writes 0 into all five columns and overwrites any template
                    // value. For example, osup_det with txval 5000 and iamt 900 sets tot_txval
                    // 5000 and igst 900 on row id 1.
                    view[0]["tot_txval"] = obj3bget.sup_details.osup_det != null ? obj3bget.sup_details.osup_det.txval : (double)0;
                    view[0]["igst"] = obj3bget.sup_details.osup_det != null ? obj3bget.sup_details.osup_det.iamt : (double)0;
                    view[0]["cgst"] = obj3bget.sup_details.osup_det != null ? obj3bget.sup_details.osup_det.camt : (double)0;
                    view[0]["sgst"] = obj3bget.sup_details.osup_det != null ? obj3bget.sup_details.osup_det.samt : (double)0;
                    view[0]["cess"] = obj3bget.sup_details.osup_det != null ? obj3bget.sup_details.osup_det.csamt : (double)0;

                }

                // Row id 2 gets only tot_txval, igst and cess. Its cgst and sgst keep whatever the
                // template held.
                view.RowFilter = "id = 2";
                if (view.Count > 0)
                {
                    view[0]["tot_txval"] = obj3bget.sup_details.osup_zero != null ? obj3bget.sup_details.osup_zero.txval : (double)0;
                    view[0]["igst"] = obj3bget.sup_details.osup_zero != null ? obj3bget.sup_details.osup_zero.iamt : (double)0;
                    view[0]["cess"] = obj3bget.sup_details.osup_zero != null ? obj3bget.sup_details.osup_zero.csamt : (double)0;
                }

                // Rows id 3 and id 5 take only a taxable value. Their tax columns stay at the
                // template values.
                view.RowFilter = "id = 3";
                if (view.Count > 0) view[0]["tot_txval"] = obj3bget.sup_details.osup_nil_exmp != null ? obj3bget.sup_details.osup_nil_exmp.txval : (double)0;

                view.RowFilter = "id = 4";
                if (view.Count > 0)
                {
                    view[0]["tot_txval"] = obj3bget.sup_details.isup_rev != null ? obj3bget.sup_details.isup_rev.txval : (double)0;
                    view[0]["igst"] = obj3bget.sup_details.isup_rev != null ? obj3bget.sup_details.isup_rev.iamt : (double)0;
                    view[0]["cgst"] = obj3bget.sup_details.isup_rev != null ? obj3bget.sup_details.isup_rev.camt : (double)0;
                    view[0]["sgst"] = obj3bget.sup_details.isup_rev != null ? obj3bget.sup_details.isup_rev.samt : (double)0;
                    view[0]["cess"] = obj3bget.sup_details.isup_rev != null ? obj3bget.sup_details.isup_rev.csamt : (double)0;
                }

                view.RowFilter = "id = 5";
                if (view.Count > 0) view[0]["tot_txval"] = obj3bget.sup_details.osup_nongst != null ? obj3bget.sup_details.osup_nongst.txval : (double)0;
            }

            // point_3_11 is checked before Copy because, unlike the other templates, it may be
            // missing from dataGSTR3B.
            if (dataGSTR3B.Tables["point_3_11"] != null)
            {
                // These rows are filled only when eco_dtls is present. Otherwise the copy keeps
                // its template values.
                dt3_11 = dataGSTR3B.Tables["point_3_11"].Copy();
                if (obj3bget != null && obj3bget.eco_dtls != null)
                {
                    view = dt3_11.DefaultView;
                    view.RowFilter = "id = 1";
                    if (view.Count > 0)
                    {
                        view[0]["tot_txval"] = obj3bget.eco_dtls.eco_sup != null ? obj3bget.eco_dtls.eco_sup.txval : (double)0;
                        view[0]["igst"] = obj3bget.eco_dtls.eco_sup != null ? obj3bget.eco_dtls.eco_sup.iamt : (double)0;
                        view[0]["cgst"] = obj3bget.eco_dtls.eco_sup != null ? obj3bget.eco_dtls.eco_sup.camt : (double)0;
                        view[0]["sgst"] = obj3bget.eco_dtls.eco_sup != null ? obj3bget.eco_dtls.eco_sup.samt : (double)0;
                        view[0]["cess"] = obj3bget.eco_dtls.eco_sup != null ? obj3bget.eco_dtls.eco_sup.csamt : (double)0;
                    }

                    view.RowFilter = "id = 2";
                    if (view.Count > 0) view[0]["tot_txval"] = obj3bget.eco_dtls.eco_reg_sup != null ? obj3bget.eco_dtls.eco_reg_sup.txval : (double)0;
                }
            }

            // The added statecode column holds the raw pos code, while the pos column receives the
            // state name. Both go out with the table.
            dt3point2 = dataGSTR3B.Tables["point_3_2"].Copy();
            dt3point2.Columns.Add("statecode", typeof(string));

            if (obj3bget != null && obj3bget.inter_sup != null)
            {
                // Each detail entry appends a new row rather than updating a template row, so
                // three unreg_details entries add three rows. The description is looked up in
                // point_3_2_list on every pass, and drows[0] throws if that list has no row with
                // mst_id 3B3_2 and id 1.
                DataRow drow = null;
                if (obj3bget.inter_sup.unreg_details != null)
                {
                    for (var i = 0; i < obj3bget.inter_sup.unreg_details.Count; i++)
                    {
                        drow = dt3point2.NewRow();
                        DataRow[] drows = dataGSTR3B.Tables["point_3_2_list"].Select("mst_id = '3B3_2' and id=1");
                        string descriptions = drows[0]["descrip"].ToString();
                        drow["codeno"] = codeno;
                        drow["period"] = period;
                        drow["mst_id"] = "3B3_2";
                        drow["id"] = "1"; //Inter-State supplies to Unregistered Persons
                        drow["descrip"] = descriptions;
                        // The name comes from a linear scan of statelist. An unknown code stores
                        // an empty string, while statecode still keeps the code.
                        drow["pos"] = GetSatateNameByStateCode(obj3bget.inter_sup.unreg_details[i].pos, dataGSTR3B.Tables["statelist"]);
                        drow["statecode"] = obj3bget.inter_sup.unreg_details[i].pos;
                        drow["tot_txval"] = obj3bget.inter_sup.unreg_details[i].txval;
                        drow["igst"] = obj3bget.inter_sup.unreg_details[i].iamt;
                        dt3point2.Rows.Add(drow);
                    }
                }
                // This is the same pattern as the block above, for composition details. The rows
                // get id 2 and take their description from list row id 2.
                if (obj3bget.inter_sup.comp_details != null)
                {
                    for (var i = 0; i < obj3bget.inter_sup.comp_details.Count; i++)
                    {
                        drow = dt3point2.NewRow();
                        DataRow[] drows = dataGSTR3B.Tables["point_3_2_list"].Select("mst_id = '3B3_2' and id=2");
                        string descriptions = drows[0]["descrip"].ToString();
                        drow["codeno"] = codeno;
                        drow["period"] = period;
                        drow["mst_id"] = "3B3_2";
                        drow["id"] = "2"; //Inter-State supplies to Composition Taxable Person
                        drow["descrip"] = descriptions;
                        drow["pos"] = GetSatateNameByStateCode(obj3bget.inter_sup.comp_details[i].pos, dataGSTR3B.Tables["statelist"]);
                        drow["statecode"] = obj3bget.inter_sup.comp_details[i].pos;
                        drow["tot_txval"] = obj3bget.inter_sup.comp_details[i].txval;
                        drow["igst"] = obj3bget.inter_sup.comp_details[i].iamt;
                        dt3point2.Rows.Add(drow);
                    }
                }
                // This is the same pattern again, for uin_details, with id 3. All three kinds fill
                // only tot_txval and igst, so cgst and sgst are left unset on appended rows.
                if (obj3bget.inter_sup.uin_details != null)
                {
                    for (var i = 0; i < obj3bget.inter_sup.uin_details.Count; i++)
                    {
                        drow = dt3point2.NewRow();
                        DataRow[] drows = dataGSTR3B.Tables["point_3_2_list"].Select("mst_id = '3B3_2' and id=3");
                        string descriptions = drows[0]["descrip"].ToString();
                        drow["codeno"] = codeno;
                        drow["period"] = period;
                        drow["mst_id"] = "3B3_2";
                        drow["id"] = "3"; //Inter-State supplies to UIN Holders
                        drow["descrip"] = descriptions;
                        drow["pos"] = GetSatateNameByStateCode(obj3bget.inter_sup.uin_details[i].pos, dataGSTR3B.Tables["statelist"]);
                        drow["statecode"] = obj3bget.inter_sup.uin_details[i].pos;
                        drow["tot_txval"] = obj3bget.inter_sup.uin_details[i].txval;
                        drow["igst"] = obj3bget.inter_sup.uin_details[i].iamt;
                        dt3point2.Rows.Add(drow);
                    }
                }
            }

            // point_4 holds several sections in one table, told apart by mst_id (3B4_A to 3B4_D),
            // so each filter below names both mst_id and id.
            dt4 = dataGSTR3B.Tables["point_4"].Copy();
            if (obj3bget != null && obj3bget.itc_elg != null)
            {
                view = dt4.DefaultView;
                if (obj3bget.itc_elg.itc_avl != null)
                {
                    // Each ty is matched without regard to case: IMPG goes to id 1, IMPS to 2,
                    // ISRC to 3, ISD to 4 and OTH to 5. Values are assigned, not added, so two
                    // IMPG entries with iamt 100 and then 50 leave igst at 50.
                    foreach (GSTRJsonGet.ItcAvl itc3b in obj3bget.itc_elg.itc_avl)
                    {
                        string itcty = string.Empty;
                        if (itc3b.ty.ToUpper() == "IMPG") itcty = "mst_id = '3B4_A' and id=1 and id<>-1";
                        else if (itc3b.ty.ToUpper() == "IMPS") itcty = "mst_id = '3B4_A' and id=2 and id<>-1";
                        else if (itc3b.ty.ToUpper() == "ISRC") itcty = "mst_id = '3B4_A' and id=3 and id<>-1";
                        else if (itc3b.ty.ToUpper() == "ISD") itcty = "mst_id = '3B4_A' and id=4 and id<>-1";
                        else if (itc3b.ty.ToUpper() == "OTH") itcty = "mst_id = '3B4_A' and id=5 and id<>-1";
                        view.RowFilter = itcty;
                        if (view.Count > 0)
                        {
                            view[0]["igst"] = itc3b.iamt;
                            view[0]["cgst"] = itc3b.camt;
                            view[0]["sgst"] = itc3b.samt;
                            view[0]["cess"] = itc3b.csamt;
                        }
                    }
                }

                // Reversal entries go to section 3B4_B: RUL to id 1 and OTH to id 2, with the same
                // rule that a later entry overwrites an earlier one.
                if (obj3bget.itc_elg.itc_rev != null)
                {
                    foreach (GSTRJsonGet.ItcRev itcrev in obj3bget.itc_elg.itc_rev)
                    {
                        string itctypes = string.Empty;
                        if (itcrev.ty.ToUpper() == "RUL") itctypes = "mst_id = '3B4_B' and id=1 and id<>-1";
                        else if (itcrev.ty.ToUpper() == "OTH") itctypes = "mst_id = '3B4_B' and id=2 and id<>-1";
                        view.RowFilter = itctypes;
                        if (view.Count > 0)
                        {
                            view[0]["igst"] = itcrev.iamt;
                            view[0]["cgst"] = itcrev.camt;
                            view[0]["sgst"] = itcrev.samt;
                            view[0]["cess"] = itcrev.csamt;
                        }
                    }
                }

                // This net ITC row is the one the offset step later reads to build its itc_net
                // row. A null itc_net writes zeros here, and so yields zeros there.
                view.RowFilter = "mst_id = '3B4_C' and id = 1 and id<>-1";
                if (view.Count > 0)
                {
                    view[0]["igst"] = obj3bget.itc_elg.itc_net != null ? obj3bget.itc_elg.itc_net.iamt : (double)0;
                    view[0]["cgst"] = obj3bget.itc_elg.itc_net != null ? obj3bget.itc_elg.itc_net.camt : (double)0;
                    view[0]["sgst"] = obj3bget.itc_elg.itc_net != null ? obj3bget.itc_elg.itc_net.samt : (double)0;
                    view[0]["cess"] = obj3bget.itc_elg.itc_net != null ? obj3bget.itc_elg.itc_net.csamt : (double)0;
                }

                // Ineligible ITC goes to section 3B4_D with the same RUL and OTH mapping as the
                // reversals.
                if (obj3bget.itc_elg.itc_inelg != null)
                {
                    foreach (GSTRJsonGet.ItcInelg itcinelg in obj3bget.itc_elg.itc_inelg)
                    {
                        string itctypes = string.Empty;
                        if (itcinelg.ty.ToUpper() == "RUL") itctypes = "mst_id = '3B4_D' and id=1 and id<>-1";
                        else if (itcinelg.ty.ToUpper() == "OTH") itctypes = "mst_id = '3B4_D' and id=2 and id<>-1";
                        view.RowFilter = itctypes;
                        if (view.Count > 0)
                        {
                            view[0]["igst"] = itcinelg.iamt;
                            view[0]["cgst"] = itcinelg.camt;
                            view[0]["sgst"] = itcinelg.samt;
                            view[0]["cess"] = itcinelg.csamt;
                        }
                    }
                }
            }


            // Section 5 keeps inter-state and intra-state values in their own columns. GST goes to
            // id 1 and NONGST to id 2.
            dt5 = dataGSTR3B.Tables["point_5"].Copy();
            if (obj3bget != null && obj3bget.inward_sup != null)
            {
                view = dt5.DefaultView;
                if (obj3bget.inward_sup.isup_details != null)
                {
                    foreach (GSTRJsonGet.IsupDetail isup in obj3bget.inward_sup.isup_details)
                    {
                        string ty = string.Empty;
                        if (isup.ty.ToUpper() == "GST") ty = "mst_id = '3B5' and id=1";
                        else if (isup.ty.ToUpper() == "NONGST") ty = "mst_id = '3B5' and id=2";
                        view.RowFilter = ty;
                        if (view.Count > 0)
                        {
                            view[0]["inter_s_sup"] = isup.inter;
                            view[0]["intra_s_sup"] = isup.intra;
                        }
                    }
                }
            }


            // Row id 1 takes interest in all four tax heads. Row id 2 takes the late fee in cgst
            // and sgst only, so its igst and cess stay at the template values.
            dt5_1 = dataGSTR3B.Tables["point_5_1"].Copy();
            if (obj3bget != null && obj3bget.intr_ltfee != null)
            {
                view = dt5_1.DefaultView;
                view.RowFilter = "mst_id = '3B5_1' and id = 1";
                if (view.Count > 0)
                {
                    view[0]["igst"] = obj3bget.intr_ltfee.intr_details != null ? obj3bget.intr_ltfee.intr_details.iamt : (double)0;
                    view[0]["cgst"] = obj3bget.intr_ltfee.intr_details != null ? obj3bget.intr_ltfee.intr_details.camt : (double)0;
                    view[0]["sgst"] = obj3bget.intr_ltfee.intr_details != null ? obj3bget.intr_ltfee.intr_details.samt : (double)0;
                    view[0]["cess"] = obj3bget.intr_ltfee.intr_details != null ? obj3bget.intr_ltfee.intr_details.csamt : (double)0;
                }

                view.RowFilter = "mst_id = '3B5_1' and id = 2";
                if (view.Count > 0)
                {
                    view[0]["cgst"] = obj3bget.intr_ltfee.ltfee_details != null ? obj3bget.intr_ltfee.ltfee_details.camt : (double)0;
                    view[0]["sgst"] = obj3bget.intr_ltfee.ltfee_details != null ? obj3bget.intr_ltfee.ltfee_details.samt : (double)0;
                }
            }

            // The tables are added in the order 3_1, 3_2, 4, 5, 5_1, 3_11. Each keeps its template
            // name from Copy, and the point_4 search below finds its table by that name.
            consolidatedDs.Tables.Add(dt3point1);
            consolidatedDs.Tables.Add(dt3point2);
            consolidatedDs.Tables.Add(dt4);
            consolidatedDs.Tables.Add(dt5);
            consolidatedDs.Tables.Add(dt5_1);
            consolidatedDs.Tables.Add(dt3_11);

            //All needed tables consolidated to one dataset and return.

            //Generate offset data table
            dsoffset = new DataSet();
            // One table holds four kinds of row, marked by tx_pmt_type: tx_py, pd_cash, pd_itc and
            // itc_net. Each kind fills only its own group of columns and leaves the rest DBNull.
            DataTable dtOffsetData = new DataTable("offsetlib");
            DataColumn[] dcCols = new DataColumn[]{
                                                new DataColumn("codeno",typeof(string)),
                                                new DataColumn("period",typeof(int)),
                                                new DataColumn("tran_desc", typeof(string)),
                                                new DataColumn("liab_ldg_id", typeof(int)),
                                                new DataColumn("trans_typ", typeof(int)),
                                                new DataColumn("tx_pmt_type", typeof(string)),
                                                
                                                new DataColumn("igst_tx",typeof(decimal)),
                                                new DataColumn("igst_intr", typeof(decimal)),
                                                new DataColumn("igst_fee", typeof(decimal)),
                                                new DataColumn("cgst_tx", typeof(decimal)),
                                                new DataColumn("cgst_intr", typeof(decimal)),
                                                new DataColumn("cgst_fee", typeof(decimal)),
                                                new DataColumn("sgst_tx", typeof(decimal)),
                                                new DataColumn("sgst_intr", typeof(decimal)),
                                                new DataColumn("sgst_fee", typeof(decimal)),
                                                new DataColumn("cess_tx", typeof(decimal)),
                                                new DataColumn("cess_intr", typeof(decimal)),
                                                new DataColumn("cess_fee", typeof(decimal)),

                                                new DataColumn("ipd", typeof(decimal)),
                                                new DataColumn("cpd", typeof(decimal)),
                                                new DataColumn("spd", typeof(decimal)),
                                                new DataColumn("cspd", typeof(decimal)),
                                                new DataColumn("i_intrpd", typeof(decimal)),
                                                new DataColumn("c_intrpd", typeof(decimal)),
                                                new DataColumn("s_intrpd", typeof(decimal)),
                                                new DataColumn("cs_intrpd", typeof(decimal)),
                                                new DataColumn("i_lfeepd", typeof(decimal)),
                                                new DataColumn("c_lfeepd", typeof(decimal)),
                                                new DataColumn("s_lfeepd", typeof(decimal)),
                                                new DataColumn("cs_lfeepd", typeof(decimal)),

                                                new DataColumn("i_pdi", typeof(decimal)),
                                                new DataColumn("i_pdc", typeof(decimal)),
                                                new DataColumn("i_pds", typeof(decimal)),
                                                new DataColumn("i_pdcs", typeof(decimal)),
                                                new DataColumn("c_pdi", typeof(decimal)),
                                                new DataColumn("c_pdc", typeof(decimal)),
                                                new DataColumn("c_pds", typeof(decimal)),
                                                new DataColumn("c_pdcs", typeof(decimal)),
                                                new DataColumn("s_pdi", typeof(decimal)),
                                                new DataColumn("s_pdc", typeof(decimal)),
                                                new DataColumn("s_pds", typeof(decimal)),
                                                new DataColumn("s_pdcs", typeof(decimal)),
                                                new DataColumn("cs_pdi", typeof(decimal)),
                                                new DataColumn("cs_pdc", typeof(decimal)),
                                                new DataColumn("cs_pds", typeof(decimal)),
                                                new DataColumn("cs_pdcs", typeof(decimal)),
                                
                                            };
            // The columns must exist before any NewRow call, because the rows take their schema
            // from the table when they are created.
            dtOffsetData.Columns.AddRange(dcCols);

            // Without tx_pmt, no payment rows are added, but the itc_net row below is still
            // created.
            if (obj3bget != null && obj3bget.tx_pmt != null)
            {
                if (obj3bget.tx_pmt.tx_py != null)
                {
                    // One row per tx_py entry. A null tax head writes 0 to its tx, intr and fee
                    // columns. For example, an entry with igst tx 700 and no cgst gives igst_tx
                    // 700 and cgst_tx 0.
                    for (int i = 0; i < obj3bget.tx_pmt.tx_py.Count; i++)
                    {
                        //Insert row 

                        DataRow row = dtOffsetData.NewRow();
                        row["codeno"] = codeno;
                        row["period"] = period;
                        row["tran_desc"] = obj3bget.tx_pmt.tx_py[i].tran_desc;
                        row["liab_ldg_id"] = obj3bget.tx_pmt.tx_py[i].liab_ldg_id;
                        row["trans_typ"] = obj3bget.tx_pmt.tx_py[i].trans_typ;
                        row["tx_pmt_type"] = "tx_py";

                        row["igst_tx"] = obj3bget.tx_pmt.tx_py[i].igst == null ? 0 : obj3bget.tx_pmt.tx_py[i].igst.tx;
                        row["igst_intr"] = obj3bget.tx_pmt.tx_py[i].igst == null ? 0 : obj3bget.tx_pmt.tx_py[i].igst.intr;
                        row["igst_fee"] = obj3bget.tx_pmt.tx_py[i].igst == null ? 0 : obj3bget.tx_pmt.tx_py[i].igst.fee;

                        row["cgst_tx"] = obj3bget.tx_pmt.tx_py[i].cgst == null ? 0 : obj3bget.tx_pmt.tx_py[i].cgst.tx;
                        row["cgst_intr"] = obj3bget.tx_pmt.tx_py[i].cgst == null ? 0 : obj3bget.tx_pmt.tx_py[i].cgst.intr;
                        row["cgst_fee"] = obj3bget.tx_pmt.tx_py[i].cgst == null ? 0 : obj3bget.tx_pmt.tx_py[i].cgst.fee;

                        row["sgst_tx"] = obj3bget.tx_pmt.tx_py[i].sgst == null ? 0 : obj3bget.tx_pmt.tx_py[i].sgst.tx;
                        row["sgst_intr"] = obj3bget.tx_pmt.tx_py[i].sgst == null ? 0 : obj3bget.tx_pmt.tx_py[i].sgst.intr;
                        row["sgst_fee"] = obj3bget.tx_pmt.tx_py[i].sgst == null ? 0 : obj3bget.tx_pmt.tx_py[i].sgst.fee;

                        row["cess_tx"] = obj3bget.tx_pmt.tx_py[i].cess == null ? 0 : obj3bget.tx_pmt.tx_py[i].cess.tx;
                        row["cess_intr"] = obj3bget.tx_pmt.tx_py[i].cess == null ? 0 : obj3bget.tx_pmt.tx_py[i].cess.intr;
                        row["cess_fee"] = obj3bget.tx_pmt.tx_py[i].cess == null ? 0 : obj3bget.tx_pmt.tx_py[i].cess.fee;

                        dtOffsetData.Rows.Add(row);
                    }
                }
                // One row per pdcash entry. Paid-in-cash rows carry no tran_desc and fill only the
                // ipd to cs_lfeepd columns.
                if (obj3bget.tx_pmt.pdcash != null)
                {
                    for (int i = 0; i < obj3bget.tx_pmt.pdcash.Count; i++)
                    {
                        //Insert row 

                        DataRow row = dtOffsetData.NewRow();
                        row["codeno"] = codeno;
                        row["period"] = period;
                        row["liab_ldg_id"] = obj3bget.tx_pmt.pdcash[i].liab_ldg_id;
                        row["trans_typ"] = obj3bget.tx_pmt.pdcash[i].trans_typ;
                        row["tx_pmt_type"] = "pd_cash";

                        row["ipd"] = obj3bget.tx_pmt.pdcash[i].ipd;
                        row["cpd"] = obj3bget.tx_pmt.pdcash[i].cpd;
                        row["spd"] = obj3bget.tx_pmt.pdcash[i].spd;
                        row["cspd"] = obj3bget.tx_pmt.pdcash[i].cspd;
                        row["i_intrpd"] = obj3bget.tx_pmt.pdcash[i].i_intrpd;
                        row["c_intrpd"] = obj3bget.tx_pmt.pdcash[i].c_intrpd;
                        row["s_intrpd"] = obj3bget.tx_pmt.pdcash[i].s_intrpd;
                        row["cs_intrpd"] = obj3bget.tx_pmt.pdcash[i].cs_intrpd;
                        row["i_lfeepd"] = obj3bget.tx_pmt.pdcash[i].i_lfeepd;
                        row["c_lfeepd"] = obj3bget.tx_pmt.pdcash[i].c_lfeepd;
                        row["s_lfeepd"] = obj3bget.tx_pmt.pdcash[i].s_lfeepd;
                        row["cs_lfeepd"] = obj3bget.tx_pmt.pdcash[i].cs_lfeepd;

                        dtOffsetData.Rows.Add(row);
                    }
                }
                // pditc is a single object, not a list, so it yields at most one pd_itc row.
                if (obj3bget.tx_pmt.pditc != null)
                {
                    //Insert row 
                    DataRow row = dtOffsetData.NewRow();
                    row["codeno"] = codeno;
                    row["period"] = period;
                    row["liab_ldg_id"] = obj3bget.tx_pmt.pditc.liab_ldg_id;
                    row["trans_typ"] = obj3bget.tx_pmt.pditc.trans_typ;
                    row["tx_pmt_type"] = "pd_itc";
                    row["i_pdi"] = obj3bget.tx_pmt.pditc.i_pdi;
                    row["i_pdc"] = obj3bget.tx_pmt.pditc.i_pdc;
                    row["i_pds"] = obj3bget.tx_pmt.pditc.i_pds;
                    row["i_pdcs"] = obj3bget.tx_pmt.pditc.i_pdcs;
                    row["c_pdi"] = obj3bget.tx_pmt.pditc.c_pdi;
                    row["c_pdc"] = obj3bget.tx_pmt.pditc.c_pdc;
                    row["c_pds"] = obj3bget.tx_pmt.pditc.c_pds;
                    row["c_pdcs"] = obj3bget.tx_pmt.pditc.c_pdcs;
                    row["s_pdi"] = obj3bget.tx_pmt.pditc.s_pdi;
                    row["s_pdc"] = obj3bget.tx_pmt.pditc.s_pdc;
                    row["s_pds"] = obj3bget.tx_pmt.pditc.s_pds;
                    row["s_pdcs"] = obj3bget.tx_pmt.pditc.s_pdcs;
                    row["cs_pdi"] = obj3bget.tx_pmt.pditc.cs_pdi;
                    row["cs_pdc"] = obj3bget.tx_pmt.pditc.cs_pdc;
                    row["cs_pds"] = obj3bget.tx_pmt.pditc.cs_pds;
                    row["cs_pdcs"] = obj3bget.tx_pmt.pditc.cs_pdcs;
                    dtOffsetData.Rows.Add(row);
                }
            }

            // The loop finds point_4 among the result tables by name and stops at the first match
            // through break. Its values, already set from itc_net or left as template values, are
            // copied into the tax columns of an itc_net row. For example, a net igst of 1200 gives
            // an igst_tx of 1200 in the offset row.
            foreach (DataTable dt in consolidatedDs.Tables)
                if (dt.TableName == "point_4")
                {
                    // Every row matching 3B4_C id 1 produces one offset row, so a template with
                    // that row twice would add two itc_net rows.
                    DataRow[] dtnet = dt.Select("mst_id='3B4_C' and id=1");
                    foreach (DataRow row in dtnet)
                    {
                        DataRow dw = dtOffsetData.NewRow();
                        dw["codeno"] = codeno;
                        dw["period"] = period;
                        dw["tran_desc"] = "Net Current Itc Available";
                        dw["tx_pmt_type"] = "itc_net";
                        dw["igst_tx"] = row["igst"];
                        dw["cgst_tx"] = row["cgst"];
                        dw["sgst_tx"] = row["sgst"];
                        dw["cess_tx"] = row["cess"];
                        dtOffsetData.Rows.Add(dw);
                    }
                    break;
                }

            dsoffset.Tables.Add(dtOffsetData);
        }
        catch (Exception)
        {
            // The bare throw passes the original exception up with its stack trace. Nothing is
            // handled here, and the result set is not returned.
            throw;
        }

        // The caller gets the six filled tables, while the offset set comes back through the
        // dsoffset argument.
        return consolidatedDs;
    }

    private string GetSatateNameByStateCode(string statecd, DataTable statetbl)
    {
        string res = string.Empty;
        // The code 97 is swapped for 99 before the lookup, so pos 97 returns the name on the
        // statelist row whose StateCodeNum is 99.
        string code = statecd == "97" ? "99" : statecd;
        // All rows are scanned and the last match wins. No match returns an empty string. A null
        // statecd throws on Trim as soon as any row is compared.
        foreach (DataRow dr in statetbl.Rows)
            if (code.Trim() == dr["StateCodeNum"].ToString().Trim()) res = dr["StateName"].ToString();

        return res;
    }

    /// <summary>
    /// Replaces the stored return data for one period. The stored rows for this period and codeno
    /// are deleted first, and then the converted tables and the offset tables are bulk inserted,
    /// in one transaction: when the insert fails, the delete is rolled back.
    /// </summary>
    void DeleteInsertBulkData(DataSet convtedXlDs, int finYear, int period, string codeno, DataSet offsetlib)
    {
        try
        {
            // The shared CommonFunctions field is given a new instance on every call, so this
            // method does not depend on any earlier setup of it.
            CommonFunctions = new ClsComnFunAll();
            // The name and value pairs go to the stored procedure as its parameters. The action
            // value selects the delete for this period and codeno.
            object[,] cfo = { { "period", period }, { "codeno", codeno }, { "action", "delete_Gstr3B_GETdata" } };
            // Required joins any ambient transaction or starts a new one. ReadCommitted is the
            // isolation level, and the timeout is raised to the machine-wide maximum so a long
            // bulk insert is not cut off by the default.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
            {
                // The delete runs first. If the order were reversed, it would remove the rows just
                // inserted for this period.
                CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, finYear, cfo);
                BulkInsert(finYear, convtedXlDs, offsetlib);
                // Complete marks the scope to commit when it is disposed. It has to stay the last
                // statement in the using block, after both database calls have succeeded.
                scope.Complete();
            }
            
        }
        catch (Exception)
        {
            // The bare throw passes the failure to the caller unchanged, after the scope has been
            // disposed without Complete.
            throw;
        }
    }

}
