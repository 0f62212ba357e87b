/*
 * Takes a cash-ledger JSON string and writes its opening balance, closing balance and transaction
 * rows to the database through the usp_gst_CashLedger stored procedure. readledger deserializes
 * the text into RootObject. It copies one section at a time into the instance fields: twenty-four
 * tax-head amounts, the running balance and a description, plus the reference, dates, type and tax
 * period for transactions. It then calls saveDataintable, which takes the row values only from
 * those fields, so each section must be fully copied before its save. saveDataintable turns the
 * fields into a tilde-joined list of parameter names plus a value array and hands them to
 * dataConnSQL, returning an exception message or an empty string.
 */
using System;
using System.Web;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using EvraNia.Function;
using System.Data;
using System.Data.SqlClient;

namespace GSTRJson
{
    /// <summary>
    /// Holds the JSON text and, between the copy and save steps, the values of one ledger row.
    /// saveDataintable reads the row from fields rather than arguments, so one instance serves one
    /// readledger call at a time.
    /// </summary>
    public class Ledger_Cash
    {
        /// <summary>
        /// Input JSON. It is public, so it can be replaced between readledger calls, each of which
        /// deserializes the current value afresh.
        /// </summary>
        public string Jsonstr;
        /// <summary>
        /// Refno, CashDate, Description1, trantype and rpt_dt are cleared for each transaction.
        /// TaxPeriod and TaxPrdYear carry over: a transaction whose ret_period is null keeps the
        /// value from the previous transaction, or the default empty string for the first one.
        /// </summary>
        private string Refno="",CashDate = "", trantype = "", Description1 = "", rpt_dt="",TaxPeriod="",TaxPrdYear="",_Gstr3B="";
        /// <summary>
        /// Amounts for one row, grouped by tax head: tax, interest, penalty, fees, other and total.
        /// Every section of readledger overwrites all twenty-four before saving, so nothing carries
        /// from one row to the next.
        /// </summary>
        private decimal IGST_tax, IGST_intrest, IGST_Panelty, IGST_Fees, IGST_Other, IGST_Total;
        private decimal CGST_tax, CGST_intrest, CGST_Panelty, CGST_Fees, CGST_Other, CGST_Total;
        private decimal SGST_tax, SGST_intrest, SGST_Panelty, SGST_Fees, SGST_Other, SGST_Total;
        private decimal Cess_tax, Cess_intrest, Cess_Panelty, Cess_Fees, Cess_Other, Cess_Total;
        private decimal totalrunbal;



        /// <summary>
        /// Only stores the text; parsing and every database write happen in readledger.
        /// </summary>
        public Ledger_Cash(string jsonstr)
        {
            this.Jsonstr = jsonstr;

        }

