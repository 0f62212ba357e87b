/*
 * Produces text XML fragments for an account group and for a GST duty ledger, along with labels
 * that classify a party's GST registration and the nature of a sales or purchase transaction. The
 * classifiers turn GSTIN, state, category and item-type inputs into a descriptive label paired
 * with a short suffix code. They return it in one of three ways: joined by a tilde, through an out
 * parameter, or as a two-key dictionary. Small helpers look up a unit name in a DataTable and
 * coerce values to decimals or formatted date strings, substituting zero or a fixed date when
 * conversion fails. No method calls another or keeps state between calls, so they can be used in
 * any order; only the XML builders vary between identical calls, through a new GUID each time.
 */
using Excel;
using GstHandler;
using ImportExportLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using FileAccess = System.IO.FileAccess;
using GSTRJson;
using NSE = NativeExcel;
using HtmlAgilityPack;

public partial class TallyExport
{
    /// <summary>
    /// Builds one GROUP element as text by concatenating fixed child elements. groupname fills the
    /// NAME attribute, the RESERVEDNAME attribute and the language NAME, and parentname fills
    /// PARENT. Both names are inserted verbatim into the markup.
    /// </summary>
    string GetXMLGroup(string groupname,string parentname)
    {
        string xmls = "";
        // Each element is followed by Convert.ToChar(13), a lone carriage return rather than CRLF,
        // so anything that splits or compares this output by lines must expect CR separators.
        xmls += "<GROUP NAME=\"" + groupname + "\" RESERVEDNAME=\"" + groupname + "\">" + Convert.ToChar(13);
        // A fresh Guid is generated on every call, so two calls with the same names never produce
        // identical text.
        xmls += "<GUID>" + Guid.NewGuid() + "</GUID>" + Convert.ToChar(13);
        xmls += "<PARENT>" + parentname + "</PARENT>" + Convert.ToChar(13);
        xmls += "<GRPDEBITPARENT/>" + Convert.ToChar(13);
        xmls += "<GRPCREDITPARENT/>" + Convert.ToChar(13);
        xmls += "<ISBILLWISEON>No</ISBILLWISEON>" + Convert.ToChar(13);
        xmls += "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
        xmls += "<ISADDABLE>No</ISADDABLE>" + Convert.ToChar(13);
        xmls += "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
        xmls += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
        xmls += "<ISSUBLEDGER>No</ISSUBLEDGER>" + Convert.ToChar(13);
        xmls += "<ISREVENUE>No</ISREVENUE>" + Convert.ToChar(13);
        xmls += "<AFFECTSGROSSPROFIT>No</AFFECTSGROSSPROFIT>" + Convert.ToChar(13);
        xmls += "<ISDEEMEDPOSITIVE>Yes</ISDEEMEDPOSITIVE>" + Convert.ToChar(13);
        xmls += "<TRACKNEGATIVEBALANCES>No</TRACKNEGATIVEBALANCES>" + Convert.ToChar(13);
        xmls += "<ISCONDENSED>No</ISCONDENSED>" + Convert.ToChar(13);
        xmls += "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
        xmls += "<ISGROUPFORLOANRCPT>No</ISGROUPFORLOANRCPT>" + Convert.ToChar(13);
        xmls += "<ISGROUPFORLOANPYMNT>No</ISGROUPFORLOANPYMNT>" + Convert.ToChar(13);
        xmls += "<ISRATEINCLUSIVEVAT>No</ISRATEINCLUSIVEVAT>" + Convert.ToChar(13);
        xmls += "<ISINVDETAILSENABLE>No</ISINVDETAILSENABLE>" + Convert.ToChar(13);
        // SORTPOSITION and ALTERID are fixed literals, so every group built here carries the same
        // values whatever its name.
        xmls += "<SORTPOSITION> 60</SORTPOSITION>" + Convert.ToChar(13);
        xmls += "<ALTERID> 2454</ALTERID>" + Convert.ToChar(13);
        xmls += "<SERVICETAXDETAILS.LIST>      </SERVICETAXDETAILS.LIST>" + Convert.ToChar(13);
        xmls += "<VATDETAILS.LIST>      </VATDETAILS.LIST>" + Convert.ToChar(13);
        xmls += "<SALESTAXCESSDETAILS.LIST>      </SALESTAXCESSDETAILS.LIST>" + Convert.ToChar(13);
        xmls += "<GSTDETAILS.LIST>      </GSTDETAILS.LIST>" + Convert.ToChar(13);
        // The language block repeats groupname as the display NAME, matching the attribute above.
        xmls += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
        xmls += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
        xmls += "<NAME>" + groupname + "</NAME>" + Convert.ToChar(13);
        xmls += "</NAME.LIST>" + Convert.ToChar(13);
        xmls += "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
        xmls += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
        xmls += "</GROUP>" + Convert.ToChar(13);

        return xmls;
    }

