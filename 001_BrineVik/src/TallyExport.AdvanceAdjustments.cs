/*
 * Builds a Tally "Import Data" envelope of advance-adjustment journal vouchers and writes it to
 * daybook_AdvAdj.xml in the given directory, returning that file's path. Each row of the data
 * set's first table is one invoice. For each invoice the method emits a TALLYMESSAGE holding the
 * party ledger under Sundry Debtors, the tax ledgers, a Journal voucher type, and then one Journal
 * voucher per row of the second table whose invid matches. Text for one invoice builds up in
 * xmldata, moves into a StringBuilder at the end of that invoice, and xmldata is then cleared.
 * After the last invoice the whole text gets an ampersand-escaping pass and is written to the file
 * in one call.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using Excel;
// ReSharper disable MergeConditionalExpression
// ReSharper disable RedundantExplicitArrayCreation
// ReSharper disable CompareOfFloatsByEqualityOperator

public partial class TallyExport
{
	/// <summary>
	/// Dirspath is created if it does not exist. clientdtl needs at least two entries, and the
	/// second must begin with two digits because it is cut to two characters and parsed as an
	/// integer. The return value is either the output path or the literal no-record message below.
	/// </summary>
	public string CreateAdvAdj_Xml(string Dirspath, string CodeNo, string[] clientdtl, DataSet ds, int year,
		int periodid)
	{
		// The first entry is escaped and written as SVCURRENTCOMPANY in the request header. The
		// second feeds the state-code comparison that picks the tax ledgers for each invoice.
		string statename = clientdtl[0].ToString();
		string statecode = clientdtl[1].ToString();
		string xmldata = "";

		if (!Directory.Exists(Dirspath))
			Directory.CreateDirectory(Dirspath);

		// The file name is fixed, and any earlier file is deleted. File.AppendText later then
		// creates a fresh file instead of adding to an earlier export.
		string dirsname = Dirspath + @"\daybook_AdvAdj.xml";
		if (File.Exists(dirsname))
			File.Delete(dirsname);

		// Every emitted line ends with character 13, a carriage return, with no line feed. This
		// header, from ENVELOPE through REQUESTDATA, stays in xmldata and is carried into the
		// first StringBuilder append.
		xmldata = "<ENVELOPE>" + Convert.ToChar(13);
		xmldata = xmldata + "<HEADER>" + Convert.ToChar(13);
		xmldata = xmldata + "<TALLYREQUEST>Import Data</TALLYREQUEST>" + Convert.ToChar(13);
		xmldata = xmldata + "</HEADER>" + Convert.ToChar(13);
		xmldata = xmldata + "<BODY>" + Convert.ToChar(13);
		xmldata = xmldata + "<IMPORTDATA>" + Convert.ToChar(13);
		xmldata = xmldata + "<REQUESTDESC>" + Convert.ToChar(13);
		xmldata = xmldata + "<REPORTNAME>All Masters</REPORTNAME>" + Convert.ToChar(13);
		xmldata = xmldata + "<STATICVARIABLES>" + Convert.ToChar(13);
		xmldata = xmldata + "<SVCURRENTCOMPANY>" + SecurityElement.Escape(statename) + "</SVCURRENTCOMPANY>" + Convert.ToChar(13);
		xmldata = xmldata + "</STATICVARIABLES>" + Convert.ToChar(13);
		xmldata = xmldata + "</REQUESTDESC>" + Convert.ToChar(13);
		xmldata = xmldata + "<REQUESTDATA>" + Convert.ToChar(13);

		// Both helper calls run before the data-set check, so they still happen when the method
		// returns the no-record message.
		GetsqlGoodsItem(CodeNo, year);
		GstReporting.GstPrintReport s12 = new GstReporting.GstPrintReport();
		s12.getunitsTabel();

		// At this point the old output file has already been deleted and no new one has been
		// written. Callers can tell this case apart only by the returned text, which is not a
		// path.
		if (ds.Tables.Count < 1)
			return "No Record(s) available.";

		// table0 holds one row per invoice. table1 holds the advance rows, which are matched to an
		// invoice through their invid column.
		DataTable table0 = ds.Tables[0];
		DataTable table1 = ds.Tables[1];
		StringBuilder strb = new StringBuilder();

		foreach (DataRow dr in table0.Rows)
		{
			// These are per-invoice values. Only invno and state are escaped here; gstn and
			// posstate are escaped where they are written.
			string invoicedate = GetValidDate(dr["idt"]);
			string posstate = Convert.ToString(dr["StateName"]);
			string gstn = Convert.ToString(dr["ctin"]);
			string invno = SecurityElement.Escape(Convert.ToString(dr["inum"]));
			string partyledgername = Convert.ToString(dr["cname"]);

			// A blank customer name falls back to the GSTIN, and the fallback is escaped too. The
			// same escaped string is then used as the ledger NAME, MAILINGNAME, NAME, PARTYNAME,
			// PARTYLEDGERNAME and party LEDGERNAME, so every reference matches the ledger master.
			if (partyledgername.Trim() == "")
				partyledgername = gstn;

			partyledgername = SecurityElement.Escape(partyledgername);

			string state = SecurityElement.Escape(Convert.ToString(dr["pos_StateName"]));
			string vouchertypename = Convert.ToString(dr["ctype"]);
			string mannualGuid = SecurityElement.Escape(Convert.ToString(dr["MannualGuid"]));

			// When InvoiceFlag is 0, each invoice gets a new random GUID on every run, so all
			// GUIDs, REMOTEIDs and VCHKEYs derived from it differ between exports. Otherwise the
			// stored MannualGuid from the row is reused, and repeated exports produce the same
			// keys.
			if (InvoiceFlag == 0)
			{
				mannualGuid = Guid.NewGuid().ToString();
			}

			// The returned dictionary must contain the key "regtyp", or the indexer throws
			// KeyNotFoundException. That value is written to GSTREGISTRATIONTYPE and VATDEALERTYPE
			// on the ledger, and again to every voucher.
			Dictionary<string, string> dic_regcity_reftype_sppltype = GetGstRegTyp_NatOfSupp(gstn, vouchertypename);

			// This value goes into both COUNTRYNAME and COUNTRYOFRESIDENCE. The check below trims
			// and lower-cases StateName, so " Overseas " also takes that branch.
			string catry = "India";

			if (posstate.Trim().ToLower() == "overseas")
				catry = "United Kingdom";

			DataView gstrowview = table1.DefaultView;
			// invid is converted to an integer before it goes into the filter expression. ToTable
			// copies only the matching rows. Setting RowFilter on table1's DefaultView changes
			// that shared view, which stays filtered to the last invoice after the method ends.
			gstrowview.RowFilter = "invid=" + Convert.ToInt32(dr["invid"]);
			DataTable itemdetail = gstrowview.ToTable();

			// One message per invoice holds the masters and then its vouchers. The group calls
			// name the parent group before the child, so Current Assets comes before Sundry
			// Debtors, which the ledger below uses as PARENT.
			xmldata = xmldata + "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + Convert.ToChar(13);
			xmldata = xmldata + GetXMLGroup("Current Assets", "");
			xmldata = xmldata + GetXMLGroup("Sundry Debtors", "Current Assets");
			xmldata = xmldata + "<LEDGER NAME=\"" + partyledgername + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
			xmldata = xmldata + "<ADDRESS.LIST TYPE=\"String\">" + Convert.ToChar(13);
			xmldata = xmldata + "<ADDRESS></ADDRESS>" + Convert.ToChar(13);
			xmldata = xmldata + "</ADDRESS.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<MAILINGNAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
			xmldata = xmldata + "<MAILINGNAME>" + partyledgername + "</MAILINGNAME>" + Convert.ToChar(13);
			xmldata = xmldata + "</MAILINGNAME.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<GUID>" + mannualGuid + "</GUID>" + Convert.ToChar(13);
			xmldata = xmldata + "<COUNTRYNAME>" + catry + "</COUNTRYNAME>" + Convert.ToChar(13);
			xmldata = xmldata + "<GSTREGISTRATIONTYPE>" + dic_regcity_reftype_sppltype["regtyp"] +
			          "</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
			xmldata = xmldata + "<VATDEALERTYPE>" + dic_regcity_reftype_sppltype["regtyp"] + "</VATDEALERTYPE>" +
			          Convert.ToChar(13);
			xmldata = xmldata + "<PARENT>Sundry Debtors</PARENT>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISBILLWISEON>Yes</ISBILLWISEON>" + Convert.ToChar(13);
			xmldata = xmldata + "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
			xmldata = xmldata + "<TAXTYPE>Others</TAXTYPE>" + Convert.ToChar(13);
			xmldata = xmldata + "<COUNTRYOFRESIDENCE>" + catry + "</COUNTRYOFRESIDENCE>" + Convert.ToChar(13);
			xmldata = xmldata + "<GSTTYPE/>" + Convert.ToChar(13);
			xmldata = xmldata + "<APPROPRIATEFOR/>" + Convert.ToChar(13);
			xmldata = xmldata + "<PARTYGSTIN>" + SecurityElement.Escape(gstn) + "</PARTYGSTIN>" + Convert.ToChar(13);
			xmldata = xmldata + "<GSTNATUREOFSUPPLY/>" + Convert.ToChar(13);
			xmldata = xmldata + "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
			xmldata = xmldata + "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
			xmldata = xmldata + "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
			xmldata = xmldata + "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
			xmldata = xmldata + "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
			xmldata = xmldata + "<LEDSTATENAME>" + SecurityElement.Escape(posstate) + "</LEDSTATENAME>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
			xmldata = xmldata + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
			xmldata = xmldata + "<NAME>" + partyledgername + "</NAME>" + Convert.ToChar(13);
			xmldata = xmldata + "</NAME.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
			xmldata = xmldata + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "</LEDGER>" + Convert.ToChar(13);
			xmldata = xmldata + GetXMLGroup("Current Liabilities", "");
			xmldata = xmldata + GetXMLGroup("Duties & Taxes", "Current Liabilities");

			// Cutting to two characters inside the loop is repeated for every invoice. After the
			// first pass the string is already two characters, so later passes return the same
			// value. A code shorter than two characters throws ArgumentOutOfRangeException.
			statecode = statecode.Substring(0, 2);
			int statecode_1 = Convert.ToInt32(statecode);
			// pos_code is parsed as well, so leading zeros do not matter: "07" and "7" both become
			// 7. A DBNull here becomes an empty string, which Convert.ToInt32 rejects with
			// FormatException.
			int statecode_2 = Convert.ToInt32(Convert.ToString(dr["pos_code"]));

			// With a client code of "27" and a pos_code of 29, only the IGST ledger is emitted.
			// With a pos_code of 27, CGST and SGST are emitted instead.
			if (statecode_1 != statecode_2)
				xmldata = xmldata + GetXMLedgerICSgst("advadj", "IGST", "Duties & Taxes", "Integrated Tax");
			else
			{
				xmldata = xmldata + GetXMLedgerICSgst("advadj", "CGST", "Duties & Taxes", "Central Tax");
				xmldata = xmldata + GetXMLedgerICSgst("advadj", "SGST", "Duties & Taxes", "State Tax");
			}
			// The vouchers below post the cess of the advance rows to this ledger.
			xmldata = xmldata + GetXMLedgerICSgst("advadj", "CESS", "Duties & Taxes", "Cess");

			// The Journal voucher type master is repeated inside every invoice's message. Its
			// restart DATE uses that invoice's date.
			xmldata = xmldata + "<VOUCHERTYPE NAME=\"Journal\" RESERVEDNAME=\"Journal\">" + Convert.ToChar(13);
			// The voucher type's GUID and the voucher REMOTEID/VCHKEY are derived from the invoice
			// GUID by adding suffixes. Changing a suffix changes how the objects are keyed.
			xmldata = xmldata + "<GUID>" + mannualGuid + "-0000000a</GUID>" + Convert.ToChar(13);
			xmldata = xmldata + "<PARENT>Journal</PARENT>" + Convert.ToChar(13);
			xmldata = xmldata + "<MAILINGNAME>Jrnl</MAILINGNAME>" + Convert.ToChar(13);
			xmldata = xmldata + "<TAXUNITNAME>&#4; Primary</TAXUNITNAME>" + Convert.ToChar(13);
			xmldata = xmldata + "<NUMBERINGMETHOD>Automatic</NUMBERINGMETHOD>" + Convert.ToChar(13);
			xmldata = xmldata + "<EXCISEUNITNAME>&#4; Primary</EXCISEUNITNAME>" + Convert.ToChar(13);
			xmldata = xmldata + "<CONTRACONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<PAYMENTCONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<RECEIPTCONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<JOURNALCONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<CNOTECONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<DNOTECONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<SALESCONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<PURCHASECONTRA/>" + Convert.ToChar(13);
			xmldata = xmldata + "<CREDITCSTCTR/>" + Convert.ToChar(13);
			xmldata = xmldata + "<DEBITCSTCTR/>" + Convert.ToChar(13);
			xmldata = xmldata + "<PREVIOUSPURCHASE/>" + Convert.ToChar(13);
			xmldata = xmldata + "<PREVIOUSSALES/>" + Convert.ToChar(13);
			xmldata = xmldata + "<PREVIOUSGODOWN/>" + Convert.ToChar(13);
			xmldata = xmldata + "<PREVNARRATION>GST Accounting Expense</PREVNARRATION>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
			xmldata = xmldata + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
			xmldata = xmldata + "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
			xmldata = xmldata + "<PREVENTDUPLICATES>No</PREVENTDUPLICATES>" + Convert.ToChar(13);
			xmldata = xmldata + "<PREFILLZERO>No</PREFILLZERO>" + Convert.ToChar(13);
			xmldata = xmldata + "<PRINTAFTERSAVE>No</PRINTAFTERSAVE>" + Convert.ToChar(13);
			xmldata = xmldata + "<FORMALRECEIPT>No</FORMALRECEIPT>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
			xmldata = xmldata + "<ASMFGJRNL>No</ASMFGJRNL>" + Convert.ToChar(13);
			xmldata = xmldata + "<EFFECTIVEDATE>No</EFFECTIVEDATE>" + Convert.ToChar(13);
			xmldata = xmldata + "<COMMONNARRATION>Yes</COMMONNARRATION>" + Convert.ToChar(13);
			xmldata = xmldata + "<MULTINARRATION>No</MULTINARRATION>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISTAXINVOICE>No</ISTAXINVOICE>" + Convert.ToChar(13);
			xmldata = xmldata + "<USEFORPOSINVOICE>No</USEFORPOSINVOICE>" + Convert.ToChar(13);
			xmldata = xmldata + "<USEFOREXCISETRADERINVOICE>No</USEFOREXCISETRADERINVOICE>" + Convert.ToChar(13);
			xmldata = xmldata + "<USEFOREXCISE>No</USEFOREXCISE>" + Convert.ToChar(13);
			xmldata = xmldata + "<USEFORJOBWORK>No</USEFORJOBWORK>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISFORJOBWORKIN>No</ISFORJOBWORKIN>" + Convert.ToChar(13);
			xmldata = xmldata + "<ALLOWCONSUMPTION>No</ALLOWCONSUMPTION>" + Convert.ToChar(13);
			xmldata = xmldata + "<USEFOREXCISEGOODS>No</USEFOREXCISEGOODS>" + Convert.ToChar(13);
			xmldata = xmldata + " <USEFOREXCISESUPPLEMENTARY>No</USEFOREXCISESUPPLEMENTARY>" + Convert.ToChar(13);
			xmldata = xmldata + "<ISDEFAULTALLOCENABLED>No</ISDEFAULTALLOCENABLED>" + Convert.ToChar(13);
			xmldata = xmldata + "<SORTPOSITION> 40</SORTPOSITION>" + Convert.ToChar(13);
			xmldata = xmldata + "<ALTERID> 2991</ALTERID>" + Convert.ToChar(13);
			xmldata = xmldata + "<BEGINNINGNUMBER> 1</BEGINNINGNUMBER>" + Convert.ToChar(13);
			xmldata = xmldata + "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
			xmldata = xmldata + "<NAME>Journal</NAME>" + Convert.ToChar(13);
			xmldata = xmldata + "</NAME.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
			xmldata = xmldata + "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + " <AUDITDETAILS.LIST>      </AUDITDETAILS.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<EXCISETARIFFDETAILS.LIST>      </EXCISETARIFFDETAILS.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<PREFIXLIST.LIST>      </PREFIXLIST.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<SUFFIXLIST.LIST>      </SUFFIXLIST.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + " <RESTARTFROMLIST.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<DATE>" + invoicedate + "</DATE>" + Convert.ToChar(13);
			xmldata = xmldata + "<RESTARTFROM>Yearly</RESTARTFROM>" + Convert.ToChar(13);
			xmldata = xmldata + "<PERIODBEGINNIGNUM> 1</PERIODBEGINNIGNUM>" + Convert.ToChar(13);
			xmldata = xmldata + "<LASTNUMBERLIST.LIST>       </LASTNUMBERLIST.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "</RESTARTFROMLIST.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<VOUCHERCLASSLIST.LIST>      </VOUCHERCLASSLIST.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "<PRODUCTCODEDETAILS.LIST>      </PRODUCTCODEDETAILS.LIST>" + Convert.ToChar(13);
			xmldata = xmldata + "</VOUCHERTYPE>" + Convert.ToChar(13);

			// vchidx starts at zero for every invoice, so suffixes start again at 0000000a. Keys
			// from different invoices stay apart only because their mannualGuid values differ.
			int vchidx = 0;
			foreach (DataRow gstr in itemdetail.Rows)
			{
				string advrecno = SecurityElement.Escape(Convert.ToString(gstr["doc_no"]));
				string advrecdate = GetValidDate(gstr["doc_dt"]);
				// Amounts and rates come from the advance row. The rates are read through
				// GetValidDecimal with its second argument set to true, and they feed only
				// GSTTAXRATE.
				decimal totalassamt = GetValidDecimal(gstr["txval"]);
				decimal iamt = GetValidDecimal(gstr["iamt"]);
				decimal camt = GetValidDecimal(gstr["camt"]);
				decimal samt = GetValidDecimal(gstr["samt"]);
				decimal cessamt = GetValidDecimal(gstr["cessamt"]);

				decimal igstpct = GetValidDecimal(gstr["irt"], true);
				decimal cgstpct = GetValidDecimal(gstr["crt"], true);
				decimal sgstpct = GetValidDecimal(gstr["srt"], true);
				decimal cesspct = GetValidDecimal(gstr["cessrate"], true);

				// The total is the taxable value plus all four tax amounts. For example, 500
				// taxable with 45 CGST, 45 SGST and 10 cess gives 600.
				decimal tot_taxable_amt = totalassamt +
				                          iamt +
				                          camt +
				                          samt +
				                          cessamt;

				// Each voucher written for this invoice gets its own REMOTEID and VCHKEY, built from
				// mannualGuid and the row's position. The first row keeps the -0000000a suffix.
				string vchsuffix = (0x0a + vchidx++).ToString("x8");
				// Index 0 gives 0000000a, index 1 gives 0000000b, and index 6 gives 00000010,
				// since 0x0a + 6 = 16. VCHKEY adds the fixed ":00000010" after that suffix.
				xmldata = xmldata + "<VOUCHER REMOTEID=\"" + mannualGuid + "-" + vchsuffix + "\" VCHKEY=\"" + mannualGuid +
				          "-" + vchsuffix + ":00000010\" VCHTYPE=\"Journal\" ACTION=\"Create\" OBJVIEW=\"Accounting Voucher View\">" +
				          Convert.ToChar(13);
				xmldata = xmldata + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
				xmldata = xmldata + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
				xmldata = xmldata + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
				// DATE and EFFECTIVEDATE carry the invoice date, and ADVANCERECEIPTDATE carries
				// this row's doc_dt. VOUCHERNUMBER is the invoice number, so all vouchers of one
				// invoice share it.
				xmldata = xmldata + "<DATE>" + invoicedate + "</DATE>" + Convert.ToChar(13);
				xmldata = xmldata + "<ADVANCERECEIPTDATE>" + advrecdate + "</ADVANCERECEIPTDATE>" + Convert.ToChar(13);
				xmldata = xmldata + " <GUID>" + mannualGuid + "-" + vchsuffix + "</GUID>" + Convert.ToChar(13);
				xmldata = xmldata + "<GSTREGISTRATIONTYPE>" + dic_regcity_reftype_sppltype["regtyp"] +
				          "</GSTREGISTRATIONTYPE>" + Convert.ToChar(13);
				xmldata = xmldata + " <PARTYGSTIN>" + SecurityElement.Escape(gstn) + "</PARTYGSTIN>" + Convert.ToChar(13);
				xmldata = xmldata + "<PARTYNAME>" + partyledgername + "</PARTYNAME>" + Convert.ToChar(13);
				xmldata = xmldata + "<VOUCHERTYPENAME>Journal</VOUCHERTYPENAME>" + Convert.ToChar(13);
				xmldata = xmldata + "<VOUCHERNUMBER>" + invno + "</VOUCHERNUMBER>" + Convert.ToChar(13);
				xmldata = xmldata + " <PARTYLEDGERNAME>" + partyledgername + "</PARTYLEDGERNAME>" + Convert.ToChar(13);
				xmldata = xmldata + " <STATPAYMENTTYPE>GST</STATPAYMENTTYPE>" + Convert.ToChar(13);
				xmldata = xmldata + " <CSTFORMISSUETYPE/>" + Convert.ToChar(13);
				xmldata = xmldata + "<CSTFORMRECVTYPE/>" + Convert.ToChar(13);
				xmldata = xmldata + "<FBTPAYMENTTYPE>Default</FBTPAYMENTTYPE>" + Convert.ToChar(13);
				// The tax adjustment type and the GST additional details are the same fixed text
				// on every voucher.
				xmldata = xmldata + "<TAXADJUSTMENT>Decrease of Tax Liability</TAXADJUSTMENT>" + Convert.ToChar(13);
				xmldata = xmldata + "<PERSISTEDVIEW>Accounting Voucher View</PERSISTEDVIEW>" + Convert.ToChar(13);
				xmldata = xmldata + "<GSTADDITIONALDETAILS>Sales against Advance Receipts</GSTADDITIONALDETAILS>" +
				          Convert.ToChar(13);
				xmldata = xmldata + "<PLACEOFSUPPLY>" + state + "</PLACEOFSUPPLY>" + Convert.ToChar(13);
				xmldata = xmldata + "<ADVANCERECEIPTNUMBER>" + advrecno + "</ADVANCERECEIPTNUMBER>" + Convert.ToChar(13);
				xmldata = xmldata + "<VCHGSTCLASS/>" + Convert.ToChar(13);
				xmldata = xmldata + "<DIFFACTUALQTY>No</DIFFACTUALQTY>" + Convert.ToChar(13);
				xmldata = xmldata + "<ISMSTFROMSYNC>No</ISMSTFROMSYNC>" + Convert.ToChar(13);
				xmldata = xmldata + "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
				xmldata = xmldata + "<AUDITED>No</AUDITED>" + Convert.ToChar(13);
				xmldata = xmldata + "<FORJOBCOSTING>No</FORJOBCOSTING>" + Convert.ToChar(13);
				xmldata = xmldata + "<ISOPTIONAL>No</ISOPTIONAL>" + Convert.ToChar(13);
				xmldata = xmldata + "<EFFECTIVEDATE>" + invoicedate + "</EFFECTIVEDATE>" + Convert.ToChar(13);

				// The choice here depends on this row's IGST rate, not on the state-code
				// comparison used for the ledger masters. A rate above zero writes only an IGST
				// entry, and camt and samt are not used. A zero rate writes both CGST and SGST
				// entries, even when their amounts are zero.
				if (igstpct > 0)
				{
					xmldata = xmldata + "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
					xmldata = xmldata + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
					xmldata = xmldata + "<LEDGERNAME>IGST</LEDGERNAME>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTCLASS/>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
					xmldata = xmldata + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
					// Decimals are formatted with the thread's current culture when they are
					// joined to strings, so the decimal separator follows that culture. The rate
					// is written after a leading space.
					xmldata = xmldata + "<GSTTAXRATE> " + igstpct + "</GSTTAXRATE>" + Convert.ToChar(13);
					// Tax entries carry negated amounts and are paired with ISDEEMEDPOSITIVE Yes.
					// GSTASSESSABLEVALUE is the negated taxable value and is the same on every tax
					// entry of this voucher.
					xmldata = xmldata + "<AMOUNT>" + iamt * (-1) + "</AMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTASSESSABLEVALUE>" + totalassamt * (-1) + "</GSTASSESSABLEVALUE>" +
					          Convert.ToChar(13);
					xmldata = xmldata + "<VATEXPAMOUNT>" + iamt * (-1) + "</VATEXPAMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
				}
				else
				{
					//central tax
					xmldata = xmldata + "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
					xmldata = xmldata + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
					// In the intra-state example this entry carries -45, and the SGST entry below
					// also carries -45.
					xmldata = xmldata + "<LEDGERNAME>CGST</LEDGERNAME>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTCLASS/>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
					xmldata = xmldata + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTTAXRATE> " + cgstpct + "</GSTTAXRATE>" + Convert.ToChar(13);
					xmldata = xmldata + "<AMOUNT>" + camt * (-1) + "</AMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTASSESSABLEVALUE>" + totalassamt * (-1) + "</GSTASSESSABLEVALUE>" +
					          Convert.ToChar(13);
					xmldata = xmldata + "<VATEXPAMOUNT>" + camt * (-1) + "</VATEXPAMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
					//state tax
					xmldata = xmldata + "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
					xmldata = xmldata + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
					xmldata = xmldata + "<LEDGERNAME>SGST</LEDGERNAME>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTCLASS/>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
					xmldata = xmldata + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTTAXRATE> " + sgstpct + "</GSTTAXRATE>" + Convert.ToChar(13);
					xmldata = xmldata + "<AMOUNT>" + samt * (-1) + "</AMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTASSESSABLEVALUE>" + totalassamt * (-1) + "</GSTASSESSABLEVALUE>" +
					          Convert.ToChar(13);
					xmldata = xmldata + "<VATEXPAMOUNT>" + samt * (-1) + "</VATEXPAMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
				}

				// A row with cess posts it to CESS, as the party amount below includes it.
				if (cessamt != 0)
				{
					// The test is for non-zero, so a negative cess also posts an entry. When cess
					// is zero there is no CESS entry, and it adds nothing to the party amount.
					xmldata = xmldata + "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
					xmldata = xmldata + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
					xmldata = xmldata + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
					xmldata = xmldata + "<LEDGERNAME>CESS</LEDGERNAME>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTCLASS/>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
					xmldata = xmldata + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISPARTYLEDGER>No</ISPARTYLEDGER>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISLASTDEEMEDPOSITIVE>No</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
					xmldata = xmldata + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTTAXRATE> " + cesspct + "</GSTTAXRATE>" + Convert.ToChar(13);
					xmldata = xmldata + "<AMOUNT>" + cessamt * (-1) + "</AMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "<GSTASSESSABLEVALUE>" + totalassamt * (-1) + "</GSTASSESSABLEVALUE>" +
					          Convert.ToChar(13);
					xmldata = xmldata + "<VATEXPAMOUNT>" + cessamt * (-1) + "</VATEXPAMOUNT>" + Convert.ToChar(13);
					xmldata = xmldata + "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
				}

				// The party entry is always written last and is the only one marked as party and
				// last deemed positive. In the 500/45/45/10 example it carries +100 against CGST
				// -45, SGST -45 and CESS -10, so the voucher's entries sum to zero.
				xmldata = xmldata + "<ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
				xmldata = xmldata + "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
				xmldata = xmldata + "</OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "<LEDGERNAME>" + partyledgername + "</LEDGERNAME>" + Convert.ToChar(13);
				xmldata = xmldata + "<GSTCLASS/>" + Convert.ToChar(13);
				xmldata = xmldata + "<ISDEEMEDPOSITIVE>No</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
				xmldata = xmldata + "<LEDGERFROMITEM>No</LEDGERFROMITEM>" + Convert.ToChar(13);
				xmldata = xmldata + "<REMOVEZEROENTRIES>No</REMOVEZEROENTRIES>" + Convert.ToChar(13);
				xmldata = xmldata + "<ISPARTYLEDGER>Yes</ISPARTYLEDGER>" + Convert.ToChar(13);
				xmldata = xmldata + "<ISLASTDEEMEDPOSITIVE>Yes</ISLASTDEEMEDPOSITIVE>" + Convert.ToChar(13);
				xmldata = xmldata + "<ISCAPVATTAXALTERED>No</ISCAPVATTAXALTERED>" + Convert.ToChar(13);
				// The party amount is the total less the assessable value, which is the tax alone.
				// In the example, 1180 - 1000 = 180. It is positive, while the tax entries carry
				// the same amounts negated (IGST -180, and CESS its cess).
				xmldata = xmldata + "<AMOUNT>" + (tot_taxable_amt - totalassamt) + "</AMOUNT>" + Convert.ToChar(13);
				xmldata = xmldata + "<VATEXPAMOUNT>" + (tot_taxable_amt - totalassamt) + "</VATEXPAMOUNT>" +
				          Convert.ToChar(13);
				xmldata = xmldata + "<SERVICETAXDETAILS.LIST>       </SERVICETAXDETAILS.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "<BANKALLOCATIONS.LIST>       </BANKALLOCATIONS.LIST>" + Convert.ToChar(13);
				// The bill allocation is made against a reference named by the invoice number and
				// carries the same amount as the party entry. Each advance row under that invoice
				// therefore adds its tax to the same bill reference.
				xmldata = xmldata + "<BILLALLOCATIONS.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "<NAME>" + invno + "</NAME>" + Convert.ToChar(13);
				xmldata = xmldata + "<BILLTYPE>Agst Ref</BILLTYPE>" + Convert.ToChar(13);
				xmldata = xmldata + "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + Convert.ToChar(13);
				xmldata = xmldata + "<AMOUNT>" + (tot_taxable_amt - totalassamt) + "</AMOUNT>" + Convert.ToChar(13);
				xmldata = xmldata + "<INTERESTCOLLECTION.LIST>        </INTERESTCOLLECTION.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "<STBILLCATEGORIES.LIST>        </STBILLCATEGORIES.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "</BILLALLOCATIONS.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "</ALLLEDGERENTRIES.LIST>" + Convert.ToChar(13);
				xmldata = xmldata + "</VOUCHER>" + Convert.ToChar(13);
			}

			// The message is closed and moved into the StringBuilder. Clearing xmldata makes the
			// next invoice start empty, while the envelope header went out with the first invoice.
			xmldata = xmldata + "</TALLYMESSAGE>" + Convert.ToChar(13);
			strb.Append(xmldata);
			xmldata = "";
		}

		// When table0 has no rows, xmldata still holds the opening header. The header and these
		// closing tags are then appended together, which yields an envelope with an empty
		// REQUESTDATA.
		xmldata = xmldata + "</REQUESTDATA>" + Convert.ToChar(13);
		xmldata = xmldata + "</IMPORTDATA>" + Convert.ToChar(13);
		xmldata = xmldata + "</BODY>" + Convert.ToChar(13);
		xmldata = xmldata + "</ENVELOPE>" + Convert.ToChar(13);
		strb.Append(xmldata.ToString());
		// This pass escapes ampersands that are still raw, such as the one in the literal "Duties
		// & Taxes" group name. Values already run through SecurityElement.Escape hold "&amp;" with
		// no surrounding spaces, so they are not escaped a second time.
		strb.Replace(" & ", " &amp; ");
		// Any raw "&SERVICES" becomes " &amp; SERVICES ", gaining a space on each side. The result
		// contains no " & ", so the previous pass does not touch it.
		strb.Replace("&SERVICES", " &amp; SERVICES ");
		StreamWriter SW;
		// The file was deleted near the start of the method, so AppendText creates it anew. The
		// whole document is written as UTF-8 in one call, and Close flushes it.
		SW = File.AppendText(dirsname);
		SW.Write(strb.ToString());
		SW.Close();

		xmldata = "";
		// The full path is returned, built from Dirspath and the fixed file name.
		return dirsname;
	}
}