        public string readledger(int yr, string codeNo, string ledgerType,int period)
        {
            return this.readledger(yr, codeNo, ledgerType, period, "0");
        }
        /// <summary>
        /// Saves the opening balance, then the closing balance, then each transaction, in that
        /// order, as separate procedure calls. Returns an empty string when every save succeeds,
        /// otherwise the exception message of the first save that failed.
        /// </summary>
        public string readledger(int yr, string codeNo, string ledgerType,int period,string Gstr3B)
        {
            // Kept in a field because saveDataintable sends it with every row as @Gstr3B.
            _Gstr3B = Gstr3B;
            string returnstr = "";
            
            // NullValueHandling.Ignore makes a JSON null leave the member at its default, so a
            // null amount stays 0 instead of failing to convert into a decimal. Formatting only
            // affects output and plays no part in reading.
            var settings = new JsonSerializerSettings()

            {

                Formatting = Newtonsoft.Json.Formatting.Indented,

                NullValueHandling = NullValueHandling.Ignore

            };
            // Malformed JSON throws here, and readledger has no try block, so that exception
            // reaches the caller instead of becoming the return string.
            RootObject json = JsonConvert.DeserializeObject<RootObject>(Jsonstr, settings);
            // An empty or "null" JSON input gives a null object and saves nothing.
            if (json == null) return returnstr;
            string prd;
            // The period is sent unpadded: 3 becomes "3", 12 becomes "12".
            prd = period.ToString();
            
            // An absent op_bal key leaves this null and skips the opening row without touching
            // returnstr.
            if (json.op_bal != null )
            {
                //opening balance
                decimal.TryParse(json.op_bal.cgstbal.tx.ToString(), out CGST_tax);
                decimal.TryParse(json.op_bal.cgstbal.intr.ToString(), out CGST_intrest);
                decimal.TryParse(json.op_bal.cgstbal.pen.ToString(), out CGST_Panelty);
                decimal.TryParse(json.op_bal.cgstbal.fee.ToString(), out CGST_Fees);
                decimal.TryParse(json.op_bal.cgstbal.oth.ToString(), out CGST_Other);
                decimal.TryParse(json.op_bal.cgstbal.tot.ToString(), out CGST_Total);

                decimal.TryParse(json.op_bal.igstbal.tx.ToString(), out IGST_tax);
                decimal.TryParse(json.op_bal.igstbal.intr.ToString(), out IGST_intrest);
                decimal.TryParse(json.op_bal.igstbal.pen.ToString(), out IGST_Panelty);
                decimal.TryParse(json.op_bal.igstbal.fee.ToString(), out IGST_Fees);
                decimal.TryParse(json.op_bal.igstbal.oth.ToString(), out IGST_Other);
                decimal.TryParse(json.op_bal.igstbal.tot.ToString(), out IGST_Total);

                decimal.TryParse(json.op_bal.sgstbal.tx.ToString(), out SGST_tax);
                decimal.TryParse(json.op_bal.sgstbal.intr.ToString(), out SGST_intrest);
                decimal.TryParse(json.op_bal.sgstbal.pen.ToString(), out SGST_Panelty);
                decimal.TryParse(json.op_bal.sgstbal.fee.ToString(), out SGST_Fees);
                decimal.TryParse(json.op_bal.sgstbal.oth.ToString(), out SGST_Other);
                decimal.TryParse(json.op_bal.sgstbal.tot.ToString(), out SGST_Total);

                decimal.TryParse(json.op_bal.cessbal.tx.ToString(), out Cess_tax);
                decimal.TryParse(json.op_bal.cessbal.intr.ToString(), out Cess_intrest);
                decimal.TryParse(json.op_bal.cessbal.pen.ToString(), out Cess_Panelty);
                decimal.TryParse(json.op_bal.cessbal.fee.ToString(), out Cess_Fees);
                decimal.TryParse(json.op_bal.cessbal.oth.ToString(), out Cess_Other);
                decimal.TryParse(json.op_bal.cessbal.tot.ToString(), out Cess_Total);

                // tot_rng_bal sits beside the four head blocks, not inside them.
                decimal.TryParse(json.op_bal.tot_rng_bal.ToString(), out totalrunbal);
                // The saved description is this literal text, whatever the section's own desc
                // holds.
                Description1 = "Opening Balance";
                // Query type "8" marks a balance row. This is the first save, so its result
                // becomes returnstr directly.
                returnstr = saveDataintable(yr, codeNo, prd, ledgerType, "8");
            }
            // The closing balance reuses the same fields, overwriting the opening values that were
            // already saved.
            if (json.cl_bal != null)
            {
                //closing balance
                decimal.TryParse(json.cl_bal.cgstbal.tx.ToString(), out CGST_tax);
                decimal.TryParse(json.cl_bal.cgstbal.intr.ToString(), out CGST_intrest);
                decimal.TryParse(json.cl_bal.cgstbal.pen.ToString(), out CGST_Panelty);
                decimal.TryParse(json.cl_bal.cgstbal.fee.ToString(), out CGST_Fees);
                decimal.TryParse(json.cl_bal.cgstbal.oth.ToString(), out CGST_Other);
                decimal.TryParse(json.cl_bal.cgstbal.tot.ToString(), out CGST_Total);

                decimal.TryParse(json.cl_bal.igstbal.tx.ToString(), out IGST_tax);
                decimal.TryParse(json.cl_bal.igstbal.intr.ToString(), out IGST_intrest);
                decimal.TryParse(json.cl_bal.igstbal.pen.ToString(), out IGST_Panelty);
                decimal.TryParse(json.cl_bal.igstbal.fee.ToString(), out IGST_Fees);
                decimal.TryParse(json.cl_bal.igstbal.oth.ToString(), out IGST_Other);
                decimal.TryParse(json.cl_bal.igstbal.tot.ToString(), out IGST_Total);

                decimal.TryParse(json.cl_bal.sgstbal.tx.ToString(), out SGST_tax);
                decimal.TryParse(json.cl_bal.sgstbal.intr.ToString(), out SGST_intrest);
                decimal.TryParse(json.cl_bal.sgstbal.pen.ToString(), out SGST_Panelty);
                decimal.TryParse(json.cl_bal.sgstbal.fee.ToString(), out SGST_Fees);
                decimal.TryParse(json.cl_bal.sgstbal.oth.ToString(), out SGST_Other);
                decimal.TryParse(json.cl_bal.sgstbal.tot.ToString(), out SGST_Total);

                decimal.TryParse(json.cl_bal.cessbal.tx.ToString(), out Cess_tax);
                decimal.TryParse(json.cl_bal.cessbal.intr.ToString(), out Cess_intrest);
                decimal.TryParse(json.cl_bal.cessbal.pen.ToString(), out Cess_Panelty);
                decimal.TryParse(json.cl_bal.cessbal.fee.ToString(), out Cess_Fees);
                decimal.TryParse(json.cl_bal.cessbal.oth.ToString(), out Cess_Other);
                decimal.TryParse(json.cl_bal.cessbal.tot.ToString(), out Cess_Total);
                decimal.TryParse(json.cl_bal.tot_rng_bal.ToString(), out totalrunbal);
                // Literal label, as for the opening row. Refno and the dates are not cleared here,
                // but type "8" does not send them.
                Description1 = "Closing Balance";
                string clRet = saveDataintable(yr, codeNo, prd, ledgerType, "8");
                if (returnstr == "") returnstr = clRet;
            }
            //transaction
            if (json.tr != null)
            {
                // A failing save does not stop the loop. With three rows where only the second
                // fails, and both balance rows succeeded, rows one and three are still sent and
                // the second row's message is returned.
                for (int i = 0; i < json.tr.Count; i++)
                {
                    // Cleared first, so a null value is saved as empty rather than the previous
                    // row's value.
                    Refno = CashDate = trantype = Description1 = rpt_dt = "";
                    if (json.tr[i].refNo != null)
                    {
                        Refno = json.tr[i].refNo.ToString();
                    }
                    if (json.tr[i].dpt_dt != null)
                    {
                        CashDate = json.tr[i].dpt_dt.ToString();
                    }
                    if (json.tr[i].desc != null)
                    {
                        Description1 = json.tr[i].desc.ToString();
                    }
                    if (json.tr[i].tr_typ != null)
                    {
                        trantype = json.tr[i].tr_typ.ToString(); // transmode
                    }
                    if (json.tr[i].rpt_dt != null)
                    {
                        rpt_dt = json.tr[i].rpt_dt.ToString();
                    }
                    if (json.tr[i].ret_period != null)
                    {
                        // ret_period is split as two characters, then four: "123456" gives
                        // TaxPeriod "12" and TaxPrdYear "3456". A value shorter than six
                        // characters changes neither, so both keep the previous row's values, as
                        // with a null; characters past the sixth are ignored.
                        if (json.tr[i].ret_period.ToString().Length >= 6)
                        {
                            TaxPeriod = json.tr[i].ret_period.ToString().Substring(0, 2);
                        }
                        if (json.tr[i].ret_period.ToString().Length >= 6)
                        {
                            TaxPrdYear = json.tr[i].ret_period.ToString().Substring(2, 4);
                        }

                    }
                    // Row amounts come from the cgst, igst, sgst and cess members through the same
                    // text round trip as the balances.
                    decimal.TryParse(json.tr[i].cgst.tx.ToString(), out CGST_tax);
                    decimal.TryParse(json.tr[i].cgst.intr.ToString(), out CGST_intrest);
                    decimal.TryParse(json.tr[i].cgst.pen.ToString(), out CGST_Panelty);
                    decimal.TryParse(json.tr[i].cgst.fee.ToString(), out CGST_Fees);
                    decimal.TryParse(json.tr[i].cgst.oth.ToString(), out CGST_Other);
                    decimal.TryParse(json.tr[i].cgst.tot.ToString(), out CGST_Total);

                    decimal.TryParse(json.tr[i].igst.tx.ToString(), out IGST_tax);
                    decimal.TryParse(json.tr[i].igst.intr.ToString(), out IGST_intrest);
                    decimal.TryParse(json.tr[i].igst.pen.ToString(), out IGST_Panelty);
                    decimal.TryParse(json.tr[i].igst.fee.ToString(), out IGST_Fees);
                    decimal.TryParse(json.tr[i].igst.oth.ToString(), out IGST_Other);
                    decimal.TryParse(json.tr[i].igst.tot.ToString(), out IGST_Total);

                    decimal.TryParse(json.tr[i].sgst.tx.ToString(), out SGST_tax);
                    decimal.TryParse(json.tr[i].sgst.intr.ToString(), out SGST_intrest);
                    decimal.TryParse(json.tr[i].sgst.pen.ToString(), out SGST_Panelty);
                    decimal.TryParse(json.tr[i].sgst.fee.ToString(), out SGST_Fees);
                    decimal.TryParse(json.tr[i].sgst.oth.ToString(), out SGST_Other);
                    decimal.TryParse(json.tr[i].sgst.tot.ToString(), out SGST_Total);

                    decimal.TryParse(json.tr[i].cess.tx.ToString(), out Cess_tax);
                    decimal.TryParse(json.tr[i].cess.intr.ToString(), out Cess_intrest);
                    decimal.TryParse(json.tr[i].cess.pen.ToString(), out Cess_Panelty);
                    decimal.TryParse(json.tr[i].cess.fee.ToString(), out Cess_Fees);
                    decimal.TryParse(json.tr[i].cess.oth.ToString(), out Cess_Other);
                    decimal.TryParse(json.tr[i].cess.tot.ToString(), out Cess_Total);
                    // Each row carries its own running balance from the JSON; nothing is summed
                    // here.
                    decimal.TryParse(json.tr[i].tot_rng_bal.ToString(), out totalrunbal);
                    // Type "9" adds the reference, dates, transaction type and tax period to the
                    // parameters.
                    string trRet = saveDataintable(yr, codeNo, prd, ledgerType, "9");
                    if (returnstr == "") returnstr = trRet;
                }
            }
            return returnstr;
        }
        /// <summary>
        /// Sends the current field values as one row and returns the error message or an empty
        /// string. The connection-string lookup sits outside the try block, so its exceptions reach
        /// the caller.
        /// </summary>
        private string saveDataintable(int yr, string codeNo, string prd, string ledgerType, string QryTyp)
        {
            string ret = "";

            // The connection string comes from GetDatabaseString(sSoftwares.SOFT_GST, yr). This
            // connection is only opened; the actual write goes through
            // dataConnSQL(sSoftwares.SOFT_GST, yr), so the two must point to the same database.
            string strdbstr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFT_GST, yr);
            // Everything from opening the connection to the procedure call is caught below.
            try
            {
                using (SqlConnection cn = new SqlConnection(strdbstr))
                {
                    cn.Open();
                    // cmdSQL is never executed. It only collects the parameters, which the loop
                    // below turns into names and values.
                    SqlCommand cmdSQL = new SqlCommand("usp_gst_CashLedger", cn);
                    cmdSQL.CommandType = CommandType.StoredProcedure;
                    cmdSQL.Parameters.Add(new SqlParameter("@QryTyp", QryTyp));
                    // The date is reformatted in place, so a second save of the same unchanged
                    // date parses the already formatted "dd/MMM/yyyy" text. Convert.ToDateTime
                    // reads the date day first, and an unparseable date lands in the catch block
                    // as the returned message.
                    if (CashDate != "")
                    {
                        CashDate = Convert.ToDateTime(CashDate, System.Globalization.CultureInfo.GetCultureInfo("en-GB")).ToString("dd/MMM/yyyy");
                    }
                    if (rpt_dt != "")
                    {
                        rpt_dt = Convert.ToDateTime(rpt_dt, System.Globalization.CultureInfo.GetCultureInfo("en-GB")).ToString("dd/MMM/yyyy");
                    }
                    // Only transaction rows send these six. Balance rows leave them out of both
                    // the name list and the value array.
                    if (QryTyp == "9")
                    {
                        cmdSQL.Parameters.Add(new SqlParameter("@Refno", Refno));
                        cmdSQL.Parameters.Add(new SqlParameter("@CashDate", CashDate));
                        cmdSQL.Parameters.Add(new SqlParameter("@trantype", trantype));
                        cmdSQL.Parameters.Add(new SqlParameter("@rpt_dt", rpt_dt));
                        cmdSQL.Parameters.Add(new SqlParameter("@TaxPeriod", TaxPeriod));
                        cmdSQL.Parameters.Add(new SqlParameter("@TaxPrdYear", TaxPrdYear));
                    }
                    // Sent for both row types, after the transaction-only parameters when those
                    // are present, which sets their place in the name list.
                    cmdSQL.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmdSQL.Parameters.Add(new SqlParameter("@period", prd));
                    cmdSQL.Parameters.Add(new SqlParameter("@Description1", Description1));

                    // Twenty-four amounts in head order IGST, CGST, SGST, Cess, each as tax,
                    // interest, penalty, fees, other, total.
                    cmdSQL.Parameters.Add(new SqlParameter("@IGST_tax", IGST_tax));
                    cmdSQL.Parameters.Add(new SqlParameter("@IGST_intrest", IGST_intrest));
                    cmdSQL.Parameters.Add(new SqlParameter("@IGST_Panelty", IGST_Panelty));
                    cmdSQL.Parameters.Add(new SqlParameter("@IGST_Fees", IGST_Fees));
                    cmdSQL.Parameters.Add(new SqlParameter("@IGST_Other", IGST_Other));
                    cmdSQL.Parameters.Add(new SqlParameter("@IGST_Total", IGST_Total));

                    cmdSQL.Parameters.Add(new SqlParameter("@CGST_tax", CGST_tax));
                    cmdSQL.Parameters.Add(new SqlParameter("@CGST_intrest", CGST_intrest));
                    cmdSQL.Parameters.Add(new SqlParameter("@CGST_Panelty", CGST_Panelty));
                    cmdSQL.Parameters.Add(new SqlParameter("@CGST_Fees", CGST_Fees));
                    cmdSQL.Parameters.Add(new SqlParameter("@CGST_Other", CGST_Other));
                    cmdSQL.Parameters.Add(new SqlParameter("@CGST_Total", CGST_Total));

                    cmdSQL.Parameters.Add(new SqlParameter("@SGST_tax", SGST_tax));
                    cmdSQL.Parameters.Add(new SqlParameter("@SGST_intrest", SGST_intrest));
                    cmdSQL.Parameters.Add(new SqlParameter("@SGST_Panelty", SGST_Panelty));
                    cmdSQL.Parameters.Add(new SqlParameter("@SGST_Fees", SGST_Fees));
                    cmdSQL.Parameters.Add(new SqlParameter("@SGST_Other", SGST_Other));
                    cmdSQL.Parameters.Add(new SqlParameter("@SGST_Total", SGST_Total));

                    cmdSQL.Parameters.Add(new SqlParameter("@Cess_tax", Cess_tax));
                    cmdSQL.Parameters.Add(new SqlParameter("@Cess_intrest", Cess_intrest));
                    cmdSQL.Parameters.Add(new SqlParameter("@Cess_Panelty", Cess_Panelty));
                    cmdSQL.Parameters.Add(new SqlParameter("@Cess_Fees", Cess_Fees));
                    cmdSQL.Parameters.Add(new SqlParameter("@Cess_Other", Cess_Other));
                    cmdSQL.Parameters.Add(new SqlParameter("@Cess_Total", Cess_Total));

                    cmdSQL.Parameters.Add(new SqlParameter("@totalrunbal", totalrunbal));
                    cmdSQL.Parameters.Add(new SqlParameter("@ledgerType", ledgerType));
                    cmdSQL.Parameters.Add(new SqlParameter("@Gstr3B", _Gstr3B));
                    
                    // Builds the tilde-separated name list in insertion order. A balance row
                    // starts "@QryTyp~@codeNo~@period~@Description1", and a transaction row starts
                    // "@QryTyp~@Refno~@CashDate".
                    string strParameter = "";
                    // Sized to the parameter count: 1 + 3 + 24 + 3 = 31 for type "8", plus 6 = 37
                    // for type "9". arrPara[k] holds the value whose name is the k-th entry in
                    // strParameter.
                    object[] arrPara = new object[cmdSQL.Parameters.Count];
                    int cntPar = 0;
                    foreach (SqlParameter spar in cmdSQL.Parameters)
                    {
                        string str = spar.ParameterName;
                        // Every name added above already has the prefix, so this only matters if a
                        // name without one is added.
                        if (!str.StartsWith("@"))
                        {
                            str = "@" + str;
                        }
                        // No tilde goes before the first name, so the list never starts or ends
                        // with a separator.
                        if (string.IsNullOrEmpty(strParameter))
                        {
                            strParameter = strParameter + str;
                        }
                        else
                        {
                            strParameter = strParameter + "~" + str;
                        }
                        arrPara[cntPar] = spar.Value;
                        cntPar = cntPar + 1;
                    }
                    // The procedure name, name list and value array go to dataConnSQL for yr. No
                    // result is read, so only an exception signals failure here.
                    new dataConnSQL(sSoftwares.SOFT_GST, yr).ExecNonQry("usp_gst_CashLedger", strParameter, arrPara);

                }

            }
            catch (Exception e)
            {
                // Only the message is kept; the exception type and stack trace are dropped.
                ret = e.Message;
            }
            return ret;

        }
        
    }

}
