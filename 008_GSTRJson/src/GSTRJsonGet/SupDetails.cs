/*
 * Plain data holders for amount blocks: each class keeps private fields behind get/set properties
 * with no checks, conversions or logic, and types are linked only by references and lists.
 * SupDetails bundles five amount blocks. InterSup keeps three lists of rows that each carry a
 * string pos. ItcElg keeps three typed lists plus one single net block. Every amount is a double
 * that starts at 0, while every string, nested object and list starts as null, so nested members
 * must be assigned before they are read. Under default Newtonsoft.Json settings, the lowercase,
 * underscored property names are the JSON keys.
 */
using System.Collections.Generic;
using System.Web;
using EvraNia.Function;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Data.Common;
using EvraNia.CommFunctions;
using Newtonsoft.Json.Serialization;

namespace GSTRJsonGet
{
    /// <summary>
    /// Five amounts held as double, txval, iamt, camt, samt and csamt. Binary doubles cannot hold
    /// most two-place decimals exactly, so 0.1 plus 0.2 gives 0.30000000000000004, and any sum
    /// meant for display or comparison needs rounding first.
    /// </summary>
    public class OsupDet
    {
        /// <summary>
        /// Each backing field here and in the classes below is read and written unchanged by its
        /// property, so a negative, NaN or infinite amount is stored and returned exactly as
        /// assigned.
        /// </summary>
        private double _txval;
        private double _iamt;
        private double _camt;
        private double _samt;
        private double _csamt;

        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

        public double camt
        {
            get
            {
                return this._camt;
            }
            set
            {
                this._camt = value;
            }
        }

        public double samt
        {
            get
            {
                return this._samt;
            }
            set
            {
                this._samt = value;
            }
        }

        public double csamt
        {
            get
            {
                return this._csamt;
            }
            set
            {
                this._csamt = value;
            }
        }

    }

    /// <summary>
    /// Holds the same amounts as OsupDet except camt and samt, and is a distinct type, so copying
    /// from an OsupDet means assigning the three shared amounts one by one.
    /// </summary>
    public class OsupZero
    {
        private double _txval;
        private double _iamt;
        private double _csamt;

        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

        public double csamt
        {
            get
            {
                return this._csamt;
            }
            set
            {
                this._csamt = value;
            }
        }

    }

    /// <summary>
    /// Holds a single amount, txval. An instance never assigned and one set to 0 look the same,
    /// since the field starts at 0.
    /// </summary>
    public class OsupNilExmp
    {
        private double _txval;

        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

    }

    /// <summary>
    /// Has the same five double amounts as OsupDet but is a separate class, so neither converts to
    /// the other without copying each property.
    /// </summary>
    public class IsupRev
    {
        private double _txval;
        private double _iamt;
        private double _camt;
        private double _samt;
        private double _csamt;

        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

        public double camt
        {
            get
            {
                return this._camt;
            }
            set
            {
                this._camt = value;
            }
        }

        public double samt
        {
            get
            {
                return this._samt;
            }
            set
            {
                this._samt = value;
            }
        }

        public double csamt
        {
            get
            {
                return this._csamt;
            }
            set
            {
                this._csamt = value;
            }
        }

    }

    /// <summary>
    /// Like OsupNilExmp it holds only txval; the two classes have the same shape but are not
    /// interchangeable as types.
    /// </summary>
    public class OsupNongst
    {
        private double _txval;

        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

    }

    /// <summary>
    /// Aggregates five blocks by reference. With no constructor, all five start null, so
    /// sd.osup_det.txval = 5 on a new SupDetails throws NullReferenceException until osup_det is
    /// assigned.
    /// </summary>
    public class SupDetails
    {
        /// <summary>
        /// Setters store the given reference, not a copy, so later changes to the assigned object
        /// show through the property.
        /// </summary>
        private OsupDet _osup_det;
        private OsupZero _osup_zero;
        private OsupNilExmp _osup_nil_exmp;
        private IsupRev _isup_rev;
        private OsupNongst _osup_nongst;

