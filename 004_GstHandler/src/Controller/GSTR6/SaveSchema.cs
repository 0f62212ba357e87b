/*
 * Describes the nested shape of a save payload as plain data classes. Root holds the supplier
 * GSTIN, the period, lists of B2b and Cdn entries and their amended forms, and the Isd and Isda
 * groups of ISD documents. Each B2b or Cdn entry groups invoices or notes under one counterparty
 * GSTIN. Each invoice or note carries Itm rows whose ItmDet holds the rate and tax amounts. The
 * classes have no logic: every rule is an attribute from the Handler namespace on a field, stating
 * a requirement, length, regex pattern, fixed value or numeric range.
 */
using Handler;
using System;
using System.Collections.Generic;

namespace GstHandler.Controller.GSTR6
{
	[Serializable]
	public class SaveSchema
	{
		/// <summary>
		/// Tax figures for one item row. rt has no range rule, while txval and the four tax amounts
		/// must lie between 0 and 99,999,999,999.99, so a negative amount falls outside the stated
		/// range.
		/// </summary>
		public class ItmDet
		{
			public decimal rt;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Taxable value of Goods or Service should be between {1} to {2}.")]
			public decimal txval;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "CGST Amount should be between {1} to {2}.")]
			public decimal camt;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "IGST Amount should be between {1} to {2}.")]
			public decimal iamt;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "CESS Amount should be between {1} to {2}.")]
			public decimal csamt;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "SGST Amount should be between {1} to {2}.")]
			public decimal samt;
		}

		public class Itm
		{
			/// <summary>
			/// Nullable, so a row with no number can be told apart from row 0.
			/// </summary>
			public int? num;

			/// <summary>
			/// Starts null, so a row built without details has no amounts to read.
			/// </summary>
			public SaveSchema.ItmDet itm_det = null;
		}

		/// <summary>
		/// One invoice inside a B2b entry. flag, chksum, updby, tabname, editable and opd carry no
		/// rules and start null.
		/// </summary>
		public class Inv
		{
			public Inv()
			{
			}

			public string flag = null;

			public string chksum = null;

			/// <summary>
			/// The length and pattern together allow 1 to 16 letters, digits, hyphens or slashes,
			/// but not zeros alone. Leading zeros must be followed by a letter, 1–9, hyphen or
			/// slash. Example: "INV/001" and "0012A" fit, "000" does not.
			/// </summary>
			[FieldRequired(Message = "Supplier Invoice Number is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 16)]
			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Supplier Invoice Number ")]
			public string inum;

			/// <summary>
			/// The pattern wants dd-mm-yyyy. Days 01–28 fit any month, and 30 fits any month but
			/// 02. Day 31 fits only 01, 03, 05, 07, 08, 10 and 12. Day 29 fits any month but 02, or
			/// 02 when the year passes the pattern's leap test. Example: 29-02-2024 and 29-02-2000
			/// fit; 29-02-2023, 29-02-1900 and 31-04-2024 do not.
			/// </summary>
			[FieldRequired(Message = "Supplier Invoice Date is Mandatory.")]
			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Supplier Invoice Date.")]
			public string idt;

			public string updby = null;

			public string tabname = null;

			/// <summary>
			/// Exactly two characters, from 01 to 38, or 96 or 97. Example: "07" fits, while "7"
			/// and "39" do not. No required rule is set here, so an empty pos passes unless other
			/// code checks it.
			/// </summary>
			[FieldPattern(Pattern = "^(3[0-8]|[12][0-9]|0[1-9]|96|97)$", Message = "Invalid POS(Point of Sale).")]
			[FieldLengthInRange(MinLength = 2, MaxLength = 2)]
			public string pos;

			/// <summary>
			/// Invoice value, limited to 0 through 99,999,999,999.99.
			/// </summary>
			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "val should be between {1} to {2}.")]
			public decimal val;

			public string editable = null;

			public string opd = null;

			/// <summary>
			/// Starts empty rather than null, so a new invoice can be walked or added to without a
			/// null check.
			/// </summary>
			public List<SaveSchema.Itm> itms = new List<SaveSchema.Itm>();
		}

		/// <summary>
		/// Groups invoices under one receiver. Length 15 plus the alphanumeric pattern means ctin
		/// must be exactly 15 letters or digits.
		/// </summary>
		public class B2b
		{
			public B2b()
			{
			}

			[FieldRequired(Message = "GSTIN/UID of the Receiver taxpayer/UN,Govt Bodies is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid GSTIN/UID of the Receiver taxpayer/UN,Govt Bodies.")]
			public string ctin;

			public List<SaveSchema.Inv> inv = new List<SaveSchema.Inv>();
		}

		/// <summary>
		/// Amended invoice. It has the fields of Inv plus the original number oinum, original date
		/// oidt and original supplier ostin, all required and checked like their current
		/// counterparts.
		/// </summary>
		public class Inva
		{
			public Inva()
			{
			}

			public string flag = null;

			public string chksum = null;

			/// <summary>
			/// The outer group around both alternatives matches the same strings as the Inv
			/// pattern.
			/// </summary>
			[FieldRequired(Message = "Supplier Invoice Number is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 16)]
			[FieldPattern(Pattern = "((^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$))", Message = "Invalid Supplier Invoice Number ")]
			public string inum;

			[FieldRequired(Message = "Supplier Invoice Date is Mandatory.")]
			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Supplier Invoice Date.")]
			public string idt;

			[FieldRequired(Message = "Original invoice number is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 16)]
			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Supplier Invoice Number ")]
			public string oinum;

			[FieldRequired(Message = "Original invoice Date is Mandatory.")]
			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Supplier Invoice Date.")]
			public string oidt;

			[FieldRequired(Message = "Original supplier gstin is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid Original supplier gstin.")]
			public string ostin;

			public string updby = null;

			public string tabname = null;

			[FieldPattern(Pattern = "^(3[0-8]|[12][0-9]|0[1-9]|96|97)$", Message = "Invalid POS(Point of Sale).")]
			[FieldLengthInRange(MinLength = 2, MaxLength = 2)]
			public string pos;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "val should be between {1} to {2}.")]
			public decimal val;

			public string editable = null;

			public string opd = null;

			public List<SaveSchema.Itm> itms = new List<SaveSchema.Itm>();
		}

		/// <summary>
		/// Groups amended invoices under one receiver, with the same 15-character ctin rule as B2b.
		/// </summary>
		public class B2ba
		{
			public B2ba()
			{
			}

			[FieldRequired(Message = "GSTIN/UID of the Receiver taxpayer/UN,Govt Bodies is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid GSTIN/UID of the Receiver taxpayer/UN,Govt Bodies.")]
			public string ctin;

			public List<SaveSchema.Inva> inv = new List<SaveSchema.Inva>();
		}

		/// <summary>
		/// One note inside a Cdn entry. Its number, date, pos and value follow the same rules as
		/// the invoice fields.
		/// </summary>
		public class CdnInv
		{
			public CdnInv()
			{
			}

			public string flag = null;

			public string chksum = null;

			/// <summary>
			/// FixValue lists C and D, and the length rule allows a single character, so only one C
			/// or D fits.
			/// </summary>
			[FieldRequired(Message = "Note type is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 1)]
			[FieldFixValues(FixValue = "C|D", Message = "Invalid Note type.")]
			public string ntty;

			[FieldRequired(Message = "Note Number is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 16)]
			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Note Number ")]
			public string nt_num;

			[FieldRequired(Message = "Note Date is Mandatory.")]
			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Note Date.")]
			public string nt_dt;

			public string updby = null;

			public string tabname = null;

			[FieldPattern(Pattern = "^(3[0-8]|[12][0-9]|0[1-9]|96|97)$", Message = "Invalid POS(Point of Sale).")]
			[FieldLengthInRange(MinLength = 2, MaxLength = 2)]
			public string pos;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Note value should be between {1} to {2}.")]
			public decimal val;

			public string editable = null;

			public string opd = null;

			public List<SaveSchema.Itm> itms = new List<SaveSchema.Itm>();
		}

		/// <summary>
		/// Groups notes under one counterparty. ctin must be 15 letters or digits, and nt starts as
		/// an empty list.
		/// </summary>
		public class Cdn
		{
			public Cdn()
			{
			}

			[FieldRequired(Message = "Counter party GSTIN is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid Counter party GSTIN.")]
			public string ctin;

			public List<SaveSchema.CdnInv> nt = new List<SaveSchema.CdnInv>();
		}

		/// <summary>
		/// Amended note. Unlike CdnInv it requires the original number ont_num, original date
		/// ont_dt, ostin, pos and val. itms starts null instead of empty, and rsn carries no rule.
		/// </summary>
		public class CdnInva
		{
			public CdnInva()
			{
			}

			public string flag = null;

			public string chksum = null;

			[FieldRequired(Message = "Note type is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 1)]
			[FieldFixValues(FixValue = "C|D", Message = "Invalid Note type.")]
			public string ntty;

			[FieldRequired(Message = "Note Number is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 16)]
			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Note Number ")]
			public string nt_num;

			[FieldRequired(Message = "Note Date is Mandatory.")]
			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Note Date.")]
			public string nt_dt;

			[FieldRequired(Message = "Original Note Number is Mandatory.")]
			[FieldLengthInRange(MinLength = 1, MaxLength = 16)]
			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Note Number ")]
			public string ont_num;

			[FieldRequired(Message = "Original Note Date is Mandatory.")]
			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Note Date.")]
			public string ont_dt;

			[FieldRequired(Message = "Original supplier gstin is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid Original supplier gstin.")]
			public string ostin;

			public string updby = null;

			public string tabname = null;

			[FieldRequired(Message = "POS(Point of Sale) is Mandatory.")]
			[FieldPattern(Pattern = "^(3[0-8]|[12][0-9]|0[1-9]|96|97)$", Message = "Invalid POS(Point of Sale).")]
			[FieldLengthInRange(MinLength = 2, MaxLength = 2)]
			public string pos;

			/// <summary>
			/// Nullable, so an unset value stays null rather than reading as 0, which lets the
			/// required rule see that it is missing.
			/// </summary>
			[FieldRequired(Message = "Note value is Mandatory.")]
			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Note value should be between {1} to {2}.")]
			public decimal? val;

			public List<SaveSchema.Itm> itms = null;

			public string rsn = null;

			public string editable = null;

			public string opd = null;
		}

		public class Cdna
		{
			public Cdna()
			{
			}

			[FieldRequired(Message = "Counter party GSTIN is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid Counter party GSTIN.")]
			public string ctin;

			/// <summary>
			/// No initializer, so nt is null on a new Cdna, unlike Cdn.nt.
			/// </summary>
			public List<SaveSchema.CdnInva> nt;
		}

		/// <summary>
		/// One ISD document. Type, number and date are required, while crdnum and crddt are
		/// optional but must match the number and date patterns when present. flag and chksum have
		/// no rules.
		/// </summary>
		public class Doclst
		{
			public string chksum = null;

			public string flag = null;

			[FieldRequired(Message = "Document Type is Mandatory.")]
			[FieldFixValues(FixValue = "ISD|ISDCN", Message = "Invalid IgstOnIntra.")]
			public string isd_docty;

			[FieldRequired(Message = "Document Number is Mandatory.")]
			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Document Number.")]
			public string docnum;

			[FieldRequired(Message = "Document Date is Mandatory.")]
			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Document Date.")]
			public string docdt;

			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Credit Number.")]
			public string crdnum;

			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Credit Date.")]
			public string crddt;

			/// <summary>
			/// The amount messages name each field: iamti, iamts and iamtc are IGST used as IGST,
			/// SGST and CGST; samts and samti are SGST as SGST and IGST; camti and camtc are CGST
			/// as IGST and CGST; csamt is cess. Each must be 0 through 99,999,999,999.99. No field
			/// exists for SGST as CGST or CGST as SGST.
			/// </summary>
			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "IGST Amount as IGST should be between {1} to {2}.")]
			public decimal iamti;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "IGST Amount as SGST should be between {1} to {2}.")]
			public decimal iamts;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "IGST Amount as CGST should be between {1} to {2}.")]
			public decimal iamtc;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "SGST Amount as SGST should be between {1} to {2}.")]
			public decimal samts;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "SGST Amount as IGST should be between {1} to {2}.")]
			public decimal samti;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "CGST Amount as IGST should be between {1} to {2}.")]
			public decimal camti;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "CGST Amount as CGST should be between {1} to {2}.")]
			public decimal camtc;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Cess Amount should be between {1} to {2}.")]
			public decimal csamt;
		}

		/// <summary>
		/// A counterparty block of ISD documents. typ is fixed to "R" and cpty must be 15 letters
		/// or digits. statecd is unchecked, and doclst starts empty.
		/// </summary>
		public class Isdlst
		{
			public Isdlst()
			{
			}

			[FieldRequired(Message = "Document Type is Mandatory.")]
			[FieldFixValues(FixValue = "R", Message = "Invalid Document Type ")]
			public string typ;

			[FieldRequired(Message = "Counter Party is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid Counter Party .")]
			public string cpty;

			public string statecd = null;

			public List<SaveSchema.Doclst> doclst = new List<SaveSchema.Doclst>();
		}

		/// <summary>
		/// Both lists start null, so either group may be absent and must be null-checked before
		/// use.
		/// </summary>
		public class Isd
		{
			public Isd()
			{
			}

			public List<SaveSchema.Isdlst> elglst = null;

			public List<SaveSchema.Isdlst> inelglst = null;
		}

		/// <summary>
		/// Amended ISD document. Unlike Doclst it has no flag, and none of its numbers or dates is
		/// required. Each one is checked by pattern only, and the messages mark the o-prefixed
		/// fields as the original ones. cpty and statecd carry no rules here.
		/// </summary>
		public class Doclsta
		{
			public string chksum = null;

			[FieldRequired(Message = "Document Type is Mandatory.")]
			[FieldFixValues(FixValue = "ISD|ISDCN", Message = "Invalid IgstOnIntra.")]
			public string isd_docty;

			public string cpty = null;

			public string statecd = null;

			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Document Number.")]
			public string rdocnum = null;

			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Document Date.")]
			public string rdocdt = null;

			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Original document Number.")]
			public string odocnum = null;

			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Original document Date.")]
			public string odocdt = null;

			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Credit Number.")]
			public string rcrdnum = null;

			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Credit Date.")]
			public string rcrddt = null;

			[FieldPattern(Pattern = "(^[0]+[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)|(^[a-zA-Z1-9-/]+[a-zA-Z0-9-/]*$)", Message = "Invalid Original Credit number.")]
			public string ocrdnum = null;

			[FieldPattern(Pattern = "^(0[1-9]|1[0-9]|2[0-8]|29((?=-([0][13-9]|1[0-2])|(?=-(0[1-9]|1[0-2])-([0-9]{2}(0[48]|[13579][26]|[2468][048])|([02468][048]|[13579][26])00))))|30(?=-(0[13-9]|1[0-2]))|31(?=-(0[13578]|1[02])))-(0[1-9]|1[0-2])-[0-9]{4}$", Message = "Invalid Original Credit Date.")]
			public string ocrddt = null;

			/// <summary>
			/// Every amount is nullable, so an amount left unset stays null instead of 0. When set,
			/// it has the same 0 through 99,999,999,999.99 range as in Doclst.
			/// </summary>
			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "IGST Amount as IGST should be between {1} to {2}.")]
			public decimal? iamti;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "IGST Amount as SGST should be between {1} to {2}.")]
			public decimal? iamts;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "IGST Amount as CGST should be between {1} to {2}.")]
			public decimal? iamtc;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "SGST Amount as SGST should be between {1} to {2}.")]
			public decimal? samts;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "SGST Amount as IGST should be between {1} to {2}.")]
			public decimal? samti;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "CGST Amount as IGST should be between {1} to {2}.")]
			public decimal? camti;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "CGST Amount as CGST should be between {1} to {2}.")]
			public decimal? camtc;

			[FieldValueInRange(MinValue = 0.0, MaxValue = 99999999999.99, Message = "Cess Amount should be between {1} to {2}.")]
			public decimal? csamt;
		}

		/// <summary>
		/// Amended counterparty block. It keeps the typ and cpty rules of Isdlst and also requires
		/// a 15-character alphanumeric rcpty. rstatecd is unchecked, and doclst starts null.
		/// </summary>
		public class Isdlsta
		{
			public Isdlsta()
			{
			}

			[FieldRequired(Message = "Document Type is Mandatory.")]
			[FieldFixValues(FixValue = "R", Message = "Invalid Document Type ")]
			public string typ;

			[FieldRequired(Message = "Counter Party is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid Counter Party .")]
			public string cpty;

			public string statecd = null;

			[FieldRequired(Message = "Revised counter party is Mandatory.")]
			[FieldLengthInRange(MinLength = 15, MaxLength = 15)]
			[FieldPattern(Pattern = "^[a-zA-Z0-9]+$", Message = "Invalid Revised counter party.")]
			public string rcpty = null;

			public string rstatecd = null;

			public List<SaveSchema.Doclsta> doclst = null;
		}

		/// <summary>
		/// Like Isd, but holding amended blocks. Both lists start null.
		/// </summary>
		public class Isda
		{
			public Isda()
			{
			}

			public List<SaveSchema.Isdlsta> elglst = null;

			public List<SaveSchema.Isdlsta> inelglst = null;
		}

		/// <summary>
		/// Top of the payload. gstin and fp are required, while every section may be absent.
		/// </summary>
		public class Root
		{
			public Root()
			{
			}

			/// <summary>
			/// The pattern lays out fifteen characters: two digits, five letters, four digits, one
			/// letter, then a letter or 1–9, then Z, 1–9 or A–J in either case, then one letter or
			/// digit. Example: 22ABCDE1234F1Z5 fits.
			/// </summary>
			[FieldRequired(Message = "Supplier GSTIN is Mandatory.")]
			[FieldPattern(Pattern = "[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}", Message = "Invalid Supplier GSTIN .")]
			public string gstin;

			/// <summary>
			/// Period as mmyyyy, with month 01–12 and year 1900–2099. Example: 032024 fits, while
			/// 132024 and 032124 do not.
			/// </summary>
			[FieldRequired(Message = "Financial Period is Mandatory.")]
			[FieldPattern(Pattern = "^((0[1-9]|1[012])((19|20)\\d\\d))$", Message = "Invalid Financial Period.")]
			public string fp;

			/// <summary>
			/// b2b, cdn and cdna have no initializer, so on a new Root they are null, the same as
			/// the explicitly null isd, b2ba and isda.
			/// </summary>
			public List<SaveSchema.B2b> b2b;

			public List<SaveSchema.Cdn> cdn;

			public SaveSchema.Isd isd = null;

			public List<SaveSchema.B2ba> b2ba = null;

			public List<SaveSchema.Cdna> cdna;

			public SaveSchema.Isda isda = null;
		}
	}
}
