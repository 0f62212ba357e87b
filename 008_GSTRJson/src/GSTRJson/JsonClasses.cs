/*
 * Data holders with no logic: RootObject keeps three strings, two object references and a list of
 * Tr entries, and each Tr keeps seven strings, eight object references and two decimals. Every
 * property getter and setter simply reads or writes its backing field, so nothing is validated,
 * parsed or derived here.
 */
using System.Collections.Generic;

namespace GSTRJson
{
    /// <summary>
    /// Date and time values are plain strings that are stored exactly as given; their format is
    /// never checked or converted.
    /// </summary>
    public class Tr
    {
        private string _rpt_dt;
        private string _dpt_dt;
        private string _dpt_time;
        private string _desc;
        private string _tr_typ;
        private string _ret_period;
        private string _refNo;

        public string rpt_dt
        {
            get
            {
                return _rpt_dt;
            }
            set
            {
                _rpt_dt = value;
            }
        }

        public string dpt_dt
        {
            get
            {
                return _dpt_dt;
            }
            set
            {
                _dpt_dt = value;
            }
        }

        public string dpt_time
        {
            get
            {
                return _dpt_time;
            }
            set
            {
                _dpt_time = value;
            }
        }


        public string desc
        {
            get
            {
                return _desc;
            }
            set
            {
                _desc = value;
            }
        }

        public string tr_typ
        {
            get
            {
                return _tr_typ;
            }
            set
            {
                _tr_typ = value;
            }
        }
        public string ret_period
        {
            get
            {
                return _ret_period;
            }
            set
            {
                _ret_period = value;
            }
        }

        public string refNo
        {
            get
            {
                return _refNo;
            }
            set
            {
                _refNo = value;
            }
        }

        /// <summary>
        /// These eight members are public fields, not properties, and stay null until something
        /// assigns them.
        /// </summary>
        public Igst igst;

        public Cgst cgst;

        public Sgst sgst;

        public Cess cess;

        public Igstbal3 igstbal;

        public Cgstbal3 cgstbal;

        public Sgstbal3 sgstbal;

        public Cessbal3 cessbal;
        
        /// <summary>
        /// A decimal defaults to 0, so an unset total cannot be told apart from a real zero.
        /// </summary>
        private decimal _tot_tr_amt;

        /// <summary>
        /// The total is not computed from the component objects above; whatever is assigned is
        /// returned unchanged.
        /// </summary>
        public decimal tot_tr_amt
        {
            get
            {
                return _tot_tr_amt;
            }
            set
            {
                _tot_tr_amt = value;
            }
        }

        private decimal _tot_rng_bal;

        public decimal tot_rng_bal
        {
            get
            {
                return _tot_rng_bal;
            }
            set
            {
                _tot_rng_bal = value;
            }
        }

    }

    /// <summary>
    /// Top-level holder: three strings, two object references and the list of Tr entries.
    /// </summary>
    public class RootObject
    {
        private string _gstin;
        private string _fr_dt;
        private string _to_dt;

        public string gstin
        {
            get
            {
                return _gstin;
            }
            set
            {
                _gstin = value;
            }
        }

        public string fr_dt
        {
            get
            {
                return _fr_dt;
            }
            set
            {
                _fr_dt = value;
            }
        }

        public string to_dt
        {
            get
            {
                return _to_dt;
            }
            set
            {
                _to_dt = value;
            }
        }

        public OpBal op_bal;

        public ClBal cl_bal;

        /// <summary>
        /// Null until assigned, so code that reads it must check before iterating; the list keeps
        /// insertion order and accepts duplicates and null entries.
        /// </summary>
        public List<Tr> tr;
    }
}
