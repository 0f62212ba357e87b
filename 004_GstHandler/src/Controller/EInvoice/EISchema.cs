/*
 * Declares the data shapes for an electronic invoice and what follows from it. EISchema nests one
 * class per invoice section. Most fields in those classes carry attributes that declare whether
 * the field is required or nullable, a length bound, a value range, a regex pattern or a fixed
 * code list, each with an error message. EIDtls assembles the sections into a whole invoice.
 * GDObject wraps a generated invoice with its acknowledgement data and e-way details, and CDObject
 * carries cancellation data for an invoice and an e-way bill. All three outer classes derive from
 * EISchema.
 */
using System.Collections.Generic;

namespace GstHandler.Controller.EInvoice
{
    /// <summary>
    /// Serves as a container for the nested section types. Nested types are members, so any
    /// subclass such as EIDtls can name TranDtls or ItemList without the EISchema prefix. Each
    /// subclass instance also gets the SupTyp array.
    /// </summary>
    public class EISchema
    {
        /// <summary>
        /// Lists the same six supply-type codes that the TranDtls.SupTyp pattern accepts, so the
        /// two must be kept in step when a code is added. Because this is an instance field, each
        /// EIDtls, GDObject and CDObject object holds its own array.
        /// </summary>
        public string[] SupTyp = new string[] { "B2B", "SEZWP", "SEZWOP", "EXPWP", "EXPWOP", "DEXP" };
        /// <summary>
        /// Transaction section. Only TaxSch and SupTyp are marked non-nullable here; the remaining
        /// fields are optional in their declarations.
        /// </summary>
        public class TranDtls
        {
            /// <summary>
            /// The 3–10 length bound is looser than the pattern, which matches only the exact
            /// upper-case text GST. For example, 'gst' or 'GST ' fits the length but fails the
            /// pattern.
            /// </summary>
            [FieldNullable(IsNullable = false)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 10)]
            [FieldPattern(Pattern = "^(GST)$", Message = "Invalid GST- Goods and Services Tax Scheme.~einv")]
            public string TaxSch;

            /// <summary>
            /// The (?i) prefix makes the match case-insensitive, so 'b2b' and 'Sezwp' pass. The ^
            /// and $ anchors around the alternation make 'B2BX' fail.
            /// </summary>
            [FieldNullable(IsNullable = false)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 10)]
            [FieldPattern(Pattern = "(?i)^((B2B)|(SEZWP)|(SEZWOP)|(EXPWP)|(EXPWOP)|(DEXP))$", Message = "Invalid Type of Supply.~einv")]
            public string SupTyp;
            /// <summary>
            /// No attribute sits on this field, so no declared check covers it.
            /// </summary>
            public string RegRev;
            /// <summary>
            /// Expects two digits followed by thirteen digits or upper-case letters, 15 characters
            /// in all. '29ABCDE1234F1Z5' matches; a 14-character value or one with lower-case
            /// letters does not. No FieldRequired or FieldNullable attribute is present.
            /// </summary>
            [FieldPattern(Pattern = "^([0-9]{2}[0-9A-Z]{13})$", Message = "Invalid E-com Gstin.~einv")]
            public string EcmGstin;

