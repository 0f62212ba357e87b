/*
 * Builds the offset-liability payload for a 3B return from three utilization result sets.
 * GetObjG3B_OffSetLib calls three stored procedures in turn with the same code number, year and
 * period. It renames each first result table to ITC, Cash or CashOther and merges them into one
 * DataSet. It then reads fixed HeadName rows from those tables into Pdcash entries and a Pditc
 * object held by G3B_OffSetLib, keeping only entries that carry a non-zero amount. The returned
 * object always has a non-null pdcash list and a non-null pditc, which may hold only zeros.
 */
using System;
using System.Collections.Generic;
using System.Data;

using EvraNia.CommFunctions;
using EvraNia.Function;

namespace GSTRJson
{
    #region Create objGSTR3BOffsetlib
    public class GSTR3B_OffSetLib
    {
        /// <summary>
        /// Every HeadName row read below must exist, because indexing a filtered DataView with no
        /// matching row throws. Cash must contain OTUtilized and RCUtilized rows, CashOther must
        /// contain Int_Utilized and Fee_Utilized, and ITC must contain Paid_1 to Paid_4.
        /// </summary>
        public G3B_OffSetLib GetObjG3B_OffSetLib(string codeno, int finYear, int period, DataSet dsoffsetlib)
        {
            G3B_OffSetLib objg3boff = new G3B_OffSetLib();
            DataSet dsutilization = new DataSet("result");

            string dbname= new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFT_GST, finYear);
            dataConnSQL dc = new dataConnSQL(sSoftwares.SOFT_GST, finYear);
            

            foreach (string type in new[] { "itc", "cash", "cashother" })
            {
                string storedprocedure = null;
                switch (type)
                {
                    case "itc":
                        storedprocedure = "usp_gst_ITCUtilization";
                        break;
                    case "cash":
                        storedprocedure = "usp_gst_CashUtilization";
                        break;
                    case "cashother":
                        storedprocedure = "usp_gst_CashUtilizationOther";
                        break;
                }


                // The five values are matched by position to the tilde-separated parameter names;
                // only the procedure name changes between the three calls.
                DataSet ds1 = dc.FillDataset(  storedprocedure, "@Action~@CodeNo~@Finyear~@Period~@FormNo",new object[] { "stru", codeno, finYear, period, "Form3B" });
                switch (type)
                {
                    case "itc":
                        ds1.Tables[0].TableName = "ITC";
                        break;
                    case "cash":
                        ds1.Tables[0].TableName = "Cash";
                        break;
                    case "cashother":
                        ds1.Tables[0].TableName = "CashOther";
                        break;
                }
                // Renaming before Merge keeps the three results apart in dsutilization; had two of
                // them kept the same table name, Merge would have combined their rows into a
                // single table.
                dsutilization.Merge(ds1);
            }
            dsutilization.DataSetName = "Utilization";


            #region Cash

            Pdcash objpdcash = new Pdcash();
            DataView dvcash = dsutilization.Tables["Cash"].DefaultView;
            dvcash.RowFilter = "HeadName = 'OTUtilized'";
            // A SQL NULL arrives as DBNull, whose ToString is empty, so TryParse fails and the
            // field is set to 0; any other text that does not parse also gives 0.
            int.TryParse(dvcash[0]["liab_ldg_id"]?.ToString() ?? "", out objpdcash.liab_ldg_id);
            int.TryParse(dvcash[0]["trans_typ"]?.ToString() ?? "", out objpdcash.trans_typ);
            double.TryParse(dvcash[0]["IGST"]?.ToString() ?? "", out objpdcash.ipd);
            double.TryParse(dvcash[0]["CGST"]?.ToString() ?? "", out objpdcash.cpd);
            double.TryParse(dvcash[0]["SGST"]?.ToString() ?? "", out objpdcash.spd);
            double.TryParse(dvcash[0]["CESS"]?.ToString() ?? "", out objpdcash.cspd);

            // Interest amounts come from the Int_Utilized row and late-fee amounts from the
            // Fee_Utilized row. The fee row supplies only CGST and SGST, so its IGST and CESS
            // columns are never read.
            DataView dvcashother = dsutilization.Tables["CashOther"].DefaultView;
            dvcashother.RowFilter = "HeadName = 'Int_Utilized'";
            double.TryParse(dvcashother[0]["IGST"]?.ToString() ?? "", out objpdcash.i_intrpd);
            double.TryParse(dvcashother[0]["CGST"]?.ToString() ?? "", out objpdcash.c_intrpd);
            double.TryParse(dvcashother[0]["SGST"]?.ToString() ?? "", out objpdcash.s_intrpd);
            double.TryParse(dvcashother[0]["CESS"]?.ToString() ?? "", out objpdcash.cs_intrpd);

            dvcashother.RowFilter = "HeadName = 'Fee_Utilized'";
            double.TryParse(dvcashother[0]["CGST"]?.ToString() ?? "", out objpdcash.c_lfeepd);
            double.TryParse(dvcashother[0]["SGST"]?.ToString() ?? "", out objpdcash.s_lfeepd);

            // The OTUtilized entry is added only when at least one of its ten amounts is non-zero;
            // a non-zero ledger id or transaction type alone does not add it.
            if (!(objpdcash.ipd == 0 && objpdcash.cpd == 0 && objpdcash.spd == 0 && objpdcash.cspd == 0 && objpdcash.i_intrpd == 0 && objpdcash.c_intrpd == 0 && objpdcash.s_intrpd == 0 && objpdcash.cs_intrpd == 0 && objpdcash.c_lfeepd == 0 && objpdcash.s_lfeepd == 0))
            {
                objg3boff.pdcash.Add(objpdcash);
            }

