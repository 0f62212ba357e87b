/*
 * Declares two parallel sets of plain classes whose public fields mirror a nested JSON payload.
 * Root holds vp, vp holds pysum, and pysum carries a liability block, a list of document entries,
 * a details object, a period range and many string fields. No class has methods, so a serializer
 * such as the imported Newtonsoft.Json reads and writes them by field name and type. No field has
 * an initializer, so unset reference members stay null and unset decimals stay 0. The
 * GSTRJson_DRC03_Old namespace repeats the same class names with fewer fields and some different
 * types, so code must pick the namespace deliberately when binding a payload.
 */
using System.Web;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ionic.Zip;
using Newtonsoft.Json;

namespace GSTRJson_DRC03
{
    class DRC03_JSON
    {

    }
    #region DRC-03_New Code
    /// <summary>
    /// Cess, Cgst, Igst, Sgst and Total declare the same six decimal fields but are separate types.
    /// A value of one cannot be assigned to another without copying field by field, and Summ holds
    /// one of each.
    /// </summary>
    public class Cess
    {
        /// <summary>
        /// decimal keeps exact base-10 amounts, while Act carries its amounts as strings, so
        /// relating Act lines to these totals needs explicit parsing.
        /// </summary>
        public decimal intr;
        public decimal oth;
        public decimal fee;
        public decimal pen;
        public decimal tot;
        public decimal tax;
    }

    public class Cgst
    {
        public decimal intr;
        public decimal oth;
        public decimal fee;
        public decimal pen;
        public decimal tot;
        public decimal tax;
    }

    /// <summary>
    /// All five members are strings, so ct, ty and hash are carried as text with no numeric or
    /// format check.
    /// </summary>
    public class Dcupdtl
    {
        public string ct;
        public string docName;
        public string ty;
        public string id;
        public string hash;
    }

    /// <summary>
    /// dt and the contact fields are strings, so the type enforces no date, number or address
    /// format.
    /// </summary>
    public class Decdtls
    {
        public string dt;
        public string pan;
        public string asnm;
        public string asdes;
        public string pl;
        public string mobNum;
        public string email;
    }

    public class Igst
    {
        public decimal intr;
        public decimal oth;
        public decimal fee;
        public decimal pen;
        public decimal tot;
        public decimal tax;
    }

    /// <summary>
    /// Pairs the act list with a single summ object; nothing here keeps summ consistent with the
    /// entries in act.
    /// </summary>
    public class Lbltydtls
    {
        public List<Act> act;
        public Summ summ;
    }

    public class Ovtp
    {
        public string frommonth;
        public string tomonth;
        public string fromyear;
        public string toyear;
    }

    public class Pysum
    {
        public string paymentdate;
        public string typeOfDoc;
        public string rsn;
        public string prn;
        public string scndt;
        public Lbltydtls lbltydtls;
        public List<Dcupdtl> dcupdtls;
        public string cs;
        /// <summary>
        /// sec is a list of strings here but a single string in the GSTRJson_DRC03_Old Pysum, so a
        /// payload shaped for one does not fit the other's field.
        /// </summary>
        public List<string> sec;
        public string othsec;
        public string fy;
        public Decdtls decdtls;
        public Ovtp ovtp;
        /// <summary>
        /// paymentjson is held as a string, so any JSON placed in it is written as escaped text,
        /// not as nested objects.
        /// </summary>
        public string paymentjson;
        public string me;
        public string arn;
        public string scnno;

    }

    /// <summary>
    /// Entry point of the payload, read as Root.vp.pysum; each link is null until assigned, so code
    /// walking the chain must check every step.
    /// </summary>
    public class Root
    {
        public Vp vp;
    }

    public class Sgst
    {
        public decimal intr;
        public decimal oth;
        public decimal fee;
        public decimal pen;
        public decimal tot;
        public decimal tax;
    }

    public class Summ
    {
        public Sgst sgst;
        public Total total;
        public Cgst cgst;
        public Cess cess;
        public Igst igst;
    }

    public class Total
    {
        public decimal intr;
        public decimal oth;
        public decimal fee;
        public decimal pen;
        public decimal tot;
        public decimal tax;
    }

    public class Tp
    {
        public string fromm;
        public string tom;
        public string fromy;
        public string toy;
    }

    public class Vp
    {
        public Pysum pysum;
    }

    /// <summary>
    /// Every amount, date and number in an act entry is a string, unlike the decimal fields of
    /// Summ; tp gives the period with string month and year parts.
    /// </summary>
    public class Act
    {
        public string fees;
        public string tx;
        public string dbtdt;
        public string finyr;
        public string pnlty;
        public string intr;
        public string total;
        public string pos;
        public string acttyp;
        public string dbtno;
        public string id;
        public Tp tp;
        public string others;
        public string ldgrut;
    }
    #endregion


}

namespace GSTRJson_DRC03_Old
{
    #region DRC-03_Old Code
    /// <summary>
    /// Same class names as GSTRJson_DRC03 but distinct types; this Act has no fees, finyr or id, so
    /// data moved between the two must be mapped by hand.
    /// </summary>
    public class Act
    {
        public string total;
        public string pnlty;
        public string tx;
        public string others;
        public Tp tp;
        public string intr;
        public string ldgrut;
        public string dbtdt;
        public string dbtno;
        public string acttyp;
        public string pos;
    }

    /// <summary>
    /// Uses docttl where the GSTRJson_DRC03 Dcupdtl has docName, so the two bind different JSON
    /// keys.
    /// </summary>
    public class Dcupdtl
    {
        public string docttl;
        public string id;
        public string ct;
        public string ty;
        public string hash;
    }

    /// <summary>
    /// Lacks the mobNum and email fields of the GSTRJson_DRC03 Decdtls.
    /// </summary>
    public class Decdtls
    {
        public string dt;
        public string asdes;
        public string pl;
        public string asnm;
        public string pan;
    }

    /// <summary>
    /// Holds only the act list, with no summ block.
    /// </summary>
    public class Lbltydtls
    {
        public List<Act> act;
    }

    public class Ovtp
    {
        public string frommonth;
        public string toyear;
        public string tomonth;
        public string fromyear;
    }

    /// <summary>
    /// Lacks typeOfDoc, paymentjson and arn, and declares sec as a single string.
    /// </summary>
    public class Pysum
    {
        public string scndt;
        public string scnno;
        public Ovtp ovtp;
        public string sec;
        public string rsn;
        public string fy;
        public string othsec;
        public Lbltydtls lbltydtls;
        public string prn;
        public string me;
        public List<Dcupdtl> dcupdtls;
        public string paymentdate;
        public Decdtls decdtls;
        public string cs;
    }

    public class Root
    {
        public Vp vp;
    }

    public class Tp
    {
        public string fromm;
        public string toy;
        public string tom;
        public string fromy;
    }

    public class Vp
    {
        public Pysum pysum;
    }
    #endregion
}
