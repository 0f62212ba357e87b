/*
 * Turns the rows of a DataSet into one compact JSON string. The string holds an object with gstin
 * and fp, then four arrays: b2b, b2ba, cdnr and cdnra. GetJsonGSTR1A must run first. It sets the
 * shared gstin and SupStateCode fields, and the four section builders read SupStateCode to choose
 * between the irt/iamt fields and the crt/camt/srt/samt fields. Each section builder walks one
 * table's DefaultView. It reads the distinct ctin values, then sets RowFilter to each ctin in turn
 * and writes one entry per matching row. After a builder returns, that table's RowFilter is still
 * set to the last ctin.
 */
using System;
using System.Text;
using System.Data;
using Newtonsoft.Json;

namespace GSTRJson
{
    /// <summary>
    /// Holds no state of its own. It reads the inherited data set, the gstin field and the
    /// SupStateCode field, and it calls the inherited ValDate and ConvertToNum helpers for dates
    /// and amounts.
    /// </summary>
    public class GSTR1A : GSTR
    {
        /// <summary>
        /// Passes the DataSet to the base constructor along with the fixed tag "1A". Every later
        /// table index (0, 1, 3, 5, 6) refers to that DataSet.
        /// </summary>
        public GSTR1A(DataSet DsGst)
            : base(DsGst, "1A")
        {

        }

