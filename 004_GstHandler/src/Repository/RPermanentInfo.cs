/*
 * Data classes for one party's GST registration record: a root object holding an application
 * reference, one block of permanent details, lists of promoters, signatories, addresses, banks and
 * goods or services, plus a DDO block and final-return details. Most members are plain public
 * fields that return exactly what was assigned. The properties store the raw text on write and
 * convert it on read. Each date property returns the parsed value re-rendered with
 * DateTime.ToString() when HandlerCommon.TryParseDateTime succeeds, and null otherwise. Coded
 * properties map the stored text to fixed codes, and only Banks writes its mapped value back into
 * its field.
 */
using System;
using System.Collections.Generic;
using Handler;
namespace GstHandler.Repository
{
    #region [Root]

    /// <summary>
    /// Root of one party's record; it has no logic of its own, so every conversion a reader sees
    /// comes from the nested classes below.
    /// </summary>
    [Serializable]
    public class RootPermanentInfo
    {
        public string codeno;
        public string gstin;
        public string rgdt;
        public string LegalName;
        public string dty;
        /// <summary>
        /// Held as an ARN object whose three string fields are never parsed or checked in this
        /// code.
        /// </summary>
        public ARN A;
        /// <summary>
        /// Reads through PI go through its properties, so dates and coded values come back
        /// converted rather than as assigned.
        /// </summary>
        public PermanentInfo PI;
        public string IsPropiter;
        /// <summary>
        /// Fields with no initializer start as null; nothing here creates these lists, so a reader
        /// must handle a null list as well as an empty one.
        /// </summary>
        public List<PromoterOrPartners> PP;
        public List<AuthorizedSignatory> AUT;
        public List<Addresses> ADD;
        public List<Banks> Bank;
        public List<GoodsOrServices> GS;
        /// <summary>
        /// Single objects, not lists; like the lists, they stay null unless assigned.
        /// </summary>
        public DDOs DDO;
        public FinalReturn FR;
    }


    /// <summary>
    /// Only plain strings, so values pass through exactly as assigned, dates included.
    /// </summary>
    [Serializable]
    public class ARN
    {
        public string arnno;
        public string subdt;
        public string frmno;
    }
    [Serializable]
    public class FinalReturn
    {

