/*
 * Builds one indented JSON application document from a DataSet of application tables and returns
 * it as a string. GetJsonForEnrollment walks the tables top to bottom with a single
 * JsonTextWriter. WritAddlAddress and writeAuthoSignatory write their repeated parts into that
 * same writer, so each one expects the writer to be where a property or array element may start,
 * and leaves it there after closing what it opened. Uploaded files named in rows are read from a
 * folder under the web application, turned into data URIs by GetDocBase64 and hashed by
 * GetDocumentHash. The folder is resolved through HttpContext.Current, so every call needs an
 * active ASP.NET request.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using EvraNia;

namespace GstReporting
{
    /// <summary>
    /// Holds no fields, so each call depends only on its arguments, the current request and the
    /// files on disk.
    /// </summary>
    public class JsonForEnrollment
    {
        public JsonForEnrollment()
        {
        }

        /// <summary>
        /// Returns the whole document as text. codeno is passed on to the address lookups. ds must
        /// hold a table at index 2 plus each named table read below, because looking up a missing
        /// name returns null and the first use of it throws.
        /// </summary>
        public string GetJsonForEnrollment(string codeno, int assyear, DataSet ds)
        {
            // The writer appends to this builder through a StringWriter. The text is read only
            // after the using block has closed the writer.
            StringBuilder sb = new StringBuilder();

            // The main application row is taken by position, not by name. When that table is empty
            // a detached NewRow stands in. Its columns are all DBNull, so every ToString below
            // gives an empty string and every test such as == "1" is false. The result is a
            // document of blanks rather than an exception.
            DataTable dt = ds.Tables[2];
            DataRow drmain;
            if (dt.Rows.Count == 0)
            {
                drmain = dt.NewRow();
            }
            else
            {
                drmain = dt.Rows[0];
            }

            // The proprietor profile row is used only when ConstituBuss is PRO. An empty propdata
            // table gives a blank detached row, with the same all-empty effect as the main row.
            DataRow drprof;
            if (ds.Tables["propdata"].Rows.Count > 0)
            {
                drprof = ds.Tables["propdata"].Rows[0];
            }
            else
            {
                drprof = ds.Tables["propdata"].NewRow();
            }

            // Each variable feeds one part of the output. tblpr feeds both opdtls and the
            // authorised entries of asgdtls. pmbank and bankdetail are joined on bank id for
            // bkacdtls. tblonlineAct supplies the declaration place and date.
            DataTable dtpr, dtadditionalSignatory, dtpmadd, dtaddr, dtaddradd, dtGoods, dtServices, dtBnkAll,
            dtbankdt, dtonlineAct;
            dtpr = ds.Tables["tblpr"];//promoters details
            dtadditionalSignatory = ds.Tables["tbladditionalSignatory"];//additional signatory
            dtpmadd = ds.Tables["pmadd"];
            dtaddr = ds.Tables["addressDetail"];
            dtaddradd = ds.Tables["addressDetailadd"];//additional address
            dtGoods = ds.Tables["tblgoods"];
            dtServices = ds.Tables["tblservices"];
            dtBnkAll = ds.Tables["pmbank"];
            dtbankdt = ds.Tables["bankdetail"];
            dtonlineAct = ds.Tables["tblonlineAct"];

            // These are shared scratch values for every embedded document. They start empty, so a
            // document whose file is absent is written with empty hash and b64doc strings.
            string docBase64, docHash, filepath;
            docBase64 = docHash = filepath = "";
            // Resolves the upload folder relative to the current request path. HttpContext.Current
            // must be non-null here. Every file name read from a row is appended to this path with
            // a backslash.
            string strPath = HttpContext.Current.Server.MapPath("../RenlarelDMS/uploadedFiles");
            // Creating the folder first lets the File.Exists checks below simply return false when
            // nothing has been uploaded. Documents are then written empty instead of failing.
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            // One writer produces the whole document in order. Json.NET tracks nesting, so each
            // WriteEnd closes the innermost open array or object. Start and End calls must pair
            // exactly, or later sections land inside the wrong parent.
            using (JsonWriter writer = new JsonTextWriter(new StringWriter(sb)))
            {
                writer.Formatting = Formatting.Indented;
                writer.WriteStartObject();
                // rgdtls is the application header. aplty and aplst are fixed literals and pfid
                // comes from the main row. duedt is always JSON null, because WriteValue with
                // DBNull.Value writes null. moddt is the server date at generation time, in
                // day/month/four-digit-year form.
                writer.WritePropertyName("rgdtls");
                writer.WriteStartObject();

                writer.WritePropertyName("aplty");
                writer.WriteValue("APLGS");

                writer.WritePropertyName("aplst");

                writer.WriteValue("DFT");

                writer.WritePropertyName("pfid");
                writer.WriteValue(drmain["GstProvisionalId"].ToString());

                writer.WritePropertyName("duedt");
                writer.WriteValue(System.DBNull.Value);

                writer.WritePropertyName("moddt");
                writer.WriteValue(DateTime.Now.ToString("dd/MM/yyyy"));

                writer.WriteEndObject();

                // bzdtls stays open until after exrgdtls, so exrgdtls is written inside it rather
                // than at the root.
                writer.WritePropertyName("bzdtls");

                writer.WriteStartObject();

                // bzdtlsbz holds the business identity from the main row. cobz_oth is always null,
                // and the nested pan object always has iv set to P.
                writer.WritePropertyName("bzdtlsbz");
                writer.WriteStartObject();
                writer.WritePropertyName("lgnmbzpan");
                writer.WriteValue(drmain["LegalNamePAN"].ToString());
                writer.WritePropertyName("lgnmbzst");
                writer.WriteValue(drmain["LegalName"].ToString());
                writer.WritePropertyName("stcd");
                writer.WriteValue(drmain["RegStateCode"].ToString());
                writer.WritePropertyName("trdnm");
                writer.WriteValue(drmain["TradeName"].ToString());
                writer.WritePropertyName("cobz");
                writer.WriteValue(drmain["ConstituBuss"].ToString());
                writer.WritePropertyName("cobz_oth");
                writer.WriteValue(System.DBNull.Value);
                writer.WritePropertyName("pan");
                writer.WriteStartObject();
                writer.WritePropertyName("num");
                writer.WriteValue(drmain["BusPAN"].ToString());
                writer.WritePropertyName("iv");
                writer.WriteValue("P");
                writer.WriteEndObject();

                // sj takes its two jurisdiction values from the main row. cj below is written with
                // all three members null whatever the input.
                writer.WritePropertyName("sj");
                writer.WriteStartObject();
                writer.WritePropertyName("stjd");

                writer.WriteValue(drmain["RegWardSectorCircle"].ToString());
                writer.WritePropertyName("stjdno");
                writer.WriteValue(drmain["RegSectorWard"].ToString());
                writer.WriteEndObject();

                writer.WritePropertyName("cj");
                writer.WriteStartObject();
                writer.WritePropertyName("comrtcd");
                writer.WriteValue(System.DBNull.Value);
                writer.WritePropertyName("divsncd");
                writer.WriteValue(System.DBNull.Value);
                writer.WritePropertyName("rangecd");
                writer.WriteValue(System.DBNull.Value);
                writer.WriteEndObject();

                // This dcupdtls holds exactly one proof-of-constitution document. ct depends on
                // whether the stored name contains pdf in any case: a name ending .PDF gives
                // application/pdf. Any other name, including an empty one, gives
                // application/image.
                writer.WritePropertyName("dcupdtls");
                writer.WriteStartArray();
                writer.WriteStartObject();
                writer.WritePropertyName("ct");
                if (drmain["ProofConstDocsName"].ToString().ToLower().Contains("pdf"))
                {
                    writer.WriteValue("application/pdf");
                }
                else
                {
                    writer.WriteValue("application/image");
                }

                // ty is PARD only when ConstituBuss is exactly PAR. Every other constitution code,
                // blank included, is written as REGC.
                writer.WritePropertyName("ty");
                if (drmain["ConstituBuss"].ToString() == "PAR")
                {
                    writer.WriteValue("PARD");
                }
                else
                {
                    writer.WriteValue("REGC");
                }

                // The row's file name is joined to the upload folder. A blank name or an absent
                // file leaves docBase64 and docHash empty. The entry is still written, just
                // without content.
                filepath = strPath + "\\" + drmain["ProofConstDocsName"].ToString();

                if ((drmain["ProofConstDocsName"].ToString().Trim()) != "" && File.Exists(filepath))
                {
                    docBase64 = GetDocBase64(filepath);
                    docHash = GetDocumentHash(docBase64);
                }

                writer.WritePropertyName("hash");
                writer.WriteValue(docHash);
                writer.WritePropertyName("b64doc");
                writer.WriteValue(docBase64);
                writer.WriteEndObject();
                // WriteEnd closes the dcupdtls array and the next call closes bzdtlsbz. The writer
                // is then back inside bzdtls.
                writer.WriteEnd();
                writer.WriteEndObject();

                // exrgdtls lists earlier registrations. Each block below adds one object only when
                // its flag column is the text 1, in a fixed order: svat, cst, svtax, cin, llp, ce,
                // iec, et, ent, hlt, mnt. With IsCstReg and IsIecReg set to 1 and the rest 0, the
                // array holds a cst entry and then an iec entry. With no flag set it is an empty
                // array.
                writer.WritePropertyName("exrgdtls");
                writer.WriteStartArray();

                if (drmain["IsStateVatReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("svat");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["StateVatRegDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    // A blank date writes null. A non-blank value goes through Convert.ToDateTime,
                    // so text that cannot be parsed as a date throws and aborts the whole
                    // document. The other nine registration blocks follow the same rule.
                    if (!String.IsNullOrEmpty(drmain["StateVatRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["StateVatRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                // Same shape as the state VAT block: the flag, the detail text as id, then a
                // nullable date, each read from the CST columns.
                if (drmain["IsCstReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("cst");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["CstRegDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["CstRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["CstRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                if (drmain["IsServiceTax"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("svtax");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["ServiceTaxRegDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["ServiceTaxRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["ServiceTaxRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                if (drmain["IsCinReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("cin");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["CinregDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["CinRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["CinRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                if (drmain["IsLLPReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("llp");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["LLPregDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["LLPRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["LLPRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                // ce reads the CentralExcise columns and mnt, further down, reads IsExciseReg,
                // ExciseDetail and ExciseDate. They are separate flags, so both entries can appear
                // in one document.
                if (drmain["IsCentralExcise"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("ce");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["CentralExciseRegDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["CentralExciseRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["CentralExciseRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                if (drmain["IsIecReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("iec");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["IecregDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["IecregDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["IecregDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                if (drmain["IsEntryTaxReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("et");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["EntryTaxregDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["EntryTaxRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["EntryTaxRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                // et uses the EntryTax columns and ent uses the ETax columns. Each has its own
                // flag, so either, both or neither may be written.
                if (drmain["IsETaxReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("ent");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["ETaxregDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["ETaxRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["ETaxRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                if (drmain["IsHotelReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("hlt");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["HotelregDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["HotelRegDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["HotelRegDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                if (drmain["IsExciseReg"].ToString() == "1")
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ty");
                    writer.WriteValue("mnt");
                    writer.WritePropertyName("id");
                    writer.WriteValue(drmain["ExciseDetail"].ToString());
                    writer.WritePropertyName("dtreg");
                    if (!String.IsNullOrEmpty(drmain["ExciseDate"].ToString()))
                    {
                        writer.WriteValue(Convert.ToDateTime(drmain["ExciseDate"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WriteEndObject();
                }

                // Closes exrgdtls and then bzdtls. opdtls and everything after it are written at
                // the root.
                writer.WriteEnd();
                writer.WriteEndObject();

                // icnt numbers the opdtls entries from 1. A proprietor, when present, takes id 1.
                // With ConstituBuss PRO and two promoter rows the ids are 1, 2 and 3; without PRO
                // the same promoters get 1 and 2.
                int icnt = 0;
                writer.WritePropertyName("opdtls");
                writer.WriteStartArray();
                // Only a proprietorship writes a proprietor entry, taken from the propdata row.
                // Its fields use propdata column names, which differ from the tblpr names used for
                // promoters below.
                if (drmain["ConstituBuss"].ToString() == "PRO")
                {
                    icnt = 1;
                    writer.WriteStartObject();

                    writer.WritePropertyName("id");
                    writer.WriteValue(System.Convert.ToString(icnt));
                    writer.WritePropertyName("fn");
                    writer.WriteValue(drprof["FirstName"].ToString());
                    writer.WritePropertyName("mn");
                    writer.WriteValue(drprof["MidName"].ToString());
                    writer.WritePropertyName("ln");
                    writer.WriteValue(drprof["LastName"].ToString());
                    writer.WritePropertyName("fhfn");
                    writer.WriteValue(drprof["ffrname"].ToString());
                    writer.WritePropertyName("fhmn");
                    writer.WriteValue(drprof["fmdname"].ToString());
                    writer.WritePropertyName("fhln");
                    writer.WriteValue(drprof["fltname"].ToString());
                    // A blank birth date writes an empty string here. The promoter loop writes
                    // null for the same case.
                    writer.WritePropertyName("dob");
                    if (drprof["birth"].ToString() != "")
                    {
                        writer.WriteValue(Convert.ToDateTime(drprof["birth"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue("");
                    }
                    writer.WritePropertyName("mbno");
                    writer.WriteValue(drprof["mobile"].ToString());
                    writer.WritePropertyName("em");
                    writer.WriteValue(drprof["email"].ToString());
                    // Gender maps X to OTH and passes any other stored value through unchanged, so
                    // the column must already hold the output code.
                    writer.WritePropertyName("gd");
                    if (drprof["sex"].ToString() == "X")
                    {
                        writer.WriteValue("OTH");
                    }
                    else
                    {
                        writer.WriteValue(drprof["sex"].ToString());
                    }

                    writer.WritePropertyName("tlpStd");
                    // tlpStd is always null for the proprietor; only the phone number comes from
                    // the row.
                    writer.WriteValue(System.DBNull.Value);
                    writer.WritePropertyName("tlphno");
                    writer.WriteValue(drprof["Phone"].ToString());
                    writer.WritePropertyName("dg");
                    writer.WriteValue("Proprieter");
                    // isasg is N only when PropAuthorised is exactly N; blank or any other value
                    // gives Y. The same test later decides whether the proprietor also appears in
                    // asgdtls and in the declaration, so the three places agree.
                    writer.WritePropertyName("isasg");
                    if (drmain["PropAuthorised"].ToString() == "N")
                    {
                        writer.WriteValue("N");
                    }
                    else
                    {
                        writer.WriteValue("Y");
                    }

                    // The proprietor has no DIN, so num is null. Only the pan object below carries
                    // a number from the row.
                    writer.WritePropertyName("din");
                    writer.WriteStartObject();
                    writer.WritePropertyName("num");
                    writer.WriteValue(System.DBNull.Value);
                    writer.WritePropertyName("iv");
                    writer.WriteValue("P");
                    writer.WriteEndObject();

                    writer.WritePropertyName("pan");
                    writer.WriteStartObject();
                    writer.WritePropertyName("num");
                    writer.WriteValue(drprof["paccno"].ToString());
                    writer.WritePropertyName("iv");
                    writer.WriteValue("P");
                    writer.WritePropertyName("cinass");
                    writer.WriteValue("P");
                    writer.WriteEndObject();

                    // Citizenship is N only when rstatu is exactly N. Anything else, blank
                    // included, is written as Y.
                    writer.WritePropertyName("iscitind");
                    if (drprof["rstatu"].ToString() == "N")
                    {
                        writer.WriteValue("N");
                    }
                    else
                    {
                        writer.WriteValue("Y");
                    }
                    writer.WritePropertyName("ppno");
                    writer.WriteValue(drprof["passportno"].ToString());
                    writer.WritePropertyName("uid");
                    writer.WriteStartObject();
                    writer.WritePropertyName("num");
                    writer.WriteValue(drprof["AadharNo"].ToString());
                    // isdecl is Y exactly when the Aadhaar column holds non-whitespace text, so a
                    // value made only of spaces gives N.
                    writer.WritePropertyName("isdecl");
                    if ((drprof["AadharNo"].ToString()).Trim() != "")
                    {
                        writer.WriteValue("Y");
                    }
                    else
                    {
                        writer.WriteValue("N");
                    }
                    writer.WritePropertyName("iv");
                    writer.WriteValue("P");
                    writer.WriteEndObject();

                    // rsad maps propdata address columns onto the output keys: flatno goes to bno
                    // and houseno goes to flno.
                    writer.WritePropertyName("rsad");
                    writer.WriteStartObject();
                    writer.WritePropertyName("bno");
                    writer.WriteValue(drprof["flatno"].ToString());
                    writer.WritePropertyName("flno");
                    writer.WriteValue(drprof["houseno"].ToString());
                    writer.WritePropertyName("bnm");
                    writer.WriteValue(drprof["BuildingNo"].ToString());
                    writer.WritePropertyName("st");
                    writer.WriteValue(drprof["street"].ToString());
                    writer.WritePropertyName("loc");
                    writer.WriteValue(drprof["area"].ToString());
                    writer.WritePropertyName("stcd");
                    writer.WriteValue(drprof["state"].ToString());
                    writer.WritePropertyName("dst");
                    writer.WriteValue(drprof["city"].ToString());
                    writer.WritePropertyName("pncd");
                    writer.WriteValue(drprof["pin"].ToString());
                    writer.WriteEndObject();

                    writer.WritePropertyName("dcupdtls");
                    writer.WriteStartArray();
                    writer.WriteStartObject();
                    writer.WritePropertyName("ct");
                    writer.WriteValue("application/image");
                    writer.WritePropertyName("ty");
                    writer.WriteValue("PHOT");
                    // docBase64 and docHash are cleared before each photo. Without this, an absent
                    // file would repeat the previous document's data instead of writing empty
                    // strings.
                    filepath = strPath + "\\" + drprof["propImage"].ToString();
                    docBase64 = docHash = "";
                    if (drprof["propImage"].ToString().Trim() != "" && File.Exists(filepath))
                    {
                        docBase64 = GetDocBase64(filepath);
                        docHash = GetDocumentHash(docBase64);
                    }
                    writer.WritePropertyName("hash");
                    writer.WriteValue(docHash);
                    writer.WritePropertyName("b64doc");
                    writer.WriteValue(docBase64);
                    writer.WriteEndObject();
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }

                // Writes one opdtls entry per promoter row, in table order, whatever its
                // authorised flag. Authorised promoters are listed a second time in asgdtls.
                for (int i = 0; i < dtpr.Rows.Count; i++)
                {
                    icnt++;
                    writer.WriteStartObject();

                    writer.WritePropertyName("id");
                    writer.WriteValue(System.Convert.ToString(icnt));
                    writer.WritePropertyName("fn");
                    writer.WriteValue(dtpr.Rows[i]["prFName"].ToString());
                    writer.WritePropertyName("mn");
                    writer.WriteValue(dtpr.Rows[i]["prMName"].ToString());
                    writer.WritePropertyName("ln");
                    writer.WriteValue(dtpr.Rows[i]["prLName"].ToString());
                    writer.WritePropertyName("fhfn");
                    writer.WriteValue(dtpr.Rows[i]["prFFName"].ToString());
                    writer.WritePropertyName("fhmn");
                    writer.WriteValue(dtpr.Rows[i]["prFMName"].ToString());
                    writer.WritePropertyName("fhln");
                    writer.WriteValue(dtpr.Rows[i]["prFLName"].ToString());
                    writer.WritePropertyName("dob");
                    // A blank dob becomes null; a value that Convert.ToDateTime cannot parse
                    // throws.
                    if (dtpr.Rows[i]["prDob"].ToString() != "")
                    {
                        writer.WriteValue(Convert.ToDateTime(dtpr.Rows[i]["prDob"]).ToString("dd/MM/yyyy"));
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                    writer.WritePropertyName("mbno");
                    writer.WriteValue(dtpr.Rows[i]["prMobile"].ToString());
                    writer.WritePropertyName("em");
                    writer.WriteValue(dtpr.Rows[i]["prEmail"].ToString());
                    writer.WritePropertyName("gd");
                    // prGender is a numeric code: 3 gives OTH and 2 gives F. A 1, a blank or any
                    // other value falls through to M.
                    if (dtpr.Rows[i]["prGender"].ToString() == "3")
                    {
                        writer.WriteValue("OTH");
                    }
                    else if (dtpr.Rows[i]["prGender"].ToString() == "2")
                    {
                        writer.WriteValue("F");
                    }
                    else
                    {
                        writer.WriteValue("M");
                    }
                    writer.WritePropertyName("tlpStd");
                    writer.WriteValue(dtpr.Rows[i]["prStd"].ToString());
                    writer.WritePropertyName("tlphno");
                    writer.WriteValue(dtpr.Rows[i]["prPhone"].ToString());
                    writer.WritePropertyName("dg");
                    writer.WriteValue(dtpr.Rows[i]["PRdesign"].ToString());
                    writer.WritePropertyName("isasg");
                    // isasg is Y only when prAuthorised is exactly 1. This matches the
                    // prAuthorised=1 filter used later for asgdtls and the declaration.
                    if (dtpr.Rows[i]["prAuthorised"].ToString() == "1")
                    {
                        writer.WriteValue("Y");
                    }
                    else
                    {
                        writer.WriteValue("N");
                    }

                    writer.WritePropertyName("din");
                    writer.WriteStartObject();
                    writer.WritePropertyName("num");
                    writer.WriteValue(dtpr.Rows[i]["prDin"].ToString());
                    writer.WritePropertyName("iv");
                    writer.WriteValue("P");
                    writer.WriteEndObject();

                    writer.WritePropertyName("pan");
                    writer.WriteStartObject();
                    writer.WritePropertyName("num");
                    writer.WriteValue(dtpr.Rows[i]["PRPAN"].ToString());
                    writer.WritePropertyName("iv");
                    writer.WriteValue("P");
                    writer.WritePropertyName("cinass");
                    writer.WriteValue("P");
                    writer.WriteEndObject();

                    writer.WritePropertyName("iscitind");
                    // prCitizen is passed through as stored, unlike the proprietor's rstatu, which
                    // is mapped to Y or N.
                    writer.WriteValue(dtpr.Rows[i]["prCitizen"].ToString());
                    writer.WritePropertyName("ppno");
                    writer.WriteValue(dtpr.Rows[i]["prpassport"].ToString());
                    writer.WritePropertyName("uid");
                    writer.WriteStartObject();
                    writer.WritePropertyName("num");
                    writer.WriteValue(dtpr.Rows[i]["prAadhar"].ToString());
                    writer.WritePropertyName("isdecl");
                    if ((dtpr.Rows[i]["prAadhar"].ToString()).Trim() != "")
                    {
                        writer.WriteValue("Y");
                    }
                    else
                    {
                        writer.WriteValue("N");
                    }

                    writer.WritePropertyName("iv");
                    writer.WriteValue("P");
                    writer.WriteEndObject();

                    writer.WritePropertyName("rsad");
                    writer.WriteStartObject();
                    writer.WritePropertyName("bno");
                    // The promoter address uses tblpr's own columns: PRAdd fills bno and prFloor
                    // fills flno.
                    writer.WriteValue(dtpr.Rows[i]["PRAdd"].ToString());
                    writer.WritePropertyName("flno");
                    writer.WriteValue(dtpr.Rows[i]["prFloor"].ToString());
                    writer.WritePropertyName("bnm");
                    writer.WriteValue(dtpr.Rows[i]["prBuldName"].ToString());
                    writer.WritePropertyName("st");
                    writer.WriteValue(dtpr.Rows[i]["prRoad"].ToString());
                    writer.WritePropertyName("loc");
                    writer.WriteValue(dtpr.Rows[i]["prArea"].ToString());
                    writer.WritePropertyName("stcd");
                    writer.WriteValue(dtpr.Rows[i]["PRState"].ToString());
                    writer.WritePropertyName("dst");
                    writer.WriteValue(dtpr.Rows[i]["PRcity"].ToString());
                    writer.WritePropertyName("pncd");
                    writer.WriteValue(dtpr.Rows[i]["PRpin"].ToString());
                    writer.WriteEndObject();

                    writer.WritePropertyName("dcupdtls");
                    writer.WriteStartArray();
                    writer.WriteStartObject();
                    writer.WritePropertyName("ct");
                    writer.WriteValue("application/image");
                    writer.WritePropertyName("ty");
                    writer.WriteValue("PHOT");
                    // This promoter's photo follows the same empty-when-absent rule as the
                    // proprietor photo; the scratch values are cleared first for the same reason.
                    filepath = strPath + "\\" + dtpr.Rows[i]["photoDocName"].ToString();
                    docBase64 = docHash = "";
                    if (dtpr.Rows[i]["photoDocName"].ToString().Trim() != "" && File.Exists(filepath))
                    {
                        docBase64 = GetDocBase64(filepath);
                        docHash = GetDocumentHash(docBase64);
                    }
                    writer.WritePropertyName("hash");
                    writer.WriteValue(docHash);
                    writer.WritePropertyName("b64doc");
                    writer.WriteValue(docBase64);
                    writer.WriteEndObject();
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
                // Closes the opdtls array.
                writer.WriteEnd();

                //Authorised signatory details
                writer.WritePropertyName("asgdtls");
                writer.WriteStartArray();
                // asgdtls numbering restarts at 1 and runs across three sources in order. First
                // comes the proprietor if authorised, then promoters with prAuthorised=1, then
                // every additional signatory. A PRO business with one authorised promoter and two
                // additional signatories gets ids 1, 2, 3 and 4.
                icnt = 0;
                if (drmain["ConstituBuss"].ToString() == "PRO" && drmain["PropAuthorised"].ToString() != "N")
                {
                    icnt = 1;
                    // RowType 0 makes writeAuthoSignatory read propdata column names; 1 reads
                    // tblpr names and 2 reads tbladditionalSignatory names.
                    writeAuthoSignatory(writer, drprof, icnt, 0);
                }

                // Select applies a DataTable filter expression and returns the matching rows; an
                // empty result skips the loop.
                DataRow[] drPrAuthrize = dtpr.Select("prAuthorised=1");
                for (int i = 0; i < drPrAuthrize.Length; i++)
                {
                    icnt++;
                    writeAuthoSignatory(writer, drPrAuthrize[i], icnt, 1);
                }

                // Additional signatories are added without any check, because they have no
                // authorised flag to test.
                for (int i = 0; i < dtadditionalSignatory.Rows.Count; i++)
                {
                    icnt++;
                    writeAuthoSignatory(writer, dtadditionalSignatory.Rows[i], icnt, 2);
                }
                writer.WriteEnd();

                // ppbzdtls describes the principal place of business. It is built from row 0 of
                // addressDetail and the address row fetched for it.
                writer.WritePropertyName("ppbzdtls");
                writer.WriteStartObject();

                // This reads row 0 of addressDetail only when there is one, as the psnt and ntbz
                // code below does. If addressDetail is empty, no client address is looked up.
                DataRow drClient = dtaddr.Rows.Count > 0 ? (new Coffice()).GetClientDetailAddressDro("Address", codeno, Convert.ToInt32(dtaddr.Rows[0]["AddressId"]), Convert.ToInt32(dtaddr.Rows[0]["AddressType"])) : null;
                writer.WritePropertyName("add");
                writer.WriteStartObject();
                // With no address row the add object is written with no members rather than left
                // out.
                if (drClient != null)
                {
                    writer.WritePropertyName("bno");
                    writer.WriteValue(drClient["flatno"].ToString());

                    writer.WritePropertyName("flno");
                    writer.WriteValue(drClient["hno"].ToString());

                    writer.WritePropertyName("bnm");
                    writer.WriteValue(drClient["bunm"].ToString());

                    writer.WritePropertyName("st");
                    writer.WriteValue(drClient["street"].ToString());

                    writer.WritePropertyName("loc");
                    writer.WriteValue(drClient["area"].ToString());

                    writer.WritePropertyName("stcd");
                    writer.WriteValue(drClient["state"].ToString());

                    writer.WritePropertyName("dst");
                    writer.WriteValue(drClient["city"].ToString());

                    writer.WritePropertyName("pncd");
                    writer.WriteValue(drClient["pin"].ToString());
                }
                writer.WriteEndObject();

                // hasaddl matches whether adbzdtls is written after this object, since both depend
                // on dtaddradd having rows.
                writer.WritePropertyName("hasaddl");

                if (dtaddradd.Rows.Count > 0)
                {
                    writer.WriteValue("Y");
                }
                else
                {
                    writer.WriteValue("N");
                }

                // contdtls fills both fxStd and tlpStd from the same STD value.
                writer.WritePropertyName("contdtls");
                writer.WriteStartObject();
                if (drClient != null)
                {
                    writer.WritePropertyName("em");
                    writer.WriteValue(drClient["mailid1"].ToString());
                    writer.WritePropertyName("mbno");
                    writer.WriteValue(drClient["mobile"].ToString());
                    writer.WritePropertyName("fxno");
                    writer.WriteValue(drClient["fax"].ToString());
                    writer.WritePropertyName("fxStd");
                    writer.WriteValue(drClient["STD"].ToString());
                    writer.WritePropertyName("tlpStd");
                    writer.WriteValue(drClient["STD"].ToString());
                    writer.WritePropertyName("tlphno");
                    writer.WriteValue(drClient["phone1"].ToString());
                }
                writer.WriteEndObject();



                // psnt maps NaturePremises codes 1 to 5 onto OWN, LES, REN, CON and SHA. A blank
                // value, or no addressDetail row, writes null. A non-blank value outside 1 to 5
                // leaves strduration empty and writes an empty string.
                writer.WritePropertyName("psnt");
                string strduration = "";
                if (dtaddr.Rows.Count > 0)
                {
                    if (dtaddr.Rows[0]["NaturePremises"].ToString() != "")
                    {
                        switch (dtaddr.Rows[0]["NaturePremises"].ToString())
                        {
                            case "1": strduration = "OWN"; break;
                            case "2": strduration = "LES"; break;
                            case "3": strduration = "REN"; break;
                            case "4": strduration = "CON"; break;
                            case "5": strduration = "SHA"; break;
                        }
                        writer.WriteValue(strduration);
                    }
                    else
                    {
                        writer.WriteValue(System.DBNull.Value);
                    }
                }
                else
                {
                    writer.WriteValue(System.DBNull.Value);
                }

                // ntbz turns a string of Y/N flags into a list of codes. The text is padded with N
                // to 15 characters so positions 0 to 13 can always be read. For example, YNY
                // becomes YNYNNNNNNNNNNNN and yields FMF then RBU.
                writer.WritePropertyName("ntbz");
                writer.WriteStartArray();
                if (dtaddr.Rows.Count > 0)
                {
                    if (dtaddr.Rows[0]["NatureBusActivity"].ToString() != "")
                    {
                        strduration = (dtaddr.Rows[0]["NatureBusActivity"].ToString()).PadRight(15, 'N');
                    }
                    else
                    {
                        // When NatureBusActivity is blank, strduration still holds the psnt result
                        // from above, such as OWN, and is padded from that. None of the five psnt
                        // codes contains Y, so the array ends up empty, just as for all N.
                        strduration = strduration.PadRight(15, 'N');
                    }
                }
                else
                {
                    strduration = strduration.PadRight(15, 'N');
                }
                // Each position is tested on its own, so several codes can appear, always in this
                // order. Only an uppercase Y counts, so a lowercase y is ignored. PadRight never
                // shortens text, and characters from position 14 on are never read.
                if (strduration.Substring(0, 1) == "Y")
                {
                    writer.WriteValue("FMF");
                }
                if (strduration.Substring(1, 1) == "Y")
                {
                    writer.WriteValue("WBU");
                }
                if (strduration.Substring(2, 1) == "Y")
                {
                    writer.WriteValue("RBU");
                }
                if (strduration.Substring(3, 1) == "Y")
                {
                    writer.WriteValue("WHD");
                }
                if (strduration.Substring(4, 1) == "Y")
                {
                    writer.WriteValue("BWH");
                }
                if (strduration.Substring(5, 1) == "Y")
                {
                    writer.WriteValue("SPR");
                }
                if (strduration.Substring(6, 1) == "Y")
                {
                    writer.WriteValue("OSO");
                }
                if (strduration.Substring(7, 1) == "Y")
                {
                    writer.WriteValue("LBU");
                }
                if (strduration.Substring(8, 1) == "Y")
                {
                    writer.WriteValue("SRE");
                }
                if (strduration.Substring(9, 1) == "Y")
                {
                    writer.WriteValue("ESE");
                }
                if (strduration.Substring(10, 1) == "Y")
                {
                    writer.WriteValue("SEZ");
                }
                if (strduration.Substring(11, 1) == "Y")
                {
                    writer.WriteValue("ISD");
                }
                if (strduration.Substring(12, 1) == "Y")
                {
                    writer.WriteValue("WCO");
                }
                if (strduration.Substring(13, 1) == "Y")
                {
                    writer.WriteValue("OTH");
                }
                writer.WriteEnd();

                // ntbz_oth is always null.
                writer.WritePropertyName("ntbz_oth");
                writer.WriteValue(System.DBNull.Value);
                writer.WritePropertyName("dcupdtls");
                // The address proof's name and type come from row 0 of addressDetail when it has
                // them. Otherwise both stay empty, and an entry with empty ty, hash and b64doc is
                // still written.
                string document, docType;
                document = docType = "";

                if (dtaddr.Rows.Count > 0 && dtaddr.Rows[0]["DocName"].ToString() != "")
                {
                    document = dtaddr.Rows[0]["DocName"].ToString();
                }
                if (dtaddr.Rows.Count > 0 && dtaddr.Rows[0]["DocumentType"].ToString() != "")
                {
                    docType = dtaddr.Rows[0]["DocumentType"].ToString();
                }

                filepath = strPath + "\\" + document;
                docBase64 = docHash = "";

                if (document.Trim() != "" && File.Exists(filepath))
                {
                    docBase64 = GetDocBase64(filepath);
                    docHash = GetDocumentHash(docBase64);
                }

                writer.WriteStartArray();
                writer.WriteStartObject();
                writer.WritePropertyName("ct");
                // This ct test looks for .pdf with the dot, while the business document above
                // looks for pdf alone. GetDocBase64 makes its own pdf test on the full path to
                // pick the data URI prefix.
                if (document.ToLower().Contains(".pdf"))
                {
                    writer.WriteValue("application/pdf");
                }
                else
                {
                    writer.WriteValue("application/image");
                }
                writer.WritePropertyName("ty");
                writer.WriteValue(docType);
                writer.WritePropertyName("hash");
                writer.WriteValue(docHash);
                writer.WritePropertyName("b64doc");
                writer.WriteValue(docBase64);
                writer.WriteEndObject();
                writer.WriteEnd();
                // Closes ppbzdtls, returning the writer to the root object.
                writer.WriteEndObject();

                //Addtional Address

                if (dtaddradd.Rows.Count > 0)
                {
                    // Writes adbzdtls at the root, between ppbzdtls and gdssvcdtls. With no
                    // additional addresses the property is absent rather than an empty array.
                    WritAddlAddress(codeno, writer, dtpmadd, dtaddradd);
                }

                // gdssvcdtls holds two arrays, goods then services. Each has one object per row in
                // table order and is empty when its table has no rows.
                writer.WritePropertyName("gdssvcdtls");
                writer.WriteStartObject();

                writer.WritePropertyName("bzgddtls");
                writer.WriteStartArray();
                for (int v = 0; v < dtGoods.Rows.Count; v++)
                {
                    writer.WriteStartObject();

                    writer.WritePropertyName("hsncd");
                    writer.WriteValue(dtGoods.Rows[v]["HSNChapterCode"].ToString());

                    writer.WritePropertyName("gdes");
                    writer.WriteValue(dtGoods.Rows[v]["ChapterDesc"].ToString());

                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WritePropertyName("bzsdtls");
                writer.WriteStartArray();
                // Services fill saccd from HSNCode and sdes from DescGoods.
                for (int v = 0; v < dtServices.Rows.Count; v++)
                {
                    writer.WriteStartObject();

                    writer.WritePropertyName("saccd");
                    writer.WriteValue(dtServices.Rows[v]["HSNCode"].ToString());

                    writer.WritePropertyName("sdes");
                    writer.WriteValue(dtServices.Rows[v]["DescGoods"].ToString());

                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WriteEndObject();

                // bkacdtls pairs each bankdetail row with the pmbank rows of the same bank id.
                // Only the first match is used. A bankdetail row with no match is skipped without
                // using up an id, so three rows where the second has no match give ids 1 and 2.
                writer.WritePropertyName("bkacdtls");
                writer.WriteStartArray();

                DataRow[] foundRows;
                int k = 0;
                for (int i = 0; i < dtbankdt.Rows.Count; i++)
                {
                    // The id is concatenated into a filter expression, so Bankid must be text that
                    // forms a valid comparison, such as a number. A blank value gives the bare
                    // expression bankid= and Select throws.
                    foundRows = dtBnkAll.Select("bankid=" + dtbankdt.Rows[i]["Bankid"].ToString());
                    if (foundRows.Length != 0)
                    {
                        k++;
                        writer.WriteStartObject();
                        writer.WritePropertyName("id");
                        writer.WriteValue(Convert.ToString(k));
                        writer.WritePropertyName("ispacc");

                        // ispacc and iacv are the same fixed literals for every account.
                        writer.WriteValue("Y");
                        writer.WritePropertyName("acno");
                        writer.WriteValue(foundRows[0]["bankno"].ToString());
                        writer.WritePropertyName("iacv");
                        writer.WriteValue("P");
                        writer.WritePropertyName("acty");
                        // Account type compares the lowercased banktype. current or current
                        // account gives C; saving or savings gives S. Anything else, blank
                        // included, gives CC.
                        if (foundRows[0]["banktype"].ToString().ToLower() == "current" ||
                            foundRows[0]["banktype"].ToString().ToLower() == "current account")
                        {
                            writer.WriteValue("C");
                        }
                        else if (foundRows[0]["banktype"].ToString().ToLower() == "saving" || foundRows[0]["banktype"].ToString().ToLower() == "savings")
                        {
                            writer.WriteValue("S");
                        }
                        else
                        {
                            writer.WriteValue("CC");
                        }

                        // ifsc, bank name and branch address all come from the first matching
                        // pmbank row.
                        writer.WritePropertyName("ifsc");
                        writer.WriteValue(foundRows[0]["IFSCCode"].ToString());
                        writer.WritePropertyName("bknm");
                        writer.WriteValue(foundRows[0]["bank"].ToString());
                        writer.WritePropertyName("brad");
                        writer.WriteValue(foundRows[0]["bankad"].ToString());
                        writer.WritePropertyName("pncd");
                        // pncd and stcd are written as the same fixed literals for every account;
                        // no row column is read for them.
                        writer.WriteValue("560100");
                        writer.WritePropertyName("stcd");
                        writer.WriteValue("29");

                        writer.WritePropertyName("dcupdtls");


                        // The account's supporting document comes from the bankdetail row, not
                        // from pmbank. supportDocs equal to 1 gives ty BANS; any other value,
                        // blank included, gives PASB.
                        string docName, bankType;
                        docName = "";
                        bankType = "";
                        if (dtbankdt.Rows[i]["BankDocPath"].ToString() != "")
                        {
                            docName = dtbankdt.Rows[i]["BankDocPath"].ToString();
                        }
                        if (dtbankdt.Rows[i]["supportDocs"].ToString() != "")
                        {
                            bankType = dtbankdt.Rows[i]["supportDocs"].ToString();
                        }

                        filepath = strPath + "\\" + docName;
                        // Cleared per account so that an absent file for one account does not
                        // carry the previous account's document.
                        docBase64 = docHash = "";

                        if (docName.Trim() != "" && File.Exists(filepath))
                        {
                            docBase64 = GetDocBase64(filepath);
                            docHash = GetDocumentHash(docBase64);
                        }

                        // Each account gets exactly one document entry, even when no file exists.
                        writer.WriteStartArray();
                        writer.WriteStartObject();
                        writer.WritePropertyName("ct");
                        if (docName.ToLower().Contains(".pdf"))
                        {
                            writer.WriteValue("application/pdf");
                        }
                        else
                        {
                            writer.WriteValue("application/image");
                        }
                        writer.WritePropertyName("ty");
                        if (bankType == "1")
                        {
                            writer.WriteValue("BANS");
                        }
                        else
                        {
                            writer.WriteValue("PASB");
                        }
                        writer.WritePropertyName("hash");
                        writer.WriteValue(docHash);
                        writer.WritePropertyName("b64doc");
                        writer.WriteValue(docBase64);
                        writer.WriteEndObject();
                        writer.WriteEnd();

                        writer.WriteEndObject();
                    }
                }
                // Closes bkacdtls.
                writer.WriteEnd();

                //decl details

                writer.WritePropertyName("decdtls");

                // decdtls names one declaring signatory, picked in priority order. The authorised
                // proprietor comes first, then the first promoter with prAuthorised=1, then the
                // first additional signatory. If none applies, name and designation stay empty.
                string strname, strdesg;
                strname = strdesg = "";
                DataRow[] drPrAuthrized = dtpr.Select("prAuthorised=1");
                if (drmain["ConstituBuss"].ToString() == "PRO" && drmain["PropAuthorised"].ToString() != "N")
                {
                    // Name parts are joined with single spaces even when one is empty, so a blank
                    // middle name puts two spaces between first and last name.
                    strname = drprof["FirstName"].ToString() + " " + drprof["MidName"].ToString() + " " + drprof["LastName"].ToString();
                    strdesg = "Proprieter";
                }
                else if (dtpr.Select("prAuthorised=1").Length != 0)
                {
                    // Uses the first authorised promoter in table order; this branch runs only
                    // when the proprietor is not authorised.
                    strname = drPrAuthrized[0]["prFName"].ToString() + " " + drPrAuthrized[0]["prMName"].ToString() + " " + drPrAuthrized[0]["prLName"].ToString();
                    strdesg = drPrAuthrized[0]["PRdesign"].ToString();
                }
                else if (dtadditionalSignatory.Rows.Count > 0)//for addtional signatory
                {
                    // Reached only when neither the proprietor nor any promoter is authorised;
                    // reads the additional-signatory column names.
                    strname = dtadditionalSignatory.Rows[0]["FirstName"].ToString() + " " + dtadditionalSignatory.Rows[0]["MiddleName"].ToString() + " " + dtadditionalSignatory.Rows[0]["LastName"].ToString();
                    strdesg = dtadditionalSignatory.Rows[0]["Designation"].ToString();
                }
                writer.WriteStartObject();

                writer.WritePropertyName("as");
                writer.WriteValue(strname);
                writer.WritePropertyName("dg");
                writer.WriteValue(strdesg);

                // tblonlineAct must have at least one row, since row 0 is read without a count
                // check and an empty table throws here. A blank ReturnPlace writes an empty
                // string.
                if (dtonlineAct.Rows[0]["ReturnPlace"].ToString() == "")
                {
                    writer.WritePropertyName("pl");
                    writer.WriteValue("");
                }
                else
                {
                    writer.WritePropertyName("pl");
                    writer.WriteValue(dtonlineAct.Rows[0]["ReturnPlace"].ToString());
                }

                writer.WritePropertyName("dt");
                // A blank ReturnDate, or the exact text 01/01/1900 12:00:00, counts as no date,
                // and the current date is written instead. Any other value is parsed with
                // Convert.ToDateTime.
                if ((dtonlineAct.Rows[0]["ReturnDate"].ToString().Trim() != "") && (dtonlineAct.Rows[0]["ReturnDate"].ToString() != "01/01/1900 12:00:00"))
                {
                    writer.WriteValue(Convert.ToDateTime(dtonlineAct.Rows[0]["ReturnDate"]).ToString("dd/MM/yyyy"));
                }
                else
                {
                    writer.WriteValue(DateTime.Now.ToString("dd/MM/yyyy"));
                }
                writer.WritePropertyName("signty");
                // signty is always NSN.
                writer.WriteValue("NSN");
                writer.WriteEndObject();

                // Closes the root object; the using block then disposes the writer.
                writer.WriteEndObject();
            }

            // Returns the indented JSON text gathered in sb.
            return sb.ToString();
        }

        /// <summary>
        /// Writes the adbzdtls array, with one entry per row of addlAddresses. Ids run from 1 in row
        /// order, and each address is looked up fresh by its AddressId and AddressType. pmadd is
        /// not read.
        /// </summary>
        private void WritAddlAddress(string codeno, JsonWriter writer, DataTable pmadd, DataTable addlAddresses)
        {
            writer.WritePropertyName("adbzdtls");
            writer.WriteStartArray();
            for (int i = 0; i < addlAddresses.Rows.Count; i++)
            {
                // A null lookup result still produces an entry with its id, but its add and
                // contdtls objects are written with no members.
                DataRow drClientadd = (new Coffice()).GetClientDetailAddressDro("Address", codeno, Convert.ToInt32(addlAddresses.Rows[i]["AddressId"]), Convert.ToInt32(addlAddresses.Rows[i]["AddressType"]));

                writer.WriteStartObject();
                writer.WritePropertyName("id");
                writer.WriteValue(System.Convert.ToString(i + 1));
                writer.WritePropertyName("add");
                writer.WriteStartObject();
                if (drClientadd != null)
                {
                    writer.WritePropertyName("bno");
                    writer.WriteValue(drClientadd["flatno"].ToString());
                    writer.WritePropertyName("flno");
                    writer.WriteValue(drClientadd["hno"].ToString());
                    writer.WritePropertyName("bnm");
                    writer.WriteValue(drClientadd["bunm"].ToString());
                    writer.WritePropertyName("st");
                    writer.WriteValue(drClientadd["street"].ToString());
                    writer.WritePropertyName("loc");
                    writer.WriteValue(drClientadd["area"].ToString());
                    writer.WritePropertyName("dst");
                    writer.WriteValue(drClientadd["city"].ToString());
                    writer.WritePropertyName("pncd");
                    writer.WriteValue(drClientadd["pin"].ToString());
                    // Member order here differs from ppbzdtls, with dst and pncd before stcd. JSON
                    // object members are unordered, so a consumer reading by name sees the same
                    // data.
                    writer.WritePropertyName("stcd");
                    writer.WriteValue(drClientadd["state"].ToString());
                }
                writer.WriteEndObject();

                writer.WritePropertyName("contdtls");
                writer.WriteStartObject();
                if (drClientadd != null)
                {
                    writer.WritePropertyName("tlphno");
                    writer.WriteValue(drClientadd["phone1"].ToString());
                    writer.WritePropertyName("tlpStd");
                    writer.WriteValue(drClientadd["STD"].ToString());
                    writer.WritePropertyName("fxno");
                    writer.WriteValue(drClientadd["fax"].ToString());
                    writer.WritePropertyName("fxStd");
                    writer.WriteValue(drClientadd["STD"].ToString());
                    writer.WritePropertyName("mbno");
                    writer.WriteValue(drClientadd["mobile"].ToString());
                    writer.WritePropertyName("em");
                    writer.WriteValue(drClientadd["mailid1"].ToString());
                }
                writer.WriteEndObject();

                // strduration is declared per row, so one row's values never reach the next row.
                // Within a row the same fallback as for the principal place applies: a blank
                // NatureBusActivity pads the psnt code and yields no codes.
                string strduration = "";
                writer.WritePropertyName("psnt");
                // Uses the same code table as the principal place: blank writes null and an
                // unknown code writes an empty string.
                if (addlAddresses.Rows[i]["NaturePremises"].ToString() != "")
                {
                    switch (addlAddresses.Rows[i]["NaturePremises"].ToString())
                    {
                        case "1": strduration = "OWN"; break;
                        case "2": strduration = "LES"; break;
                        case "3": strduration = "REN"; break;
                        case "4": strduration = "CON"; break;
                        case "5": strduration = "SHA"; break;
                    }
                    writer.WriteValue(strduration);
                }
                else
                {
                    writer.WriteValue(System.DBNull.Value);
                }

                writer.WritePropertyName("ntbz");
                if (addlAddresses.Rows[i]["NatureBusActivity"].ToString() != "")
                {
                    strduration = (addlAddresses.Rows[i]["NatureBusActivity"].ToString()).PadRight(15, 'N');
                }
                else
                {
                    strduration = strduration.PadRight(15, 'N');
                }
                writer.WriteStartArray();
                // Same 14-position uppercase Y test as for the principal place, giving codes in
                // the same fixed order.
                if (strduration.Substring(0, 1) == "Y")
                {
                    writer.WriteValue("FMF");
                }
                if (strduration.Substring(1, 1) == "Y")
                {
                    writer.WriteValue("WBU");
                }
                if (strduration.Substring(2, 1) == "Y")
                {
                    writer.WriteValue("RBU");
                }
                if (strduration.Substring(3, 1) == "Y")
                {
                    writer.WriteValue("WHD");
                }
                if (strduration.Substring(4, 1) == "Y")
                {
                    writer.WriteValue("BWH");
                }
                if (strduration.Substring(5, 1) == "Y")
                {
                    writer.WriteValue("SPR");
                }
                if (strduration.Substring(6, 1) == "Y")
                {
                    writer.WriteValue("OSO");
                }
                if (strduration.Substring(7, 1) == "Y")
                {
                    writer.WriteValue("LBU");
                }
                if (strduration.Substring(8, 1) == "Y")
                {
                    writer.WriteValue("SRE");
                }
                if (strduration.Substring(9, 1) == "Y")
                {
                    writer.WriteValue("ESE");
                }
                if (strduration.Substring(10, 1) == "Y")
                {
                    writer.WriteValue("SEZ");
                }
                if (strduration.Substring(11, 1) == "Y")
                {
                    writer.WriteValue("ISD");
                }
                if (strduration.Substring(12, 1) == "Y")
                {
                    writer.WriteValue("WCO");
                }
                if (strduration.Substring(13, 1) == "Y")
                {
                    writer.WriteValue("OTH");
                }
                writer.WriteEnd();
                writer.WritePropertyName("ntbz_oth");
                writer.WriteValue(System.DBNull.Value);
                // Additional addresses carry no uploaded document. One dcupdtls entry is always
                // written with ct, ty, hash and b64doc all null.
                writer.WritePropertyName("dcupdtls");
                writer.WriteStartArray();

                writer.WriteStartObject();
                writer.WritePropertyName("ct");
                writer.WriteValue(System.DBNull.Value);
                writer.WritePropertyName("ty");
                writer.WriteValue(System.DBNull.Value);
                writer.WritePropertyName("hash");
                writer.WriteValue(System.DBNull.Value);
                writer.WritePropertyName("b64doc");
                writer.WriteValue(System.DBNull.Value);
                writer.WriteEndObject();
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            // Closes adbzdtls; the writer is back at the root object.
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes one asgdtls object for a single signatory row, with icnt as its id text. RowType
        /// picks the column names: 0 for the propdata row, 1 for a tblpr row and 2 for a
        /// tbladditionalSignatory row. Each field's branches cover only these three values, so
        /// callers pass nothing else.
        /// </summary>
        private void writeAuthoSignatory(JsonWriter writer, DataRow dr, int icnt, int RowType)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("id");

            writer.WriteValue(System.Convert.ToString(icnt));

            writer.WritePropertyName("ispas");
            // ispas is Y for the proprietor and for a promoter whose prPrimary is exactly 1.
            // Additional signatories always get N.
            if ((RowType == 0) || (RowType == 1 && dr["prPrimary"].ToString() == "1"))
            {
                writer.WriteValue("Y");
            }
            else
            {
                writer.WriteValue("N");
            }
            writer.WritePropertyName("fn");
            if (RowType == 0)
            {
                writer.WriteValue(dr["FirstName"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prFName"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["FirstName"].ToString());
            }
            writer.WritePropertyName("mn");
            if (RowType == 0)
            {
                writer.WriteValue(dr["MidName"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prMName"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["MiddleName"].ToString());
            }
            writer.WritePropertyName("ln");
            if (RowType == 0)
            {
                writer.WriteValue(dr["LastName"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prLName"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["LastName"].ToString());
            }

            writer.WritePropertyName("fhfn");
            if (RowType == 0)
            {
                writer.WriteValue(dr["ffrname"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prFFName"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["FatherFirstName"].ToString());
            }

            writer.WritePropertyName("fhmn");
            if (RowType == 0)
            {
                writer.WriteValue(dr["fmdname"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prFMName"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["FatherMiddleName"].ToString());
            }
            writer.WritePropertyName("fhln");
            if (RowType == 0)
            {
                writer.WriteValue(dr["fltname"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prFLName"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["FatherLastName"].ToString());
            }
            writer.WritePropertyName("dob");
            // Each branch needs both a matching RowType and a non-blank date. A blank date for any
            // type falls to the final else and writes null.
            if (RowType == 0 && dr["birth"].ToString() != "")
            {
                writer.WriteValue(Convert.ToDateTime(dr["birth"]).ToString("dd/MM/yyyy"));
            }
            else if (RowType == 1 && dr["prDob"].ToString() != "")
            {
                writer.WriteValue(Convert.ToDateTime(dr["prDob"]).ToString("dd/MM/yyyy"));
            }
            else if (RowType == 2 && dr["BirthDate"].ToString() != "")
            {
                writer.WriteValue(Convert.ToDateTime(dr["BirthDate"]).ToString("dd/MM/yyyy"));
            }
            else
            {
                writer.WriteValue(System.DBNull.Value);
            }

            writer.WritePropertyName("mbno");
            if (RowType == 0)
            {
                writer.WriteValue(dr["mobile"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prMobile"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Mobile"].ToString());
            }
            writer.WritePropertyName("em");
            if (RowType == 0)
            {
                writer.WriteValue(dr["email"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prEmail"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["EMail"].ToString());
            }
            writer.WritePropertyName("gd");
            if (RowType == 0)
            {
                if (dr["sex"].ToString() == "X")
                {
                    writer.WriteValue("OTH");
                }
                else
                {
                    writer.WriteValue(dr["sex"].ToString());
                }
            }
            else if (RowType == 1)
            {
                if (dr["prGender"].ToString() == "3")
                {
                    writer.WriteValue("OTH");
                }
                else if (dr["prGender"].ToString() == "2")
                {
                    writer.WriteValue("F");
                }
                else
                {
                    writer.WriteValue("M");
                }
            }
            else if (RowType == 2)
            {
                // For additional signatories, X gives OTH and F gives F. M, blank or anything else
                // gives M.
                if (dr["Gender"].ToString() == "X")
                {
                    writer.WriteValue("OTH");
                }
                else if (dr["Gender"].ToString() == "F")
                {
                    writer.WriteValue("F");
                }
                else if (dr["Gender"].ToString() == "M")
                {
                    writer.WriteValue("M");
                }
                else
                {
                    writer.WriteValue("M");
                }
            }
            writer.WritePropertyName("tlphno");
            if (RowType == 0)
            {
                writer.WriteValue(dr["Phone"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prPhone"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Phone"].ToString());
            }
            // The proprietor row supplies no STD value here, so tlpStd is null for RowType 0.
            writer.WritePropertyName("tlpStd");
            if (RowType == 0)
            {
                writer.WriteValue(System.DBNull.Value);
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prStd"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Std"].ToString());
            }
            writer.WritePropertyName("dg");
            if (RowType == 0)
            {
                writer.WriteValue("Proprieter");
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["PRdesign"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Designation"].ToString());
            }
            // Only the proprietor entry carries isasg; promoter and additional-signatory entries
            // leave the property out.
            if (RowType == 0)
            {
                writer.WritePropertyName("isasg");
                writer.WriteValue("Y");
            }

            writer.WritePropertyName("din");
            writer.WriteStartObject();
            writer.WritePropertyName("num");
            if (RowType == 0)
            {
                writer.WriteValue(System.DBNull.Value);
            }
            else if (RowType == 1)
            {
                // The raw column value is written, not its string form. A DBNull DIN becomes JSON
                // null rather than an empty string, and any other value is written according to
                // its column type.
                writer.WriteValue(dr["prDin"]);
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["DIN"]);
            }
            writer.WritePropertyName("iv");
            writer.WriteValue("p");
            writer.WriteEndObject();

            writer.WritePropertyName("pan");
            writer.WriteStartObject();
            writer.WritePropertyName("num");
            if (RowType == 0)
            {
                writer.WriteValue(dr["paccno"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["PRPAN"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["PAN"].ToString());
            }
            writer.WritePropertyName("iv");
            writer.WriteValue("P");
            writer.WriteEndObject();

            // Proprietor citizenship is mapped to Y or N from rstatu. The other two types pass
            // their column through unchanged.
            writer.WritePropertyName("iscitind");
            if (RowType == 0)
            {
                if (dr["rstatu"].ToString() == "N")
                {
                    writer.WriteValue("N");
                }
                else
                {
                    writer.WriteValue("Y");
                }
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prCitizen"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["IndianCitizen"].ToString());
            }

            writer.WritePropertyName("ppno");
            if (RowType == 0)
            {
                writer.WriteValue(dr["passportno"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prpassport"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Passport"].ToString());
            }
            writer.WritePropertyName("uid");
            writer.WriteStartObject();
            writer.WritePropertyName("num");
            if (RowType == 0)
            {
                writer.WriteValue(dr["AadharNo"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prAadhar"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Aadhaar"].ToString());
            }
            writer.WritePropertyName("isdecl");
            // isdecl is always Y here, whatever the Aadhaar column holds. In opdtls it depends on
            // the number being present.
            writer.WriteValue("Y");
            writer.WritePropertyName("iv");
            writer.WriteValue("P");
            writer.WriteEndObject();

            // Residential address: each RowType reads its own column set into the same eight keys.
            writer.WritePropertyName("rsad");
            writer.WriteStartObject();
            writer.WritePropertyName("bno");
            if (RowType == 0)
            {
                writer.WriteValue(dr["flatno"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["PRAdd"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["FlatNo"].ToString());
            }
            writer.WritePropertyName("flno");
            if (RowType == 0)
            {
                writer.WriteValue(dr["houseno"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prFloor"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Floor"].ToString());
            }
            writer.WritePropertyName("bnm");
            if (RowType == 0)
            {
                writer.WriteValue(dr["BuildingNo"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prBuldName"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Building"].ToString());
            }
            writer.WritePropertyName("st");
            if (RowType == 0)
            {
                writer.WriteValue(dr["street"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prRoad"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["Road"].ToString());
            }

            writer.WritePropertyName("loc");
            if (RowType == 0)
            {
                writer.WriteValue(dr["area"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["prArea"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["VillageArea"].ToString());
            }

            writer.WritePropertyName("dst");
            if (RowType == 0)
            {
                writer.WriteValue(dr["city"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["PRcity"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["CityDistrict"].ToString());
            }

            writer.WritePropertyName("pncd");
            if (RowType == 0)
            {
                writer.WriteValue(dr["pin"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["PRpin"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["PIN"].ToString());
            }
            writer.WritePropertyName("stcd");
            if (RowType == 0)
            {
                writer.WriteValue(dr["state"].ToString());
            }
            else if (RowType == 1)
            {
                writer.WriteValue(dr["PRState"].ToString());
            }
            else if (RowType == 2)
            {
                writer.WriteValue(dr["StateCode"].ToString());
            }
            writer.WriteEndObject();

            string document = "";
            string docBase64, docHash, filepath;
            // Resolved again from the current request, so this helper also needs an active ASP.NET
            // request.
            string strPath = HttpContext.Current.Server.MapPath("../RenlarelDMS/uploadedFiles");
            writer.WritePropertyName("dcupdtls");
            writer.WriteStartArray();

            // The first document is always a photo entry; a blank name or absent file leaves hash
            // and b64doc empty.
            writer.WriteStartObject();
            writer.WritePropertyName("ct");
            writer.WriteValue("application/image");
            writer.WritePropertyName("ty");
            writer.WriteValue("PHOT");
            if (RowType == 0)
            {
                document = dr["propImage"].ToString();
            }
            else if (RowType == 1)
            {
                document = dr["photoDocName"].ToString();
            }
            else if (RowType == 2)
            {
                document = dr["PhotoDocName"].ToString();
            }
            docHash = docBase64 = filepath = "";
            filepath = strPath + "\\" + document;

            // The empty-name test skips the file system for rows with no photo; File.Exists then
            // decides for a named file.
            if (document != "" && File.Exists(filepath))
            {
                docBase64 = GetDocBase64(filepath);
                docHash = GetDocumentHash(docBase64);
            }
            writer.WritePropertyName("hash");
            writer.WriteValue(docHash);
            writer.WritePropertyName("b64doc");
            writer.WriteValue(docBase64);
            writer.WriteEndObject();

            // Promoters and additional signatories get a second entry for proof of appointment,
            // typed from PRAppPrfTyp or ProofOfAppointment. The proprietor gets only the photo.
            if (RowType == 1 || RowType == 2)
            {
                document = "";
                if (RowType == 1)
                {
                    document = dr["DocName"].ToString();
                }
                else
                {
                    document = dr["ProofDocName"].ToString();
                }
                docHash = docBase64 = filepath = "";
                filepath = strPath + "\\" + document;

                writer.WriteStartObject();
                writer.WritePropertyName("ct");
                if (document.ToLower().Contains(".pdf"))
                {
                    writer.WriteValue("application/pdf");
                }
                else
                {
                    writer.WriteValue("application/image");
                }
                writer.WritePropertyName("ty");
                if (RowType == 1)
                {
                    writer.WriteValue(dr["PRAppPrfTyp"].ToString());
                }
                else
                {
                    writer.WriteValue(dr["ProofOfAppointment"].ToString());
                }
                // As with the photo, a blank name or absent file writes empty hash and b64doc,
                // while ct and ty are still filled from the name and the row.
                if (document != "" && File.Exists(filepath))
                {
                    docBase64 = GetDocBase64(filepath);
                    docHash = GetDocumentHash(docBase64);
                }
                writer.WritePropertyName("hash");
                writer.WriteValue(docHash);
                writer.WritePropertyName("b64doc");
                writer.WriteValue(docBase64);
                writer.WriteEndObject();
            }


            // Closes dcupdtls and then the signatory object, leaving the writer inside the asgdtls
            // array for the next call.
            writer.WriteEnd();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Hashes the data URI text itself, prefix included, not the raw file bytes. Its UTF-8
        /// bytes go through SHA-256, and the 32-byte result becomes 64 lowercase hex characters.
        /// BitConverter joins byte pairs with dashes, as in AB-CD, which Replace and ToLower turn
        /// into abcd. A null or empty input returns an empty string, matching the empty b64doc
        /// written for absent files.
        /// </summary>
        private string GetDocumentHash(string sDocbase64)
        {
            if (string.IsNullOrEmpty(sDocbase64))
            {
                return string.Empty;
            }

            // SHA256Managed is disposable; the using block releases it after the single hash.
            using (var sha256 = new SHA256Managed())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(sDocbase64);
                return BitConverter.ToString(sha256.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
            }
        }

        /// <summary>
        /// Reads the whole file into memory and returns it as a data URI, prefix plus base64 text.
        /// The prefix depends on pdf appearing anywhere in the lowercased full path, folder names
        /// included. Every other file gets the application/image prefix.
        /// </summary>
        private string GetDocBase64(string sFullFileName)
        {
            string sDocBase64 = Convert.ToBase64String(File.ReadAllBytes(sFullFileName));
            if (sFullFileName.ToLower().Contains("pdf"))
            {
                sDocBase64 = "data:application/pdf;base64," + sDocBase64;
            }
            else
            {
                sDocBase64 = "data:application/image;base64," + sDocBase64;
            }

            return sDocBase64;
        }
    }
}
