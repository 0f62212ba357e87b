/*
 * Declares the e-way bill payload as two nested classes: EwbDtls for the bill and ItemList for
 * each line. Attributes state per-field rules: required or nullable, length and value ranges,
 * regular-expression patterns, and pipe-separated fixed values. EWay_Validator passes both classes
 * to Validator.Validate and then applies cross-field rules the attributes cannot express, such as
 * which subSupplyType values each supplyType allows.
 */
using System;
using System.Collections.Generic;

namespace GstHandler.Controller.EWay
{
    public class EWSchema
    {
        /// <summary>
        /// One line of goods; only hsnCode and taxableAmount are marked required.
        /// </summary>
        public class ItemList
        {
            /// <summary>
            /// Letters, digits, whitespace, hyphen, slash and dot are allowed, up to 100
            /// characters.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = -1, MaxLength = 100, Message = "Product / Item Name Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.]+$", Message = "Invalid character in Product / Item Name.")]
            public string productName;

            /// <summary>
            /// Same character set and length limit as productName.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = -1, MaxLength = 100, Message = "Product / Item description Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.]+$", Message = "Invalid character in Product / Item description.")]
            public string productDesc;

            /// <summary>
            /// Being int?, an absent code stays null instead of becoming 0.
            /// </summary>
            [FieldRequired(Message = "HSN Code is Mandetory.")]
            public int? hsnCode;

            /// <summary>
            /// The range is 0 to 99999999999999.99, the same upper bound used by every amount in
            /// this file.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "Quantity should be between {1} to {2}.")]
            public double quantity;

            /// <summary>
            /// Must be one of the listed three-letter unit codes, such as "KGS" or "NOS"; this
            /// field is not marked required.
            /// </summary>
            [FieldFixValues(FixValue = "BAG|BAL|BDL|BKL|BOU|BOX|BTL|BUN|CAN|CBM|CCM|CMS|CTN|DOZ|DRM|GGK|GMS|GRS|GYD|KGS|KLR|KME|LTR|MLT|MTR|MTS|NOS|OTH|PAC|PCS|PRS|QTL|ROL|SET|SQF|SQM|SQY|TBS|TGM|THD|TON|TUB|UGS|UNT|YDS"
                , Message = "Invalid Unit.")]
            public string qtyUnit;

            [FieldRequired(Message = "Taxable Amount is Mandetory.")]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "Taxable Amount should be between {1} to {2}.")]
            public double taxableAmount;

            /// <summary>
            /// CGST and SGST take the same list. Every IGST value below is one of these doubled:
            /// 0.05 to 0.1, 0.125 to 0.25, 2.5 to 5, 14 to 28.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldFixValues(FixValue = "0|0.05|0.125|0.25|1.5|2.5|6|9|14", Message = "Invalid CGST Rate of Tax.")]
            public double cgstRate;

            [FieldNullable(IsNullable = true)]
            [FieldFixValues(FixValue = "0|0.05|0.125|0.25|1.5|2.5|6|9|14", Message = "Invalid SGST Rate of Tax.")]
            public double sgstRate;

            [FieldNullable(IsNullable = true)]
            [FieldFixValues(FixValue = "0|0.1|0.25|0.5|3|5|12|18|28", Message = "Invalid IGST Rate of Tax.")]
            public double igstRate;

