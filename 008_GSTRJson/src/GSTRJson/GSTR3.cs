/*
 * Turns a flat DataTable, where each row's detail_type column holds a dotted path such as
 * osup.exp.exp_det, into a nested GSTR3Summary built from the plain data classes below. ToSummary
 * first adds an empty row for each known path that has no rows. It then walks every row, picks the
 * target class by detail_type, and lets setFields copy column values into that object's public
 * fields by matching names. Parent containers are created on first use; array sections grow by one
 * slot per row, while single-valued sections keep the object from the last matching row.
 */
using System;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
namespace GSTRJson
{
    /// <summary>
    /// Holds no state between calls: ToSummary is the entry point and setFields its helper, so each
    /// call works only on the table and summary it is handed.
    /// </summary>
    public class GSTR3Utility
    {
        /// <summary>
        /// Copies values from Row into the public fields of ClassObject whose names equal column
        /// names. GetMembers without binding flags returns only public members, and only fields are
        /// written, so properties (such as those on GSTR3Summary) and private fields are never set.
        /// A missing column or a DBNull leaves the field as it was: 0 or null on a fresh object, or
        /// an earlier value on a reused one. SetValue does no parsing, so the column value must
        /// already be of a type the field accepts, or the call throws.
        /// </summary>
        static void setFields(object ClassObject, System.Data.DataRow Row)
        {
            foreach (System.Reflection.MemberInfo Member in ClassObject.GetType().GetMembers())
            {
                if (Member.MemberType == System.Reflection.MemberTypes.Field)
                {
                    // The column "int" cannot be a C# field name because int is a keyword, so it
                    // is stored in intt. The [JsonProperty("int")] attribute on the refund claim
                    // classes renames it back to "int" in the JSON. This branch reads Row["int"]
                    // only when the table has an "int" column; otherwise intt keeps its default.
                    if (Member.Name == "intt")
                    {
                        // Contains is tested before the indexer because Row["int"] throws for a
                        // column the table does not have.
                        if (Row.Table.Columns.Contains("int") && Row["int"] != System.DBNull.Value)
                            ClassObject.GetType().GetField(Member.Name).SetValue(ClassObject, Row["int"]);


                    }
                    else if (Row.Table.Columns.Contains(Member.Name) && Row[Member.Name] != System.DBNull.Value)
                        ClassObject.GetType().GetField(Member.Name).SetValue(ClassObject, Row[Member.Name]);
                }
            }
        }
        /// <summary>
        /// Turns the rows into a GSTR3Summary. This changes the caller's table: it adds placeholder
        /// rows, calls AcceptChanges on the whole table, and leaves a RowFilter on
        /// data.DefaultView. The table needs at least the columns src, detail_type and state_cd.
        /// Refund rows read their int amount from the "int" column. gstin, ret_period and tod on the summary are not
        /// filled here.
        /// </summary>
        public static GSTR3Summary ToSummary(System.Data.DataTable data, string src)
        {
            // Every top-level section is created here except itc_cr, tcs_cr, tds_cr and ttxl,
            // which the switch creates on their first row; so the null checks on Summary.refclm,
            // Summary.tpm, tx_pb_a and tx_pb_b below never find null in this method.
            GSTR3Summary Summary = new GSTR3Summary();
            Summary.isup = new InwardSupplies();
            Summary.osup = new OutwardSupplies();
            Summary.refclm = new RefundClaim();
            Summary.tpm = new TaxesPaid();
            Summary.tpm.tx_pb_a = new TaxPaidA();
            Summary.tpm.tx_pb_b = new TaxPaidB();

            // The section paths the switch below handles, each the dotted path of the summary
            // member it fills. Every entry has a matching case, so a path added here needs a case
            // too; a path without useful work still gets a placeholder row and fills nothing, as
            // isd_cr.isd_det shows.
            string[] SectionArray = new string[] { "isd_cr.isd_det", "isup.imp.imp_det", "isup.inter.in_det", "isup.intra.intra_det", "isup.itc_rev.itc_rvsl", "isup.jb_wrk.job_det", "isup.rev_inv.dt", "isup.tx_liab.txliab_det", "itc_cr.itc_det", "osup.exp.exp_det", "osup.inter.inter_det", "osup.inter_c.interc_det", "osup.intra.intra_det", "osup.intra_c.intrac_det", "osup.revsup.dt", "osup.ttxliab.tottx_det", "refclm.cessrefclm", "refclm.cgstrefclm", "refclm.i_rfclm", "refclm.sgstrefclm", "tcs_cr.tcs_det", "tds_cr.tds_det", "tpm.pdcash", "tpm.tx_pb_a.pdcash", "tpm.tx_pb_a.pdcr", "tpm.tx_pb_a.txpay", "tpm.tx_pb_b.py_det", "ttxl.ttltx_det" };

            // The view is used only to count rows per path; the second loop walks data.Rows
            // directly, which the RowFilter does not narrow.
            System.Data.DataView DataView = data.DefaultView;
            foreach (string item in SectionArray)
            {
                // The path is placed inside single quotes in the filter expression; none of the
                // paths in SectionArray contains a quote. Rows added by earlier passes cannot
                // affect later counts, since every path is different.
                DataView.RowFilter = "detail_type = '" + item + "'";
                // A placeholder is added only when a path has no rows at all, so every path
                // reaches the switch at least once. A section with no data ends with one object
                // whose decimals are 0 and strings null; a section with three rows gets exactly
                // those three and no placeholder.
                if (DataView.Count <= 0)
                {
                    // Only src and detail_type are set, so every other column of the new row is
                    // DBNull, and Rows.Add throws if any of those columns does not allow DBNull.
                    System.Data.DataRow NewRow = data.NewRow();
                    NewRow["src"] = src;
                    NewRow["detail_type"] = item;
                    data.Rows.Add(NewRow);
                    // After AcceptChanges the placeholder rows have RowState Unchanged like the
                    // rest, so GetChanges or an adapter update does not report them as added.
                    data.AcceptChanges();
                }
            }

            // Walks all rows in table order, with placeholders last since they were appended. Rows
            // whose detail_type matches no case, or is DBNull, are skipped without error.
            foreach (System.Data.DataRow item in data.Rows)
            {
                switch (item["detail_type"].ToString())
                {
                    // Each array case follows the same steps: fill a new detail object from the
                    // row, create the container and a zero-length array if still null, grow the
                    // array by one with Array.Resize and store the object in the last slot. With
                    // two import rows, imp_det goes from length 0 to 1 to 2, keeping row order.
                    // Resize puts the elements into a new array, which is why the field is passed
                    // by ref.
                    case "isup.imp.imp_det":
                        ImportDetail ImpDet = new ImportDetail();
                        setFields(ImpDet, item);
                        if (Summary.isup.imp == null) Summary.isup.imp = new Imports();
                        if (Summary.isup.imp.imp_det == null) Summary.isup.imp.imp_det = new ImportDetail[0];
                        Array.Resize(ref Summary.isup.imp.imp_det, Summary.isup.imp.imp_det.Length + 1);
                        Summary.isup.imp.imp_det[Summary.isup.imp.imp_det.Length - 1] = ImpDet;
                        break;
                    case "isup.inter.in_det":
                        InterStateSuppliesDetail InDet = new InterStateSuppliesDetail();
                        setFields(InDet, item);
                        if (Summary.isup.inter == null) Summary.isup.inter = new InterStateSuppliesReceived();
                        if (Summary.isup.inter.in_det == null) Summary.isup.inter.in_det = new InterStateSuppliesDetail[0];
                        Array.Resize(ref Summary.isup.inter.in_det, Summary.isup.inter.in_det.Length + 1);
                        Summary.isup.inter.in_det[Summary.isup.inter.in_det.Length - 1] = InDet;
                        break;
                    case "isup.intra.intra_det":
                        IntraStateSuppliesDetail IntraDet = new IntraStateSuppliesDetail();
                        setFields(IntraDet, item);
                        if (Summary.isup.intra == null) Summary.isup.intra = new IntraStateSuppliesReceived();
                        if (Summary.isup.intra.intra_det == null) Summary.isup.intra.intra_det = new IntraStateSuppliesDetail[0];
                        Array.Resize(ref Summary.isup.intra.intra_det, Summary.isup.intra.intra_det.Length + 1);
                        Summary.isup.intra.intra_det[Summary.isup.intra.intra_det.Length - 1] = IntraDet;
                        break;
                    case "isup.itc_rev.itc_rvsl":
                        ITCReversalDetail ITCRvslDet = new ITCReversalDetail();
                        setFields(ITCRvslDet, item);
                        if (Summary.isup.itc_rev == null) Summary.isup.itc_rev = new ITCReversal();
                        if (Summary.isup.itc_rev.itc_rvsl == null) Summary.isup.itc_rev.itc_rvsl = new ITCReversalDetail[0];
                        Array.Resize(ref Summary.isup.itc_rev.itc_rvsl, Summary.isup.itc_rev.itc_rvsl.Length + 1);
                        Summary.isup.itc_rev.itc_rvsl[Summary.isup.itc_rev.itc_rvsl.Length - 1] = ITCRvslDet;
                        break;
                    case "isup.jb_wrk.job_det":
                        JobWorkDetails JbWrkDet = new JobWorkDetails();
                        setFields(JbWrkDet, item);
                        if (Summary.isup.jb_wrk == null) Summary.isup.jb_wrk = new JobWork();
                        if (Summary.isup.jb_wrk.job_det == null) Summary.isup.jb_wrk.job_det = new JobWorkDetails[0];
                        Array.Resize(ref Summary.isup.jb_wrk.job_det, Summary.isup.jb_wrk.job_det.Length + 1);
                        Summary.isup.jb_wrk.job_det[Summary.isup.jb_wrk.job_det.Length - 1] = JbWrkDet;
                        break;
                    case "isup.rev_inv.dt":
                        RevInvDetailsInward RvDet = new RevInvDetailsInward();
                        setFields(RvDet, item);

                        // setFields runs twice on the same row: first for the document fields,
                        // then on a fresh ITC for tc_c, tc_i, tc_s and tc_cs, so those four come
                        // from columns of this same row. The ITC is created after the first call,
                        // so it replaces anything that call might have put into itc.
                        RvDet.itc = new ITC();
                        setFields(RvDet.itc, item);
                        if (Summary.isup.rev_inv == null) Summary.isup.rev_inv = new RevisionOfInvoicesInward();
                        // state_cd belongs to the whole section but every rev_inv row writes it,
                        // so the last such row in table order decides the value.
                        Summary.isup.rev_inv.state_cd = item["state_cd"].ToString();
                        if (Summary.isup.rev_inv.dt == null) Summary.isup.rev_inv.dt = new RevInvDetailsInward[0];
                        Array.Resize(ref Summary.isup.rev_inv.dt, Summary.isup.rev_inv.dt.Length + 1);
                        Summary.isup.rev_inv.dt[Summary.isup.rev_inv.dt.Length - 1] = RvDet;
                        break;
                    case "isup.tx_liab.txliab_det":
                        TotalTaxLiabilityDetailInward TtTxDet = new TotalTaxLiabilityDetailInward();
                        setFields(TtTxDet, item);
                        if (Summary.isup.tx_liab == null) Summary.isup.tx_liab = new TotalTaxLiabilityInward();
                        if (Summary.isup.tx_liab.txliab_det == null) Summary.isup.tx_liab.txliab_det = new TotalTaxLiabilityDetailInward[0];
                        Array.Resize(ref Summary.isup.tx_liab.txliab_det, Summary.isup.tx_liab.txliab_det.Length + 1);
                        Summary.isup.tx_liab.txliab_det[Summary.isup.tx_liab.txliab_det.Length - 1] = TtTxDet;
                        break;
                    case "itc_cr.itc_det":
                        ITCCreditDetail ItcDet = new ITCCreditDetail();
                        setFields(ItcDet, item);
                        if (Summary.itc_cr == null) Summary.itc_cr = new ITCCredit();
                        if (Summary.itc_cr.itc_det == null) Summary.itc_cr.itc_det = new ITCCreditDetail[0];
                        Array.Resize(ref Summary.itc_cr.itc_det, Summary.itc_cr.itc_det.Length + 1);
                        Summary.itc_cr.itc_det[Summary.itc_cr.itc_det.Length - 1] = ItcDet;
                        break;
                    case "osup.exp.exp_det":
                        ExportDetail ExpDet = new ExportDetail();
                        setFields(ExpDet, item);
                        if (Summary.osup.exp == null) Summary.osup.exp = new Export();
                        if (Summary.osup.exp.exp_det == null) Summary.osup.exp.exp_det = new ExportDetail[0];
                        Array.Resize(ref Summary.osup.exp.exp_det, Summary.osup.exp.exp_det.Length + 1);
                        Summary.osup.exp.exp_det[Summary.osup.exp.exp_det.Length - 1] = ExpDet;
                        break;
                    case "osup.inter.inter_det":
                        InterStateRegisteredTaxPayerDtl InDet1 = new InterStateRegisteredTaxPayerDtl();
                        setFields(InDet1, item);
                        if (Summary.osup.inter == null) Summary.osup.inter = new InterStateRegisteredTaxPayer();
                        if (Summary.osup.inter.inter_det == null) Summary.osup.inter.inter_det = new InterStateRegisteredTaxPayerDtl[0];
                        Array.Resize(ref Summary.osup.inter.inter_det, Summary.osup.inter.inter_det.Length + 1);
                        Summary.osup.inter.inter_det[Summary.osup.inter.inter_det.Length - 1] = InDet1;
                        break;
                    case "osup.inter_c.interc_det":
                        InterStateUnregisteredTaxPayerDtl IntrCDet = new InterStateUnregisteredTaxPayerDtl();
                        setFields(IntrCDet, item);
                        if (Summary.osup.inter_c == null) Summary.osup.inter_c = new InterStateUnregisteredPerson();
                        if (Summary.osup.inter_c.interc_det == null) Summary.osup.inter_c.interc_det = new InterStateUnregisteredTaxPayerDtl[0];
                        Array.Resize(ref Summary.osup.inter_c.interc_det, Summary.osup.inter_c.interc_det.Length + 1);
                        Summary.osup.inter_c.interc_det[Summary.osup.inter_c.interc_det.Length - 1] = IntrCDet;
                        break;
                    case "osup.intra.intra_det":
                        IntraStateRegisteredTaxPayerDtl IntraDet1 = new IntraStateRegisteredTaxPayerDtl();
                        setFields(IntraDet1, item);
                        if (Summary.osup.intra == null) Summary.osup.intra = new IntraStateRegisteredTaxPayer();
                        if (Summary.osup.intra.intra_det == null) Summary.osup.intra.intra_det = new IntraStateRegisteredTaxPayerDtl[0];
                        Array.Resize(ref Summary.osup.intra.intra_det, Summary.osup.intra.intra_det.Length + 1);
                        Summary.osup.intra.intra_det[Summary.osup.intra.intra_det.Length - 1] = IntraDet1;
                        break;
                    case "osup.intra_c.intrac_det":
                        IntraStateUnregisteredTaxPayerDtl IntrCDet1 = new IntraStateUnregisteredTaxPayerDtl();
                        setFields(IntrCDet1, item);
                        if (Summary.osup.intra_c == null) Summary.osup.intra_c = new IntraStateUnregisteredPerson();
                        if (Summary.osup.intra_c.intrac_det == null) Summary.osup.intra_c.intrac_det = new IntraStateUnregisteredTaxPayerDtl[0];
                        Array.Resize(ref Summary.osup.intra_c.intrac_det, Summary.osup.intra_c.intrac_det.Length + 1);
                        Summary.osup.intra_c.intrac_det[Summary.osup.intra_c.intrac_det.Length - 1] = IntrCDet1;
                        break;
                    case "osup.revsup.dt":
                        RevInvDetailsOutward RevDet = new RevInvDetailsOutward();
                        setFields(RevDet, item);
                        if (Summary.osup.revsup == null) Summary.osup.revsup = new RevisionOfInvoicesOutward();
                        // Same rule as rev_inv: each revsup row overwrites state_cd and the last
                        // one wins. RevInvDetailsOutward has no nested part, so a single setFields
                        // call fills it.
                        Summary.osup.revsup.state_cd = item["state_cd"].ToString();
                        if (Summary.osup.revsup.dt == null) Summary.osup.revsup.dt = new RevInvDetailsOutward[0];
                        Array.Resize(ref Summary.osup.revsup.dt, Summary.osup.revsup.dt.Length + 1);
                        Summary.osup.revsup.dt[Summary.osup.revsup.dt.Length - 1] = RevDet;
                        break;
                    case "osup.ttxliab.tottx_det":
                        TotalTaxLiabilityDetailOutward TtTxDet1 = new TotalTaxLiabilityDetailOutward();
                        setFields(TtTxDet1, item);
                        if (Summary.osup.ttxliab == null) Summary.osup.ttxliab = new TotalTaxLiabilityOutward();
                        if (Summary.osup.ttxliab.tottx_det == null) Summary.osup.ttxliab.tottx_det = new TotalTaxLiabilityDetailOutward[0];
                        Array.Resize(ref Summary.osup.ttxliab.tottx_det, Summary.osup.ttxliab.tottx_det.Length + 1);
                        Summary.osup.ttxliab.tottx_det[Summary.osup.ttxliab.tottx_det.Length - 1] = TtTxDet1;
                        break;
                    // Each refund kind holds one object, not an array, so when several rows share
                    // this detail_type the last one replaces the earlier ones. setFields on
                    // Summary.refclm also copies gstin, ret_period and bankacc from the row; a
                    // DBNull there keeps the earlier value, so a placeholder row never blanks what
                    // a real row set. The same steps apply to the other three refund cases.
                    case "refclm.cessrefclm":
                        CESSRefundClaim CESSRefClmDet = new CESSRefundClaim();
                        setFields(CESSRefClmDet, item);
                        if (Summary.refclm == null) Summary.refclm = new RefundClaim();
                        setFields(Summary.refclm, item);
                        Summary.refclm.cessrefclm = CESSRefClmDet;
                        break;
                    case "refclm.cgstrefclm":
                        CGSTRefundClaim CGSTRefClmDet = new CGSTRefundClaim();
                        setFields(CGSTRefClmDet, item);
                        if (Summary.refclm == null) Summary.refclm = new RefundClaim();
                        setFields(Summary.refclm, item);
                        Summary.refclm.cgstrefclm = CGSTRefClmDet;
                        break;
                    case "refclm.i_rfclm":
                        ITCRefundClaim IRfClmDet = new ITCRefundClaim();
                        setFields(IRfClmDet, item);
                        if (Summary.refclm == null) Summary.refclm = new RefundClaim();
                        setFields(Summary.refclm, item);
                        Summary.refclm.i_rfclm = IRfClmDet;
                        break;
                    case "refclm.sgstrefclm":
                        SGSTRefundClaim SGSTRefClmDet = new SGSTRefundClaim();
                        setFields(SGSTRefClmDet, item);
                        if (Summary.refclm == null) Summary.refclm = new RefundClaim();
                        setFields(Summary.refclm, item);
                        Summary.refclm.sgstrefclm = SGSTRefClmDet;
                        break;
                    case "tcs_cr.tcs_det":
                        TCSCreditDetail TCSDet = new TCSCreditDetail();
                        setFields(TCSDet, item);
                        if (Summary.tcs_cr == null) Summary.tcs_cr = new TCSCredit();
                        if (Summary.tcs_cr.tcs_det == null) Summary.tcs_cr.tcs_det = new TCSCreditDetail[0];
                        Array.Resize(ref Summary.tcs_cr.tcs_det, Summary.tcs_cr.tcs_det.Length + 1);
                        Summary.tcs_cr.tcs_det[Summary.tcs_cr.tcs_det.Length - 1] = TCSDet;
                        break;
                    case "tds_cr.tds_det":
                        TDSCreditDetail TDSDet = new TDSCreditDetail();
                        setFields(TDSDet, item);
                        if (Summary.tds_cr == null) Summary.tds_cr = new TDSCredit();
                        if (Summary.tds_cr.tds_det == null) Summary.tds_cr.tds_det = new TDSCreditDetail[0];
                        Array.Resize(ref Summary.tds_cr.tds_det, Summary.tds_cr.tds_det.Length + 1);
                        Summary.tds_cr.tds_det[Summary.tds_cr.tds_det.Length - 1] = TDSDet;
                        break;
                    // This array sits directly on TaxesPaid and takes PaidCash objects; rows for
                    // tpm.tx_pb_a.pdcash go to a different array of CashPaid, so the two are told
                    // apart only by detail_type.
                    case "tpm.pdcash":
                        PaidCash PdCsh = new PaidCash();
                        setFields(PdCsh, item);
                        if (Summary.tpm == null) Summary.tpm = new TaxesPaid();
                        if (Summary.tpm.pdcash == null) Summary.tpm.pdcash = new PaidCash[0];
                        Array.Resize(ref Summary.tpm.pdcash, Summary.tpm.pdcash.Length + 1);
                        Summary.tpm.pdcash[Summary.tpm.pdcash.Length - 1] = PdCsh;
                        break;
                    case "tpm.tx_pb_a.pdcash":
                        CashPaid CsPd = new CashPaid();
                        setFields(CsPd, item);
                        if (Summary.tpm == null) Summary.tpm = new TaxesPaid();
                        if (Summary.tpm.tx_pb_a == null) Summary.tpm.tx_pb_a = new TaxPaidA();
                        if (Summary.tpm.tx_pb_a.pdcash == null) Summary.tpm.tx_pb_a.pdcash = new CashPaid[0];
                        Array.Resize(ref Summary.tpm.tx_pb_a.pdcash, Summary.tpm.tx_pb_a.pdcash.Length + 1);
                        Summary.tpm.tx_pb_a.pdcash[Summary.tpm.tx_pb_a.pdcash.Length - 1] = CsPd;
                        break;
                    case "tpm.tx_pb_a.pdcr":
                        CreditPaid CrPd = new CreditPaid();
                        setFields(CrPd, item);
                        if (Summary.tpm == null) Summary.tpm = new TaxesPaid();
                        if (Summary.tpm.tx_pb_a == null) Summary.tpm.tx_pb_a = new TaxPaidA();
                        if (Summary.tpm.tx_pb_a.pdcr == null) Summary.tpm.tx_pb_a.pdcr = new CreditPaid[0];
                        Array.Resize(ref Summary.tpm.tx_pb_a.pdcr, Summary.tpm.tx_pb_a.pdcr.Length + 1);
                        Summary.tpm.tx_pb_a.pdcr[Summary.tpm.tx_pb_a.pdcr.Length - 1] = CrPd;
                        break;
                    // Like the refund cases, txpay is a single object, so only the last row of
                    // this type is kept.
                    case "tpm.tx_pb_a.txpay":
                        TaxPay TxPad = new TaxPay();
                        setFields(TxPad, item);
                        if (Summary.tpm == null) Summary.tpm = new TaxesPaid();
                        if (Summary.tpm.tx_pb_a == null) Summary.tpm.tx_pb_a = new TaxPaidA();
                        Summary.tpm.tx_pb_a.txpay = TxPad;
                        break;
                    case "tpm.tx_pb_b.py_det":
                        PaymentDetail PyDet = new PaymentDetail();
                        setFields(PyDet, item);
                        if (Summary.tpm == null) Summary.tpm = new TaxesPaid();
                        if (Summary.tpm.tx_pb_b == null) Summary.tpm.tx_pb_b = new TaxPaidB();
                        Summary.tpm.tx_pb_b.py_det = PyDet;
                        break;
                    case "ttxl.ttltx_det":
                        TotalTaxLiabilityDetail TtTxDet2 = new TotalTaxLiabilityDetail();
                        setFields(TtTxDet2, item);
                        if (Summary.ttxl == null) Summary.ttxl = new TotalTaxLiability();
                        if (Summary.ttxl.ttltx_det == null) Summary.ttxl.ttltx_det = new TotalTaxLiabilityDetail[0];
                        Array.Resize(ref Summary.ttxl.ttltx_det, Summary.ttxl.ttltx_det.Length + 1);
                        Summary.ttxl.ttltx_det[Summary.ttxl.ttltx_det.Length - 1] = TtTxDet2;
                        break;
                    // Rows for this path, including its placeholder, are read but produce nothing,
                    // since GSTR3Summary has no member for them.
                    case "isd_cr.isd_det":
                        break;
                }
            }
            // Because of the padding, every section reached by a non-empty case is non-null on
            // return and holds at least one element or object.
            return Summary;
        }
    }
    /// <summary>
    /// Root of the result. Its members are properties over private lc_ fields, so setFields, which
    /// writes only public fields, could not fill it; ToSummary assigns its sections directly.
    /// Newtonsoft.Json writes the public property names, not the lc_ fields.
    /// </summary>
    public class GSTR3Summary
    {
        string lc_gstin, lc_ret_period;
        TurnOverDetail[] lc_tod;
        OutwardSupplies lc_osup;
        InwardSupplies lc_isup;
        TotalTaxLiability lc_ttxl;
        ITCCredit lc_itc_cr;
        TCSCredit lc_tcs_cr;
        TDSCredit lc_tds_cr;
        TaxesPaid lc_tpm;
        RefundClaim lc_refclm;
        public string gstin { get { return lc_gstin; } set { lc_gstin = value; } }
        public string ret_period { get { return lc_ret_period; } set { lc_ret_period = value; } }
        public TurnOverDetail[] tod { get { return lc_tod; } set { lc_tod = value; } }
        public OutwardSupplies osup { get { return lc_osup; } set { lc_osup = value; } }
        public InwardSupplies isup { get { return lc_isup; } set { lc_isup = value; } }
        public TotalTaxLiability ttxl { get { return lc_ttxl; } set { lc_ttxl = value; } }
        public ITCCredit itc_cr { get { return lc_itc_cr; } set { lc_itc_cr = value; } }
        public TCSCredit tcs_cr { get { return lc_tcs_cr; } set { lc_tcs_cr = value; } }
        public TDSCredit tds_cr { get { return lc_tds_cr; } set { lc_tds_cr = value; } }
        public TaxesPaid tpm { get { return lc_tpm; } set { lc_tpm = value; } }
        public RefundClaim refclm { get { return lc_refclm; } set { lc_refclm = value; } }
    }
    public class TurnOverDetail
    {
        public decimal gr_to, exp_to, nil_to, non_to, net_to;
    }
    /// <summary>
    /// Each member is filled by the case whose path starts with osup and its own name; for example,
    /// rows of osup.intra_c.intrac_det end up in intra_c.intrac_det.
    /// </summary>
    public class OutwardSupplies
    {
        public IntraStateUnregisteredPerson intra_c;
        public InterStateRegisteredTaxPayer inter;
        public TotalTaxLiabilityOutward ttxliab;
        public Export exp;
        public RevisionOfInvoicesOutward revsup;
        public IntraStateRegisteredTaxPayer intra;
        public InterStateUnregisteredPerson inter_c;
    }
    /// <summary>
    /// Wrappers holding only a detail array; ToSummary creates each one on the first row of its
    /// section.
    /// </summary>
    public class InterStateRegisteredTaxPayer { public InterStateRegisteredTaxPayerDtl[] inter_det;}
    public class IntraStateRegisteredTaxPayer { public IntraStateRegisteredTaxPayerDtl[] intra_det;}
    public class InterStateUnregisteredPerson { public InterStateUnregisteredTaxPayerDtl[] interc_det;}
    public class IntraStateUnregisteredPerson { public IntraStateUnregisteredTaxPayerDtl[] intrac_det;}
    public class Export { public ExportDetail[] exp_det;}
    public class RevisionOfInvoicesOutward
    {
        public string state_cd;
        public RevInvDetailsOutward[] dt;
    }
    public class TotalTaxLiabilityOutward { public TotalTaxLiabilityDetailOutward[] tottx_det;}