        /// <summary>
        /// Raw text as assigned; the getter never changes it, so each read parses it again.
        /// </summary>
        private string _cal_dt;
        public string cal_dt
        {
            // Returns the parsed date re-rendered by DateTime.ToString(), whose layout follows the
            // current culture, so the text read back can differ in format from the text stored;
            // text the parser rejects reads as null.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_cal_dt, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _cal_dt = value;
            }
        }
        /// <summary>
        /// The remaining fields are plain strings and, unlike cal_dt, come back exactly as stored
        /// even when they hold dates.
        /// </summary>
        public string cal_odr_dt;
        public string status;
        public string cal_odr_no;
        public string due_dt;
        
    }

    #endregion

    #region [PermanentInfo]
    /// <summary>
    /// Registration details. Codes and names are strings, the Is... flags are ints, and several
    /// registration types pair a flag with a detail string and a date property.
    /// </summary>
    [Serializable]
    public class PermanentInfo
    {
        public string RegStateCode;
        public string RegDistrictCode;
        public string RegSectorWard;
        public string CommissionerateCode;
        public string DivisionCode;
        public string RangeCode;
        public string LegalName;
        public string LegalNamePAN;
        public string TradeName;
        public string BusPAN;


        /// <summary>
        /// Stored as given; conversion happens only in the getter.
        /// </summary>
        private string _BusComDt;
        public string BusComDt
        {
            // Same parse-or-null rule as FinalReturn.cal_dt, so a value that was set can still
            // read back as null if the parser rejects it.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_BusComDt, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _BusComDt = value;
            }
        }

        private string _RegLiaDt;
        public string RegLiaDt
        {
            // Parse-or-null read, as for BusComDt; the stored text is kept unchanged between
            // reads.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_RegLiaDt, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _RegLiaDt = value;
            }
        }

        private string _dtliabty;
        public string dtliabty
        {
            // Another parse-or-null read; note that RegLiaDt and dtliabty are kept in separate
            // fields and nothing here keeps them equal.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_dtliabty, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _dtliabty = value;
            }
        }
        /// <summary>
        /// Int flags; no code here limits them to 0 or 1.
        /// </summary>
        public int IsRegCTP;
        public int IsComposition;
        
        /// <summary>
        /// Keeps the reason text exactly as set; the getter below never returns it directly.
        /// </summary>
        private string _RegReason;
        public string RegReason
        {
            // Turns the reason into a 16-character string of Y and N, with a single Y at the
            // position of the matched reason in the order of the cases below. Matching is exact
            // and case-sensitive. Example: "Inter-State supply" gives "NYNNNNNNNNNNNNNN", with Y
            // in position 2, and "Others" puts Y in position 16.
            get
            {
                // This initial value is always replaced, because every case and the default assign
                // retVal.
                string retVal = _RegReason;
                switch (_RegReason)
                {
                    case "Crossing the threshold":
                        retVal = "YNNNNNNNNNNNNNNN";
                        break;
                    case "Inter-State supply":
                        retVal = "NYNNNNNNNNNNNNNN";
                        break;
                    case "Liability to pay tax as recipient of goods or services u/s 9(3) or 9(4)":
                        retVal = "NNYNNNNNNNNNNNNN";
                        break;
                    case "Transfer / Succession of business":
                        retVal = "NNNYNNNNNNNNNNNN";
                        break;
                    case "Death of the Proprietor":
                        retVal = "NNNNYNNNNNNNNNNN";
                        break;
                    case "De-merger":
                        retVal = "NNNNNYNNNNNNNNNN";
                        break;
                    case "Change in constitution of business":
                        retVal = "NNNNNNYNNNNNNNNN";
                        break;
                    case "Merger /Amalgamation":
                        retVal = "NNNNNNNYNNNNNNNN";
                        break;
                    case "E-Commerce Operator":
                        retVal = "NNNNNNNNYNNNNNNN";
                        break;
                    case "Selling through e-Commerce portal":
                        retVal = "NNNNNNNNNYNNNNNN";
                        break;
                    case "Voluntary Basis":
                        retVal = "NNNNNNNNNNYNNNNN";
                        break;
                    case "Input Service Distributor only":
                        retVal = "NNNNNNNNNNNYNNNN";
                        break;
                    case "Supplies on behalf of other taxable Person":
                        retVal = "NNNNNNNNNNNNYNNN";
                        break;
                    case "SEZ Unit":
                        retVal = "NNNNNNNNNNNNNYNN";
                        break;
                    case "SEZ Developer":
                        retVal = "NNNNNNNNNNNNNNYN";
                        break;
                    case "Others":
                        retVal = "NNNNNNNNNNNNNNNY";
                        break;
                    // Null, empty or unrecognised text gives sixteen N, the same as having no
                    // reason. That includes a known reason with different case, spacing or
                    // punctuation, such as "inter-state supply".
                    default:
                        retVal = "NNNNNNNNNNNNNNNN";
                        break;
                }
                return retVal;
            }
            set
            {
                _RegReason = value;
            }
        }
        
        private string _GstStatus;
        /// <summary>
        /// Maps the constitution of business, given as a short code or a full name and matched
        /// without regard to case, to a numeric code. For example, "pvt" and "Private Limited
        /// Company" both give "14". Text with no match, or null, is returned unchanged.
        /// </summary>
        public string GstStatus
        {
            get
            {
                string retVal = _GstStatus;
                // The null-conditional call leaves null as null, which matches no case.
                // Upper-casing first lets "pvt", "Pvt" and "PVT" all reach the same case.
                switch (_GstStatus?.ToUpper())
                {
                    case "PRO":
                    case "PROPRIETORSHIP":
                        retVal = ("1");
                        break;
                    case "HUF":
                    case "HINDU UNDIVIDED FAMILY":
                        retVal = ("3");
                        break;
                    case "PAR":
                    case "PARTNERSHIP":
                        retVal = ("5");
                        break;
                    case "LLP":
                    case "LIMITED LIABILITY PARTNERSHIP":
                        retVal = ("6");
                        break;
                    case "SCT":
                    case "SOCIETY/CLUB/TRUST/AOP":
                        retVal = ("7");
                        break;
                    case "ULC":
                    case "UNLIMITED COMPANY":
                        retVal = ("11");
                        break;
                    case "PUB":
                    case "PUBLIC LIMITED COMPANY":
                        retVal = ("12");
                        break;
                    case "PSU":
                    case "PUBLIC SECTOR UNDERTAKING":
                        retVal = ("13");
                        break;
                    case "PVT":
                    case "PRIVATE LIMITED COMPANY":
                        retVal = ("14");
                        break;
                    case "STB":
                    case "STATUTORY BODY":
                    // Four keys share code 15: STB, SBG and both of their long forms.
                    case "SBG":
                    case "STATUTORY BODY/GOVERNMENT AGENCIES":
                        retVal = ("15");
                        break;
                    case "LOC":
                    case "LOCAL AUTHORITY":
                        retVal = ("16");
                        break;
                    case "GOV":
                    case "GOVERNMENT DEPARTMENT":
                        retVal = ("17");
                        break;
                    case "OBC":
                    case "STAT NOTIFIED BY COMMITTEE":
                    // Both long forms and OBC give 18.
                    case "ANY OTHER BODY NOTIFIED BY COMMITTEE":                       
                        retVal = ("18");
                        break;
                    case "ACS":
                    case "AUTHORITY OR BOARD OR ANY OTHER BODY NOTIFIED BY CENTRAL / STATE GOVERNMENT":
                        retVal = ("19");
                        break;
                    case "SCS":
                    case "SOCIETY ESTABLISHED BY CENTRAL / STATE GOVERNMENT OR LOCAL AUTHORITY":
                        retVal = ("20");
                        break;
                    case "FLL":
                    case "FOREIGN LIMITED LIABILITY PARTNERSHIP":
                        retVal = ("66");
                        break;
                    case "FCO":
                    case "FOREIGN COMPANY":
                        retVal = ("77");
                        break;
                    // Three keys give 21; it is listed last, but the order of cases does not
                    // affect the result.
                    case "OTH":
                    case "ANY OTHER BODY":
                    case "OTHERS":
                        retVal = ("21");
                        break;
                }
                return retVal;
            }
            set
            {
                _GstStatus = value;
            }
        }

        /// <summary>
        /// The flag, the detail and the date are set independently, and nothing here checks that
        /// they agree with each other.
        /// </summary>
        public int IsStateVatReg;
        public string StateVatRegDetail;

        private string _StateVatRegDate;
        public string StateVatRegDate
        {
            // Parse-or-null read; a date can be returned even when IsStateVatReg is 0.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_StateVatRegDate, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _StateVatRegDate = value;
            }
        }

        /// <summary>
        /// Same flag, detail and date grouping as the state VAT registration above.
        /// </summary>
        public int IsCstReg;
        public string CstRegDetail;

        private string _CstRegDate;
        public string CstRegDate
        {
            // Parse-or-null read of the raw CST date text.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_CstRegDate, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _CstRegDate = value;
            }
        }

        public int IsCentralExcise;
        public string CentralExciseRegDetail;

        /// <summary>
        /// Stored raw; the getter below follows the same parse-or-null rule.
        /// </summary>
        private string _CentralExciseRegDate;
        public string CentralExciseRegDate
        {
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_CentralExciseRegDate, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _CentralExciseRegDate = value;
            }
        }

        public int IsServiceTax;
        public string ServiceTaxRegDetail;

        /// <summary>
        /// Service tax date, stored raw and parsed on each read.
        /// </summary>
        private string _ServiceTaxRegDate;
        public string ServiceTaxRegDate
        {
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_ServiceTaxRegDate, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _ServiceTaxRegDate = value;
            }
        }

        /// <summary>
        /// The detail field is spelled CinregDetail, while the date property is CinRegDate.
        /// </summary>
        public int IsCinReg;
        public string CinregDetail;
        
        private string _CinRegDate;
        public string CinRegDate
        {
            // Parse-or-null read, as for the other registration dates.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_CinRegDate, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _CinRegDate = value;
            }
        }
        
        public int IsIecReg;
        public string IecregDetail;
        
        /// <summary>
        /// Backing field named _IecregDate, paired with the IecregDate property below.
        /// </summary>
        private string _IecregDate;
        public string IecregDate
        {
            // Parse-or-null read of the IEC date text.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_IecregDate, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _IecregDate = value;
            }
        }

        private string _RegOpt;
        /// <summary>
        /// Every value that is not one of the four listed options, null included, maps to
        /// "Regular_Taxpayer". The comparison ignores case.
        /// </summary>
        public string RegOpt
        {
            get
            {
                // Each check matches the whole text, so "Composition " with a trailing space reads
                // as Regular_Taxpayer.
                if (_RegOpt?.ToLower() == "composition") { return "Composition_Scheme"; }
                if (_RegOpt?.ToLower() == "tax deductor") { return "TDS"; }
                if (_RegOpt?.ToLower() == "tax collector") { return "TCS"; }
                // The ISD option matches only with the bracketed suffix (case aside); the bare
                // text "ISD" is not matched and falls to Regular_Taxpayer.
                if (_RegOpt?.ToLower() == "input service distributor (isd)") { return "ISD"; }   
                return "Regular_Taxpayer";
            }
            set
            {
                _RegOpt = value;
            }
        }
        /// <summary>
        /// Authorised-representative fields are plain strings with no checks. IsRegAutohrizedRep
        /// and IsAuth are strings here, unlike the int flags above.
        /// </summary>
        public string IsRegAutohrizedRep;
        public string IsAuth;
        public string TypeOfAuthorizedRep;
        public string AuthoRepEnrollmentId;
        public string AuthoRepFirstName;
        public string AuthoRepMiddleName;
        public string AuthoRepLastName;
        public string AuthoRepDesig_Status;
        public string AuthoRepMobileNo;
        public string AuthoRepEmail;
        public string AuthoRepPAN;
        public string AuthoRepAadhaar;
        public string AuthoRepPhoneSTD;
        public string AuthoRepPhone;
        public string AuthoRepFaxSTD;
        public string AuthoRepFax;        
        /// <summary>
        /// A plain string, not run through the date parsing used by the properties above.
        /// </summary>
        public string GSTIN_Date;         
    }
    #endregion

    #region [PromoterOrPartners]

    /// <summary>
    /// One element of RootPermanentInfo.PP.
    /// </summary>
    [Serializable]
    public class PromoterOrPartners
    {
        public string prFName;
        public string prMName;
        public string prLName;
        public string prFFName;
        public string prFMName;
        public string prFLName;

        private string _prDob;
        public string prDob
        {
            // Parse-or-null read; prDob is the only property in this class, and every other member
            // returns what was assigned.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_prDob, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _prDob = value;
            }
        }
        public string prGender;
        public string PRPAN;
        public string prDin;
        public string prAadhar;
        public string prpassport;
        public string prMobile;
        public string prStd;
        public string prPhone;
        public string prEmail;
        public string PRdesign;
        public string PRAdd;
        public string prFloor;
        public string prBuldName;
        public string prRoad;
        public string prArea;
        public string PRState;
        public string PRcity;
        public string PRpin;
        /// <summary>
        /// prCitizen and prAuthorised are ints, while the other members are strings.
        /// </summary>
        public int prCitizen;
        public int prAuthorised;
    }

    #endregion

    #region [AuthorizedSignatory]

    /// <summary>
    /// One element of RootPermanentInfo.AUT; its date of birth uses the same parse-or-null rule as
    /// the promoter's.
    /// </summary>
    [Serializable]
    public class AuthorizedSignatory
    {
        public string FirstName;
        public string MiddleName;
        public string LastName;
        public string FatherFirstName;
        public string FatherMiddleName;
        public string FatherLastName;

        private string _BirthDate;
        public string BirthDate
        {
            // The raw birth date is kept in _BirthDate and parsed again on each read.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_BirthDate, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _BirthDate = value;
            }
        }
        public string Mobile;
        public string EMail;
        public string Std;
        public string Phone;
        public string Designation;
        public string PAN;
        public string DIN;
        public string Aadhaar;
        public string Passport;
        public string FlatNo;
        public string Floor;
        public string Building;
        public string Road;
        public string VillageArea;
        public string StateCode;
        public string CityDistrict;
        public string PIN;
        /// <summary>
        /// Nothing here ensures that only one signatory in the list has IsPrimarySignatory set.
        /// </summary>
        public int IndianCitizen;
        public int IsPrimarySignatory;
        public string Gender;
    }

    #endregion

    #region [Addresses]

    /// <summary>
    /// One element of RootPermanentInfo.ADD; every member is a plain field with no conversion.
    /// </summary>
    [Serializable]
    public class Addresses
    {
        public int addressid;
        public string addresstyp;
        public string addressof;
        public string flatno;
        public string bunm;
        public string hno;
        public string street;
        public string area;
        public string postoffice;
        public string city;
        public string taluka;
        public string district;
        public string pin;
        public string state;
        public string phone1;
        public string phone2;
        public string mobile;
        public string fax;
        public string mailid1;
        public string mailid2;
        public string webaddress;
        /// <summary>
        /// changedt stays raw text, unlike the parsed date properties in other classes.
        /// </summary>
        public string changedt;
        public int oldadrid;
        public int old_id;
        public string stdcode;
        public string policestationname;
        public string policestationadd;
        public string policecity;
        public string policestate;
        public string policepin;
        public string country;
        public string is_samereadd;
        public string statecode;
        /// <summary>
        /// Bool fields default to false when not assigned, so an unset flag cannot be told apart
        /// from an explicit false.
        /// </summary>
        public bool is_eimport;
        public string addrstitle;
        public bool isdefault;
        public bool isdeleted;
        public string Address;
        public string NaturePremises;
        public string NatureBusActivity;
    }

    #endregion    

    #region [DDOs]

    /// <summary>
    /// Held as RootPermanentInfo.DDO; all members are plain except the date of birth.
    /// </summary>
    [Serializable]
    public class DDOs
    {
        public string DDOnm;
        public string DDOPAN;
        public string DDOAdd;
        public string DDOcity;
        public string DDOState;
        public string DDOpin;
        public string DDOdesign;
        public string DDOAssYear;
        public string DDOFName;
        public string DDOMName;
        public string DDOLName;
        public string DDOFFName;
        public string DDOFMName;
        public string DDOFLName;

        private string _DDODob;
        public string DDODob
        {
            // Parse-or-null read of the raw date of birth.
            get
            {
                DateTime result;
                if (HandlerCommon.TryParseDateTime(_DDODob, out result))
                {
                    return result.ToString();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                _DDODob = value;
            }
        }
        public string DDOGender;
        public string DDOAadhar;
        /// <summary>
        /// DDOCitizen is a string, while the promoter's matching flag prCitizen is an int.
        /// </summary>
        public string DDOCitizen;
        public string DDOpassport;
        public string DDOMobile;
        public string DDOPhone;
        public string DDOEmail;
        public string DDOFloor;
        public string DDOBuldName;
        public string DDORoad;
        public string DDOArea;
        public int DDOAuthorised;
        public int DDOPrimary;
        public string DDODin;
        public string DDOStd;
    }

    #endregion
    #region [Banks]
    [Serializable]
    public class Banks
    {
        public string bank;
        public string bankno;
        private string _banktype;
        /// <summary>
        /// Expands the one-letter codes C, S and T, in either case, to full names. Other values
        /// pass through unchanged. The getter also overwrites the stored field, so after a read the
        /// original code is gone. Reading again returns the same name, because a full name never
        /// matches a single letter. A null value reads as null.
        /// </summary>
        public string banktype {
            get {
                // Codes are matched whole, so values such as "SB" or " s" are returned unchanged.
                if (_banktype?.ToUpper() == "C")
                {
                    _banktype = "Current";
                }
                else if (_banktype?.ToUpper() == "S")
                {
                    _banktype = "Saving";
                }
                else if (_banktype?.ToUpper() == "T")
                {
                    _banktype = "Cash Credit";
                }
                return _banktype; 
            }
            set {
                _banktype = value;
            }
        }
        /// <summary>
        /// Plain strings returned as assigned.
        /// </summary>
        public string IFSCCode;
        public string bankad;
    }
    #endregion
    #region [GoodsOrServices]
    /// <summary>
    /// One element of RootPermanentInfo.GS; Type is a free string and is not checked against any
    /// list.
    /// </summary>
    [Serializable]
    public class GoodsOrServices
    {
        public string Type;
        public string HSNCode;
        public string DescGoods;
    }
    #endregion
}