        /// <summary>
        /// Returns the whole document as one string. It writes the header properties first, then
        /// the four arrays in the fixed order b2b, b2ba, cdnr, cdnra.
        /// </summary>
        public string GetJsonGSTR1A(int Year, string Period)
        {
            string _yrperiod;
            // Joins the two values with no padding or separator. For example, Period "07" and Year
            // 2017 give "072017", but Period "7" gives "72017".
            _yrperiod = Period + Year.ToString();
            // Needs at least one row in table 0; an empty table makes the row index throw before
            // any JSON is written.
            gstin = data.Tables[0].Rows[0]["GSTIN"].ToString();

            // Takes the first two characters as the supplier state code only when the GSTIN is
            // longer than two characters. A GSTIN of exactly two characters or fewer gives an
            // empty code. That empty code then matches only an empty pos or an empty counterparty
            // prefix in the tax-split checks.
            if (gstin.Length > 2)
            {
                SupStateCode = gstin.Substring(0, 2);
            }
            else
            {
                SupStateCode = "";
            }

            StringBuilder sb = new StringBuilder();
            // Disposing the writer also closes the StringWriter, but sb keeps its text, so reading
            // it after the using block returns the complete JSON.
            using (JsonWriter writer = new JsonTextWriter(new System.IO.StringWriter(sb)))
            {
                // Formatting.None writes no indentation or line breaks, so the result is a single
                // line.
                writer.Formatting = Formatting.None;
                writer.WriteStartObject();

                writer.WritePropertyName("gstin");
                writer.WriteValue(data.Tables[0].Rows[0]["GSTIN"].ToString());
                writer.WritePropertyName("fp");
                writer.WriteValue(_yrperiod);

                // Each builder writes its own property name and array into the object that is
                // still open, so the order of these four calls sets the order of the keys.
                CreateB2b(writer);
                CreateB2ba(writer);
                Createcdnr(writer);
                Createcdnra(writer);

                writer.WriteEndObject();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the b2b array from table 1. Each distinct non-empty ctin becomes one object, and
        /// its inv array holds one object for every row with that ctin.
        /// </summary>
        void CreateB2b(JsonWriter writer)
        {
            DataView view = data.Tables[1].DefaultView;
            // Clears any filter left from an earlier run so that the distinct list covers every
            // row of the table.
            view.RowFilter = "";
            // ToTable(true, "ctin") keeps one row per distinct ctin value. Grouping therefore
            // depends only on exact string equality of ctin.
            DataTable distinctValues = view.ToTable(true, "ctin");

            writer.WritePropertyName("b2b");
            writer.WriteStartArray();
            foreach (DataRow dr in distinctValues.Rows)
            {
                // Rows with a null or empty ctin get no b2b entry at all, because they never match
                // a group.
                if ((!string.IsNullOrEmpty(dr["ctin"].ToString())))
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ctin");
                    writer.WriteValue(dr["ctin"].ToString());
                    // Doubles single quotes so the value stays a valid RowFilter string literal.
                    // For example, A'B becomes ctin = 'A''B'. Without this, such a ctin would
                    // break the filter expression.
                    view.RowFilter = string.Format("ctin = '{0}'", dr["ctin"].ToString().Replace("'", "''"));
                    writer.WritePropertyName("inv");
                    writer.WriteStartArray();
                    // view.Count and view[j] reflect the filter just set, so this loop visits only
                    // the rows of the current ctin.
                    for (int j = 0; j < view.Count; j++)
                    {
                        DataRowView r = view[j];

                        writer.WriteStartObject();
                        // Maps ActionToFile as follows: "Accept" gives A, "Reject" gives R and "No
                        // Action" gives P. Any other text, including empty or differently cased
                        // text, gives M. The comparison is exact and case-sensitive.
                        writer.WritePropertyName("flag");
                        if (r["ActionToFile"].ToString() == "Accept")
                        {
                            writer.WriteValue("A");
                        }
                        else if (r["ActionToFile"].ToString() == "Reject")
                        {
                            writer.WriteValue("R");
                        }
                        else if (r["ActionToFile"].ToString() == "No Action")
                        {
                            writer.WriteValue("P");
                        }
                        else
                        {
                            writer.WriteValue("M");
                        }
                        writer.WritePropertyName("chksum");
                        writer.WriteValue(r["chksum"].ToString());
                        writer.WritePropertyName("inum");
                        writer.WriteValue(r["inum"].ToString());
                        writer.WritePropertyName("idt");
                        writer.WriteValue(ValDate(r["idt"]));
                        writer.WritePropertyName("val");
                        writer.WriteValue(ConvertToNum(r["val"]));
                        writer.WritePropertyName("pos");
                        writer.WriteValue(r["pos"].ToString());
                        writer.WritePropertyName("rchrg");
                        writer.WriteValue(r["rchrg"].ToString());
                        writer.WritePropertyName("prs");
                        writer.WriteValue(r["prs"].ToString());
                        writer.WritePropertyName("od_num");
                        writer.WriteValue(r["od_num"].ToString());
                        writer.WritePropertyName("od_dt");
                        writer.WriteValue(r["od_dt"].ToString());
                        // Writes etin only when it is present, so the property is absent rather
                        // than empty for rows without it.
                        if (!string.IsNullOrEmpty(r["etin"].ToString()))
                        {
                            writer.WritePropertyName("etin");
                            writer.WriteValue(r["etin"].ToString());
                        }
                        // Needs a DataRelation named RelInvId whose parent is this table;
                        // GetChildRows throws ArgumentException if the DataSet has no such
                        // relation. Items come from the child rows, not from this view.
                        DataRow[] childitms = r.Row.GetChildRows("RelInvId");
                        LineItemDetail(writer, childitms, r["pos"].ToString());
                        writer.WriteEndObject();
                    }
                    // WriteEnd closes the innermost open container, here the inv array, before the
                    // ctin object is closed.
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
            }
            // Closes the b2b array even when no ctin qualified, so an empty table still yields
            // "b2b":[].
            writer.WriteEnd();
        }

        /// <summary>
        /// Works like CreateB2b, but reads table 3 and its child relation, and adds the original
        /// invoice number and date to each invoice.
        /// </summary>
        void CreateB2ba(JsonWriter writer)
        {
            // Table 3 has its own DefaultView, so this filter does not disturb the view CreateB2b
            // used on table 1.
            DataView view = data.Tables[3].DefaultView;
            view.RowFilter = "";
            DataTable distinctValues = view.ToTable(true, "ctin");

            writer.WritePropertyName("b2ba");
            writer.WriteStartArray();
            foreach (DataRow dr in distinctValues.Rows)
            {
                if ((!string.IsNullOrEmpty(dr["ctin"].ToString())))
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("ctin");
                    writer.WriteValue(dr["ctin"].ToString());
                    view.RowFilter = string.Format("ctin = '{0}'", dr["ctin"].ToString().Replace("'", "''"));
                    writer.WritePropertyName("inv");
                    writer.WriteStartArray();
                    for (int j = 0; j < view.Count; j++)
                    {
                        DataRowView r = view[j];

                        writer.WriteStartObject();

                        writer.WritePropertyName("flag");
                        if (r["ActionToFile"].ToString() == "Accept")
                        {
                            writer.WriteValue("A");
                        }
                        else if (r["ActionToFile"].ToString() == "Reject")
                        {
                            writer.WriteValue("R");
                        }
                        else if (r["ActionToFile"].ToString() == "No Action")
                        {
                            writer.WriteValue("P");
                        }
                        else
                        {
                            writer.WriteValue("M");
                        }
                        writer.WritePropertyName("chksum");
                        writer.WriteValue(r["chksum"].ToString());
                        writer.WritePropertyName("inum");
                        writer.WriteValue(r["inum"].ToString());
                        writer.WritePropertyName("idt");
                        writer.WriteValue(ValDate(r["idt"]));
                        writer.WritePropertyName("val");
                        writer.WriteValue(ConvertToNum(r["val"]));
                        writer.WritePropertyName("pos");
                        writer.WriteValue(r["pos"].ToString());
                        writer.WritePropertyName("rchrg");
                        writer.WriteValue(r["rchrg"].ToString());
                        // oidt is formatted with ValDate like idt. The od_dt field below is
                        // written as raw text instead.
                        writer.WritePropertyName("oinum");
                        writer.WriteValue(r["oinum"].ToString());
                        writer.WritePropertyName("oidt");
                        writer.WriteValue(ValDate(r["oidt"]));
                        writer.WritePropertyName("prs");
                        writer.WriteValue(r["prs"].ToString());
                        writer.WritePropertyName("od_num");
                        writer.WriteValue(r["od_num"].ToString());
                        writer.WritePropertyName("od_dt");
                        writer.WriteValue(r["od_dt"].ToString());
                        if (!string.IsNullOrEmpty(r["etin"].ToString()))
                        {
                            writer.WritePropertyName("etin");
                            writer.WriteValue(r["etin"].ToString());
                        }
                        // Uses the relation RelInvIdb2ba; a DataSet without it makes this call
                        // throw.
                        DataRow[] childitms = r.Row.GetChildRows("RelInvIdb2ba");
                        LineItemDetail(writer, childitms, r["pos"].ToString());
                        writer.WriteEndObject();
                    }
                    writer.WriteEnd();
                    writer.WriteEndObject();
                }
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes the itms array for one invoice. The pos argument decides which tax fields each
        /// item carries, because it is compared with the supplier state code set in GetJsonGSTR1A.
        /// </summary>
        void LineItemDetail(JsonWriter writer, DataRow[] dritems, string pos)
        {
            writer.WritePropertyName("itms");
            writer.WriteStartArray();
            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow r = dritems[i];

                writer.WriteStartObject();

                // Numbers items from 1 in the order GetChildRows returned them. For example, three
                // child rows give num values 1, 2 and 3.
                writer.WritePropertyName("num");
                writer.WriteValue(i + 1);

                writer.WritePropertyName("itm_det");
                writer.WriteStartObject();
                writer.WritePropertyName("ty");
                writer.WriteValue(r["ty"].ToString());
                writer.WritePropertyName("hsn_sc");
                writer.WriteValue(r["hsn_sc"].ToString());
                writer.WritePropertyName("txval");
                writer.WriteValue(ConvertToNum(r["txval"]));
                // The two conditions are exact opposites, so each item gets either irt/iamt or
                // crt/camt/srt/samt, never both. For example, with SupStateCode "27", a pos of
                // "29" writes irt and iamt, while a pos of "27" writes the four central and state
                // fields. Surrounding spaces are ignored.
                if (pos.Trim() != SupStateCode.Trim())
                {
                    writer.WritePropertyName("irt");
                    writer.WriteValue(ConvertToNum(r["irt"]));
                    writer.WritePropertyName("iamt");
                    writer.WriteValue(ConvertToNum(r["iamt"]));
                }
                if (pos.Trim() == SupStateCode.Trim())
                {
                    writer.WritePropertyName("crt");
                    writer.WriteValue(ConvertToNum(r["crt"]));
                    writer.WritePropertyName("camt");
                    writer.WriteValue(ConvertToNum(r["camt"]));
                    writer.WritePropertyName("srt");
                    writer.WriteValue(ConvertToNum(r["srt"]));
                    writer.WritePropertyName("samt");
                    writer.WriteValue(ConvertToNum(r["samt"]));
                }

                // csrt and csamt are written as zero for every item, whatever the row contains.
                writer.WritePropertyName("csrt");
                writer.WriteValue(0.00);
                writer.WritePropertyName("csamt");
                writer.WriteValue(0);
                writer.WriteEndObject();
                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes the cdnr array from table 5, one nt object per note row. The tax split here is
        /// decided per counterparty, by comparing the first two characters of its ctin with the
        /// supplier state code.
        /// </summary>
        void Createcdnr(JsonWriter writer)
        {
            DataView view = data.Tables[5].DefaultView;
            view.RowFilter = "";
            DataTable distinctValues = view.ToTable(true, "ctin");
            // Declared outside the loop and reassigned for every ctin, so each group uses only its
            // own prefix.
            string RegSupStateCode = "";

            writer.WritePropertyName("cdnr");
            writer.WriteStartArray();
            // Unlike b2b, there is no empty-ctin check here. A blank ctin still produces an
            // object, with an empty prefix and the rows that match the filter ctin = ''.
            foreach (DataRow dr in distinctValues.Rows)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("ctin");
                writer.WriteValue(dr["ctin"].ToString());
                // Requires more than two characters, matching the rule in GetJsonGSTR1A. For
                // example, ctin "29ABC" gives "29", while "29" alone gives an empty prefix.
                if (dr["ctin"].ToString().Length > 2)
                {
                    RegSupStateCode = dr["ctin"].ToString().Substring(0, 2);
                }
                else
                {
                    RegSupStateCode = "";
                }
                // Escapes quotes the same way as in CreateB2b, so a ctin containing an apostrophe
                // still filters correctly.
                view.RowFilter = string.Format("ctin = '{0}'", dr["ctin"].ToString().Replace("'", "''"));
                writer.WritePropertyName("nt");
                writer.WriteStartArray();
                for (int j = 0; j < view.Count; j++)
                {
                    DataRowView r = view[j];
                    writer.WriteStartObject();
                    writer.WritePropertyName("flag");
                    if (r["ActionToFile"].ToString() == "Accept")
                    {
                        writer.WriteValue("A");
                    }
                    else if (r["ActionToFile"].ToString() == "Reject")
                    {
                        writer.WriteValue("R");
                    }
                    else if (r["ActionToFile"].ToString() == "No Action")
                    {
                        writer.WriteValue("P");
                    }
                    else
                    {
                        writer.WriteValue("M");
                    }
                    writer.WritePropertyName("chksum");
                    writer.WriteValue(r["chksum"].ToString());
                    // ntty, rsn and rchrg are copied as text with no checks; only the dates go
                    // through ValDate and the amounts through ConvertToNum.
                    writer.WritePropertyName("ntty");
                    writer.WriteValue(r["ntty"].ToString());
                    writer.WritePropertyName("nt_num");
                    writer.WriteValue(r["nt_num"].ToString());
                    writer.WritePropertyName("nt_dt");
                    writer.WriteValue(ValDate(r["nt_dt"]));
                    writer.WritePropertyName("rsn");
                    writer.WriteValue(r["rsn"].ToString());
                    writer.WritePropertyName("inum");
                    writer.WriteValue(r["inum"].ToString());
                    writer.WritePropertyName("idt");
                    writer.WriteValue(ValDate(r["idt"]));
                    writer.WritePropertyName("rchrg");
                    writer.WriteValue(r["rchrg"].ToString());
                    writer.WritePropertyName("val");
                    writer.WriteValue(ConvertToNum(r["val"]));
                    // Uses the counterparty's prefix instead of a pos column. For example,
                    // supplier "27" and ctin "27X..." write crt/camt/srt/samt, while ctin "29X..."
                    // writes irt/iamt.
                    if (RegSupStateCode.Trim() != SupStateCode.Trim())
                    {
                        writer.WritePropertyName("irt");
                        writer.WriteValue(ConvertToNum(r["irt"]));
                        writer.WritePropertyName("iamt");
                        writer.WriteValue(ConvertToNum(r["iamt"]));
                    }
                    if (RegSupStateCode.Trim() == SupStateCode.Trim())
                    {
                        writer.WritePropertyName("crt");
                        writer.WriteValue(ConvertToNum(r["crt"]));
                        writer.WritePropertyName("camt");
                        writer.WriteValue(ConvertToNum(r["camt"]));
                        writer.WritePropertyName("srt");
                        writer.WriteValue(ConvertToNum(r["srt"]));
                        writer.WritePropertyName("samt");
                        writer.WriteValue(ConvertToNum(r["samt"]));
                    }
                    // Notes, like invoice items, always carry csrt and csamt as zero.
                    writer.WritePropertyName("csrt");
                    writer.WriteValue(0.00);
                    writer.WritePropertyName("csamt");
                    writer.WriteValue(0);
                    // etin is written last in each note and only when it is non-empty, so notes
                    // without it omit the key.
                    if (!string.IsNullOrEmpty(r["etin"].ToString()))
                    {
                        writer.WritePropertyName("etin");
                        writer.WriteValue(r["etin"].ToString());
                    }
                    writer.WriteEndObject();
                }
                writer.WriteEnd();
                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Follows the same layout as Createcdnr but reads table 6. It adds the original note
        /// number and date, which appear before the note's own number and date.
        /// </summary>
        void Createcdnra(JsonWriter writer)
        {
            // Clears table 6's filter first, so a filter left from an earlier call does not hide
            // ctin values from the distinct list.
            DataView view = data.Tables[6].DefaultView;
            view.RowFilter = "";
            DataTable distinctValues = view.ToTable(true, "ctin");
            string RegSupStateCode = "";

            writer.WritePropertyName("cdnra");
            writer.WriteStartArray();
            foreach (DataRow dr in distinctValues.Rows)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("ctin");
                writer.WriteValue(dr["ctin"].ToString());
                // The same prefix rule as in Createcdnr picks the tax fields for every note under
                // this ctin.
                if (dr["ctin"].ToString().Length > 2)
                {
                    RegSupStateCode = dr["ctin"].ToString().Substring(0, 2);
                }
                else
                {
                    RegSupStateCode = "";
                }
                view.RowFilter = string.Format("ctin = '{0}'", dr["ctin"].ToString().Replace("'", "''"));
                writer.WritePropertyName("nt");
                writer.WriteStartArray();
                for (int j = 0; j < view.Count; j++)
                {
                    DataRowView r = view[j];
                    writer.WriteStartObject();
                    writer.WritePropertyName("flag");
                    if (r["ActionToFile"].ToString() == "Accept")
                    {
                        writer.WriteValue("A");
                    }
                    else if (r["ActionToFile"].ToString() == "Reject")
                    {
                        writer.WriteValue("R");
                    }
                    else if (r["ActionToFile"].ToString() == "No Action")
                    {
                        writer.WriteValue("P");
                    }
                    else
                    {
                        writer.WriteValue("M");
                    }
                    writer.WritePropertyName("chksum");
                    writer.WriteValue(r["chksum"].ToString());
                    writer.WritePropertyName("ntty");
                    writer.WriteValue(r["ntty"].ToString());
                    writer.WritePropertyName("rsn");
                    writer.WriteValue(r["rsn"].ToString());
                    // ont_dt goes through ValDate like the other note and invoice dates in this
                    // array.
                    writer.WritePropertyName("ont_num");
                    writer.WriteValue(r["ont_num"].ToString());
                    writer.WritePropertyName("ont_dt");
                    writer.WriteValue(ValDate(r["ont_dt"]));
                    writer.WritePropertyName("nt_num");
                    writer.WriteValue(r["nt_num"].ToString());
                    writer.WritePropertyName("nt_dt");
                    writer.WriteValue(ValDate(r["nt_dt"]));
                    writer.WritePropertyName("inum");
                    writer.WriteValue(r["inum"].ToString());
                    writer.WritePropertyName("idt");
                    writer.WriteValue(ValDate(r["idt"]));
                    writer.WritePropertyName("rchrg");
                    writer.WriteValue(r["rchrg"].ToString());
                    writer.WritePropertyName("val");
                    writer.WriteValue(ConvertToNum(r["val"]));
                    // This is the same supplier-versus-counterparty state comparison as in
                    // Createcdnr; exactly one of the two tax blocks is written.
                    if (RegSupStateCode.Trim() != SupStateCode.Trim())
                    {
                        writer.WritePropertyName("irt");
                        writer.WriteValue(ConvertToNum(r["irt"]));
                        writer.WritePropertyName("iamt");
                        writer.WriteValue(ConvertToNum(r["iamt"]));
                    }
                    if (RegSupStateCode.Trim() == SupStateCode.Trim())
                    {
                        writer.WritePropertyName("crt");
                        writer.WriteValue(ConvertToNum(r["crt"]));
                        writer.WritePropertyName("camt");
                        writer.WriteValue(ConvertToNum(r["camt"]));
                        writer.WritePropertyName("srt");
                        writer.WriteValue(ConvertToNum(r["srt"]));
                        writer.WritePropertyName("samt");
                        writer.WriteValue(ConvertToNum(r["samt"]));
                    }
                    // The cess fields are fixed at zero here as well.
                    writer.WritePropertyName("csrt");
                    writer.WriteValue(0.00);
                    writer.WritePropertyName("csamt");
                    writer.WriteValue(0);
                    if (!string.IsNullOrEmpty(r["etin"].ToString()))
                    {
                        writer.WritePropertyName("etin");
                        writer.WriteValue(r["etin"].ToString());
                    }
                    writer.WriteEndObject();
                }
                // Closes this ctin's nt array; the following WriteEndObject then closes the ctin
                // object itself.
                writer.WriteEnd();
                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }
    }
}