            Pdcash objpdcash_regChrg = new Pdcash();
            // DefaultView returns the same view object that dvcash already holds, so setting this
            // RowFilter replaces the OTUtilized filter rather than creating a second view.
            DataView dv_regChrgPaid = dsutilization.Tables["Cash"].DefaultView;
            dv_regChrgPaid.RowFilter = "HeadName = 'RCUtilized'";
            int.TryParse(dv_regChrgPaid[0]["liab_ldg_id"]?.ToString() ?? "", out objpdcash_regChrg.liab_ldg_id);
            int.TryParse(dv_regChrgPaid[0]["trans_typ"]?.ToString() ?? "", out objpdcash_regChrg.trans_typ);
            double.TryParse(dv_regChrgPaid[0]["IGST"]?.ToString() ?? "", out objpdcash_regChrg.ipd);
            double.TryParse(dv_regChrgPaid[0]["CGST"]?.ToString() ?? "", out objpdcash_regChrg.cpd);
            double.TryParse(dv_regChrgPaid[0]["SGST"]?.ToString() ?? "", out objpdcash_regChrg.spd);
            double.TryParse(dv_regChrgPaid[0]["CESS"]?.ToString() ?? "", out objpdcash_regChrg.cspd);

            DataView dvcashother_regChrgPaid = dsutilization.Tables["CashOther"].DefaultView;
            // The RCUtilized entry is judged on its four tax amounts only; its interest and fee
            // fields are never filled and stay 0. When both entries qualify, the OTUtilized one
            // comes first in the list.
            if (objpdcash_regChrg.ipd != 0 || objpdcash_regChrg.cpd != 0 || objpdcash_regChrg.spd != 0 || objpdcash_regChrg.cspd != 0)
            {
                objg3boff.pdcash.Add(objpdcash_regChrg);
            }

            #endregion

            #region ITC

            Pditc objpditc = new Pditc();
            DataView dvitc = dsutilization.Tables["ITC"].DefaultView;
            // The ledger id and transaction type are taken from the Paid_1 row only, even though
            // Paid_2 to Paid_4 are read afterwards.
            dvitc.RowFilter = "HeadName = 'Paid_1'";
            int.TryParse(dvitc[0]["liab_ldg_id"]?.ToString() ?? "", out objpditc.liab_ldg_id);
            int.TryParse(dvitc[0]["trans_typ"]?.ToString() ?? "", out objpditc.trans_typ);
            dvitc.RowFilter = "HeadName = 'Paid_1'";
            double.TryParse(dvitc[0]["IGST"]?.ToString() ?? "", out objpditc.i_pdi);
            double.TryParse(dvitc[0]["CGST"]?.ToString() ?? "", out objpditc.c_pdi);
            double.TryParse(dvitc[0]["SGST"]?.ToString() ?? "", out objpditc.s_pdi);
            // Each Paid row fills only some heads: Paid_2 gives IGST and CGST, Paid_3 gives IGST
            // and SGST, and Paid_4 gives CESS. All other columns in those rows are ignored.
            dvitc.RowFilter = "HeadName = 'Paid_2'";
            double.TryParse(dvitc[0]["IGST"]?.ToString() ?? "", out objpditc.i_pdc);
            double.TryParse(dvitc[0]["CGST"]?.ToString() ?? "", out objpditc.c_pdc);
            dvitc.RowFilter = "HeadName = 'Paid_3'";
            double.TryParse(dvitc[0]["IGST"]?.ToString() ?? "", out objpditc.i_pds);
            double.TryParse(dvitc[0]["SGST"]?.ToString() ?? "", out objpditc.s_pds);
            dvitc.RowFilter = "HeadName = 'Paid_4'";
            double.TryParse(dvitc[0]["CESS"]?.ToString() ?? "", out objpditc.cs_pdcs);

            if (
                objpditc.i_pdi != 0 || objpditc.i_pdc != 0 || objpditc.i_pds != 0
                || objpditc.c_pdi != 0 || objpditc.c_pdc != 0
                || objpditc.s_pdi != 0 || objpditc.s_pds != 0
                || objpditc.cs_pdcs != 0
                )
            {
                // When all eight amounts are zero, pditc keeps the all-zero object created with
                // G3B_OffSetLib instead of this one.
                objg3boff.pditc = objpditc;
            }
            #endregion

            return objg3boff;
        }
    }

    /// <summary>
    /// ipd, cpd, spd and cspd take the IGST, CGST, SGST and CESS columns of a Cash row, the _intrpd
    /// fields take the Int_Utilized row, and the _lfeepd fields take the Fee_Utilized row.
    /// </summary>
    public class Pdcash
    {
        public int liab_ldg_id;
        public int trans_typ;
        public double ipd;
        public double cpd;
        public double spd;
        public double cspd;
        public double i_intrpd;
        public double c_intrpd;
        public double s_intrpd;
        public double cs_intrpd;
        public double c_lfeepd;
        public double s_lfeepd;
    }

    public class Pditc
    {
        public int liab_ldg_id;
        public int trans_typ;
        public double i_pdi;
        public double i_pdc;
        public double i_pds;
        public double c_pdi;
        public double c_pdc;
        public double s_pdi;
        public double s_pds;
        public double cs_pdcs;
    }

    /// <summary>
    /// Both members start non-null, so callers can read pdcash and pditc without null checks even
    /// when nothing was added.
    /// </summary>
    public class G3B_OffSetLib
    {
        public List<Pdcash> pdcash = new List<Pdcash>();
        public Pditc pditc = new Pditc();
    }

    #endregion
}