    /// <summary>
    /// In this and the other detail classes below, field names must equal the table's column names,
    /// since setFields finds columns by field name; a renamed field simply stops being filled, with
    /// no error.
    /// </summary>
    public class InterStateRegisteredTaxPayerDtl
    {
        public decimal tx_r;
        public decimal iamt;
        public decimal txval;
        /// <summary>
        /// Read from the same state_cd column that ToSummary also uses for the section-level
        /// state_cd of the revision sections.
        /// </summary>
        public string state_cd;
        public decimal cess;
        public string ty;
    }
    public class IntraStateRegisteredTaxPayerDtl
    {
        public decimal tx_r;
        public decimal camt;
        public decimal txval;
        public decimal samt;
        public decimal cess;
        public string ty;
    }
    public class InterStateUnregisteredTaxPayerDtl
    {
        public decimal tx_r;
        public decimal iamt;
        public decimal txval;
        public string state_cd;
        public decimal cess;
        public string ty;
    }
    public class IntraStateUnregisteredTaxPayerDtl
    {
        public decimal tx_r;
        public decimal camt;
        public decimal txval;
        public decimal samt;
        public decimal cess;
        public string ty;
    }
    public class ExportDetail
    {
        public decimal iamt;
        public decimal camt;
        public decimal txval;
        public decimal samt;
        public string ex_tp;
        public decimal cess;
        public string ty;
    }
    public class RevInvDetailsOutward
    {
        public string docty, ty;
        public decimal val, iamt, camt, samt, csamt;
    }
    public class TotalTaxLiabilityDetailOutward
    {
        public decimal iamt;
        public string mon;
        public decimal camt;
        public decimal txval;
        public decimal samt;
        public decimal cess;
        public string ty;
    }