    /// <summary>
    /// Builds one LEDGER element for a GST duty ledger: txtype becomes the ledger name in both the
    /// attribute and the language NAME, groupname goes into PARENT and txname into GSTDUTYHEAD.
    /// Apart from the rounding method, every other element is a fixed literal.
    /// </summary>
    string GetXMLedgerICSgst(string xmltype,string txtype,string groupname,string txname)
    {
        string xmls = "";
        // RESERVEDNAME is written empty here, unlike the group builder, which repeats the name in
        // it.
        xmls += " <LEDGER NAME=\"" + txtype + "\" RESERVEDNAME=\"\">" + Convert.ToChar(13);
        xmls += "<OLDAUDITENTRYIDS.LIST TYPE=\"Number\">" + Convert.ToChar(13);
        xmls += "<OLDAUDITENTRYIDS>-1</OLDAUDITENTRYIDS>" + Convert.ToChar(13);
        xmls += " </OLDAUDITENTRYIDS.LIST>" + Convert.ToChar(13);
        xmls += "<GUID>" + Guid.NewGuid() + "</GUID>" + Convert.ToChar(13);
        xmls += "<PARENT>" + groupname + "</PARENT>" + Convert.ToChar(13);
        xmls += "<TAXCLASSIFICATIONNAME/>" + Convert.ToChar(13);
        xmls += "<TAXTYPE>GST</TAXTYPE>" + Convert.ToChar(13);
        xmls += "<GSTTYPE/>" + Convert.ToChar(13);
        xmls += "<APPROPRIATEFOR/>" + Convert.ToChar(13);
        xmls += "<GSTDUTYHEAD>" + txname + "</GSTDUTYHEAD>" + Convert.ToChar(13);
        // Only an xmltype of exactly "inv" gets a rounding method, because the comparison is
        // case-sensitive; "INV", null or any other value writes an empty ROUNDINGMETHOD element.
        if (xmltype== "inv")
            xmls += "<ROUNDINGMETHOD>Normal Rounding</ROUNDINGMETHOD>" + Convert.ToChar(13);
        else
            xmls += "<ROUNDINGMETHOD/>" + Convert.ToChar(13);
        xmls += "<SERVICECATEGORY>&#4; Not Applicable</SERVICECATEGORY>" + Convert.ToChar(13);
        xmls += "<EXCISELEDGERCLASSIFICATION/>" + Convert.ToChar(13);
        xmls += "<EXCISEDUTYTYPE/>" + Convert.ToChar(13);
        xmls += "<EXCISENATUREOFPURCHASE/>" + Convert.ToChar(13);
        xmls += "<LEDGERFBTCATEGORY/>" + Convert.ToChar(13);
        xmls += "<ISBILLWISEON>No</ISBILLWISEON>" + Convert.ToChar(13);
        xmls += "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + Convert.ToChar(13);
        xmls += "<ISINTERESTON>No</ISINTERESTON>" + Convert.ToChar(13);
        xmls += "<ALLOWINMOBILE>No</ALLOWINMOBILE>" + Convert.ToChar(13);
        xmls += "<ISCOSTTRACKINGON>No</ISCOSTTRACKINGON>" + Convert.ToChar(13);
        xmls += "<ISBENEFICIARYCODEON>No</ISBENEFICIARYCODEON>" + Convert.ToChar(13);
        xmls += "<ISUPDATINGTARGETID>No</ISUPDATINGTARGETID>" + Convert.ToChar(13);
        xmls += "<ASORIGINAL>No</ASORIGINAL>" + Convert.ToChar(13);
        xmls += "<ISCONDENSED>No</ISCONDENSED>" + Convert.ToChar(13);
        xmls += "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + Convert.ToChar(13);
        xmls += "<ISRATEINCLUSIVEVAT>No</ISRATEINCLUSIVEVAT>" + Convert.ToChar(13);
        xmls += "<FORPAYROLL>No</FORPAYROLL>" + Convert.ToChar(13);
        xmls += "<ISABCENABLED>No</ISABCENABLED>" + Convert.ToChar(13);
        xmls += "<ISCREDITDAYSCHKON>No</ISCREDITDAYSCHKON>" + Convert.ToChar(13);
        xmls += "<INTERESTONBILLWISE>No</INTERESTONBILLWISE>" + Convert.ToChar(13);
        xmls += "<OVERRIDEINTEREST>No</OVERRIDEINTEREST>" + Convert.ToChar(13);
        xmls += "<OVERRIDEADVINTEREST>No</OVERRIDEADVINTEREST>" + Convert.ToChar(13);
        xmls += "<USEFORVAT>No</USEFORVAT>" + Convert.ToChar(13);
        xmls += "<IGNORETDSEXEMPT>No</IGNORETDSEXEMPT>" + Convert.ToChar(13);
        xmls += "<ISTCSAPPLICABLE>No</ISTCSAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<ISTDSAPPLICABLE>No</ISTDSAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<ISFBTAPPLICABLE>No</ISFBTAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<ISGSTAPPLICABLE>No</ISGSTAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<ISEXCISEAPPLICABLE>No</ISEXCISEAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<ISTDSEXPENSE>No</ISTDSEXPENSE>" + Convert.ToChar(13);
        xmls += "<ISEDLIAPPLICABLE>No</ISEDLIAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<ISRELATEDPARTY>No</ISRELATEDPARTY>" + Convert.ToChar(13);
        xmls += "<USEFORESIELIGIBILITY>No</USEFORESIELIGIBILITY>" + Convert.ToChar(13);
        xmls += "<ISINTERESTINCLLASTDAY>No</ISINTERESTINCLLASTDAY>" + Convert.ToChar(13);
        xmls += "<APPROPRIATETAXVALUE>No</APPROPRIATETAXVALUE>" + Convert.ToChar(13);
        xmls += "<ISBEHAVEASDUTY>No</ISBEHAVEASDUTY>" + Convert.ToChar(13);
        xmls += "<INTERESTINCLDAYOFADDITION>No</INTERESTINCLDAYOFADDITION>" + Convert.ToChar(13);
        xmls += "<INTERESTINCLDAYOFDEDUCTION>No</INTERESTINCLDAYOFDEDUCTION>" + Convert.ToChar(13);
        xmls += "<OVERRIDECREDITLIMIT>No</OVERRIDECREDITLIMIT>" + Convert.ToChar(13);
        xmls += "<ISAGAINSTFORMC>No</ISAGAINSTFORMC>" + Convert.ToChar(13);
        xmls += "<ISCHEQUEPRINTINGENABLED>Yes</ISCHEQUEPRINTINGENABLED>" + Convert.ToChar(13);
        xmls += "<ISPAYUPLOAD>No</ISPAYUPLOAD>" + Convert.ToChar(13);
        xmls += "<ISPAYBATCHONLYSAL>No</ISPAYBATCHONLYSAL>" + Convert.ToChar(13);
        // Some lines begin with a space; this only adds whitespace between elements and leaves
        // element content unchanged.
        xmls += " <ISBNFCODESUPPORTED>No</ISBNFCODESUPPORTED>" + Convert.ToChar(13);
        xmls += "<ALLOWEXPORTWITHERRORS>No</ALLOWEXPORTWITHERRORS>" + Convert.ToChar(13);
        xmls += "<CONSIDERPURCHASEFOREXPORT>No</CONSIDERPURCHASEFOREXPORT>" + Convert.ToChar(13);
        xmls += "<USEFORNOTIONALITC>No</USEFORNOTIONALITC>" + Convert.ToChar(13);
        xmls += "<ISECOMMOPERATOR>No</ISECOMMOPERATOR>" + Convert.ToChar(13);
        xmls += "<SHOWINPAYSLIP>No</SHOWINPAYSLIP>" + Convert.ToChar(13);
        xmls += "<USEFORGRATUITY>No</USEFORGRATUITY>" + Convert.ToChar(13);
        xmls += "<ISTDSPROJECTED>No</ISTDSPROJECTED>" + Convert.ToChar(13);
        xmls += "<FORSERVICETAX>No</FORSERVICETAX>" + Convert.ToChar(13);
        xmls += "<ISINPUTCREDIT>No</ISINPUTCREDIT>" + Convert.ToChar(13);
        xmls += "<ISEXEMPTED>No</ISEXEMPTED>" + Convert.ToChar(13);
        xmls += "<ISABATEMENTAPPLICABLE>No</ISABATEMENTAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<ISSTXPARTY>No</ISSTXPARTY>" + Convert.ToChar(13);
        xmls += "<ISSTXNONREALIZEDTYPE>No</ISSTXNONREALIZEDTYPE>" + Convert.ToChar(13);
        xmls += "<ISUSEDFORCVD>No</ISUSEDFORCVD>" + Convert.ToChar(13);
        xmls += "<LEDBELONGSTONONTAXABLE>No</LEDBELONGSTONONTAXABLE>" + Convert.ToChar(13);
        xmls += "<ISEXCISEMERCHANTEXPORTER>No</ISEXCISEMERCHANTEXPORTER>" + Convert.ToChar(13);
        xmls += "<ISPARTYEXEMPTED>No</ISPARTYEXEMPTED>" + Convert.ToChar(13);
        xmls += "<ISSEZPARTY>No</ISSEZPARTY>" + Convert.ToChar(13);
        xmls += "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + Convert.ToChar(13);
        xmls += "<ISECHEQUESUPPORTED>No</ISECHEQUESUPPORTED>" + Convert.ToChar(13);
        xmls += "<ISEDDSUPPORTED>No</ISEDDSUPPORTED>" + Convert.ToChar(13);
        xmls += "<HASECHEQUEDELIVERYMODE>No</HASECHEQUEDELIVERYMODE>" + Convert.ToChar(13);
        xmls += "<HASECHEQUEDELIVERYTO>No</HASECHEQUEDELIVERYTO>" + Convert.ToChar(13);
        xmls += "<HASECHEQUEPRINTLOCATION>No</HASECHEQUEPRINTLOCATION>" + Convert.ToChar(13);
        xmls += "<HASECHEQUEPAYABLELOCATION>No</HASECHEQUEPAYABLELOCATION>" + Convert.ToChar(13);
        xmls += "<HASECHEQUEBANKLOCATION>No</HASECHEQUEBANKLOCATION>" + Convert.ToChar(13);
        xmls += "<HASEDDDELIVERYMODE>No</HASEDDDELIVERYMODE>" + Convert.ToChar(13);
        xmls += " <HASEDDDELIVERYTO>No</HASEDDDELIVERYTO>" + Convert.ToChar(13);
        xmls += " <HASEDDPRINTLOCATION>No</HASEDDPRINTLOCATION>" + Convert.ToChar(13);
        xmls += "<HASEDDPAYABLELOCATION>No</HASEDDPAYABLELOCATION>" + Convert.ToChar(13);
        xmls += "<HASEDDBANKLOCATION>No</HASEDDBANKLOCATION>" + Convert.ToChar(13);
        xmls += "<ISEBANKINGENABLED>No</ISEBANKINGENABLED>" + Convert.ToChar(13);
        xmls += " <ISEXPORTFILEENCRYPTED>No</ISEXPORTFILEENCRYPTED>" + Convert.ToChar(13);
        xmls += "<ISBATCHENABLED>No</ISBATCHENABLED>" + Convert.ToChar(13);
        xmls += "<ISPRODUCTCODEBASED>No</ISPRODUCTCODEBASED>" + Convert.ToChar(13);
        xmls += "<HASEDDCITY>No</HASEDDCITY>" + Convert.ToChar(13);
        xmls += "<HASECHEQUECITY>No</HASECHEQUECITY>" + Convert.ToChar(13);
        xmls += "<ISFILENAMEFORMATSUPPORTED>No</ISFILENAMEFORMATSUPPORTED>" + Convert.ToChar(13);
        xmls += "<HASCLIENTCODE>No</HASCLIENTCODE>" + Convert.ToChar(13);
        xmls += "<PAYINSISBATCHAPPLICABLE>No</PAYINSISBATCHAPPLICABLE>" + Convert.ToChar(13);
        xmls += "<PAYINSISFILENUMAPP>No</PAYINSISFILENUMAPP>" + Convert.ToChar(13);
        xmls += "<ISSALARYTRANSGROUPEDFORBRS>No</ISSALARYTRANSGROUPEDFORBRS>" + Convert.ToChar(13);
        xmls += "<ISEBANKINGSUPPORTED>No</ISEBANKINGSUPPORTED>" + Convert.ToChar(13);
        xmls += "<ISSCBUAE>No</ISSCBUAE>" + Convert.ToChar(13);
        xmls += "<ISBANKSTATUSAPP>No</ISBANKSTATUSAPP>" + Convert.ToChar(13);
        xmls += "<ISSALARYGROUPED>No</ISSALARYGROUPED>" + Convert.ToChar(13);
        xmls += "<USEFORPURCHASETAX>No</USEFORPURCHASETAX>" + Convert.ToChar(13);
        xmls += "<AUDITED>No</AUDITED>" + Convert.ToChar(13);
        xmls += "<SORTPOSITION> 1000</SORTPOSITION>" + Convert.ToChar(13);
        xmls += "<ALTERID> 3434</ALTERID>" + Convert.ToChar(13);
        xmls += "<SERVICETAXDETAILS.LIST>      </SERVICETAXDETAILS.LIST>" + Convert.ToChar(13);
        xmls += " <LBTREGNDETAILS.LIST>      </LBTREGNDETAILS.LIST>" + Convert.ToChar(13);
        xmls += "<VATDETAILS.LIST>      </VATDETAILS.LIST>" + Convert.ToChar(13);
        xmls += "<SALESTAXCESSDETAILS.LIST>      </SALESTAXCESSDETAILS.LIST>" + Convert.ToChar(13);
        xmls += "<GSTDETAILS.LIST>      </GSTDETAILS.LIST>" + Convert.ToChar(13);
        xmls += "<LANGUAGENAME.LIST>" + Convert.ToChar(13);
        xmls += "<NAME.LIST TYPE=\"String\">" + Convert.ToChar(13);
        xmls += "<NAME>" + txtype + "</NAME>" + Convert.ToChar(13);
        xmls += " </NAME.LIST>" + Convert.ToChar(13);
        xmls += "<LANGUAGEID> 1033</LANGUAGEID>" + Convert.ToChar(13);
        xmls += "</LANGUAGENAME.LIST>" + Convert.ToChar(13);
        xmls += "</LEDGER>" + Convert.ToChar(13);
        return xmls;
    }

