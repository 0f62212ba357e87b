/*
 * Serves as the base for GST return reports. It wraps a loaded DataSet whose tables are addressed
 * by position, links each header table to its detail table through named relations on invoice or
 * note ids, and gives subclasses forgiving number and date converters. The DataSet must hold at
 * least 19 tables, since indexes up to 18 are used.
 */
using System;
using System.Data;

namespace GstReporting
{
    public class GSTRRpt
    {
        protected DataSet Rpt;
        // The reports read the loaded data set as data (ClsGSTR1).
        protected DataSet data { get { return Rpt; } }
        protected string B2bTableName;
        protected string FilePath;
        // The supplier's state code (the first two digits of the GSTIN), set by the report and
        // compared with each place of supply to split inter- from intra-state tax.
        protected string SupStateCode;

        /// <summary>
        /// Leaves Rpt null, so data is null and no relations exist.
        /// </summary>
        public GSTRRpt()
        {
        }

        public GSTRRpt(DataSet Data)
        {
            Rpt = Data;

            // Subclasses can fetch an invoice's detail rows by relation name. Adding a relation
            // also adds a unique constraint on the parent column and a foreign key on the child
            // column, so duplicate parent ids or orphan child rows make Add throw.
            DataRelation dRel = new DataRelation("RelInvId",
               Rpt.Tables[1].Columns["invId"],
               Rpt.Tables[2].Columns["invId"]);
            Rpt.Relations.Add(dRel);

            dRel = new DataRelation("RelInvIdAt",
                     Rpt.Tables[4].Columns["invId"],
                     Rpt.Tables[5].Columns["invId"]);
            Rpt.Relations.Add(dRel);

            dRel = new DataRelation("RelInvIdAtpd",
                     Rpt.Tables[6].Columns["invId"],
                     Rpt.Tables[7].Columns["invId"]);
            Rpt.Relations.Add(dRel);

            dRel = new DataRelation("RelInvIdcdnr",
                     Rpt.Tables[8].Columns["noteid"],
                     Rpt.Tables[9].Columns["noteid"]);
            Rpt.Relations.Add(dRel);

            dRel = new DataRelation("RelInvIdA",
                     Rpt.Tables[11].Columns["invId"],
                     Rpt.Tables[12].Columns["invId"]);
            Rpt.Relations.Add(dRel);

            dRel = new DataRelation("RelInvIdcdnrA",
                     Rpt.Tables[17].Columns["noteid"],
                     Rpt.Tables[18].Columns["noteid"]);
            Rpt.Relations.Add(dRel);

            dRel = new DataRelation("RelInvIdAta",
                     Rpt.Tables[13].Columns["invId"],
                     Rpt.Tables[14].Columns["invId"]);
            Rpt.Relations.Add(dRel);

            dRel = new DataRelation("RelInvIdAtpda",
                     Rpt.Tables[15].Columns["invId"],
                     Rpt.Tables[16].Columns["invId"]);
            Rpt.Relations.Add(dRel);

            // Marks every row Unchanged, so the loaded data starts with no pending edits.
            Rpt.AcceptChanges();
        }

        /// <summary>
        /// DBNull gives an empty string here and so yields 0. Parsing uses the current culture:
        /// "12.5" gives 12.5, and "abc" gives 0.
        /// </summary>
        protected double ConvertToNum(object obj)
        {
            if (string.IsNullOrEmpty(obj.ToString()))
                return 0;
            double Val = 0;
            if (!double.TryParse(obj.ToString(), out Val))
                return 0;
            return Val;
        }

        /// <summary>
        /// Whole numbers only: "12.5" fails to parse and gives 0, not 12.
        /// </summary>
        protected long ConvertToInt(object obj)
        {
            if (string.IsNullOrEmpty(obj.ToString()))
                return 0;
            long Val = 0;
            if (!long.TryParse(obj.ToString(), out Val))
                return 0;
            return Val;
        }

        /// <summary>
        /// Null gives "". Text that parses as a date is rewritten as dd-MM-yyyy, so "2017-07-05"
        /// gives "05-07-2017". Any other text comes back trimmed but otherwise unchanged.
        /// </summary>
        protected static string ValDate(string Value)
        {
            if (Value == null)
                Value = "";
            else
            {
                Value = Value.Trim();
                DateTime d = new DateTime();
                if (DateTime.TryParse(Value, out d))
                {
                    Value = d.ToString("dd-MM-yyyy");
                }
            }
            return Value;
        }

        /// <summary>
        /// A DBNull cell gives an empty string, which passes through the string overload as "".
        /// </summary>
        protected string ValDate(object Value)
        {
            if (Value == null)
                return "";
            else
                return ValDate(Value.ToString());
        }
    }
}
