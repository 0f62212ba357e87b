/*
 * Converts GSTR6 data held in ADO.NET DataSets into an object graph rooted at SaveG6Json.
 * SaveGstr6Json walks four sections in a fixed order: B2B, B2BA, CDN and ISD. It reads header rows
 * from named tables of the first DataSet, their line items through named DataRelations, and ISD
 * documents from a second DataSet. The other classes are field-only containers that nest the same
 * way: a section entry holds invoices or notes, those hold numbered items, and the ISD part splits
 * documents into eligible and ineligible lists. CommonG6 supplies the date and document-type
 * conversions.
 */
using Gstr_6.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace GSTRJson.GSTR6JsonGen
{
    /// <summary>
    /// Has no state of its own apart from objg6comn, which each SaveGstr6Json call replaces.
    /// </summary>
    public class GSTR6Generate
    {
        /// <summary>
        /// Gets a fresh CommonG6 at the start of every SaveGstr6Json call, so each call converts
        /// dates and document types with a new helper instance.
        /// </summary>
        CommonG6 objg6comn;

        /// <summary>
        /// Requires dsg6 to hold tables TblB2B, TblB2BA and Tblcdn with relations RelB2B, RelB2BA
        /// and RelCDN, and dsg6isd to hold tblisd. A missing table makes the indexer return null
        /// and the next access throw; a missing relation or column throws from ADO.NET. Numeric
        /// columns go through decimal.TryParse, so a DBNull (which Convert.ToString turns into an
        /// empty string), empty or unparseable value becomes 0 instead of failing. Parsing follows
        /// the current culture.
        /// </summary>
        public SaveG6Json SaveGstr6Json(DataSet dsg6, DataSet dsg6isd)
        {
            objg6comn = new CommonG6();
            SaveG6Json gstr = new SaveG6Json();

            DataTable dt = new DataTable();
            DataView dv = new DataView();

            // Iterating DefaultView visits rows in the default view's order and honours any sort
            // or filter already set on that view.
            dv = dsg6.Tables["TblB2B"].DefaultView;

            foreach (DataRowView drvH in dv)
            {
                // Each header row yields its own B2b entry with exactly one invoice, and rows
                // sharing a ctin are not merged: a supplier with three invoice rows gives three
                // B2b entries.
                B2b objB2b = new B2b();
                objB2b.ctin = Convert.ToString(drvH["ctin"]);
                objB2b.cfs = "Y";
                Inv objInv = new Inv();
                // Only a flag of d, in either case, is copied onto the invoice. Any other value,
                // including an empty or DBNull column, leaves flag null.
                string delflag = Convert.ToString(drvH["flag"]);

                if (delflag.ToLower() == "d")
                {
                    objInv.flag = delflag;
                }
                objInv.chksum = Convert.ToString(drvH["chksum"]);
                objInv.inum = Convert.ToString(drvH["inum"]);
                // Dates go through CommonG6.ConvertToDate with the dd-MM-yyyy pattern and are
                // stored as strings.
                objInv.idt = objg6comn.ConvertToDate(drvH["idt"], "dd-MM-yyyy");
                decimal.TryParse(Convert.ToString(drvH["val"]), out objInv.val);

                objInv.pos = Convert.ToString(drvH["pos"]);
                // Detail rows come through relation RelB2B. A header with no child rows still
                // produces an invoice, with an empty itms list.
                DataRow[] dr = drvH.Row.GetChildRows("RelB2B");
                // Item numbers restart at 1 for each invoice and follow the child-row order, so
                // three detail rows become num 1, 2 and 3.
                int itmnum = 1;
                foreach (DataRow drD in dr)
                {
                    Itm objItm = new Itm();
                    objItm.num = itmnum;
                    ItmDet objItmDet = new ItmDet();
                    decimal.TryParse(Convert.ToString(drD["txval"]), out objItmDet.txval);
                    decimal.TryParse(Convert.ToString(drD["rate"]), out objItmDet.rt);
                    decimal.TryParse(Convert.ToString(drD["iamt"]), out objItmDet.iamt);
                    decimal.TryParse(Convert.ToString(drD["camt"]), out objItmDet.camt);
                    decimal.TryParse(Convert.ToString(drD["samt"]), out objItmDet.samt);
                    // Cess is read from column cessamt in this loop, while the CDN loop reads
                    // csamt.
                    decimal.TryParse(Convert.ToString(drD["cessamt"]), out objItmDet.csamt);
                    objItm.itm_det = objItmDet;
                    objInv.itms.Add(objItm);
                    itmnum++;
                }
                objB2b.inv.Add(objInv);
                gstr.b2b.Add(objB2b);


            }

            #region B2BA
            // B2BA repeats the B2B mapping with Inv_Amnd and adds oinum and oidt from columns
            // orginum and orgidt. B2ba has no cfs field, so none is set.
            dv = dsg6.Tables["TblB2BA"].DefaultView;
            foreach (DataRowView drvH in dv)
            {
                B2ba objB2ba = new B2ba();
                objB2ba.ctin = Convert.ToString(drvH["ctin"]);
                Inv_Amnd objInv = new Inv_Amnd();
                string delflag = Convert.ToString(drvH["flag"]);

                if (delflag.ToLower() == "d")
                {
                    objInv.flag = delflag;
                }
                objInv.chksum = Convert.ToString(drvH["chksum"]);
                objInv.inum = Convert.ToString(drvH["inum"]);
                objInv.idt = objg6comn.ConvertToDate(drvH["idt"], "dd-MM-yyyy");
                decimal.TryParse(Convert.ToString(drvH["val"]), out objInv.val);

                objInv.pos = Convert.ToString(drvH["pos"]);
                objInv.oinum = Convert.ToString(drvH["orginum"]);
                objInv.oidt = objg6comn.ConvertToDate(drvH["orgidt"], "dd-MM-yyyy");

                // Items come through relation RelB2BA and are numbered from 1 for each amended
                // invoice, as in B2B.
                DataRow[] dr = drvH.Row.GetChildRows("RelB2BA");
                int itmnum = 1;
                foreach (DataRow drD in dr)
                {
                    Itm objItm = new Itm();
                    objItm.num = itmnum;
                    ItmDet objItmDet = new ItmDet();
                    decimal.TryParse(Convert.ToString(drD["txval"]), out objItmDet.txval);
                    decimal.TryParse(Convert.ToString(drD["rate"]), out objItmDet.rt);
                    decimal.TryParse(Convert.ToString(drD["iamt"]), out objItmDet.iamt);
                    decimal.TryParse(Convert.ToString(drD["camt"]), out objItmDet.camt);
                    decimal.TryParse(Convert.ToString(drD["samt"]), out objItmDet.samt);
                    decimal.TryParse(Convert.ToString(drD["cessamt"]), out objItmDet.csamt);
                    objItm.itm_det = objItmDet;
                    objInv.itms.Add(objItm);
                    itmnum++;
                }
                objB2ba.inv.Add(objInv);
                gstr.b2ba.Add(objB2ba);
            }


            #endregion

            #region cdn
            // Each CDN header row yields one Cdn holding a single Nt. The counterparty is taken
            // from column cgstin rather than ctin.
            dv = dsg6.Tables["Tblcdn"].DefaultView;

            foreach (DataRowView drvH in dv)
            {
                Cdn objcdn = new Cdn();
                objcdn.ctin = Convert.ToString(drvH["cgstin"]);
                objcdn.cfs = "Y";
                Nt objcdnc = new Nt();
                string delflag = Convert.ToString(drvH["flag"]);
                if (delflag.ToLower() == "d")
                {
                    objcdnc.flag = delflag;
                }
                objcdnc.chksum = Convert.ToString(drvH["chksum"]);
                objcdnc.ntty = Convert.ToString(drvH["ntty"]);
                objcdnc.nt_num = Convert.ToString(drvH["nt_num"]);
                objcdnc.nt_dt = objg6comn.ConvertToDate(drvH["nt_dt"], "dd-MM-yyyy");
                objcdnc.pos = Convert.ToString(drvH["pos"]);

                decimal.TryParse(Convert.ToString(drvH["val"]), out objcdnc.val);

                DataRow[] dr = drvH.Row.GetChildRows("RelCDN");
                int itmnum = 1;
                foreach (DataRow drD in dr)
                {
                    Itm objItm = new Itm();
                    objItm.num = itmnum;
                    ItmDet objItmDet = new ItmDet();

                    // In the CDN detail table, the item's txval is filled from the column val.
                    decimal.TryParse(Convert.ToString(drD["val"]), out objItmDet.txval);
                    decimal.TryParse(Convert.ToString(drD["rate"]), out objItmDet.rt);
                    decimal.TryParse(Convert.ToString(drD["iamt"]), out objItmDet.iamt);
                    decimal.TryParse(Convert.ToString(drD["camt"]), out objItmDet.camt);
                    decimal.TryParse(Convert.ToString(drD["samt"]), out objItmDet.samt);
                    decimal.TryParse(Convert.ToString(drD["csamt"]), out objItmDet.csamt);
                    objItm.itm_det = objItmDet;
                    objcdnc.itms.Add(objItm);
                    itmnum++;
                }
                objcdn.nt.Add(objcdnc);
                gstr.cdn.Add(objcdn);

            }

            #endregion

            #region isd
            {
                // The table is copied before filtering, so setting RowFilter on the copy's view
                // leaves the DefaultView of dsg6isd's own tblisd unchanged.
                dv = dsg6isd.Tables["tblisd"].Copy().DefaultView;
                Isd objIsd = new Isd();
                // ToTable materialises only the rows that match the current filter. Rows whose
                // itctype is neither elg nor inelg end up in neither list.
                dv.RowFilter = "itctype='elg'";
                foreach (DataRow drD in dv.ToTable().Rows)
                {
                    Elglst objelg = new Elglst();
                    // typ is upper-cased before it is passed to GetDocType, so the helper receives
                    // the upper-case form and the stored typ matches it.
                    objelg.typ = Convert.ToString(drD["typ"]).ToUpper();
                    objelg.statecd = Convert.ToString(drD["statecode"]);
                    objelg.cpty = Convert.ToString(drD["gstin"]);

                    Doclst objdoclst = new Doclst();
                    objdoclst.chksum = Convert.ToString(drD["chksum"]);
                    objdoclst.isd_docty = objg6comn.GetDocType(objelg.typ, Convert.ToString(drD["doctype"]));
                    objdoclst.docnum = Convert.ToString(drD["invno"]);
                    objdoclst.docdt = objg6comn.ConvertToDate(drD["invdt"], "dd-MM-yyyy");
                    objdoclst.crdnum = Convert.ToString(drD["ntno"]);
                    objdoclst.crddt = objg6comn.ConvertToDate(drD["ntdt"], "dd-MM-yyyy");
                    // The column prefix names one tax head and the suffix the head it is paired
                    // with, and each pair lands in the Doclst field built from the same two
                    // letters: IGST_sgst fills iamts, and CGST_igst fills camti.
                    decimal.TryParse(Convert.ToString(drD["IGST_igst"]), out objdoclst.iamti);
                    decimal.TryParse(Convert.ToString(drD["IGST_sgst"]), out objdoclst.iamts);
                    decimal.TryParse(Convert.ToString(drD["IGST_cgst"]), out objdoclst.iamtc);

                    decimal.TryParse(Convert.ToString(drD["CGST_igst"]), out objdoclst.camti);
                    decimal.TryParse(Convert.ToString(drD["CGST_cgst"]), out objdoclst.camtc);

                    decimal.TryParse(Convert.ToString(drD["SGST_igst"]), out objdoclst.samti);
                    decimal.TryParse(Convert.ToString(drD["SGST_sgst"]), out objdoclst.samts);

                    decimal.TryParse(Convert.ToString(drD["CESS_cess"]), out objdoclst.csamt);

                    objelg.doclst.Add(objdoclst);
                    objIsd.elglst.Add(objelg);
                }
                // Replacing RowFilter re-filters the same copied view, so this pass sees only
                // inelg rows. The eligible list built above is not affected.
                dv.RowFilter = "itctype='inelg'";
                foreach (DataRow drD in dv.ToTable().Rows)
                {
                    // Ineligible rows are mapped field for field like eligible ones, but into
                    // Inelglst entries, each holding one Doclst.
                    Inelglst objelg = new Inelglst();
                    objelg.typ = Convert.ToString(drD["typ"]).ToUpper();
                    objelg.statecd = Convert.ToString(drD["statecode"]);
                    objelg.cpty = Convert.ToString(drD["gstin"]);

                    Doclst objdoclst = new Doclst();
                    objdoclst.chksum = Convert.ToString(drD["chksum"]);
                    objdoclst.isd_docty = objg6comn.GetDocType(objelg.typ, Convert.ToString(drD["doctype"]));
                    objdoclst.docnum = Convert.ToString(drD["invno"]);
                    objdoclst.docdt = objg6comn.ConvertToDate(drD["invdt"], "dd-MM-yyyy");
                    objdoclst.crdnum = Convert.ToString(drD["ntno"]);
                    objdoclst.crddt = objg6comn.ConvertToDate(drD["ntdt"], "dd-MM-yyyy");
                    decimal.TryParse(Convert.ToString(drD["IGST_igst"]), out objdoclst.iamti);
                    decimal.TryParse(Convert.ToString(drD["IGST_sgst"]), out objdoclst.iamts);
                    decimal.TryParse(Convert.ToString(drD["IGST_cgst"]), out objdoclst.iamtc);

                    decimal.TryParse(Convert.ToString(drD["CGST_igst"]), out objdoclst.camti);
                    decimal.TryParse(Convert.ToString(drD["CGST_cgst"]), out objdoclst.camtc);

                    decimal.TryParse(Convert.ToString(drD["SGST_igst"]), out objdoclst.samti);
                    decimal.TryParse(Convert.ToString(drD["SGST_sgst"]), out objdoclst.samts);

                    decimal.TryParse(Convert.ToString(drD["CESS_cess"]), out objdoclst.csamt);

                    objelg.doclst.Add(objdoclst);
                    objIsd.inelglst.Add(objelg);
                }


                // Replaces the empty Isd that SaveG6Json's field initializer created.
                gstr.isd = objIsd;

            #endregion
            }

            // gstin and fp on the returned object are not assigned in this method.
            return gstr;

        }
    }
    /// <summary>
    /// Holds one ISD document: number and date strings plus eight amount fields. Each Elglst or
    /// Inelglst built by SaveGstr6Json holds exactly one of these.
    /// </summary>
    public class Doclst
    {
        public string chksum;
        public string isd_docty;
        public string docnum;
        public string docdt;
        public string crdnum;
        public string crddt;
        public decimal iamti;
        public decimal iamts;
        public decimal iamtc;
        public decimal samts;
        public decimal samti;
        public decimal camti;
        public decimal camtc;
        public decimal csamt;
    }
    /// <summary>
    /// Holds an eligible-list entry: typ, counterparty cpty and statecd, plus the documents under
    /// them. doclst starts empty, so Add never meets null.
    /// </summary>
    public class Elglst
    {
        public string typ;
        public string cpty;
        public string statecd;
        public List<Doclst> doclst = new List<Doclst>();
    }
    /// <summary>
    /// Has the same fields as Elglst but is a separate type, used only for Isd.inelglst.
    /// </summary>
    public class Inelglst
    {
        public string typ;
        public string cpty;
        public string statecd;
        public List<Doclst> doclst = new List<Doclst>();
    }
    /// <summary>
    /// Holds the ISD section as two lists, both created empty, so a dataset with no elg or inelg
    /// rows leaves empty lists rather than null.
    /// </summary>
    public class Isd
    {
        public List<Elglst> elglst = new List<Elglst>();
        public List<Inelglst> inelglst = new List<Inelglst>();
    }
    /// <summary>
    /// Holds an amended ISD document. It pairs document and note numbers and dates in r- and
    /// o-prefixed fields, carries its own cpty and statecd, and keeps the same eight amount fields
    /// as Doclst.
    /// </summary>
    public class Doclst_Amnd
    {
        public string cpty;
        public string statecd;
        public string chksum;
        public string isd_docty;
        public string rdocnum;
        public string rdocdt;
        public string odocnum;
        public string odocdt;
        public string rcrdnum;
        public string rcrddt;
        public string ocrdnum;
        public string ocrddt;
        public decimal iamti;
        public decimal iamts;
        public decimal iamtc;
        public decimal samts;
        public decimal samti;
        public decimal camti;
        public decimal camtc;
        public decimal csamt;
    }
    /// <summary>
    /// Like Elglst, but with rcpty and rstatecd next to cpty and statecd, and a list of
    /// Doclst_Amnd.
    /// </summary>
    public class Elglst_Amnd
    {
        public string typ;
        public string cpty;
        public string rcpty;
        public string statecd;
        public string rstatecd;
        public List<Doclst_Amnd> doclst = new List<Doclst_Amnd>();
    }
    /// <summary>
    /// Same layout as Elglst_Amnd, kept as its own type for Isda.inelglst.
    /// </summary>
    public class Inelglst_Amnd
    {
        public string typ;
        public string cpty;
        public string rcpty;
        public string statecd;
        public string rstatecd;
        public List<Doclst_Amnd> doclst = new List<Doclst_Amnd>();
    }
    /// <summary>
    /// Holds the amended ISD section, shaped like Isd, with both lists created empty.
    /// </summary>
    public class Isda
    {
        public List<Elglst_Amnd> elglst = new List<Elglst_Amnd>();
        public List<Inelglst_Amnd> inelglst = new List<Inelglst_Amnd>();
    }
    /// <summary>
    /// Holds the per-item tax amounts. Decimals default to 0, which is also what SaveGstr6Json
    /// leaves in a field when parsing fails.
    /// </summary>
    public class ItmDet
    {
        public decimal txval;
        public decimal rt;
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }
    /// <summary>
    /// Represents one line item. num is its 1-based position within its invoice or note, and
    /// itm_det is replaced by the mapping code.
    /// </summary>
    public class Itm
    {
        public int num;
        public ItmDet itm_det = new ItmDet ();
    }
    /// <summary>
    /// Holds a B2BA invoice: Inv's fields plus oinum and oidt, which SaveGstr6Json fills from
    /// orginum and orgidt.
    /// </summary>
    public class Inv_Amnd
    {
        public string flag;
        public string inum;
        public string idt;
        public string oinum;
        public string oidt;
        public decimal val;
        public string pos;
        public string chksum;
        
        public List<Itm> itms = new List<Itm>();
    }
    /// <summary>
    /// Represents a B2BA entry: a ctin with its amended invoices. SaveGstr6Json puts one invoice in
    /// each entry.
    /// </summary>
    public class B2ba
    {
        public string ctin;
        public List<Inv_Amnd> inv = new List<Inv_Amnd>();
    }
    /// <summary>
    /// Holds an amended note: ont_num and ont_dt sit next to nt_num and nt_dt. Unlike Nt it has no
    /// flag or val field.
    /// </summary>
    public class Nt_Amnd
    {
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string ont_num;
        public string ont_dt;
        public string pos;
        public string chksum;
        
        public List<Itm> itms = new List<Itm>();
    }
    /// <summary>
    /// Pairs a ctin with a list of Nt_Amnd, created empty.
    /// </summary>
    public class Cdna
    {
        public string ctin;
        public List<Nt_Amnd> nt = new List<Nt_Amnd>();
    }
    /// <summary>
    /// flag stays null unless the source row's flag is d in either case.
    /// </summary>
    public class Inv
    {
        public string flag;
        public string chksum;
        public string inum;
        public string idt;
        public decimal val;
        public string pos;
        public List<Itm> itms = new List<Itm>();
    }
    /// <summary>
    /// cfs is set to Y on every entry SaveGstr6Json builds.
    /// </summary>
    public class B2b
    {
        public string ctin;
        public string cfs;
        public List<Inv> inv = new List<Inv>();
    }
    /// <summary>
    /// Holds a note with the same flag rule as Inv: only d, in either case, is copied.
    /// </summary>
    public class Nt
    {
        public string flag;
        public string chksum;        
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string pos;
        public decimal val;
        public List<Itm> itms = new List<Itm>();
    }
    /// <summary>
    /// cfs is set to Y by SaveGstr6Json, and each Cdn it builds holds one Nt.
    /// </summary>
    public class Cdn
    {
        public string ctin;
        public string cfs;
        public List<Nt> nt = new List<Nt>();
    }
    /// <summary>
    /// Root returned by SaveGstr6Json. Every list and both ISD containers are created empty by
    /// initializers, so a section with no rows stays an empty collection instead of null.
    /// </summary>
    public class SaveG6Json
    {
        public string gstin;
        public string fp;
        public List<B2b> b2b = new List<B2b>();
        public List<Cdn> cdn = new List<Cdn>();
        public List<B2ba> b2ba = new List<B2ba>();
        public List<Cdna> cdna = new List<Cdna>();
        public Isd isd = new Isd();
        public Isda isda = new Isda();
    }
}