    /// <summary>
    /// Maps a party's GSTIN and category to a registration type and a nature of supply, returned in
    /// a new dictionary that always holds exactly the two keys "regtyp" and "natofsupp".
    /// </summary>
    Dictionary<string, string> GetGstRegTyp_NatOfSupp(string m_gstin, string m_category)
    {
        Dictionary<string, string> _odic = new Dictionary<string, string>();
        // A blank or whitespace-only GSTIN decides the result before the category is read, so such
        // a party is Unregistered whatever its category; m_gstin must not be null because Trim is
        // called on it.
        if (m_gstin.Trim() == "")
        {
            _odic.Add("regtyp", "Unregistered");
            _odic.Add("natofsupp", "");

        }
        else if (m_category.ToLower() == "regular")
        {
            // From here the category is compared case-insensitively through ToLower, so "SEZ"
            // gives Regular with nature "SEZ" and "EOU" gives Regular with "Deemed Export".
            _odic.Add("regtyp", "Regular");
            _odic.Add("natofsupp", "");
        }
        else if (m_category.ToLower() == "composition")
        {
            _odic.Add("regtyp", "Composition");
            _odic.Add("natofsupp", "");
        }
        else if (m_category.ToLower() == "sez")
        {
            _odic.Add("regtyp", "Regular");
            _odic.Add("natofsupp", "SEZ");
        }
        else if (m_category.ToLower() == "eou")
        {
            _odic.Add("regtyp", "Regular");
            _odic.Add("natofsupp", "Deemed Export");
        }
        else
        {
            // Any other category, including an empty string, falls back to Regular with an empty
            // nature of supply.
            _odic.Add("regtyp", "Regular");
            _odic.Add("natofsupp", "");
        }
        return _odic;
    }

