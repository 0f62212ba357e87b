/*
 * Fetches a payment-of-tax JSON response for one period and year through GstOnlineActivity, checks
 * the raw text with IsValidPaymentOfTaxJson, and appends one DataRow per entry to the caller's
 * offsetlib table. The constructor fixes period, year and codeno, and every row written carries
 * codeno and period. The text is first read as Gstr3BPaymentOfTax.PaymentOfTax; when its data has
 * no returnsDbCdredList, the same text is read again as Gstr3BPaymentOfTax2.PaymentOfTax2, whose
 * rev and non_rev objects each give at most one row. Any exception after the backup copy swaps the
 * caller's DataSet for a new one holding only the table as it was on entry.
 */
using System;
using System.Linq;
using GSTREFiling;
using Newtonsoft.Json;
using Gstr3BPaymentOfTax;
using System.Data;

namespace GSTR3BComman
{
    public class G3BComman
    {
        /// <summary>
        /// Set only by the constructor and written into every row this class adds.
        /// </summary>
        string period, codeno;
        /// <summary>
        /// Passed to the fetch only; it is never written to a row.
        /// </summary>
        int year;
        public G3BComman(string period, int year, string codeno)
        {
            this.period = period;
            this.year = year;
            this.codeno = codeno;
        }
        /// <summary>
        /// Appends to the table named offsetlib; the parameter is ref so the catch block can hand
        /// the caller a replacement DataSet. Rows carry tx_pmt_type tx_py for tax_pay entries and
        /// rev/non_rev objects, pd_cash for pd_by_cash entries and pd_itc for pd_by_itc entries,
        /// and each fills only its own columns, leaving the rest at their column defaults.
        /// </summary>
        public void Process3BPaymentOfTax(ref DataSet offsetlib)
        {
            // Taken before the try, so a DataSet with no offsetlib table throws
            // NullReferenceException straight to the caller instead of reaching the catch. This
            // copy holds the rows as they were on entry and is what the catch restores.
            DataTable dtBackup = offsetlib.Tables["offsetlib"].Copy();
            try
            {

                
                GstOnlineActivity GetGSTR = new GstOnlineActivity();
                string json = GetGSTR.GetGSTR3BDataPaymentOfTax(period, year);
                // A rejected response leaves offsetlib untouched and returns without any signal to
                // the caller.
                if (!IsValidPaymentOfTaxJson(json))
                {
                    return;
                }

                // Newtonsoft.Json ignores keys with no matching property, so a response in the
                // rev/non_rev shape still parses here, just with data.returnsDbCdredList left
                // null, which selects the else branch below.
                Gstr3BPaymentOfTax.PaymentOfTax _prinrgraref = JsonConvert.DeserializeObject<Gstr3BPaymentOfTax.PaymentOfTax>(json);
                // With data null neither shape is tried and no rows are added.
                if (_prinrgraref.data != null)
                {
                   Gstr3BPaymentOfTax.ReturnsDbCdredList _b2b = _prinrgraref.data.returnsDbCdredList;

                    if (_b2b != null)
                    {
                        // One tx_py row per tax_pay entry. A null igst, cgst, sgst or cess object
                        // writes 0 to all three of its columns instead of leaving DBNull.
                        foreach (Gstr3BPaymentOfTax.TaxPay _inv in _b2b.tax_pay)
                        {
                            DataRow _dr = offsetlib.Tables["offsetlib"].NewRow();
                            _dr["codeno"] = codeno;
                            _dr["period"] = period;
                            // Only trancd 30002 gets the first label; every other code, including
                            // 0 from a missing key, is labelled Reverse charge.
                            _dr["tran_desc"] = _inv.trancd == 30002 ? "Other than reverse charge" : "Reverse charge";
                            _dr["liab_ldg_id"] = _inv.liab_id;
                            _dr["trans_typ"] = _inv.trancd;
                            _dr["tx_pmt_type"] = "tx_py";
                            _dr["igst_tx"] = _inv.igst == null ? 0 : _inv.igst.tx;
                            _dr["igst_intr"] = _inv.igst == null ? 0 : _inv.igst.intr;
                            _dr["igst_fee"] = _inv.igst == null ? 0 : _inv.igst.fee;
                            _dr["cgst_tx"] = _inv.cgst == null ? 0 : _inv.cgst.tx;
                            _dr["cgst_intr"] = _inv.cgst == null ? 0 : _inv.cgst.intr;
                            _dr["cgst_fee"] = _inv.cgst == null ? 0 : _inv.cgst.fee;
                            _dr["sgst_tx"] = _inv.sgst == null ? 0 : _inv.sgst.tx;
                            _dr["sgst_intr"] = _inv.sgst == null ? 0 : _inv.sgst.intr;
                            _dr["sgst_fee"] = _inv.sgst == null ? 0 : _inv.sgst.fee;
                            _dr["cess_tx"] = _inv.cess == null ? 0 : _inv.cess.tx;
                            _dr["cess_intr"] = _inv.cess == null ? 0 : _inv.cess.intr;
                            _dr["cess_fee"] = _inv.cess == null ? 0 : _inv.cess.fee;
                            offsetlib.Tables["offsetlib"].Rows.Add(_dr);
                        }
                        // tax_paid is optional: when it is null only the tax_pay rows are added.
                        // The rows below leave tran_desc unset.
                        Gstr3BPaymentOfTax.TaxPaid _tax = _b2b.tax_paid;
                        if (_tax != null)
                        {
                            // Each cash entry spreads tx, intr and fee of every head across
                            // ipd/cpd/spd/cspd, *_intrpd and *_lfeepd, using prefix i for igst, c
                            // for cgst, s for sgst and cs for cess.
                            foreach (Gstr3BPaymentOfTax.PdByCash _pdc in _tax.pd_by_cash)
                            {
                                DataRow _dr = offsetlib.Tables["offsetlib"].NewRow();
                                _dr["codeno"] = codeno;
                                _dr["period"] = period;
                                _dr["liab_ldg_id"] = _pdc.liab_id;
                                _dr["trans_typ"] = _pdc.trancd;
                                _dr["tx_pmt_type"] = "pd_cash";
                                _dr["ipd"] = _pdc.igst == null ? 0 : _pdc.igst.tx;
                                _dr["cpd"] = _pdc.cgst == null ? 0 : _pdc.cgst.tx;
                                _dr["spd"] = _pdc.sgst == null ? 0 : _pdc.sgst.tx;
                                _dr["cspd"] = _pdc.cess == null ? 0 : _pdc.cess.tx;
                                _dr["i_intrpd"] = _pdc.igst == null ? 0 : _pdc.igst.intr;
                                _dr["c_intrpd"] = _pdc.cgst == null ? 0 : _pdc.cgst.intr;
                                _dr["s_intrpd"] = _pdc.sgst == null ? 0 : _pdc.sgst.intr;
                                _dr["cs_intrpd"] = _pdc.cess == null ? 0 : _pdc.cess.intr;
                                _dr["i_lfeepd"] = _pdc.igst == null ? 0 : _pdc.igst.fee;
                                _dr["c_lfeepd"] = _pdc.cgst == null ? 0 : _pdc.cgst.fee;
                                _dr["s_lfeepd"] = _pdc.sgst == null ? 0 : _pdc.sgst.fee;
                                _dr["cs_lfeepd"] = _pdc.cess == null ? 0 : _pdc.cess.fee;
                                offsetlib.Tables["offsetlib"].Rows.Add(_dr);
                            }
                            // These amounts are flat doubles, so no null check is needed. The
                            // first head in each property name picks the row prefix and the second
                            // the suffix: cgst_sgst_amt goes to c_pds and cess_igst_amt to cs_pdi.
                            foreach (Gstr3BPaymentOfTax.PdByItc _pdi in _tax.pd_by_itc)
                            {
                                DataRow _dr = offsetlib.Tables["offsetlib"].NewRow();
                                _dr["codeno"] = codeno;
                                _dr["period"] = period;
                                _dr["liab_ldg_id"] = _pdi.liab_id;
                                _dr["trans_typ"] = _pdi.trancd;
                                _dr["tx_pmt_type"] = "pd_itc";
                                _dr["i_pdi"] = _pdi.igst_igst_amt;
                                _dr["i_pdc"] = _pdi.igst_cgst_amt;
                                _dr["i_pds"] = _pdi.igst_sgst_amt;
                                _dr["i_pdcs"] = _pdi.igst_cess_amt;
                                _dr["c_pdi"] = _pdi.cgst_igst_amt;
                                _dr["c_pdc"] = _pdi.cgst_cgst_amt;
                                _dr["c_pds"] = _pdi.cgst_sgst_amt;
                                _dr["c_pdcs"] = _pdi.cgst_cess_amt;
                                _dr["s_pdi"] = _pdi.sgst_igst_amt;
                                _dr["s_pdc"] = _pdi.sgst_cgst_amt;
                                _dr["s_pds"] = _pdi.sgst_sgst_amt;
                                _dr["s_pdcs"] = _pdi.sgst_cess_amt;
                                _dr["cs_pdi"] = _pdi.cess_igst_amt;
                                _dr["cs_pdc"] = _pdi.cess_cgst_amt;
                                _dr["cs_pds"] = _pdi.cess_sgst_amt;
                                _dr["cs_pdcs"] = _pdi.cess_cess_amt;
                                offsetlib.Tables["offsetlib"].Rows.Add(_dr);
                            }
                        }
                    }
                    else
                    {
                        // Reached when data exists but has no returnsDbCdredList: the same text is
                        // parsed again in the second shape. The label of each row is fixed by
                        // which object it came from, not by its tran_cd.
                        Gstr3BPaymentOfTax2.PaymentOfTax2 _prinrgraref2 = JsonConvert.DeserializeObject<Gstr3BPaymentOfTax2.PaymentOfTax2>(json);
                        if (_prinrgraref2.data != null)
                        {
                            Gstr3BPaymentOfTax2.NonRev _inv2 = _prinrgraref2.data.non_rev;
                            if (_inv2 != null)
                            {
                                DataRow _dr = offsetlib.Tables["offsetlib"].NewRow();
                                _dr["codeno"] = codeno;
                                _dr["period"] = period;
                                _dr["tran_desc"] ="Other than reverse charge";
                                _dr["liab_ldg_id"] = _inv2.liab_id;
                                _dr["trans_typ"] = _inv2.tran_cd;
                                _dr["tx_pmt_type"] = "tx_py";
                                _dr["igst_tx"] = _inv2.igst == null ? 0 : _inv2.igst.tx;
                                _dr["igst_intr"] = _inv2.igst == null ? 0 : _inv2.igst.intr;
                                _dr["igst_fee"] = _inv2.igst == null ? 0 : _inv2.igst.fee;
                                _dr["cgst_tx"] = _inv2.cgst == null ? 0 : _inv2.cgst.tx;
                                _dr["cgst_intr"] = _inv2.cgst == null ? 0 : _inv2.cgst.intr;
                                _dr["cgst_fee"] = _inv2.cgst == null ? 0 : _inv2.cgst.fee;
                                _dr["sgst_tx"] = _inv2.sgst == null ? 0 : _inv2.sgst.tx;
                                _dr["sgst_intr"] = _inv2.sgst == null ? 0 : _inv2.sgst.intr;
                                _dr["sgst_fee"] = _inv2.sgst == null ? 0 : _inv2.sgst.fee;
                                _dr["cess_tx"] = _inv2.cess == null ? 0 : _inv2.cess.tx;
                                _dr["cess_intr"] = _inv2.cess == null ? 0 : _inv2.cess.intr;
                                _dr["cess_fee"] = _inv2.cess == null ? 0 : _inv2.cess.fee;
                                offsetlib.Tables["offsetlib"].Rows.Add(_dr);
                            }
                            // Added after the non_rev row, so with both present the table order is
                            // non_rev then rev.
                            Gstr3BPaymentOfTax2.Rev _inv3 = _prinrgraref2.data.rev;
                            if (_inv3 != null)
                            {
                                DataRow _dr = offsetlib.Tables["offsetlib"].NewRow();
                                _dr["codeno"] = codeno;
                                _dr["period"] = period;
                                _dr["tran_desc"] = "Reverse charge";
                                _dr["liab_ldg_id"] = _inv3.liab_id;
                                _dr["trans_typ"] = _inv3.tran_cd;
                                _dr["tx_pmt_type"] = "tx_py";
                                _dr["igst_tx"] = _inv3.igst == null ? 0 : _inv3.igst.tx;
                                _dr["igst_intr"] = _inv3.igst == null ? 0 : _inv3.igst.intr;
                                _dr["igst_fee"] = _inv3.igst == null ? 0 : _inv3.igst.fee;
                                _dr["cgst_tx"] = _inv3.cgst == null ? 0 : _inv3.cgst.tx;
                                _dr["cgst_intr"] = _inv3.cgst == null ? 0 : _inv3.cgst.intr;
                                _dr["cgst_fee"] = _inv3.cgst == null ? 0 : _inv3.cgst.fee;
                                _dr["sgst_tx"] = _inv3.sgst == null ? 0 : _inv3.sgst.tx;
                                _dr["sgst_intr"] = _inv3.sgst == null ? 0 : _inv3.sgst.intr;
                                _dr["sgst_fee"] = _inv3.sgst == null ? 0 : _inv3.sgst.fee;
                                _dr["cess_tx"] = _inv3.cess == null ? 0 : _inv3.cess.tx;
                                _dr["cess_intr"] = _inv3.cess == null ? 0 : _inv3.cess.intr;
                                _dr["cess_fee"] = _inv3.cess == null ? 0 : _inv3.cess.fee;
                                offsetlib.Tables["offsetlib"].Rows.Add(_dr);
                            }
                        }
                    }
                   
                }
            }
            catch (Exception)
            {
                // Catches any failure in the fetch, the parsing or the row writing, such as an
                // unknown column name or a tax_paid whose pd_by_cash list is null, which makes its
                // foreach throw. The caller's variable is pointed at a new DataSet holding only
                // the backup table, so rows added before the failure vanish from its view and
                // other tables of the original DataSet are not carried over; the original DataSet
                // object itself still holds the partial rows.
                offsetlib = new DataSet();
                offsetlib.Tables.Add(dtBackup);
            }
        }

      

        /// <summary>
        /// Judges the response from its raw text alone, before any parsing.
        /// </summary>
        private bool IsValidPaymentOfTaxJson(string json)
        {
            try
            {
                // Any occurrence of error rejects the text, even inside a key or value; otherwise
                // it must begin exactly with {"status":1, so leading whitespace, a space after the
                // colon or another first key fails. For example {"status":1,"data":... passes
                // while {"data":...,"status":1} does not.
                if (json.Contains("error"))
                {
                    return false;
                }
                else if (json.StartsWith("{\"status\":1"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // A null json makes Contains throw, and that is reported as invalid.
                return false;
            }
        }


    }
}