        public OsupDet osup_det
        {
            get
            {
                return this._osup_det;
            }
            set
            {
                this._osup_det = value;
            }
        }

        public OsupZero osup_zero
        {
            get
            {
                return this._osup_zero;
            }
            set
            {
                this._osup_zero = value;
            }
        }

        public OsupNilExmp osup_nil_exmp
        {
            get
            {
                return this._osup_nil_exmp;
            }
            set
            {
                this._osup_nil_exmp = value;
            }
        }

        public IsupRev isup_rev
        {
            get
            {
                return this._isup_rev;
            }
            set
            {
                this._isup_rev = value;
            }
        }

        public OsupNongst osup_nongst
        {
            get
            {
                return this._osup_nongst;
            }
            set
            {
                this._osup_nongst = value;
            }
        }

    }

    /// <summary>
    /// Element type of InterSup.unreg_details: a string pos plus txval and iamt, with no camt or
    /// samt amounts.
    /// </summary>
    public class UnregDetail
    {
        private string _pos;
        private double _txval;
        private double _iamt;

        public string pos
        {
            get
            {
                return this._pos;
            }
            set
            {
                this._pos = value;
            }
        }

        /// <summary>
        /// txval and iamt default to 0, so a row given only a pos carries zero amounts rather than
        /// missing ones.
        /// </summary>
        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

    }

    /// <summary>
    /// Has the same three members as UnregDetail but is the element type of comp_details, so rows
    /// cannot move between the lists without copying.
    /// </summary>
    public class CompDetail
    {
        private string _pos;
        private double _txval;
        private double _iamt;

        public string pos
        {
            get
            {
                return this._pos;
            }
            set
            {
                this._pos = value;
            }
        }

        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

    }

    /// <summary>
    /// Element type of uin_details, shaped like UnregDetail and CompDetail. pos is null until set,
    /// so comparing or grouping rows by pos must allow for null.
    /// </summary>
    public class UinDetail
    {
        private string _pos;
        private double _txval;
        private double _iamt;

        public string pos
        {
            get
            {
                return this._pos;
            }
            set
            {
                this._pos = value;
            }
        }