    /// <summary>
    /// Classifies a sales transaction into a nature label and a suffix code, returned joined as
    /// "label~suffix" so the caller can split on the tilde. The label depends on nature_dist and on
    /// itemtype or ex_tp, and the suffix depends on whether partygstin is blank.
    /// </summary>
    string getGstNatureofTranM(DataRow[] _drtran, string nature_dist, DataRow[] _drtran2, string partygstin, string itemtype, string ex_tp)
    {
        string _retstr = "";
        string _nodecl = "";
        bool _isintra_sup = false, _isintstate_sup = false, _ismultistate = false, _isexport = false, _issez = false;
        // Only the second dash-separated segment is checked for WS or IS, after uppercasing, so
        // "X-ws" and "X-WS-Y" both set the intrastate flag.
        string[] nd = nature_dist.Split(new char[] { '-' });
        if (nd.Length > 1)
        {
            if (nd[1].ToString().ToUpper() == "WS") _isintra_sup = true;
            if (nd[1].ToString().ToUpper() == "IS") _isintstate_sup = true;
        }
        // The DEX, EXP and SEZ checks compare the whole string, so they fire only when nature_dist
        // contains no dash. This means they can never be set together with the WS or IS flags.
        if (nature_dist.ToUpper() == "DEX") _ismultistate = true;
        if (nature_dist.ToUpper() == "EXP") _isexport = true;
        if (nature_dist.ToUpper() == "SEZ") _issez = true;
        // Branch order sets precedence. Inside each branch, itemtype is matched case-insensitively
        // against three values; an unmatched item type leaves the label empty, but the suffix is
        // still set. Example: nature_dist "A-WS", itemtype "taxable" and partygstin "" give "Sales
        // Taxable~_UR".
        if (_isintra_sup && !_ismultistate && !_isexport && !_issez)
        {
            if (itemtype.ToUpper() == "Taxable".ToUpper()) _retstr = "Sales Taxable";
            if (itemtype.ToUpper() == "Nil Rated".ToUpper()) _retstr = "Sales Nil Rated";
            if (itemtype.ToUpper() == "Exempted".ToUpper()) _retstr = "Sales Exempt";
            if (partygstin.Trim() == "") _nodecl = "_UR"; else _nodecl = "_R";
        }
        else if (_isintstate_sup && !_ismultistate && !_isexport && !_issez)
        {
            if (itemtype.ToUpper() == "Taxable".ToUpper()) _retstr = "Interstate Sales Taxable";
            if (itemtype.ToUpper() == "Nil Rated".ToUpper()) _retstr = "Interstate Sales Nil Rated";
            if (itemtype.ToUpper() == "Exempted".ToUpper()) _retstr = "Interstate Sales Exempt";
            if (partygstin.Trim() == "") _nodecl = "_URIS"; else _nodecl = "_RIS";
        }
        else if (_ismultistate)
        {
            if (itemtype.ToUpper() == "Taxable".ToUpper()) _retstr = "Deemed Exports Taxable";
            if (itemtype.ToUpper() == "Nil Rated".ToUpper()) _retstr = "Deemed Exports Nil Rated";
            if (itemtype.ToUpper() == "Exempted".ToUpper()) _retstr = "Deemed Exports Exempt";
            if (partygstin.Trim() == "") _nodecl = "_URDE"; else _nodecl = "_RDE";
        }
        else if (_isexport)
        {
            // Exports ignore itemtype and use ex_tp instead: "01" means taxable, "02" means nil
            // rated, and any other code leaves the label empty while the suffix is still set.
            if (ex_tp.ToString() == "01") _retstr = "Exports Taxable";
            if (ex_tp.ToString() == "02") _retstr = "Exports Nil Rated";
            if (partygstin.Trim() == "") _nodecl = "_UREX"; else _nodecl = "_REX";
        }
        else if (_issez)
        {
            if (itemtype.ToUpper() == "Taxable".ToUpper()) _retstr = "Sales to SEZ - taxable";
            if (itemtype.ToUpper() == "Nil Rated".ToUpper()) _retstr = "Sales to SEZ - Nil Rated";
            if (itemtype.ToUpper() == "Exempted".ToUpper()) _retstr = "Sales to SEZ - Exempt";
            if (partygstin.Trim() == "") _nodecl = "_URSEZ"; else _nodecl = "_RSEZ";
        }

        // When no branch matches, both parts are empty and the result is just "~".
        return _retstr + "~" + _nodecl;
    }

