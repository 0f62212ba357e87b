/*
 * Plain property holders: UserProfileDet carries string members, two string lists and a nested
 * Contacted object, and Contacted carries a string name, an Int64 mobNum and a string email. Every
 * property is an unchecked get/set over a private field, so nothing is validated, trimmed or
 * defaulted, and reference members stay null until assigned.
 */
#region NameSpaces

using System;
using System.Collections.Generic;

#endregion

namespace GstUserProfileDet

{
    /// <summary>
    /// Reached through UserProfileDet.contacted; each of its three values is independent and may be
    /// unset.
    /// </summary>
    public class Contacted
    {
        private string _name;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Held as Int64, so only a numeric value survives: leading zeros, spaces or a plus sign
        /// cannot be stored, and an unset value reads as 0 rather than null.
        /// </summary>
        private Int64 _mobNum;

        public Int64 mobNum
        {
            get { return _mobNum; }
            set { _mobNum = value; }
        }

        private string _email;

        public string email
        {
            get { return _email; }
            set { _email = value; }
        }


    }
}

namespace GstUserProfileDet
{
    /// <summary>
    /// Every scalar member is a string, so whatever it carries is kept as raw text with no parsing
    /// or format check; callers must interpret the values themselves.
    /// </summary>
    public class UserProfileDet
    {
        private string _stjCd;

        public string stjCd
        {
            get { return _stjCd; }
            set { _stjCd = value; }
        }

        /// <summary>
        /// Null until assigned; check it before reading name, mobNum or email.
        /// </summary>
        private Contacted _contacted;

        public Contacted contacted
        {
            get { return _contacted; }
            set { _contacted = value; }
        }

        private string _canFlag;

        public string canFlag
        {
            get { return _canFlag; }
            set { _canFlag = value; }
        }

        private string _lgnm;

        public string lgnm
        {
            get { return _lgnm; }
            set { _lgnm = value; }
        }

        private string _stj;

        public string stj
        {
            get { return _stj; }
            set { _stj = value; }
        }

        private string _dty;

        public string dty
        {
            get { return _dty; }
            set { _dty = value; }
        }

        private string _adadr;

        public string adadr
        {
            get { return _adadr; }
            set { _adadr = value; }
        }

        private string _cxdt;

        public string cxdt
        {
            get { return _cxdt; }
            set { _cxdt = value; }
        }

        private string _gstin;

        public string gstin
        {
            get { return _gstin; }
            set { _gstin = value; }
        }

        /// <summary>
        /// Null rather than empty until assigned, as is mbr. The setter stores the caller's list
        /// reference, so later changes to that list show through this property.
        /// </summary>
        private List<string> _nba;

        public List<string> nba
        {
            get { return _nba; }
            set { _nba = value; }
        }

        private string _cmpRt;

        public string cmpRt
        {
            get { return _cmpRt; }
            set { _cmpRt = value; }
        }

        private string _lstupdt;

        public string lstupdt
        {
            get { return _lstupdt; }
            set { _lstupdt = value; }
        }

        private string _rgdt;

        public string rgdt
        {
            get { return _rgdt; }
            set { _rgdt = value; }
        }

        private string _ctb;

        public string ctb
        {
            get { return _ctb; }
            set { _ctb = value; }
        }

        private string _pradr;

        public string pradr
        {
            get { return _pradr; }
            set { _pradr = value; }
        }

        private string _ppr;

        public string ppr
        {
            get { return _ppr; }
            set { _ppr = value; }
        }

        private string _sts;

        public string sts
        {
            get { return _sts; }
            set { _sts = value; }
        }

        private string _ctjCd;

        public string ctjCd
        {
            get { return _ctjCd; }
            set { _ctjCd = value; }
        }

        private string _tradeNam;

        public string tradeNam
        {
            get { return _tradeNam; }
            set { _tradeNam = value; }
        }

        private string _ismoreaddlplc;

        public string ismoreaddlplc
        {
            get { return _ismoreaddlplc; }
            set { _ismoreaddlplc = value; }
        }

        private string _isFieldVisitConducted;

        public string isFieldVisitConducted
        {
            get { return _isFieldVisitConducted; }
            set { _isFieldVisitConducted = value; }
        }

        private string _ctj;

        public string ctj
        {
            get { return _ctj; }
            set { _ctj = value; }
        }

        private List<string> _mbr;

        public List<string> mbr
        {
            get { return _mbr; }
            set { _mbr = value; }
        }



    }
}
