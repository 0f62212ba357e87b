/*
 * Parses return sections held as JSON strings into a shared set of DataTables, and in one mode
 * bulk-loads those tables into SQL Server. The long constructors take one string per section and
 * feed GetChkSumDs, which runs each non-empty section through its reader and returns every table
 * in one DataSet. The short constructor names a single section type and feeds ReadJson, which
 * parses one JSON string, writes the matching tables with SqlBulkCopy, and for inward supply
 * resets user mappings through a stored procedure. Both paths share the DataTable fields, the
 * running tax totals and the invid counter, and reset the totals before parsing. Formno decides
 * which extra sections are read and whether supply counts as inward.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvraNia.Function;
using EvraNia.CommFunctions;

namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Raw JSON text for each return section, one string per section, filled by the long
        /// constructors and read by GetChkSumDs, where a null or empty string means that section is
        /// skipped.
        /// </summary>
        private string B2b;
        private string B2ba;
        private string B2cl;
        private string B2cla;
        private string B2cs;
        private string B2csa;
        private string Cdnr;
        private string Cdnra;
        private string Nilrate;
        private string Exp;
        private string Expa;
        private string At;
        private string Ata;
        private string Txp;
        private string Ecom;
        private string Codeno;
        private string Formno;
        private string Cdnur;
        /// <summary>
        /// Supply direction, "out" or "in", set from Formno at the start of GetChkSumDs and
        /// ReadJson; ReadJson uses "in" to decide whether the user-mapping reset runs after the
        /// bulk copy.
        /// </summary>
        private string supp_type;
        private string B2bur;
        private string Impg;
        private string Imps;
        private string Isd;
        private string Tds;
        private string Tcs;
        private string Itc;
        private string Hsnsum;
        private string Itcrvsl;
        private string B2bura;
        /// <summary>
        /// Section type for ReadJson, set only by the short constructor; it selects the single
        /// reader that runs, the destination tables written, and the file name in einvoice mode.
        /// </summary>
        private string jType;
        /// <summary>
        /// Of these public strings only clttx and paytx are filled by a constructor; the others are
        /// set by no constructor, so a caller assigns them directly before calling GetChkSumDs.
        /// impgsez is read only when Formno is "2".
        /// </summary>
        public string txosa;
        public string txos;
        public string cdnura;
        public string impgsez;
        public string DOC_ISSUE;
        public string clttx;
        public string paytx;
        public string Txpa;
        public string _stateCode;

        /// <summary>
        /// Running totals of taxable value and tax amounts, shared with the section readers;
        /// GetChkSumDs and ReadJson both zero them first, so a reused instance does not carry sums
        /// from an earlier call.
        /// </summary>
        private double txval = 0;
        private double iamt = 0;
        private double camt = 0;
        private double samt = 0;
        private double csamt = 0;

        /// <summary>
        /// Companion totals with the _avbl suffix, zeroed together with the amounts above at the
        /// start of each parse.
        /// </summary>
        private double iamt_avbl = 0;
        private double camt_avbl = 0;
        private double samt_avbl = 0;
        private double csamt_avbl = 0;

        /// <summary>
        /// Return period number; ReadJson pads it to two digits for the einvoice file name and
        /// passes it to the user-mapping reset.
        /// </summary>
        private int Period = 0;
        /// <summary>
        /// Output tables shared by every reader. GetChkSumDs returns all of them in one DataSet,
        /// while ReadJson bulk-writes only those that match jType.
        /// </summary>
        DataTable tblinvoice;
        DataTable tbltxos;
        DataTable tblb2cs;
        DataTable tblitems;
        DataTable tblcdn;
        DataTable tblnil;
        DataTable tblat;
        DataTable tblata;
        DataTable tblatpd;
        DataTable tblatpda;
        DataTable tblitcrevcrd;
        DataTable tblitcrevcrditems;
        DataTable tblhsnsumry;
        DataTable tblb2csa;
        DataTable tblTdsTcsIsd;
        DataTable tblDOC_ISSUE;
        DataTable tbl_SUPECOM14A;
        DataTable tbl_SUPECOM14B;
        /// <summary>
        /// Counter shared with the note readers; it is set to 0 before cdnr, cdnur and cdnura but
        /// not between cdnr and cdnra, so the cdnra reader starts from the value the cdnr reader
        /// left.
        /// </summary>
        private long invid = 0;
        /// <summary>
        /// Year value that selects the database connection and the dataConnSQL target and forms the
        /// year part of the einvoice file name; only the short constructor sets it, so it stays 0
        /// after the longer constructors.
        /// </summary>
        short iAssyear;
        
        /// <summary>
        /// Sets up the single-section path used by ReadJson: jsonType picks the section, pd and yr
        /// give period and year. No section strings are set, so GetChkSumDs on this instance reads
        /// only the public fields a caller assigns.
        /// </summary>
        public ReadGSTR1(string _codeno,string jsonType,string formno,short pd,short yr)
        {
            jType = jsonType;
            Formno = formno;
            Period = pd;
            iAssyear = yr;
            Codeno = _codeno;
        }
        /// <summary>
        /// Sets up the multi-section path for GetChkSumDs with one JSON string per section; jType
        /// and iAssyear stay unset and Cdnur, clttx and paytx stay null.
        /// </summary>
        public ReadGSTR1(string b2b, string b2ba, string b2cl, string b2cla, string b2cs, string b2csa, string cdnr, string cdnra, string nilrate, 
            string exp, string expa, string at, string ata,string txp, string ecom,string codeno,int period,string formno,string b2bur,string impg,
                string imps,string isd,string tds,string tcs,string itc,string hsn_sum,string itcrvsl,string b2bura)
        {
            this.B2b = b2b;
            this.B2ba = b2ba;
            this.B2cl = b2cl;
            this.B2cla = b2cla;
            this.B2cs = b2cs;
            this.B2csa = b2csa;
            this.Cdnr = cdnr;
            this.Cdnra = cdnra;
            this.Nilrate = nilrate;
            this.Exp = exp;
            this.Expa = expa;
            this.At = at;
            this.Ata = ata;
            this.Txp = txp;
            this.Ecom = ecom;
            this.Codeno = codeno;
            this.Period = period;
            this.Formno = formno;
            this.B2bur = b2bur;
            this.Impg = impg;
            this.Imps = imps;
            this.Isd = isd;
            this.Tds = tds;
            this.Tcs = tcs;
            this.Itc = itc;
            this.Hsnsum = hsn_sum;
            this.Itcrvsl = itcrvsl;
            this.B2bura =  b2bura;
        }
        /// <summary>
        /// Same as the constructor above, plus the Cdnur section string.
        /// </summary>
        public ReadGSTR1(string b2b, string b2ba, string b2cl, string b2cla, string b2cs, string b2csa, string cdnr, string cdnra, string nilrate,
            string exp, string expa, string at, string ata, string txp, string ecom, string codeno, int period, string formno, string b2bur, string impg,
                string imps, string isd, string tds, string tcs, string itc, string hsn_sum, string itcrvsl, string b2bura,string cdnur)
        {
            this.B2b = b2b;
            this.B2ba = b2ba;
            this.B2cl = b2cl;
            this.B2cla = b2cla;
            this.B2cs = b2cs;
            this.B2csa = b2csa;
            this.Cdnr = cdnr;
            this.Cdnra = cdnra;
            this.Nilrate = nilrate;
            this.Exp = exp;
            this.Expa = expa;
            this.At = at;
            this.Ata = ata;
            this.Txp = txp;
            this.Ecom = ecom;
            this.Codeno = codeno;
            this.Period = period;
            this.Formno = formno;
            this.Cdnur = cdnur;
            this.B2bur = b2bur;
            this.Impg = impg;
            this.Imps = imps;
            this.Isd = isd;
            this.Tds = tds;
            this.Tcs = tcs;
            this.Itc = itc;
            this.Hsnsum = hsn_sum;
            this.Itcrvsl = itcrvsl;
            this.B2bura = b2bura;
        }
        /// <summary>
        /// Same as the constructor above, plus SUPECOM_14A and SUPECOM_14B, stored in clttx and
        /// paytx, which GetChkSumDs reads without a try/catch.
        /// </summary>
        public ReadGSTR1(string b2b, string b2ba, string b2cl, string b2cla, string b2cs, string b2csa, string cdnr, string cdnra, string nilrate,
            string exp, string expa, string at, string ata, string txp, string ecom, string codeno, int period, string formno, string b2bur, string impg,
                string imps, string isd, string tds, string tcs, string itc, string hsn_sum, string itcrvsl, string b2bura, string cdnur,
                string SUPECOM_14A,string SUPECOM_14B)
        {
            this.B2b = b2b;
            this.B2ba = b2ba;
            this.B2cl = b2cl;
            this.B2cla = b2cla;
            this.B2cs = b2cs;
            this.B2csa = b2csa;
            this.Cdnr = cdnr;
            this.Cdnra = cdnra;
            this.Nilrate = nilrate;
            this.Exp = exp;
            this.Expa = expa;
            this.At = at;
            this.Ata = ata;
            this.Txp = txp;
            this.Ecom = ecom;
            this.Codeno = codeno;
            this.Period = period;
            this.Formno = formno;
            this.Cdnur = cdnur;
            this.clttx = SUPECOM_14A;
            this.paytx = SUPECOM_14B;
            this.B2bur = b2bur;
            this.Impg = impg;
            this.Imps = imps;
            this.Isd = isd;
            this.Tds = tds;
            this.Tcs = tcs;
            this.Itc = itc;
            this.Hsnsum = hsn_sum;
            this.Itcrvsl = itcrvsl;
            this.B2bura = b2bura;
        }

        /// <summary>
        /// Passes false for isAnnual.
        /// </summary>
        public DataSet GetChkSumDs()
        {
            return GetChkSumDs(false);
        }

        /// <summary>
        /// Builds a new DataSet on each call; the tables come from CreateTables and are filled by
        /// the readers in a fixed order before being added at the end.
        /// </summary>
        public DataSet GetChkSumDs(bool isAnnual)
        {
            DataSet myDs = new DataSet();

            // Totals are zeroed here so repeated calls on one instance start from nothing.
            txval = 0;
            iamt = 0;
            camt = 0;
            samt = 0;
            csamt = 0;

            iamt_avbl = 0;
            camt_avbl = 0;
            samt_avbl = 0;
            csamt_avbl = 0;

            supp_type = "out";
            // Forms "2", "4" and "4a" (in any case) count as inward supply. Formno must be
            // non-null: ToLower is reached whenever it is neither "2" nor "4".
            if (Formno == "2" || Formno == "4" || Formno.ToLower() == "4a") 
            {
                supp_type = "in";
            }

            // Runs before any reader, because the readers and the closing Tables.Add calls both
            // work on the DataTable fields.
            CreateTables();

            //read b2b
            if (!string.IsNullOrEmpty(B2b))
            {
                // Each section is parsed inside its own try/catch that discards the exception, so
                // one malformed section does not stop the rest; rows a reader added before it
                // failed are not removed here.
                try
                {
                    Readb2b(B2b);
                }
                catch { }
                //ignore any invalid b2b json
            }
            //read impgsez
            if (Formno == "2" && !string.IsNullOrEmpty(impgsez))
            {

                // Read only for form "2", straight after b2b.
                try
                {
                    ReadImpgsez(impgsez);
                }
                catch
                {
                }
            }

            //read b2ba
            if (!string.IsNullOrEmpty(B2ba))
            {
                
                try
                {
                    Readb2ba(B2ba);
                }
                catch { }
            }

            //read b2cl
            if (!string.IsNullOrEmpty(B2cl))
            {
                try
                {
                    Readb2cl(B2cl);
                }
                catch { }
            }

            //read b2cla
            if (!string.IsNullOrEmpty(B2cla))
            {
                try
                {
                    Readb2cla(B2cla);
                }
                catch { }
            }

            //read b2cs
            if (!string.IsNullOrEmpty(B2cs))
            {
                try
                {
                    Readb2cs(B2cs);
                }
                catch (Exception E) 
                {
                    // The message is kept in a local and not used further, so a b2cs failure is
                    // swallowed like the others.
                    var z = E.Message;
                }
            }

            //read txos
            if (!string.IsNullOrEmpty(txos))
            {
                try
                {
                    Readtxos(txos);
                }
                catch { }
            }

            //read txosa
            if (!string.IsNullOrEmpty(txosa))
            {
                try
                {
                    Readtxosa(txosa);
                }
                catch { }
            }

            //read b2csa
            if (!string.IsNullOrEmpty(B2csa))
            {
                try
                {
                    Readb2csa(B2csa);
                }
                catch { }
            }

            //read cdnr
            invid = 0;
            // invid was just set back to 0 for the note readers; cdnra below runs without another
            // reset.
            if (!string.IsNullOrEmpty(Cdnr))
            {
                try
                {
                    Readcdnr(Cdnr);
                }
                catch { }
            }
            //read cdnra
            if (!string.IsNullOrEmpty(Cdnra))
            {
                try
                {
                    // The reader is picked by where "cdnra" occurs in the text: for
                    // "{\"cdnra\":[...]}" the index is 2, so Readcdnra runs; text without that
                    // word, or starting with it at index 0, goes to Readcdnra2A.
                    if (Cdnra.IndexOf("cdnra") > 0)
                        Readcdnra(Cdnra);
                    else
                        Readcdnra2A(Cdnra);
                }
                catch { }
            }


            //read cdnur
            invid = 0;
            // invid is reset again before cdnur and before cdnura, so each of those readers starts
            // its count from 0.
            if (!string.IsNullOrEmpty(Cdnur))
            {
                try
                {
                    Readcdnur(Cdnur);
                }
                catch { }
            }

            //read cdnura
            invid = 0;
            if (!string.IsNullOrEmpty(cdnura))
            {
                try
                {
                    Readcdnura(cdnura);
                }
                catch { }
            }

            //read Nil
            if (!string.IsNullOrEmpty(Nilrate))
            {
                try
                {
                    ReadNill(Nilrate);
                }
                catch { }
            }
            //read Exp
            if (!string.IsNullOrEmpty(Exp))
            {
                try
                {
                    ReadExp(Exp);
                }
                catch { }
            }
            //read Expa
            if (!string.IsNullOrEmpty(Expa))
            {
                try
                {
                    ReadExpa(Expa);
                }
                catch { }
            }
            //read AT
            if (!string.IsNullOrEmpty(At))
            {
                try
                {
                    ReadAT(At);
                }
                catch (Exception)
                {
                }
            }
            //read ATA
            if (!string.IsNullOrEmpty(Ata))
            {
                try
                {
                    ReadATa(Ata);
                }
                catch (Exception)
                {
                }
            }

            // Txpa is read before Txp, whereas for the other pairs above the base section is read
            // before its amendment.
            if (!string.IsNullOrEmpty(Txpa))
            {
                try
                {
                    ReadATpdA(Txpa);
                }
                catch { }
            }

            //read ATPD
            if (!string.IsNullOrEmpty(Txp))
            {
                try
                {
                    ReadATpd(Txp);
                }
                catch { }
            }

            // DOC_ISSUE, clttx and paytx are read without a try/catch, so an exception from these
            // readers escapes GetChkSumDs and no DataSet is returned.
            if (!string.IsNullOrEmpty(DOC_ISSUE))
            {
                ReadDOC_ISSUE(DOC_ISSUE);
            }

            if (!string.IsNullOrEmpty(clttx))
            {
                Read_clttx(clttx);
            }
            if (!string.IsNullOrEmpty(paytx))
            {
                Read_paytx(paytx);
            }

            // Form "4" reads imps through ReadImps4 and also reads b2bur; the remaining
            // form-specific sections are read only for form "2".
            if (Formno == "4")
            {

                //read imps
                if (!string.IsNullOrEmpty(Imps))
                {
                    try
                    {
                        ReadImps4(Imps);
                    }
                    catch { }
                }

                //read b2bur
                if (!string.IsNullOrEmpty(B2bur))
                {
                    try
                    {
                        ReadB2bur(B2bur);
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            // Form "2" reads imps with ReadImps rather than ReadImps4, and is the only form that
            // reads impg, tds, tcs, isd and itcrvsl.
            if (Formno == "2")
            {

                //read imps
                if (!string.IsNullOrEmpty(Imps))
                {
                    try
                    {
                        ReadImps(Imps);
                    }
                    catch { }
                }

                //read b2bur
                if (!string.IsNullOrEmpty(B2bur))
                {
                    try
                    {
                        ReadB2bur(B2bur);
                    }
                    catch { }
                }

                //read impg
                if (!string.IsNullOrEmpty(Impg))
                {
                    try
                    {
                        ReadImpg(Impg);
                    }
                    catch { }
                }

                //read tds
                if (!string.IsNullOrEmpty(Tds))
                {
                    // Tds, Tcs and Isd have no try/catch, so a failure in any of them ends
                    // GetChkSumDs with that exception.
                    ReadTds(Tds);
                }
                //read tcs
                if (!string.IsNullOrEmpty(Tcs))
                {
                    ReadTcs(Tcs);
                }
                //read isd
                if (!string.IsNullOrEmpty(Isd))
                {
                    ReadIsd(Isd);
                }

                //read itcrvsl
                if (!string.IsNullOrEmpty(Itcrvsl))
                {
                    try
                    {
                        ReadItcrvsl(Itcrvsl);
                    }
                    catch { }
                }

                //read hsnsum
                if (!string.IsNullOrEmpty(Hsnsum))
                {
                    try
                    {
                        ReadHsnsum(Hsnsum);
                    }
                    catch { }
                }
            }
            //read hsnsum
            if (Formno != "2" && !string.IsNullOrEmpty(Hsnsum))
            {
                // For forms other than "2", three hsnsum readers are tried in turn: ReadHsnsum,
                // then ReadHsnsum_gstr1 if that throws, then ReadHsnsum_gstr1_New; an exception
                // from the last is not caught and leaves GetChkSumDs.
                try
                {
                    ReadHsnsum(Hsnsum);
                }
                catch 
                {
                    try
                    {
                        ReadHsnsum_gstr1(Hsnsum);
                    }
                    catch (Exception)
                    {
                        ReadHsnsum_gstr1_New(Hsnsum);
                    }
                    
                }
            }

            //fill dataset with datatables 
            myDs.Tables.Add(tblinvoice);
            // Together with tblinvoice above, all eighteen tables are added in this fixed order
            // whether or not their section had data, so a caller that reads tables by index
            // depends on this order.
            myDs.Tables.Add(tblb2cs);
            myDs.Tables.Add(tbltxos);
            myDs.Tables.Add(tblitems);
            myDs.Tables.Add(tblcdn);
            myDs.Tables.Add(tblnil);
            myDs.Tables.Add(tblat);
            myDs.Tables.Add(tblatpd);
            myDs.Tables.Add(tblitcrevcrd);
            myDs.Tables.Add(tblitcrevcrditems);
            myDs.Tables.Add(tblhsnsumry);
            myDs.Tables.Add(tblb2csa);
            myDs.Tables.Add(tblata);
            myDs.Tables.Add(tblatpda);
            myDs.Tables.Add(tblTdsTcsIsd);
            myDs.Tables.Add(tblDOC_ISSUE);
            myDs.Tables.Add(tbl_SUPECOM14A);
            myDs.Tables.Add(tbl_SUPECOM14B);
            
            //return dataset
            return myDs;
        }

        /// <summary>
        /// Parses one JSON string for the section named by jType and bulk-copies the resulting
        /// tables into the database; in einvoice mode it only saves the raw text to a file.
        /// Exceptions from the readers and the bulk copy are not caught here.
        /// </summary>
        public void ReadJson(string Jsonstr)
        {
           
            DataSet myds = new DataSet();

            txval = 0;
            iamt = 0;
            camt = 0;
            samt = 0;
            csamt = 0;

            iamt_avbl = 0;
            camt_avbl = 0;
            samt_avbl = 0;
            csamt_avbl = 0;

            supp_type = "out";
            // Only form "2" counts as inward here, unlike GetChkSumDs, which also treats "4" and
            // "4a" as inward; this value decides whether the user-mapping reset runs at the end.
            if (Formno == "2") supp_type = "in";

            // The einvoice form is matched in any case and takes a separate path: the JSON is
            // stored as a file under a per-Codeno folder and nothing is parsed.
            if (Formno.ToLower() == "einvoice")
            {
                string FPeriod = "";
                // Period is padded to two digits and followed by the year: Period 4 with iAssyear
                // 2023 gives "042023", Period 11 gives "112023".
                if (Period.ToString().Length == 1)
                {
                    FPeriod = ("0" + Period.ToString() + iAssyear.ToString());
                }
                else
                {
                    FPeriod = Period.ToString() + iAssyear.ToString();
                }

                // HttpContext.Current must be non-null, so this path works only inside a web
                // request; each folder level is created if it is missing.
                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik")))
                {
                    System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik"));
                }

                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles")))
                {
                    System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles"));
                }

                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + this.Codeno))
                {
                    System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + this.Codeno);
                }

                // File name is jType, an underscore and FPeriod; WriteAllText replaces any file
                // already saved for the same Codeno, jType and period, and the method then returns
                // without creating tables or touching the database.
                System.IO.File.WriteAllText(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + this.Codeno + "/" + jType + "_" + FPeriod + ".json"), Jsonstr);
                return;
            }

            // Tables are created before the reader runs, since the bulk copy below writes these
            // fields.
            CreateTables();

            //read b2b
            if (jType == "b2b")
            {
                // Only the reader matching jType runs, and an empty Jsonstr skips it; with no
                // try/catch, a parse error leaves ReadJson before anything is written to the
                // database.
                if (!string.IsNullOrEmpty(Jsonstr)) Readb2b(Jsonstr);
            }

            //read b2ba
            if (jType == "b2ba")
            {
                if (!string.IsNullOrEmpty(Jsonstr)) Readb2ba(Jsonstr);
            }

            //read b2cl
            if (jType == "b2cl")
            {
                if (!string.IsNullOrEmpty(Jsonstr)) Readb2cl(Jsonstr);
            }

            //read b2cla
            if (jType == "b2cla")
            {
              if (!string.IsNullOrEmpty(Jsonstr))  Readb2cla(Jsonstr);
            }

            //read b2cs
            if (jType == "b2cs")
            {
                if (!string.IsNullOrEmpty(Jsonstr)) Readb2cs(Jsonstr);
            }

            //read txos
            if (jType == "txos")
            {
              if (!string.IsNullOrEmpty(Jsonstr))  Readtxos(Jsonstr);
            }

            //read txosa
            if (jType == "txosa")
            {
              if (!string.IsNullOrEmpty(Jsonstr))  Readtxosa(Jsonstr);
            }

            //read b2csa
            if (jType == "b2csa")
            {
               if (!string.IsNullOrEmpty(Jsonstr)) Readb2csa(Jsonstr);
            }

            //read cdnr
            invid = 0;
            // jType "cdn" maps to the cdnr reader and "cdna" to the cdnra readers below.
            if (jType == "cdn")
            {
                if (!string.IsNullOrEmpty(Jsonstr)) Readcdnr(Jsonstr);
            }
            //read cdnra
            if (jType == "cdna")
            {
               
                if (!string.IsNullOrEmpty(Jsonstr))
                {
               
                    // Same choice as in GetChkSumDs: "cdnra" found past index 0 selects Readcdnra,
                    // otherwise Readcdnra2A.
                    if (Jsonstr.IndexOf("cdnra") > 0)
                        Readcdnra(Jsonstr);
                    else
                        Readcdnra2A(Jsonstr);
                }
            }


            //read cdnur
            invid = 0;
            if (jType == "cdnur")
            { 
              if (!string.IsNullOrEmpty(Jsonstr)) Readcdnur(Jsonstr);
            }

            //read cdnura
            invid = 0;
            if (jType == "cdnura")
            {
                if (!string.IsNullOrEmpty(Jsonstr)) Readcdnura(Jsonstr);
            }

            //read Nil
            if (jType == "nil")
            {
                if (!string.IsNullOrEmpty(Jsonstr)) ReadNill(Jsonstr);
            }
            //read Exp
            if (jType == "exp")
            {
                if (!string.IsNullOrEmpty(Jsonstr)) ReadExp(Jsonstr);
            }
            //read Expa
            if (jType == "expa")
            {
               
                if (!string.IsNullOrEmpty(Jsonstr)) ReadExpa(Jsonstr);
            }
            //read AT
            if (jType == "at")
            {
               
                if (!string.IsNullOrEmpty(Jsonstr)) ReadAT(Jsonstr);
            }

            // read ATa
            if (jType == "ata")
            {

                if (!string.IsNullOrEmpty(Jsonstr)) ReadATa(Jsonstr);
            }

            //read ATPD
            if (jType == "atpd")
            {
              
                if (!string.IsNullOrEmpty(Jsonstr)) ReadATpd(Jsonstr);
            }

            // These five section types are read only when Formno is "2".
            if (Formno == "2")
            {

                //read b2bur
                if (jType == "b2bur")
                {
                   
                    if (!string.IsNullOrEmpty(Jsonstr)) ReadB2bur(Jsonstr);
                }
                //read impg
                if (jType == "impg")
                {
        
                    if (!string.IsNullOrEmpty(Jsonstr)) ReadImpg(Jsonstr);
                }

                //read imps
                if (jType == "imps")
                {

                    if (!string.IsNullOrEmpty(Jsonstr)) ReadImps(Jsonstr);
                }
                //read itcrvsl
                if (jType == "itcrvsl")
                {
       
                    if (!string.IsNullOrEmpty(Jsonstr)) ReadItcrvsl(Jsonstr);
                }

                //read hsnsum
                if (jType == "hsnsum")
                {

                    if (!string.IsNullOrEmpty(Jsonstr)) ReadHsnsum(Jsonstr);
                }
            }

            //write to tables

            using (SqlBulkCopy objbulk = new SqlBulkCopy(new Function().GetDatabaseConnection(sSoftwares.SOFT_GST, iAssyear).ConnectionStringWithoutCredentials))
            {
                //b2b
                if (jType == "b2b" || jType == "b2ba" || jType == "b2cl" || jType == "b2cl" || jType == "b2cla" || jType == "exp" || jType == "expa" || jType == "b2bur" || jType == "impg")
                {
                    // One SqlBulkCopy built from a connection string serves every write in this
                    // block; which writes run depends only on jType.
                    objbulk.DestinationTableName = "tbl_gst_invoiceb2b_json";
                    // Timeout is in seconds; it is set only in this block, so for these types it
                    // also covers the item write below, while other types keep the default.
                    objbulk.BulkCopyTimeout = 1000;
                    // Columns are mapped by name, so every DataTable column must exist under the
                    // same name in the destination table.
                    string[] mp = getmap(tblinvoice);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }
                    // Mappings are cleared after each write so one table's mappings are not
                    // applied to the next table written by the same object.
                    objbulk.WriteToServer(tblinvoice);
                    objbulk.ColumnMappings.Clear();
                }

                //b2cs
                if (jType == "b2cs")
                {
                    string[] mp = getmap(tblb2cs);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }
                    objbulk.DestinationTableName = "tbl_gst_invoiceb2cs_json";
                    objbulk.WriteToServer(tblb2cs);
                    objbulk.ColumnMappings.Clear();
                }
                //b2csa
                if (jType == "b2csa")
                {
                    string[] mp = getmap(tblb2csa);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }
                    objbulk.DestinationTableName = "tbl_gst_invoiceb2csa_json";
                    objbulk.WriteToServer(tblb2csa);
                    objbulk.ColumnMappings.Clear();

                }

                if (jType == "txos" || jType == "txosa")
                {
                    string[] mp = getmap(tbltxos);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }
                    objbulk.DestinationTableName = "tbl_gst_invoicetxos_json";
                    objbulk.WriteToServer(tbltxos);
                    objbulk.ColumnMappings.Clear();

                }
                //invoice items
                if (jType == "b2b" || jType == "b2ba" || jType == "b2cl" || jType == "b2cl" || jType == "b2cla" || jType == "exp" || jType == "expa"
                    || jType == "b2bur" || jType == "impg" || jType == "cdn" || jType == "cdnur" || jType == "atpd" || jType == "ata")
                {
                    // No mappings are added for this write and the earlier block cleared its own,
                    // so tblitems columns are matched by position and their order must follow the
                    // destination table. Each listed jType writes items, including cdn, cdnur,
                    // atpd and ata, whose main rows go to other tables.
                    objbulk.DestinationTableName = "tbl_gst_GSTN_inv_Item";
                    objbulk.WriteToServer(tblitems);
                }

                //nilrate
                if (jType == "nil")
                {
                    objbulk.DestinationTableName = "tbl_gst_nil_json";

                    string[] mp = getmap(tblnil);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }


                    objbulk.WriteToServer(tblnil);
                    objbulk.ColumnMappings.Clear();
                }

                // Base and amendment note types all write to the same destination table, as at and
                // ata do below.
                if (jType == "cdn" || jType == "cdna" || jType == "cdnur" || jType == "cdnura")
                {
                    objbulk.DestinationTableName = "tbl_gst_cdnr_json";

                    string[] mp = getmap(tblcdn);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }

                    objbulk.WriteToServer(tblcdn);
                    objbulk.ColumnMappings.Clear();
                }

                if (jType == "at" || jType == "ata")
                {
                    objbulk.DestinationTableName = "tbl_gst_At_json";

                    string[] mp = getmap(tblat);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }

                    objbulk.WriteToServer(tblat);
                    objbulk.ColumnMappings.Clear();
                }

                if (jType == "atpd")
                {
                    objbulk.DestinationTableName = "tbl_gst_Atpd_json";

                    string[] mp = getmap(tblatpd);
                    foreach (string m in mp)
                    {
                        string[] tm = m.Split(',');
                        objbulk.ColumnMappings.Add(tm[0], tm[1]);
                    }

                    objbulk.WriteToServer(tblatpd);
                    objbulk.ColumnMappings.Clear();
                }
                // Written without mappings, so tblhsnsumry columns are matched to the destination
                // by position.
                if (Formno == "2" && jType == "hsnsum")
                {
                    objbulk.DestinationTableName = "tbl_gst_hsnsum_json";
                    objbulk.WriteToServer(tblhsnsumry);
                }
                objbulk.Close();
            }

            // Runs only when supp_type is "in", that is form "2", and only after every bulk write
            // above has finished.
            if (supp_type == "in")
                this.UpdateJsonInvoiceUserMarking();
        }

        /// <summary>
        /// Calls usp_gst_GSTR2A_reset_user_mapping with this instance's Codeno and Period and the
        /// action "reset". Parameter names are passed as one "~"-separated string whose order
        /// matches the value array. Being public, it can also be called on its own.
        /// </summary>
        public void UpdateJsonInvoiceUserMarking()
        {
            var clscon = new dataConnSQL(sSoftwares.SOFT_GST, iAssyear);
            clscon.ExecNonQry("usp_gst_GSTR2A_reset_user_mapping", "@codeno~@period~@action", new object[] { Codeno, Period, "reset" });
        }

        /// <summary>
        /// Builds one "name,name" entry per column, which the callers split on ',' into source and
        /// destination names, so each column maps to the destination column of the same name. For
        /// columns Amount and Rate the result is ["Amount,Amount", "Rate,Rate"]; a column name
        /// holding a comma would split into more than two parts, so names must not contain commas.
        /// </summary>
        private string[] getmap(DataTable tb)
        {
            string[] s = new string[tb.Columns.Count];
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                s[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;
            }
            return s;
        }

    }
        
}