    /// <summary>
    /// Classifies a purchase line into a nature-of-transaction label, which is returned, and a
    /// suffix code, which goes to the out parameter. It reads the master columns ctin, StateName,
    /// pos_StateName, ctype and sbnum, and the child columns itemtype and ty.
    /// </summary>
    private string GetGstNatrueOfTransaction(DataRow dr_mstr, DataRow dr_chlid, out string retmsgout)
    {
        string str_nt = "";
        // retmsgout is cleared first so it is empty whenever no branch matches, in which case the
        // returned label is empty as well.
        retmsgout = "";
        // ctin is neither trimmed nor lowercased, so a whitespace-only value does not count as
        // blank and the row goes on to the ctype checks.
        string _ptp = System.Convert.ToString(dr_mstr["ctin"]);
        string _cat = System.Convert.ToString(dr_mstr["StateName"]).Trim().ToLower();
        string _pos = System.Convert.ToString(dr_mstr["pos_StateName"]).Trim().ToLower();
        string _c_typ = System.Convert.ToString(dr_mstr["ctype"]).Trim().ToLower();
        string _docsub = System.Convert.ToString(dr_mstr["sbnum"]).Trim();
        string _itemtype = System.Convert.ToString(dr_chlid["itemtype"]);
        string m_ty = System.Convert.ToString(dr_chlid["ty"]).Trim().ToLower();
        // Checks run in order: an overseas state first, then a missing GSTIN, then ctype. The
        // unbraced nested if/else pairs bind to the nearest open if, which is what attaches each
        // following else-if to the outer chain; adding an else inside them would change that
        // pairing.
        if (_cat == "overseas")
        {
            str_nt = "Import " + _itemtype;
            // Most suffixes append the first character of itemtype, so itemtype must be non-empty
            // on those paths or Substring throws ArgumentOutOfRangeException; itemtype "Goods"
            // gives "_CIG" here.
            retmsgout = "_CI" + _itemtype.Substring(0, 1);
        }
        else if (_ptp == "")
            if (_cat == _pos)
            {
                // For an unregistered supplier, equal StateName and pos_StateName mean an
                // intrastate purchase; otherwise ty decides, and "s" selects a fixed services
                // label. Example: equal states with itemtype "Goods" give "Purchase From
                // Unregistered Dealer - Goods" and "_URG".
                str_nt = "Purchase From Unregistered Dealer - " + _itemtype;
                retmsgout = "_UR" + _itemtype.Substring(0, 1);
            }
            else
                if (m_ty == "s")
            {
                str_nt = "Interstate Purchase From Unregistered Dealer - Services";
                retmsgout = "_URIS";
            }
            else
            {
                str_nt = "Interstate Purchase From Unregistered Dealer - " + _itemtype;
                retmsgout = "_URI" + _itemtype.Substring(0, 1);
            }
        else if (_c_typ == "regular")
            if (_cat == _pos)
            {
                str_nt = "Purchase " + _itemtype;
                // This is the one path that accepts an empty itemtype, falling back to "_RP" with
                // no letter appended.
                if (_itemtype.Trim() != "")
                    retmsgout = "_RP" + _itemtype.Substring(0, 1);
                else
                    retmsgout = "_RP";
            }
            else
            {
                str_nt = "Interstate Purchase " + _itemtype;
                retmsgout = "_RIP" + _itemtype.Substring(0, 1);
            }
        else if (_c_typ == "sez")
            if (_docsub == "")
            {
                // For SEZ suppliers the states are not compared: a blank sbnum selects the
                // without-bill-of-entry label and the "_SPWB" prefix, while any other value gives
                // "_SP".
                str_nt = "Purchase From SEZ (Without Bill of Entry) - " + _itemtype;
                retmsgout = "_SPWB" + _itemtype.Substring(0, 1);
            }
            else
            {
                str_nt = "Purchase From SEZ - " + _itemtype;
                retmsgout = "_SP" + _itemtype.Substring(0, 1);
            }
        else if (_c_typ == "eou")
            if (_cat == _pos)
            {
                str_nt = "Intrastate Purchase Deemed Exports - " + _itemtype;
                retmsgout = "_EIPDE" + _itemtype.Substring(0, 1);
            }
            else
            {
                str_nt = "Purchase Deemed Exports - " + _itemtype;
                retmsgout = "_EPDE" + _itemtype.Substring(0, 1);
            }
        else if (_c_typ == "composition")
        {
            // The composition label is fixed and leaves itemtype out, yet the suffix still takes
            // its first character.
            str_nt = "Purchase From Composition Dealer";
            retmsgout = "_CP" + _itemtype.Substring(0, 1);
        }

        return str_nt;
    }