            /// <summary>
            /// The fixed list is written as pipe-separated codes, here Y or N.
            /// </summary>
            [FieldFixValues(FixValue = "Y|N", Message = "Invalid IgstOnIntra.~einv")]
            public string IgstOnIntra;//IGST on intra-state supply (Optional) Y
        }
        /// <summary>
        /// Identifies the document by type, number and date, and marks all three FieldRequired.
        /// </summary>
        public class DocDtls
        {
            /// <summary>
            /// The type must be one of INV, CRN or DBN; the same three codes appear in the Typ
            /// comments on GDObject and CDObject.
            /// </summary>
            [FieldRequired]
            [FieldFixValues(FixValue = "INV|CRN|DBN", Message = "Invalid Document Type.~einv")]
            public string Typ;
            /// <summary>
            /// Allows 1 to 16 characters: a first character that is a letter or a digit 1–9, then
            /// up to 15 letters, digits, '/' or '-'. For example, 'INV/21-001' matches; '0INV'
            /// fails on the leading zero and 'A B' fails on the space.
            /// </summary>
            [FieldRequired(Message = "Document Number is Mandatory.~einv")]
            [FieldPattern(Pattern = "^([a-zA-Z1-9]{1}[a-zA-Z0-9/-]{0,15})$", Message = "Invalid Document Number.~einv")]
            public string No;
            /// <summary>
            /// Expects two digits with the first 0–3, a slash, two digits with the first 0–1, a
            /// slash, and a year from 2010 to 2029. '05/11/2021' matches; '5/11/2021', '05-11-2021'
            /// and any year from 2030 on do not.
            /// </summary>
            [FieldRequired(Message = "Document Date is Mandatory.~einv")]
            [FieldPattern(Pattern = "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]$", Message = "Invalid Document Date(dd/MM/yyyy).~einv")]
            public string Dt;
        }
        /// <summary>
        /// Supplier party. Every field carries either FieldRequired or FieldNullable(IsNullable =
        /// true). Most messages end with the suffix ~SellerDtls.
        /// </summary>
        public class SellerDtls
        {
            /// <summary>
            /// Uses the same 15-character GSTIN pattern as EcmGstin. Unlike BuyerDtls.Gstin, it
            /// offers no 'URP' option.
            /// </summary>
            [FieldRequired(Message = "Seller GSTIN is Mandatory.~SellerDtls")]
            [FieldPattern(Pattern = "^([0-9]{2}[0-9A-Z]{13})$", Message = "Invalid Seller GSTIN.~SellerDtls")]
            public string Gstin;
            /// <summary>
            /// The seller's legal name may run to 500 characters, while the buyer's is bounded at
            /// 200.
            /// </summary>
            [FieldRequired(Message = "Seller Legal Name is Mandatory.~SellerDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 500, Message = "Seller Legal Name can only be {1} to {2} character(s) long.~SellerDtls")]
            public string LglNm;
            /// <summary>
            /// The nullable mark and the 3–500 length bound sit side by side. A 2-character trade
            /// name lies outside the bound.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 500, Message = "Seller Trade Name can only be {1} to {2} character(s) long.")]
            public string TrdNm;
            [FieldRequired(Message = "Seller Address 1 is Mandatory.~SellerDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 500, Message = "Seller Address 1 can only be {1} to {2} character(s) long.~SellerDtls")]
            public string Addr1;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 500, Message = "Seller Address 2 can only be {1} to {2} character(s) long.~SellerDtls")]
            public string Addr2;
            [FieldRequired(Message = "Seller Location is Mandatory.~SellerDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 500, Message = "Seller Location can only be {1} to {2} character(s) long.~SellerDtls")]
            public string Loc;
            /// <summary>
            /// Pin is a non-nullable int, so an absent value stays 0, which lies below the
            /// 100000–999999 range. A six-digit code such as 560001 fits.
            /// </summary>
            [FieldRequired(Message = "Seller PinCode is Mandatory.~SellerDtls")]
            [FieldValueInRange(MinValue = 100000, MaxValue = 999999, Message = "Invalid Seller PinCode~SellerDtls")]
            public int Pin;
            /// <summary>
            /// The state code is held as text of 1–2 characters. '7' and '07' both fit the bound;
            /// '007' does not.
            /// </summary>
            [FieldRequired(Message = "Seller State is Mandatory.~SellerDtls")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Seller State.~SellerDtls")]
            public string Stcd;
            /// <summary>
            /// Only a length is declared for the phone and email fields; no pattern restricts their
            /// characters.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 6, MaxLength = 12, Message = "Invalid Seller Phone No.~SellerDtls")]
            public string Ph;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 6, MaxLength = 500, Message = "Invalid Seller Email.~SellerDtls")]
            public string Em;
        }
        public class BuyerDtls
        {
            /// <summary>
            /// Accepts either a 15-character GSTIN shaped like the seller's, or the literal 'URP'.
            /// The grouping inside ^(...)$ stops 'URPX' or a GSTIN with trailing text from
            /// matching. The required message ties URP to export cases.
            /// </summary>
            [FieldRequired(Message = "Buyer GSTIN is Mandatory.For Export case use URP~BuyerDtls", errTyp = "BuyerDtls")]
            [FieldPattern(Pattern = "^(([0-9]{2}[0-9A-Z]{13})|URP)$", Message = "Invalid Buyer GSTIN.~BuyerDtls", errTyp = "BuyerDtls")]
            public string Gstin;
            [FieldRequired(Message = "Buyer Legal Name is Mandatory.~BuyerDtls", errTyp = "BuyerDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 200, Message = "Buyer Legal Name can only be {1} to {2} character(s) long.~BuyerDtls", errTyp = "BuyerDtls")]
            public string LglNm;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 200, Message = "Buyer Trade Name can only be {1} to {2} character(s) long.~BuyerDtls", errTyp = "BuyerDtls")]
            public string TrdNm;
            /// <summary>
            /// Pos is required and must be 1–2 characters. The buyer Stcd below has the same bound
            /// but is nullable.
            /// </summary>
            [FieldRequired(Message = "Buyer Pos is Mandatory.~BuyerPos", errTyp = "BuyerPos")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Buyer Pos.~BuyerPos", errTyp = "BuyerPos")]
            public string Pos;
            [FieldRequired(Message = "Buyer Address 1 is Mandatory.~BuyerDtls", errTyp = "BuyerDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Buyer  Address 1 can only be {1} to {2} character(s) long.~BuyerDtls", errTyp = "BuyerDtls")]
            public string Addr1;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Buyer  Address 2 can only be {1} to {2} character(s) long.~BuyerDtls", errTyp = "BuyerDtls")]
            public string Addr2;
            [FieldRequired(Message = "Buyer Location is Mandatory.~BuyerDtls", errTyp = "BuyerDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 50, Message = "Buyer Location can only be {1} to {2} character(s) long.~BuyerDtls", errTyp = "BuyerDtls")]
            public string Loc;
            /// <summary>
            /// This Pin is an int?, so a missing pin stays null instead of 0, which matches the
            /// nullable mark. When set, it must be between 100000 and 999999.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 100000, MaxValue = 999999, Message = "Invalid Buyer PinCode~BuyerDtls", errTyp = "BuyerDtls")]
            public int? Pin;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Buyer State~BuyerDtls", errTyp = "BuyerDtls")]
            public string Stcd;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 6, MaxLength = 12, Message = "Invalid Buyer Phone No.~BuyerDtls", errTyp = "BuyerDtls")]
            public string Ph;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 6, MaxLength = 500, Message = "Invalid Buyer Email~BuyerDtls", errTyp = "BuyerDtls")]
            public string Em;
        }
        /// <summary>
        /// Dispatch-from party. Unlike the seller and buyer sections, it has no GSTIN, trade name,
        /// phone or email, and none of its attributes pass errTyp.
        /// </summary>
        public class DispDtls
        {
            [FieldRequired(Message = "Name of the company from which the goods are dispatched is Mandatory.~DispDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 200, Message = "Name of the company from which the goods are dispatched can only be {1} to {2} character(s) long.~DispDtls")]
            public string Nm;
            [FieldRequired(Message = "Dispatch Address 1 is Mandatory.~DispDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Dispatch  Address 1 can only be {1} to {2} character(s) long.~DispDtls")]
            public string Addr1;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Dispatch  Address 2 can only be {1} to {2} character(s) long.~DispDtls")]
            public string Addr2;
            [FieldRequired(Message = "Dispatch Location is Mandatory.~DispDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 50, Message = "Dispatch Location can only be {1} to {2} character(s) long.~DispDtls")]
            public string Loc;
            /// <summary>
            /// The int? type keeps an absent pin as null instead of 0. Both the required mark and
            /// the 100000–999999 range apply to the field.
            /// </summary>
            [FieldRequired(Message = "Dispatch PinCode is Mandatory.~DispDtls")]
            [FieldValueInRange(MinValue = 100000, MaxValue = 999999, Message = "Invalid Dispatch PinCode~DispDtls")]
            public int? Pin;
            [FieldRequired(Message = "Dispatch State Code is Mandatory.~DispDtls")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Dispatch State Code~DispDtls")]
            public string Stcd;
        }
        /// <summary>
        /// Ship-to party with the same length bounds as the buyer. Here, however, Gstin is nullable
        /// while Pin and Stcd are required.
        /// </summary>
        public class ShipDtls
        {
            /// <summary>
            /// The field is nullable, but when set it must be a 15-character GSTIN or 'URP', the
            /// same pattern as BuyerDtls.Gstin.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldPattern(Pattern = "^(([0-9]{2}[0-9A-Z]{13})|URP)$", Message = "Invalid GSTIN of entity to whom goods are shipped.~ShipDtls")]
            public string Gstin;
            [FieldRequired(Message = "Shipped Legal Name is Mandatory.~ShipDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 200, Message = "Shipping Legal Name can only be {1} to {2} character(s) long.~ShipDtls")]
            public string LglNm;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 200, Message = "Shipping Trade Name can only be {1} to {2} character(s) long.~ShipDtls")]
            public string TrdNm;
            [FieldRequired(Message = "Shipping Address 1 is Mandatory.~ShipDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Shipping Address 1 can only be {1} to {2} character(s) long.~ShipDtls")]
            public string Addr1;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Shipping Address 2 can only be {1} to {2} character(s) long.~ShipDtls")]
            public string Addr2;
            [FieldRequired(Message = "Shipping Location is Mandatory.~ShipDtls")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 50, Message = "Shipping Location can only be {1} to {2} character(s) long.~ShipDtls")]
            public string Loc;
            [FieldRequired(Message = "Shipping PinCode is Mandatory.~ShipDtls")]
            [FieldValueInRange(MinValue = 100000, MaxValue = 999999, Message = "Invalid Shipping PinCode~ShipDtls")]
            public int? Pin;
            [FieldRequired(Message = "Shipping State Code is Mandatory.~ShipDtls")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Shipping State Code.~ShipDtls")]
            public string Stcd;
        }
        /// <summary>
        /// Batch section holding a name and two dates as plain strings. No attribute declares a
        /// format, so the dd/MM/yyyy pattern used elsewhere is not declared here.
        /// </summary>
        public class BchDtls
        {
            public string Nm;
            public string ExpDt;
            public string WrDt;
        }
        /// <summary>
        /// A free-form name/value pair; ItemList keeps a list of them.
        /// </summary>
        public class AttribDtls
        {
            public string Nm;
            public string Val;
        }
        /// <summary>
        /// One invoice line. Amounts are double?, so an absent value is null rather than 0. Money
        /// fields are bounded 0 to 99999999999.99 and quantity fields 0 to 9999999999.999, so every
        /// declared lower bound is zero.
        /// </summary>
        public class ItemList
        {
            /// <summary>
            /// SlNo is a string, so no numeric range is declared for it.
            /// </summary>
            [FieldRequired(Message = "Serial No. of Item is Mandatory.~ItemList")]
            public string SlNo;
            /// <summary>
            /// Only Y or N are listed values, and the message says Y marks a service.
            /// </summary>
            [FieldRequired(Message = "Specify whether the supply is service or not is Mandatory.~ItemList")]
            [FieldFixValues(FixValue = "Y|N", Message = "Specify whether the supply is service or not. Specify Y-for Service.~ItemList")]
            public string IsServc;
            /// <summary>
            /// No attribute sits on the description, so its length is not bounded here.
            /// </summary>
            public string PrdDesc;
            /// <summary>
            /// The code must be 4–8 characters long: '1001' and '84713010' fit, while a 3- or
            /// 10-character code does not. Only length is declared, so letters would also satisfy
            /// this bound.
            /// </summary>
            [FieldRequired(Message = "HSN Code is Mandatory.~ItemList")]
            [FieldLengthInRange(MinLength = 4, MaxLength = 8, Message = "HSN Code can only be {1} character(s) or {2} character(s).~ItemList")]
            public string HsnCd;
            /// <summary>
            /// The reference to the nested batch object carries no attribute of its own.
            /// </summary>
            public BchDtls BchDtls;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 30, Message = "Bar Code can only be {1} to {2} character(s) long.~ItemList")]
            public string Barcde;
            /// <summary>
            /// Quantity has a range but neither FieldRequired nor FieldNullable, unlike FreeQty
            /// below, which is marked nullable.
            /// </summary>
            [FieldValueInRange(MinValue = 0.0, MaxValue = 9999999999.999, Message = "Quantity should be between {1} to {2}.~ItemList")]
            public double? Qty;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 9999999999.999, Message = "Free Quantity should be between {1} to {2}.~ItemList")]
            public double? FreeQty;
            /// <summary>
            /// Unit text must be 3–8 characters, so a code such as 'BOX' fits and 'KG' does not.
            /// </summary>
            [FieldRequired(Message = "Unit is Mandatory.~ItemList")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 8, Message = "Unit can only be {1} to {2} character(s) long.~ItemList")]
            public string Unit;
            /// <summary>
            /// The bound 99999999999.99 allows eleven digits before the decimal point and two
            /// after. The same bound repeats on every money field of the line.
            /// </summary>
            [FieldRequired(Message = "Unit Price - Rate is Mandatory.~ItemList")]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Unit Price - Rate should be between{1} to {2}.~ItemList")]
            public double? UnitPrice;
            [FieldRequired(Message = "Gross Amount is Mandatory.~ItemList")]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Gross Amount should be between{1} to {2}.~ItemList")]
            public double? TotAmt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Discount should be between{1} to {2}.~ItemList")]
            public double? Discount;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Pre tax value should be between{1} to {2}.~ItemList")]
            public double? PreTaxVal;
            /// <summary>
            /// Taxable value per line; it is required and shares the 0–99999999999.99 money range.
            /// </summary>
            [FieldRequired(Message = "Serial No. of Item is Mandatory.~ItemList")]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Taxable Value should be between{1} to {2}.~ItemList")]
            public double? AssAmt;
            /// <summary>
            /// The rate reuses the money range, so this attribute accepts any non-negative rate up
            /// to that maximum, for example 18 or 0.25.
            /// </summary>
            [FieldRequired(Message = "GST rate is Mandatory.~ItemList")]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "GST rate should be between {1} to {2}~ItemList")]
            public double? GstRt;
            /// <summary>
            /// The SGST, CGST and IGST amounts below are each nullable, so a line may carry any mix
            /// of them. No attribute relates them to GstRt or AssAmt.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Amount of SGST payable should be between{1} to {2}.~ItemList")]
            public double? SgstAmt;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Amount of CGST payable should be between{1} to {2}.~ItemList")]
            public double? CgstAmt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Amount of IGST payable should be between{1} to {2}.~ItemList")]
            public double? IgstAmt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Cess Rate should be between{1} to {2}.~ItemList")]
            public double? CesRt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Cess Amount should be between{1} to {2}.~ItemList")]
            public double? CesAmt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Cess Non-Advol Amount should be between{1} to {2}.~ItemList")]
            public double? CesNonAdvlAmt;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "State CESS Rate should be between{1} to {2}.~ItemList")]
            public double? StateCesRt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "State CESS Amount should be between{1} to {2}.~ItemList")]
            public double? StateCesAmt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "State CESS Non Adval Amount should be between{1} to {2}.~ItemList")]
            public double? StateCesNonAdvlAmt;
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Other Charges should be between{1} to {2}.~ItemList")]
            public double? OthChrg;
            /// <summary>
            /// The line total is required and bounded like the other money fields. No attribute
            /// ties it to the sum of the line's amounts.
            /// </summary>
            [FieldRequired(Message = "Total Item Value is Mandatory.~ItemList")]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Total Item Value should be between{1} to {2}.~ItemList")]
            public double? TotItemVal;

            /// <summary>
            /// A list of name/value pairs with no declared checks.
            /// </summary>
            public List<AttribDtls> AttribDtls;
        }
        public class ValDtls
        {
            [FieldRequired(Message = "Total Assessable value of all items is Mandatory.~ValDtls")]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Total Assessable value of all items should be between{1} to {2}.~ValDtls")]
            public double? AssVal;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Total CGST value of all items should be between{1} to {2}.~ValDtls")]
            public double? CgstVal;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Total SGST value of all items should be between{1} to {2}.~ValDtls")]
            public double? SgstVal;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Total IGST value of all items should be between{1} to {2}.~ValDtls")]
            public double? IgstVal;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Total CESS value of all items should be between{1} to {2}.~ValDtls")]
            public double? CesVal;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Total State CESS value of all items should be between{1} to {2}.~ValDtls")]
            public double? StCesVal;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Discount should be between{1} to {2}.~ValDtls")]
            public double? Discount;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Other Charges should be between{1} to {2}.~ValDtls")]
            public double? OthChrg;

            /// <summary>
            /// This is the only bound in the schema that admits negatives, from -99.99 to 99.99.
            /// For example, a computed 1000.40 can be brought to 1000.00 with a value of -0.40.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = -99.99, MaxValue = 99.99, Message = "Rounded off amount should be between{1} to {2}.~ValDtls")]
            public double? RndOffAmt;

            /// <summary>
            /// Required, unlike the tax totals above, which are all nullable.
            /// </summary>
            [FieldRequired(Message = "Total Item Value is Mandatory.~ValDtls")]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Final Invoice value should be between{1} to {2}.~ValDtls")]
            public double? TotInvVal;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "inal Invoice value in Additional Currency should be between{1} to {2}.~ValDtls")]
            public double? TotInvValFc;
        }
        /// <summary>
        /// Ship address used inside EwayDtls. Every attribute passes errTyp 'ExpShip', and each
        /// message ends in ~ExpShipDtls.
        /// </summary>
        public class ExpShipDtls
        {
            [FieldRequired(Message = "Shipping Address 1 for E-way Bill is Mandatory.~ExpShipDtls", errTyp = "ExpShip")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Shipping Address 1 for E-way Bill can only be {1} to {2} character(s) long.~ExpShipDtls", errTyp = "ExpShip")]
            public string Addr1;
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Shipping Address 2 for E-way Bill can only be {1} to {2} character(s) long.~ExpShipDtls", errTyp = "ExpShip")]
            public string Addr2;
            [FieldRequired(Message = "Shipping Location for E-way Bill is Mandatory.~ExpShipDtls", errTyp = "ExpShip")]
            [FieldLengthInRange(MinLength = 3, MaxLength = 50, Message = "Shipping Location for E-way Bill can only be {1} to {2} character(s) long.~ExpShipDtls", errTyp = "ExpShip")]
            public string Loc;
            /// <summary>
            /// A non-nullable int as in SellerDtls, so an unset pin reads 0 and falls outside
            /// 100000–999999.
            /// </summary>
            [FieldRequired(Message = "Seller PinCode is Mandatory.~ExpShipDtls", errTyp = "ExpShip")]
            [FieldValueInRange(MinValue = 100000, MaxValue = 999999, Message = "Invalid Shipping PinCode for E-way Bill~ExpShipDtls", errTyp = "ExpShip")]
            public int Pin;
            [FieldRequired(Message = "Seller State for E-way Bill is Mandatory.~ExpShipDtls", errTyp = "ExpShip")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Shipping State for E-way Bill.~ExpShipDtls", errTyp = "ExpShip")]
            public string Stcd;
        }
        /// <summary>
        /// Holds two plain date strings with no declared format; RefDtls holds one instance.
        /// </summary>
        public class DocPerdDtls
        {
            public string InvStDt;
            public string InvEndDt;
        }
        /// <summary>
        /// InvNo and InvDt reuse the DocDtls number and date patterns, but neither is marked
        /// required.
        /// </summary>
        public class PrecDocDtl
        {
            [FieldPattern(Pattern = "^([a-zA-Z1-9]{1}[a-zA-Z0-9/-]{0,15})$", Message = "Invalid Document Number.~einv", errTyp = "einv")]
            public string InvNo;
            [FieldPattern(Pattern = "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]$", Message = "Invalid Document Date(dd/MM/yyyy).~einv", errTyp = "einv")]
            public string InvDt;
            public string OthRefNo;
        }
        /// <summary>
        /// All fields are plain strings with no declared checks; RefDtls keeps a list of these
        /// objects.
        /// </summary>
        public class ContrDtl
        {
            public string RecAdvRefr;
            public string RecAdvDt;
            public string TendRefr;
            public string ContrRefr;
            public string ExtRefr;
            public string ProjRefr;
            public string PORefr;
            public string PORefDt;
        }
        /// <summary>
        /// Holds a remark, one DocPerdDtls object and two lists, and none of its members carries an
        /// attribute.
        /// </summary>
        public class RefDtls
        {
            public string InvRm;
            public DocPerdDtls DocPerdDtls;
            public List<PrecDocDtl> PrecDocDtls;
            public List<ContrDtl> ContrDtls;
        }
        /// <summary>
        /// CrDay, PaidAmt and PaymtDue are non-nullable, so an absent value reads as 0. This
        /// differs from the double? amounts in ItemList.
        /// </summary>
        public class PayDtls
        {
            public string Nm;
            public string AccDet;
            public string Mode;
            public string FinInsBr;
            public string PayTerm;
            public string PayInstr;
            public string CrTrn;
            public string DirDr;
            public int CrDay;
            public double PaidAmt;
            public double PaymtDue;
        }
        /// <summary>
        /// Export section. Every attribute passes errTyp 'Exp', and no field is marked
        /// FieldRequired.
        /// </summary>
        public class ExpDtls
        {
            [FieldLengthInRange(MinLength = 1, MaxLength = 20, Message = "Shipping Bill No. can only be {1} to {2} character(s) long.~ExpDtls", errTyp = "Exp")]
            public string ShipBNo;
            [FieldPattern(Pattern = "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]$", Message = "Invalid Shipping Bill Date(dd/MM/yyyy).~ExpDtls", errTyp = "Exp")]
            public string ShipBDt;
            /// <summary>
            /// Port code of 2–10 letters or digits, in either case, for example 'INMAA1'.
            /// </summary>
            [FieldPattern(Pattern = "^[0-9A-Za-z]{2,10}$", Message = "Invalid Port Code.~ExpDtls", errTyp = "Exp")]
            public string Port;
            [FieldFixValues(FixValue = "Y|N", Message = "Invalid Claiming Refund.~ExpDtls", errTyp = "Exp")]
            public string RefClm;
            /// <summary>
            /// The currency code must be 3–16 characters long.
            /// </summary>
            [FieldLengthInRange(MinLength = 3, MaxLength = 16, Message = "Currency Code can only be {1} to {2} character(s) long.~ExpDtls", errTyp = "Exp")]
            public string ForCur;
            /// <summary>
            /// MinLength and MaxLength are both 2, so the country code must be exactly two
            /// characters, for example 'US'.
            /// </summary>
            [FieldLengthInRange(MinLength = 2, MaxLength = 2, Message = "Country Code can only be {1} to {2} character(s) long.~ExpDtls", errTyp = "Exp")]
            public string CntCode;
            /// <summary>
            /// ExpDuty uses the same upper bound as the ValDtls totals, not the smaller per-line
            /// bound.
            /// </summary>
            [FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999999.98, Message = "Export Duty should be between{1} to {2}.~ExpDtls", errTyp = "Exp")]
            public double? ExpDuty;
        }
        /// <summary>
        /// E-way section attached to EIDtls and a near twin of EwayDtls, which adds Irn and
        /// ExpShipDtls. The two differ in their TransDocNo patterns, so a change to one does not
        /// reach the other.
        /// </summary>
        public class EwbDtls
        {
            /// <summary>
            /// Min and max are equal, so the value must be exactly 15 characters; no pattern
            /// restricts which characters.
            /// </summary>
            [FieldLengthInRange(MinLength = 15, MaxLength = 15, Message = "GSTIN/TRANSIN of the transporter is invalid.~EwbDtls", errTyp = "Ew")]
            public string TransId;
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "transporter Name can only be {1} to {2} character(s) long.~EwbDtls", errTyp = "Ew")]
            public string TransName;
            /// <summary>
            /// Distance is an int, so an unset distance reads 0, which lies inside 0–4000. Its
            /// FieldRequired passes no errTyp, while the range attribute passes 'Ew'.
            /// </summary>
            [FieldRequired(Message = "Distance is Mandatory.~EwbDtls")]
            [FieldValueInRange(MinValue = 0, MaxValue = 4000, Message = "Distance should be between {1} to {2}.~EwbDtls", errTyp = "Ew")]
            public int Distance;
            /// <summary>
            /// Allows 1–15 letters, digits, '/' or '-', including a leading 0. EwayDtls.TransDocNo
            /// instead uses the 1–16 pattern that forbids a leading 0. 'LR-0045' fits both
            /// patterns; '0045' fits only this one.
            /// </summary>
            [FieldPattern(Pattern = "^([a-zA-Z0-9/-]{1,15})$", Message = "Invalid transport Document Number.~EwbDtls", errTyp = "Ew")]
            public string TransDocNo;
            [FieldPattern(Pattern = "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]$", Message = "Invalid transport Document Date(dd/MM/yyyy).~EwbDtls", errTyp = "Ew")]
            public string TransDocDt;
            public string VehNo;
            /// <summary>
            /// The vehicle type must be O or R.
            /// </summary>
            [FieldFixValues(FixValue = "O|R", Message = "Invalid vehicle Type.~EwbDtls", errTyp = "Ew")]
            public string VehType;
            /// <summary>
            /// The transport mode is held as a string code, one of 1 to 4.
            /// </summary>
            [FieldFixValues(FixValue = "1|2|3|4", Message = "Invalid Mode of transport.~EwbDtls", errTyp = "Ew")]
            public string TransMode;
        }
        /// <summary>
        /// Invoice cancellation request. All three fields are marked required, and their messages
        /// carry neither a '~' suffix nor errTyp.
        /// </summary>
        public class EICancels
        {
            [FieldRequired(Message = "Irn Number is Mandatory.")]
            public string Irn;
            /// <summary>
            /// The reason is a string code, one of 1 to 4.
            /// </summary>
            [FieldRequired(Message = "Cancel Reason is Mandatory.")]
            [FieldFixValues(FixValue = "1|2|3|4", Message = "Invalid Cancel Reason")]
            public string CnlRsn;
            [FieldRequired(Message = "Cancel Remark is Mandatory.")]
            public string CnlRem;
        }

        /// <summary>
        /// E-way bill cancellation. ewbNo is a long and cancelRsnCode an int, so both read 0 when
        /// unset; cancelRmrk has no attribute.
        /// </summary>
        public class EwbCancels
        {
            [FieldRequired(Message = "EwayBill Number is Mandatory.")]
            public long ewbNo;
            [FieldRequired(Message = "Cancel Reason is Mandatory.")]
            [FieldFixValues(FixValue = "1|2|3|4", Message = "Invalid Cancel Reason")]
            public int cancelRsnCode;
            public string cancelRmrk;
        }

        /// <summary>
        /// E-way details that GDObject carries next to the generated invoice. Most fields mirror
        /// EwbDtls, and every attribute except the one on Irn passes errTyp 'Ew'.
        /// </summary>
        public class EwayDtls
        {
            /// <summary>
            /// Irn carries only a length bound, so it must be exactly 64 characters, the same bound
            /// as GDObject.Irn, but it is not marked required here.
            /// </summary>
            [FieldLengthInRange(MinLength = 64, MaxLength = 64)]
            public string Irn;//Invoice Reference Number

            [FieldRequired(Message = "Distance is Mandatory.~EwayDtls", errTyp = "Ew")]
            [FieldValueInRange(MinValue = 0, MaxValue = 4000, Message = "Distance should be between {1} to {2}.~EwayDtls", errTyp = "Ew")]
            public int Distance;

            [FieldFixValues(FixValue = "1|2|3|4", Message = "Invalid Mode of transport.~EwayDtls", errTyp = "Ew")]
            public string TransMode;

            [FieldLengthInRange(MinLength = 15, MaxLength = 15, Message = "GSTIN/TRANSIN of the transporter is invalid.~EwayDtls", errTyp = "Ew")]
            public string TransId;
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "transporter Name can only be {1} to {2} character(s) long.~EwayDtls", errTyp = "Ew")]
            public string TransName;
            [FieldPattern(Pattern = "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]$", Message = "Invalid transport Document Date(dd/MM/yyyy).~EwayDtls", errTyp = "Ew")]
            public string TransDocDt;

            /// <summary>
            /// Allows 1–16 characters with no leading 0, matching DocDtls.No rather than
            /// EwbDtls.TransDocNo.
            /// </summary>
            [FieldPattern(Pattern = "^([a-zA-Z1-9]{1}[a-zA-Z0-9/-]{0,15})$", Message = "Invalid transport Document Number.~EwayDtls", errTyp = "Ew")]
            public string TransDocNo;

            public string VehNo;
            [FieldFixValues(FixValue = "O|R", Message = "Invalid vehicle Type.~EwayDtls", errTyp = "Ew")]
            public string VehType;

            /// <summary>
            /// Nested ship address, whose own attributes use errTyp 'ExpShip'.
            /// </summary>
            public ExpShipDtls ExpShipDtls;
        }
    }
    /// <summary>
    /// A whole invoice made of the nested section types, which it can name unqualified because it
    /// derives from EISchema. Version, Irn and AddlDocDtls carry no attributes. AddlDocDtls is
    /// typed object, so any value fits it.
    /// </summary>
    public class EIDtls : EISchema
    {
        public string Version;
        public string Irn;
        public TranDtls TranDtls;
        public DocDtls DocDtls;
        public SellerDtls SellerDtls;
        public BuyerDtls BuyerDtls;
        public DispDtls DispDtls;
        public ShipDtls ShipDtls;
        /// <summary>
        /// The lines of the invoice; ValDtls holds the totals across them.
        /// </summary>
        public List<ItemList> ItemList;
        public PayDtls PayDtls;
        public RefDtls RefDtls;
        public object AddlDocDtls;
        public ExpDtls ExpDtls;
        public EwbDtls EwbDtls;
        public ValDtls ValDtls;
    }
    /// <summary>
    /// Outcome of a generated invoice. It holds the acknowledgement fields, the signed strings and
    /// a status, with the full invoice in GenerateObjects and the e-way data in EwayObject. inum,
    /// period, Typ, IsAppEway and supply_type carry no attributes.
    /// </summary>
    public class GDObject : EISchema
    {
        public string inum;
        public int period;
        public string Typ;//INV/CRN/DBN
        public bool IsAppEway;
        public string supply_type;

        /// <summary>
        /// Required and exactly 64 characters, so a 63- or 65-character value is outside the bound.
        /// </summary>
        [FieldRequired(Message = "Irn Number is Mandatory.")]
        [FieldLengthInRange(MinLength = 64, MaxLength = 64)]
        public string Irn;
        /// <summary>
        /// Required, and min and max are both 15, so the value must be exactly 15 characters.
        /// </summary>
        [FieldRequired(Message = "Ack Number is Mandatory.")]
        [FieldLengthInRange(MinLength = 15, MaxLength = 15)]
        public string AckNo;
        /// <summary>
        /// AckDt is required, but no date pattern is declared for it, unlike the document dates in
        /// the sections.
        /// </summary>
        [FieldRequired(Message = "Ack Date is Mandatory.")]
        public string AckDt;

        /// <summary>
        /// The signed invoice and signed QR code are plain strings with no declared checks.
        /// </summary>
        public string SignedInvoice;
        public string SignedQRCode;
        /// <summary>
        /// Status must be ACT or CNL.
        /// </summary>
        [FieldFixValues(FixValue = "ACT|CNL", Message = "Invalid E-Invoice Status.")]
        public string Status;//ACT or CNL

        public EIDtls GenerateObjects;
        public EwayDtls EwayObject;
    }
    /// <summary>
    /// Cancellation record. It repeats the five untagged tracking fields of GDObject, adds
    /// CancelDate as plain text, and carries both cancellation requests. Neither EICancel nor
    /// EwbCancel is marked required here.
    /// </summary>
    public class CDObject : EISchema
    {
        public string inum;
        public int period;
        public string Typ;//INV/CRN/DBN
        public bool IsAppEway;
        public string supply_type;
        public string CancelDate;
        public EICancels EICancel;
        public EwbCancels EwbCancel;
    }
}