        public double txval
        {
            get
            {
                return this._txval;
            }
            set
            {
                this._txval = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

    }

    /// <summary>
    /// All three lists start null, not empty: a caller must assign a List before calling Add, and
    /// readers must check for null before iterating. Newtonsoft.Json writes an empty list as [] but
    /// writes a null one as null or drops it, depending on NullValueHandling.
    /// </summary>
    public class InterSup
    {
        /// <summary>
        /// Each list setter stores the passed List itself, so the caller and this object share one
        /// list and an Add on either side appears in both.
        /// </summary>
        private List<UnregDetail> _unreg_details;
        private List<CompDetail> _comp_details;
        private List<UinDetail> _uin_details;

        public List<UnregDetail> unreg_details
        {
            get
            {
                return this._unreg_details;
            }
            set
            {
                this._unreg_details = value;
            }
        }

        public List<CompDetail> comp_details
        {
            get
            {
                return this._comp_details;
            }
            set
            {
                this._comp_details = value;
            }
        }

        public List<UinDetail> uin_details
        {
            get
            {
                return this._uin_details;
            }
            set
            {
                this._uin_details = value;
            }
        }

    }

    /// <summary>
    /// A row with a string ty and four amounts, iamt, camt, samt and csamt; unlike the supply
    /// blocks it has no txval.
    /// </summary>
    public class ItcAvl
    {
        /// <summary>
        /// ty is stored as given; no value is checked or limited to a set.
        /// </summary>
        private string _ty;
        private double _iamt;
        private double _camt;
        private double _samt;
        private double _csamt;

        public string ty
        {
            get
            {
                return this._ty;
            }
            set
            {
                this._ty = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

        public double camt
        {
            get
            {
                return this._camt;
            }
            set
            {
                this._camt = value;
            }
        }

        public double samt
        {
            get
            {
                return this._samt;
            }
            set
            {
                this._samt = value;
            }
        }

        public double csamt
        {
            get
            {
                return this._csamt;
            }
            set
            {
                this._csamt = value;
            }
        }

    }

    /// <summary>
    /// Has the same members as ItcAvl but is a separate type, used as the element of
    /// ItcElg.itc_rev.
    /// </summary>
    public class ItcRev
    {
        private string _ty;
        private double _iamt;
        private double _camt;
        private double _samt;
        private double _csamt;

        public string ty
        {
            get
            {
                return this._ty;
            }
            set
            {
                this._ty = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

        public double camt
        {
            get
            {
                return this._camt;
            }
            set
            {
                this._camt = value;
            }
        }

        public double samt
        {
            get
            {
                return this._samt;
            }
            set
            {
                this._samt = value;
            }
        }

        public double csamt
        {
            get
            {
                return this._csamt;
            }
            set
            {
                this._csamt = value;
            }
        }

    }

    /// <summary>
    /// Holds the four amounts without ty. ItcElg holds it as one object rather than a list, so each
    /// ItcElg has at most one net block.
    /// </summary>
    public class ItcNet
    {
        private double _iamt;
        private double _camt;
        private double _samt;
        private double _csamt;

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

        public double camt
        {
            get
            {
                return this._camt;
            }
            set
            {
                this._camt = value;
            }
        }

        public double samt
        {
            get
            {
                return this._samt;
            }
            set
            {
                this._samt = value;
            }
        }

        public double csamt
        {
            get
            {
                return this._csamt;
            }
            set
            {
                this._csamt = value;
            }
        }

    }

    /// <summary>
    /// Has the same shape as ItcAvl and ItcRev and is held in ItcElg.itc_inelg. ty tells rows apart
    /// within a list, but nothing here stops two rows from sharing a ty.
    /// </summary>
    public class ItcInelg
    {
        private string _ty;
        private double _iamt;
        private double _camt;
        private double _samt;
        private double _csamt;

        public string ty
        {
            get
            {
                return this._ty;
            }
            set
            {
                this._ty = value;
            }
        }

        public double iamt
        {
            get
            {
                return this._iamt;
            }
            set
            {
                this._iamt = value;
            }
        }

        public double camt
        {
            get
            {
                return this._camt;
            }
            set
            {
                this._camt = value;
            }
        }

        public double samt
        {
            get
            {
                return this._samt;
            }
            set
            {
                this._samt = value;
            }
        }

        public double csamt
        {
            get
            {
                return this._csamt;
            }
            set
            {
                this._csamt = value;
            }
        }

    }

    /// <summary>
    /// Groups three lists and one single ItcNet, all four starting null. Nothing here derives
    /// itc_net from the lists, so any net figure must be computed and assigned by the caller.
    /// </summary>
    public class ItcElg
    {
        private List<ItcAvl> _itc_avl;
        private List<ItcRev> _itc_rev;
        private ItcNet _itc_net;
        private List<ItcInelg> _itc_inelg;

        public List<ItcAvl> itc_avl
        {
            get
            {
                return this._itc_avl;
            }
            set
            {
                this._itc_avl = value;
            }
        }

        public List<ItcRev> itc_rev
        {
            get
            {
                return this._itc_rev;
            }
            set
            {
                this._itc_rev = value;
            }
        }

        public ItcNet itc_net
        {
            get
            {
                return this._itc_net;
            }
            set
            {
                this._itc_net = value;
            }
        }

        public List<ItcInelg> itc_inelg
        {
            get
            {
                return this._itc_inelg;
            }
            set
            {
                this._itc_inelg = value;
            }
        }

    }
}