    /// <summary>
    /// Finds the row whose val column equals ukey and returns that row's key column; a null ukey is
    /// searched as an empty string.
    /// </summary>
    string GetUnitNameByKey(string ukey, DataTable udt)
    {
        string unitname = "";
        // Single quotes are doubled so the value stays a single string literal inside the
        // DataTable filter expression.
        DataRow[] drparameter = udt.Select("val='" + (ukey ?? "").Replace("'", "''") + "'");
        // When several rows match, only the first is used; when none match, the result stays an
        // empty string.
        if (drparameter.Length > 0)
            unitname = System.Convert.ToString(drparameter[0]["key"]);

        return unitname;
    }

    /// <summary>
    /// Converts any value to decimal and returns zero if the conversion throws, for example on
    /// DBNull or non-numeric text. A null reference also yields zero, because Convert.ToDecimal
    /// returns 0 for null.
    /// </summary>
    decimal GetValidDecimal(object val)
    {
        decimal retval = 0.000M;
        try
        {
            retval = System.Convert.ToDecimal(val);
        }
        catch
        {
            retval = 0.000M;
        }
        return retval;
    }

    /// <summary>
    /// Works like the one-argument overload, but when isAbsulate is true the sign is dropped, so
    /// -12.50 becomes 12.50; a failed conversion still gives zero.
    /// </summary>
    decimal GetValidDecimal(object val,bool isAbsulate)
    {
        decimal retval = 0.000M;
        try
        {
            retval = System.Convert.ToDecimal(val);
            if (isAbsulate)
                retval = Math.Abs(retval);
        }
        catch
        {
            retval = 0.000M;
        }
        return retval;
    }