    /// <summary>
    /// Each member is filled by the case whose path starts with isup and its own name, and is
    /// created on the first such row.
    /// </summary>
    public class InwardSupplies
    {
        public Imports imp;
        public ITCReversal itc_rev;
        public IntraStateSuppliesReceived intra;
        public InterStateSuppliesReceived inter;
        public JobWork jb_wrk;
        public RevisionOfInvoicesInward rev_inv;
        public TotalTaxLiabilityInward tx_liab;
    }
    public class TotalTaxLiabilityInward { public TotalTaxLiabilityDetailInward[] txliab_det; }
    public class RevisionOfInvoicesInward
    {
        public string state_cd;
        public RevInvDetailsInward[] dt;
    }
    public class JobWork { public JobWorkDetails[] job_det; }
    public class InterStateSuppliesReceived { public InterStateSuppliesDetail[] in_det; }
    public class IntraStateSuppliesReceived { public IntraStateSuppliesDetail[] intra_det; }
    public class Imports { public ImportDetail[] imp_det; }
    public class ITCReversal { public ITCReversalDetail[] itc_rvsl; }
    public class TotalTaxLiabilityDetailInward
    {
        public decimal iamt;
        public string mon;
        public decimal camt, txval, samt, csamt;
        public string ty;
    }
    public class JobWorkDetails
    {
        public decimal i_int, iamt, camt, c_int, samt, s_int, csamt, ce_int;
        public string desc;
    }
    public class IntraStateSuppliesDetail
    {
        public decimal txval,txrt,itc_s,camt;
        public string ty;
        public decimal samt,itc_c,cess,itc_cs;
    }
    public class ITCReversalDetail
    {
        public string ty;
        public decimal num, iamt, iint, camt, cint, samt, sint, csamt, csint;
    }
    public class ImportDetail
    {
        public decimal iamt;
        public string ty;
        public decimal csamt, itc_i, aval, itc_cs;
    }
    public class InterStateSuppliesDetail
    {
        public decimal txval, txrt, iamt;
        public string ty;
        public decimal itc_i, cess;
        public string state_cd;  public decimal itc_cs;
    }
    /// <summary>
    /// itc is not read from a column: ToSummary builds it separately and fills its four fields from
    /// the same row as the rest of this object.
    /// </summary>
    public class RevInvDetailsInward
    {
        public string docty, ty;
        public decimal val, iamt, camt, samt, csamt;
        public ITC itc;
    }
    public class ITC { public decimal tc_c, tc_i, tc_s, tc_cs; }
    public class TotalTaxLiability { public TotalTaxLiabilityDetail[] ttltx_det; }
    public class TotalTaxLiabilityDetail
    {
        public string ty;
        public decimal txval, iamt, camt, samt,csamt;
        public string mon;

    }
    public class ITCCredit { public ITCCreditDetail[] itc_det; }
    public class ITCCreditDetail
    {
        public string ty;
        public decimal irt,crt,srt,csrt,itx,ctx,stx,cstx;
    }
    public class TCSCredit { public TCSCreditDetail[] tcs_det; }
    public class TCSCreditDetail
    {
        public string gstin_ec;
        public decimal irt, itx, crt, ctx, srt, stx, csrt, cstx;
    }
    public class TDSCredit { public TDSCreditDetail[] tds_det; }
    public class TDSCreditDetail
    {
        public string gstin;
        public decimal irt, itx, crt, ctx, srt, stx, csrt, cstx;
    }
    /// <summary>
    /// gstin, ret_period and bankacc are copied from whichever refund rows carry them; each of the
    /// four claim slots keeps the object built from the last row of its refund type.
    /// </summary>
    public class RefundClaim
    {
        public string gstin;
        public string ret_period;
        public ITCRefundClaim i_rfclm;
        public CGSTRefundClaim cgstrefclm;
        public SGSTRefundClaim sgstrefclm;
        public CESSRefundClaim cessrefclm;
        public string bankacc;
    }
    /// <summary>
    /// The four refund classes share the same fields. A field added to any of them is filled only
    /// from a column of the same name, while intt must keep that exact name because setFields maps
    /// it to the int column by name.
    /// </summary>
    public class ITCRefundClaim 
    {
        public decimal tax;
         [JsonProperty("int")]
        public decimal intt ;
        public decimal pen, fee, oth;
    }
    public class CGSTRefundClaim 
    {
        public decimal tax;
         [JsonProperty("int")]
        public decimal intt ;
        public decimal pen, fee, oth;
    }
    public class SGSTRefundClaim 
    {
        public decimal tax;
         [JsonProperty("int")]
        public decimal intt ;
        public decimal pen, fee, oth;
    }
    public class CESSRefundClaim 
    {
        public decimal tax;
         [JsonProperty("int")]
        public decimal intt ;
        public decimal pen, fee, oth;
    }
    
    /// <summary>
    /// pdcash here gets rows of path tpm.pdcash; the nested tx_pb_a keeps its own pdcash, pdcr and
    /// txpay, filled from paths that start with tpm.tx_pb_a.
    /// </summary>
    public class TaxesPaid
    {
        public TaxPaidA tx_pb_a;
        public TaxPaidB tx_pb_b;
        public PaidCash[] pdcash;
    }
    public class PaidCash
    {
        public string debitno;
        public decimal i_pdint,c_pdint,s_pdint,cs_pdint,i_pdlfee,c_pdlfee,
		s_pdlfee,cs_pdlfee,i_pdors,c_pdors,s_pdors,cs_pdors;
    }
    /// <summary>
    /// Holds a single PaymentDetail, not an array, so only the last tpm.tx_pb_b.py_det row in table
    /// order is kept.
    /// </summary>
    public class TaxPaidB
    {
        public PaymentDetail py_det;
    }
    public class PaymentDetail
    {
        public decimal i_int, c_int, s_int, cs_int,i_lfee,c_lfee,s_lfee,
		cs_lfee,i_ors,c_ors,s_ors,cs_ors;
    }
}