            /// <summary>
            /// Only the listed values pass, 0 included.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldFixValues(FixValue = "0|1|3|5|11|12|12.5|15|17|20|21|22|36|49|60|61|65|71|72|89|96|142|160|204|2908"
                , Message = "Invalid Cess Rate of Tax.")]
            public double cessRate;

            [FieldNullable(IsNullable = true)]
            [FieldFixValues(FixValue = "0|400|2076|2747|3668|4006|4170", Message = "Invalid Cess Non-Advolerum.")]
            public double cessNonadvol;
        }

        /// <summary>
        /// The bill header. Its subSupplyType, docType, GSTIN, transport and vehicle fields are
        /// also checked against each other in EWay_Validator.
        /// </summary>
        public class EwbDtls
        {
            /// <summary>
            /// Only "O" or "I" is accepted; EWay_Validator allows a different set of subSupplyType
            /// values for each.
            /// </summary>
            [FieldRequired(Message = "Supply Type is Mandetory.")]
            [FieldFixValues(FixValue = "O|I", Message = "Invalid Supply Type.")]
            public string supplyType;

            /// <summary>
            /// There is no value list here. The allowed codes depend on supplyType and are enforced
            /// in EWay_Validator, which also treats "0" as no subtype.
            /// </summary>
            [FieldRequired(Message = "Sub Supply Type is Mandetory.")]
            public string subSupplyType;

            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = -1, MaxLength = 20, Message = "Other Sub Supply Description Max {2} character(s) long.")]
            public string subSupplyDesc;

            /// <summary>
            /// Required, with no custom message. Which of the five types fits each subSupplyType is
            /// decided in EWay_Validator.
            /// </summary>
            [FieldRequired]
            [FieldFixValues(FixValue = "INV|CHL|BIL|BOE|OTH", Message = "Invalid Document Type.")]
            public string docType;

            /// <summary>
            /// The first character is an upper-case letter or 1 to 9, followed by up to 15
            /// upper-case letters, digits, slashes or hyphens, for 1 to 16 characters in all.
            /// "INV/001" passes; "0123" and "inv1" fail.
            /// </summary>
            [FieldRequired(Message = "Document Number is Mandetory.")]
            [FieldPattern(Pattern = "^([A-Z1-9]{1}[A-Z0-9/-]{0,15})$", Message = "Invalid Document Number.")]
            public string docNo;

            /// <summary>
            /// Shape dd/MM/yyyy, with day digits 00 to 39, month 00 to 19 and year 2010 to 2029. So
            /// "05/11/2021" passes while "05/11/2031" fails.
            /// </summary>
            [FieldRequired(Message = "Document Date is Mandetory.")]
            [FieldPattern(Pattern = "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]$", Message = "Invalid Document Date(dd/MM/yyyy).")]
            public string docDate;

            /// <summary>
            /// Two digits then 13 upper-case letters or digits, 15 characters total, or the literal
            /// "URP" expected in EWay_Validator for imports.
            /// </summary>
            [FieldRequired(Message = "From GSTIN (Supplier or Consignor) is Mandetory.")]
            [FieldPattern(Pattern = "^([0-9]{2}[0-9A-Z]{13}|URP)$", Message = "Invalid From GSTIN (Supplier or Consignor)")]
            public string fromGstin;

            /// <summary>
            /// Optional; same character set as the product name, up to 100 characters.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = -1, MaxLength = 100, Message = "From Trade Name Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.]+$", Message = "Invalid character in From Trade Name .")]
            public string fromTrdName;

            /// <summary>
            /// Required; allows letters, digits, whitespace and the characters - / . @ # &amp; , up
            /// to 120 characters.
            /// </summary>
            [FieldRequired(Message = "From Address Line 1 is Mandetory.")]
            [FieldLengthInRange(MinLength = -1, MaxLength = 120, Message = "From Address Line 1 Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.@#&,]+$", Message = "From Address Line 1 (Valid Special Chars #,-,/)")]
            public string fromAddr1;

            /// <summary>
            /// Same rules as fromAddr1, but not marked required.
            /// </summary>
            [FieldLengthInRange(MinLength = -1, MaxLength = 120, Message = "From Address Line 2 Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.@#&,]+$", Message = "From Address Line 2 (Valid Special Chars #,-,/)")]
            public string fromAddr2;

            /// <summary>
            /// Up to 50 characters from the address character set.
            /// </summary>
            [FieldLengthInRange(MinLength = -1, MaxLength = 50, Message = "From Place Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.@#&,]+$", Message = "From Place (Valid Special Chars #,-,/)")]
            public string fromPlace;

            /// <summary>
            /// Six digits with no leading zero, 100000 to 999999.
            /// </summary>
            [FieldRequired(Message = "From Pincode is Mandetory.")]
            [FieldValueInRange(MinValue = 100000, MaxValue = 999999, Message = "Invalid From Pincode")]
            public int? fromPincode;

            /// <summary>
            /// The length bound of 1 to 2 is placed on an int?, so the code is expected as a one-
            /// or two-digit number.
            /// </summary>
            [FieldRequired(Message = "Actual From State Code is Mandetory.")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Actual From State Code.")]
            public int? actFromStateCode;

            [FieldRequired(Message = "From State Code is Mandetory.")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid From State Code.")]
            public int? fromStateCode;

            /// <summary>
            /// Required and pattern-bound; the pattern accepts a 15-character GSTIN or the literal
            /// "URP" expected in EWay_Validator.
            /// </summary>
            [FieldRequired(Message = "To GSTIN (Consignee or Recipient) is Mandetory.")]
            [FieldPattern(Pattern = "^([0-9]{2}[0-9A-Z]{13}|URP)$", Message = "Invalid To GSTIN (Consignee or Recipient)")]
            public string toGstin;

            /// <summary>
            /// Optional; same limits as fromTrdName.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldLengthInRange(MinLength = -1, MaxLength = 100, Message = "To Trade Name Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.]+$", Message = "Invalid character in To Trade Name .")]
            public string toTrdName;

            /// <summary>
            /// Required; same character set and 120-character limit as fromAddr1.
            /// </summary>
            [FieldRequired(Message = "To Address Line 1 is Mandetory.")]
            [FieldLengthInRange(MinLength = -1, MaxLength = 120, Message = "To Address Line 1 Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.@#&,]+$", Message = "To Address Line 1 (Valid Special Chars #,-,/)")]
            public string toAddr1;

            [FieldLengthInRange(MinLength = -1, MaxLength = 120, Message = "To Address Line 2 Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.@#&,]+$", Message = "To Address Line 2 (Valid Special Chars #,-,/)")]
            public string toAddr2;

            [FieldLengthInRange(MinLength = -1, MaxLength = 50, Message = "To Place Max {2} character(s) long.")]
            [FieldPattern(Pattern = "^[a-zA-Z0-9\\s-/.@#&,]+$", Message = "To Place (Valid Special Chars #,-,/)")]
            public string toPlace;

            /// <summary>
            /// Same six-digit range as fromPincode.
            /// </summary>
            [FieldRequired(Message = "To Pincode is Mandetory.")]
            [FieldValueInRange(MinValue = 100000, MaxValue = 999999, Message = "Invalid To Pincode")]
            public int? toPincode;

            [FieldRequired(Message = "Actual To State Code is Mandetory.")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid Actual To State Code.")]
            public int? actToStateCode;

            [FieldRequired(Message = "To State Code is Mandetory.")]
            [FieldLengthInRange(MinLength = 1, MaxLength = 2, Message = "Invalid To State Code.")]
            public int? toStateCode;

            /// <summary>
            /// Required, but carries no range or value list.
            /// </summary>
            [FieldRequired(Message = "Transaction type is Mandetory.")]
            public int? transactionType;

            /// <summary>
            /// Every tax and value total from here through otherValue is optional, non-negative and
            /// capped at 99999999999999.99.
            /// </summary>
            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "Sum of Taxable value and Tax value should be between {1} to {2}.")]
            public double? totalValue;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "CGST value should be between {1} to {2}.")]
            public double? cgstValue;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "SGST value should be between {1} to {2}.")]
            public double? sgstValue;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "IGST value should be between {1} to {2}.")]
            public double? igstValue;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "Cess value should be between {1} to {2}.")]
            public double? cessValue;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "Cess Non Advol value should be between {1} to {2}.")]
            public double? cessNonAdvolValue;

            [FieldNullable(IsNullable = true)]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "Other Charges should be between {1} to {2}.")]
            public double? otherValue;

            /// <summary>
            /// Required, with no custom message; same range as the other totals.
            /// </summary>
            [FieldRequired]
            [FieldValueInRange(MinValue = 0, MaxValue = 99999999999999.99, Message = "Total Invoice Value (Including taxable value, tax value,and other charges if any) should be between {1} to {2}.")]
            public double? totInvValue;

            /// <summary>
            /// Not required, and "1" to "4" are listed. EWay_Validator also tests for "0",
            /// requiring transporterId for it, and requires transDocNo and transDocDate for "2",
            /// "3" and "4".
            /// </summary>
            [FieldFixValues(FixValue = "1|2|3|4", Message = "Invalid Mode of transport.")]
            public string transMode;

            /// <summary>
            /// Held as a string but bounded as a value from 0 to 4000.
            /// </summary>
            [FieldRequired(Message = "Distance is Mandetory.")]
            [FieldValueInRange(MinValue = 0, MaxValue = 4000, Message = "Distance should be between {1} to {2}.")]
            public string transDistance;

            /// <summary>
            /// Accepts only the 15-character GSTIN shape; unlike the party GSTINs, "URP" is not
            /// accepted.
            /// </summary>
            [FieldPattern(Pattern = "^([0-9]{2}[0-9A-Z]{13})$", Message = "Invalid To GSTIN/TRANSIN of the Transporter")]
            public string transporterId;

            /// <summary>
            /// Length 3 to 100 when given.
            /// </summary>
            [FieldLengthInRange(MinLength = 3, MaxLength = 100, Message = "Transporter Name can only be {1} to {2} character(s) long.")]
            public string transporterName;

            /// <summary>
            /// Same shape as docNo, except that lower-case letters are also allowed.
            /// </summary>
            [FieldPattern(Pattern = "^([a-zA-Z1-9]{1}[a-zA-Z0-9/-]{0,15})$", Message = "Invalid transport Document Number.")]
            public string transDocNo;       // "transDocNo": "If TransMode is Rail/Air/Ship then Doc Number is Mandatory",

            /// <summary>
            /// Same date shape and ranges as docDate.
            /// </summary>
            [FieldPattern(Pattern = "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]$", Message = "Invalid transport Document Date(dd/MM/yyyy).")]
            public string transDocDate;     // "transDocDate":   "dd/MM/yyyy"

            /// <summary>
            /// Has no attribute. When non-empty, EWay_Validator checks it against six patterns and
            /// four prefixes.
            /// </summary>
            public string vehicleNo;

            [FieldFixValues(FixValue = "O|R", Message = "Invalid vehicle Type.")]
            public string vehicleType;

            /// <summary>
            /// EWay_Validator validates each item on its own and needs this list to be non-null.
            /// </summary>
            public List<ItemList> itemList;
        }
    }
}