    /// <summary>
    /// Converts a value to a date and formats it as yyyyMMdd: a four-digit year followed by a
    /// two-digit month and day, so the resulting strings sort in date order.
    /// </summary>
    string GetValidDate(object date)
    {
        DateTime zdate = new DateTime();
        try
        {
            // A null input does not throw: Convert.ToDateTime returns DateTime.MinValue, which
            // formats as "00010101" rather than the fallback.
            zdate = System.Convert.ToDateTime(date);
        }
        catch
        {
            // An unconvertible value is replaced by a fixed fallback. That literal is parsed under
            // the current culture, so how its day and month are read depends on that culture.
            zdate = System.Convert.ToDateTime("01-07-2017");
        }

        return zdate.ToString("yyyyMMdd");
    }

    /// <summary>
    /// Uses the same conversion and fallback as the single-argument overload but formats with the
    /// caller's pattern. An invalid pattern throws FormatException, because ToString runs outside
    /// the try.
    /// </summary>
    string GetValidDate(object date, string formattype)
    {
        DateTime zdate = new DateTime();
        try
        {
            zdate = System.Convert.ToDateTime(date);
        }
        catch
        {
            zdate = System.Convert.ToDateTime("01-07-2017");
        }

        return zdate.ToString(formattype);
    }
}
