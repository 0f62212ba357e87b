/*
 * Builds default field values for GST form screens and stores them for one client, period and
 * form. SetDefaultValues reads the client's name record and then a multi-table dataset from
 * usp_gst_pinfo for the financial year, plus a deductor record. From these it derives names,
 * address, jurisdiction, category flags and the signing person. It then uses FormId to choose
 * which name/value pairs to emit, and writes them as DataSet XML through Usp_Gst_Forms_AllFormat
 * on a second connection. DynamicCombo builds a drop-down list, IsIntValExist and IsStrValExist
 * test membership, and ConvertStringDdMmYyyyToDate parses slash-separated dates.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EvraNia.Function;
using GSTExtLib;
using EvraNia.CommFunctions;


public class ClsGSTAllForms
{
    /// <summary>
    /// Connection field that only SetDefaultValues assigns. It is first opened on the GST database
    /// for the financial year and used for the read, then replaced by a connection with a different
    /// software ID for the write, so the order of those two assignments matters.
    /// </summary>
    EvraNia.CommFunctions.dataConnSQL dcn;

    public ClsGSTAllForms()
    {

    }

    /// <summary>
    /// Linear search that stops at the first element equal to Val and returns true, or false when
    /// no element matches or Vals is empty. For example, IsIntValExist(3, new int[] { 1, 3 })
    /// matches at index 1. Callers in this class pass explicit arrays, which a params parameter
    /// accepts unchanged.
    /// </summary>
    public bool IsIntValExist(int Val, params int[] Vals)
    {
        Boolean flag = false;
        for (int i = 0; i < Vals.Length; i++)
        {
            if (Val == Vals[i])
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Same search for strings; == on strings compares content ordinally and case-sensitively, so
    /// "a" does not match "A", and a null Val matches a null element.
    /// </summary>
    public bool IsStrValExist(string Val, params string[] Vals)
    {
        Boolean flag = false;
        for (int i = 0; i < Vals.Length; i++)
        {
            if (Val == Vals[i])
            {
                flag = true;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// Returns a DataSet holding one table with Value and Name columns. Its first row is always the
    /// pair ("", "Select"). Only DynamicComboFunName "BankDetail" adds further rows; any other name
    /// returns just that first row. ControlType is not read.
    /// </summary>
    public DataSet DynamicCombo(string codeno, string ControlType, string DynamicComboFunName)
    {
        System.Data.DataSet ds = new System.Data.DataSet();
        System.Data.DataTable dtTemp = new System.Data.DataTable();
        dtTemp.Columns.Add("Value");
        dtTemp.Columns.Add("Name");
        dtTemp.Rows.Add(new object[] { "", "Select" });
        if (DynamicComboFunName == "BankDetail")
        {
            ClsBankFunction cf = new ClsBankFunction();
            DataTable dt = cf.GetClientCodeBanks(codeno);
            String cName = "";
            String cValue = "";
            for (var i = 0; i < dt.Rows.Count; i++)
            {
                cValue = dt.Rows[i]["bankno"].ToString();
                // Display text is the bank name followed by the bank number in parentheses, so a
                // bank "X" numbered "12" shows as "X(12)", while Value holds "12" alone.
                cName = dt.Rows[i]["bank"].ToString() + "(" + dt.Rows[i]["bankno"].ToString() + ")";
                DataRow dr = dtTemp.NewRow();
                dr["Value"] = cValue;
                dr["Name"] = cName;
                dtTemp.Rows.Add(dr);
            }
        }
        ds.Tables.Add(dtTemp);
        return ds;
    }
    /// <summary>
    /// Gathers client data and writes the default fields for one form. PeroidType, PeroidId and
    /// SrNo are only passed on to the final write. Each text value starts as an empty string, so
    /// any data that is not found appears as an empty field rather than a null.
    /// </summary>
    public void SetDefaultValues(string codeno, int FinYear, int PeroidType, int PeroidId, int FormId, int SrNo)
    {
        System.Data.DataTable ExceptionTab = new System.Data.DataTable();
        ExceptionTab.Columns.Add("DefName");
        ExceptionTab.Columns.Add("DefVal");

        String EmailId = "";
        String Aadhar = "";

        String Cdate = "";
        String verify = "";
        String GSTIN = "";
        String Legalname = "";
        String Tradename = "";
        String Fnancyr4yr = "";
        String MobileNo = "";

        String manuFacturing = "";
        String Composite_Supply = "";
        String OtherComposite = "";
        String JurisdictionState = "";
        String JurisdictionCenter = "";
        String AR_Auth_SignName = "";
        String AR_ARN_No = "";
        String AR_ARN_Date = "";
        String Acno = "";
        String Prdesign = "";
        String Prpan = "";
        String Placepriplace = "";
        String PlaceCity = "";
        int iStatusId = 0;
        String Statusid = "";

        // Copy of the client's name record. Its first row supplies the status code "statu" and the
        // fallback values for the legal and trade names.
        DataTable dtt = new EvraNia.Coffice().GetClientDetailDro("Name", codeno, iStatusId).Table.Copy();
        dtt.TableName = "pmnam";
        if (dtt.Rows.Count > 0)
            Statusid = dtt.Rows[0]["statu"].ToString();

        // Read connection, keyed by the GST database ID and FinYear, which is the starting year of
        // the financial year.
        dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, FinYear);

        DataSet ds = null;
        // With a client record the status is passed as @status; without one, the four-parameter
        // form is called. Parameter names are joined with "~" and the values follow in the same
        // order.
        if (dtt.Rows.Count > 0)
           ds = dcn.FillDataset("usp_gst_pinfo", "@qrytype~@codeno~@assYear~@enrollFlag~@status", "select", codeno, FinYear, false, dtt.Rows[0]["statu"].ToString());
        else
            ds = dcn.FillDataset("usp_gst_pinfo", "@qrytype~@codeno~@assYear~@enrollFlag", "select", codeno, FinYear, false);

        // Tables are read by position. Table 0 is used below as the registration row and table 1
        // as the list of persons.
        System.Data.DataTable dtinfo = ds.Tables[0].Copy();
        System.Data.DataTable dtinfo2 = ds.Tables[1].Copy();
        System.Data.DataTable dtinfo3 = ds.Tables[2].Copy();
        System.Data.DataTable dtinfo4 = ds.Tables[3].Copy();
        System.Data.DataTable dtinfo5 = ds.Tables[4].Copy();
        System.Data.DataTable dtinfo6 = ds.Tables[5].Copy();
        System.Data.DataTable dtinfo7 = ds.Tables[6].Copy();
        System.Data.DataTable dtinfo8 = ds.Tables[7].Copy();
        System.Data.DataTable dtinfo9 = ds.Tables[8].Copy();
        // Deductor record for the client. It supplies the signatory when the status code is "01",
        // or when table 1 has no person rows.
        System.Data.DataTable dtinfo10 = new EvraNia.CommFunctions.dataConnSQL().FillDeductorData(codeno).Table.Copy();


        if (ds.Tables.Count > 0)
        {
            if (dtinfo.Rows.Count > 0)
            {
                GSTIN = dtinfo.Rows[0]["GSTIN"].ToString();
                Legalname = dtinfo.Rows[0]["LegalName"].ToString();
                // An empty legal name falls back to "name" from the client record, and an empty
                // trade name falls back to "businessnm".
                if (Legalname == "")
                    Legalname = dtt.Rows[0]["name"].ToString();

                Tradename = dtinfo.Rows[0]["TradeName"].ToString();
                if (Tradename == "")
                    Tradename = dtt.Rows[0]["businessnm"].ToString();

                // When no address row comes back, the place, city, email and mobile values stay
                // empty.
                DataRow drAdd = new EvraNia.Coffice().GetClientDetailAddressDro("Address", codeno, 0, 2);
                if (drAdd != null)
                {
                    Placepriplace = drAdd["fulladdress"].ToString();
                    PlaceCity = drAdd["city"].ToString();
                    EmailId = drAdd["mailid1"].ToString();
                    MobileNo = drAdd["mobile"].ToString();
                }
                Acno = new GstFun().GetAccountno(codeno);
                // A starting year Y becomes "Y-" followed by Y+1 in full, for example 1000 gives
                // "1000-1001".
                Fnancyr4yr = FinYear + "-" + Convert.ToString(FinYear + 1);

                // The commissionerate name is looked up from CommissionerateCode, but only when
                // RegWardSectorCircle is non-empty.
                if (dtinfo.Rows[0]["RegWardSectorCircle"].ToString() != "")
                    JurisdictionCenter = new GstFun().GetCommissionerateName(FinYear, dtinfo.Rows[0]["CommissionerateCode"].ToString());

                // JurisdictionState joins the sector/ward, the ward/sector/circle and the state
                // name with commas, skipping empty parts so that no comma leads. For example,
                // sector "W1", an empty circle and a state code that resolves to "S" give "W1,S".
                if (dtinfo.Rows[0]["RegSectorWard"].ToString() != "")
                    JurisdictionState = dtinfo.Rows[0]["RegSectorWard"].ToString();

                if (dtinfo.Rows[0]["RegWardSectorCircle"].ToString() != "")
                {
                    if (JurisdictionState != "")
                        JurisdictionState += ",";
                    JurisdictionState += dtinfo.Rows[0]["RegWardSectorCircle"].ToString();
                }

                if (dtinfo.Rows[0]["RegStateCode"].ToString() != "")
                {
                    if (JurisdictionState != "")
                        JurisdictionState += ",";
                    JurisdictionState += new GstFun().GetGSTStateName(dtinfo.Rows[0]["RegStateCode"].ToString());

                }
                // CatRegPerson is read as three positional flags, where a "Y" at position 0, 1 or
                // 2 sets the manufacturing, composite supply or other flag to "1". For example,
                // "YNY" sets the first and third flags and leaves the second empty.
                if (dtinfo.Rows[0]["CatRegPerson"].ToString() != "")
                {
                    if (dtinfo.Rows[0]["CatRegPerson"].ToString().Substring(0, 1) == "Y")
                        manuFacturing = "1";
                    if (dtinfo.Rows[0]["CatRegPerson"].ToString().Substring(1, 1) == "Y")
                        Composite_Supply = "1";
                    if (dtinfo.Rows[0]["CatRegPerson"].ToString().Substring(2, 1) == "Y")
                        OtherComposite = "1";
                }

                // The ARN number and date are read only for forms 1 and 3, which are the only
                // forms that output them.
                if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 1, 3 }))
                {
                    AR_ARN_No = dtinfo.Rows[0]["ArnNo"].ToString();
                    AR_ARN_Date = dtinfo.Rows[0]["ArnDate"].ToString();
                }
            }
            // For status "01" the signatory comes from the deductor record, and the designation is
            // the fixed text "Proprietor".
            if (Statusid == "01")
            {
                if (dtinfo10.Rows.Count > 0)
                {
                    AR_Auth_SignName = dtinfo10.Rows[0]["name"].ToString();
                    Prdesign = "Proprietor";
                    Prpan = dtinfo10.Rows[0]["PanNo"].ToString();
                    Aadhar = dtinfo10.Rows[0]["AadharNo"].ToString();
                }
            }
            else
            {
                bool IsAuthPerFound = false;
                // The loop does not break. When several persons are flagged "1", the last flagged
                // row supplies the name, designation, PAN and Aadhar.
                for (int i = 0; i < dtinfo2.Rows.Count; i++)
                    if (dtinfo2.Rows[i]["PrAuthorised"].ToString() == "1")
                    {
                        AR_Auth_SignName = dtinfo2.Rows[i]["Prnm"].ToString();
                        Prdesign = dtinfo2.Rows[i]["Prdesign"].ToString();
                        Prpan = dtinfo2.Rows[i]["PrPAN"].ToString();
                        Aadhar = dtinfo2.Rows[i]["prAadhar"].ToString();
                        IsAuthPerFound = true;
                    }
                // With no authorised person the first listed person is used but Aadhar is left as
                // found (empty). With no persons at all, the deductor record's signatory fields
                // are used when dtinfo10 has a row.
                if (!IsAuthPerFound)
                    if (dtinfo2.Rows.Count > 0)
                    {
                        AR_Auth_SignName = dtinfo2.Rows[0]["Prnm"].ToString();
                        Prdesign = dtinfo2.Rows[0]["Prdesign"].ToString();
                        Prpan = dtinfo2.Rows[0]["PrPAN"].ToString();
                    }
                    else if (dtinfo10.Rows.Count > 0)
                    {
                        AR_Auth_SignName = dtinfo10.Rows[0]["namert"].ToString();
                        Prdesign = dtinfo10.Rows[0]["desig"].ToString();
                        Prpan = dtinfo10.Rows[0]["SignPanNo"].ToString();
                        Aadhar = "";
                    }
            }
        }
        // The current date is formatted dd/MM/yyyy for every form. The "/" in this format is the
        // culture's date separator, so the text shows slashes only where the culture uses them.
        // The verify flag is always "1".
        Cdate = DateTime.Now.ToString("dd/MM/yyyy");
        verify = "1";

        DataSet dsD = new DataSet();
        // Each row is one DefName/DefVal pair. The table name TblDefUpdate becomes the element
        // name for each row in the XML that is written at the end.
        DataTable dtD = new DataTable("TblDefUpdate");

        dtD.Columns.Add("DefName", typeof(string));
        dtD.Columns.Add("DefVal", typeof(string));

        // Each block is an independent test of FormId, so rows are appended in block order. Form 1
        // gets the shared block for forms 1 and 3 and then its own block, and form 3 likewise. A
        // FormId that matches no block still writes an empty table.
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 4 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }

        // Header fields shared by forms 1 and 3. They are added before the form-specific rows, so
        // they come first in the XML.
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 1, 3 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Add_PriPlace", Placepriplace });
            dtD.Rows.Add(new object[] { "Jur_Centre", JurisdictionCenter });
            dtD.Rows.Add(new object[] { "Jur_State", JurisdictionState });
        }

        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 1 }))
        {
            // Only form 1 emits the financial-year text and the three category flags derived from
            // CatRegPerson.
            dtD.Rows.Add(new object[] { "FinYear4_4", Fnancyr4yr });
            dtD.Rows.Add(new object[] { "Comp_Mnfture", manuFacturing });
            dtD.Rows.Add(new object[] { "Comp_Supply", Composite_Supply });
            dtD.Rows.Add(new object[] { "Comp_Other", OtherComposite });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Auth_SignPAN", Prpan });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }


        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 3 }))
        {
            // Form 3 adds the ARN fields read earlier, and its btnCLK1 value is the constant "0".
            dtD.Rows.Add(new object[] { "ArnNo", AR_ARN_No });
            dtD.Rows.Add(new object[] { "ArnDate", AR_ARN_Date });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });

            dtD.Rows.Add(new object[] { "btnCLK1", "0" });
        }


        // Form 5 emits the header and signatory fields with the current date, plus btnCLK1 "0".
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 5 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
            dtD.Rows.Add(new object[] { "btnCLK1", "0" });
        }


        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 6 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
        }

        // Form 7 is the only form that emits email, mobile, Aadhar and the account number.
        // Declarat reuses the verify value "1", and Have is the constant "N".
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 7 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Email", EmailId });
            dtD.Rows.Add(new object[] { "Mobile", MobileNo });

            dtD.Rows.Add(new object[] { "Aa_Number", Aadhar });
            dtD.Rows.Add(new object[] { "Acno", Acno });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Add_PriPlace", Placepriplace });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
            dtD.Rows.Add(new object[] { "Declarat", verify });
            dtD.Rows.Add(new object[] { "Have", "N" });
        }

        // Forms 8 and 10 emit the same fields with the same constants, except that btnCLK1 is "0"
        // for form 8 and "1" for form 10.
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 8 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Section", "4(a)" });
            dtD.Rows.Add(new object[] { "SEZ", "N" });
            dtD.Rows.Add(new object[] { "btnCLK1", "0" });
            dtD.Rows.Add(new object[] { "btnCLK2", "0" });


        }

        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 10 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Section", "4(a)" });
            dtD.Rows.Add(new object[] { "SEZ", "N" });
            dtD.Rows.Add(new object[] { "btnCLK1", "1" });
            dtD.Rows.Add(new object[] { "btnCLK2", "0" });

        }

        // Form 11 writes a fixed Year literal rather than one derived from FinYear, and its
        // btnCLK1 is "2".
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 11 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Year", "2017-18" });

            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });

            dtD.Rows.Add(new object[] { "btnCLK1", "2" });
            dtD.Rows.Add(new object[] { "btnCLK2", "0" });
        }


        // Form 13 emits only constants and the verify flag, with no client data.
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 13 }))
        {
            dtD.Rows.Add(new object[] { "Year", "2017-18" });

            dtD.Rows.Add(new object[] { "verify", verify });

            dtD.Rows.Add(new object[] { "Info", "No" });

            dtD.Rows.Add(new object[] { "btnCLK1", "0" });
        }
        // Form 12 also writes the current date as withdrawaldt, next to Cur_Date.
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 12 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Add_PriPlace", Placepriplace });
            dtD.Rows.Add(new object[] { "Jur_Centre", JurisdictionCenter });
            dtD.Rows.Add(new object[] { "Jur_State", JurisdictionState });
            dtD.Rows.Add(new object[] { "withdrawaldt", Cdate });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }

        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 14 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Add_PriPlace", Placepriplace });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }

        // Form 15 emits the trade name but no legal name.
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 15 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }

        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 16 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Add_PriPlace", Placepriplace });
            // The short year is FinYear, "-", and the last two digits of FinYear+1 taken by
            // Substring(2, 2), so a starting year ending in 99 yields a suffix of "00".
            dtD.Rows.Add(new object[] { "fYear", FinYear + "-" + Convert.ToString(FinYear + 1).Substring(2, 2) });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }

        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 18 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "Trade_Name", Tradename });
            dtD.Rows.Add(new object[] { "Add_PriPlace", Placepriplace });
            // These rows carry fixed display texts, for example Cash_Ledger is "Cash Ledger".
            dtD.Rows.Add(new object[] { "DEMOR", "DEMOR" });
            dtD.Rows.Add(new object[] { "APPEL", "APPEL" });
            dtD.Rows.Add(new object[] { "Cash_Ledger", "Cash Ledger" });
            dtD.Rows.Add(new object[] { "Credit_ledger", "Credit Ledger" });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }

        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 19 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
            dtD.Rows.Add(new object[] { "Legal_Name", Legalname });
            dtD.Rows.Add(new object[] { "up_type", "ADJVP" });
            dtD.Rows.Add(new object[] { "cm_pl", "Manual Entry" });
            dtD.Rows.Add(new object[] { "Auth_SignName", AR_Auth_SignName });
            dtD.Rows.Add(new object[] { "Auth_SignDesig", Prdesign });
            dtD.Rows.Add(new object[] { "Place", PlaceCity });
            dtD.Rows.Add(new object[] { "Cur_Date", Cdate });
            dtD.Rows.Add(new object[] { "verify", verify });
        }

        // Forms 20 and 21 each emit only GSTIN.
        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 20 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
        }

        if (new ClsGSTAllForms().IsIntValExist(FormId, new int[] { 21 }))
        {
            dtD.Rows.Add(new object[] { "GSTIN", GSTIN });
        }

        dsD.Tables.Add(dtD);

        // Write connection with year 0, which replaces the read connection in dcn. Query type 3
        // stores the whole table, serialized by DataSet.GetXml, in @MaxStr, with @DataIndex 0 and
        // the caller's period, form and serial number as keys.
        dcn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcn.ExecNonQry("Usp_Gst_Forms_AllFormat", "@QryTyp~@codeno~@FinYear~@PeroidType~@PeroidId~@FormId~@SrNo~@DataIndex~@MaxStr", 3, codeno, FinYear, PeroidType, PeroidId, FormId, SrNo, 0, dsD.GetXml());
    }

    /// <summary>
    /// Splits the text at the first and last "/" into day, month and year. Day and month may each
    /// have one or two digits, and exactly four characters are taken after the last slash, so
    /// "7/3/" followed by a four-digit year parses. Text with no slash, non-digit parts or fewer
    /// than four year characters throws from Substring or Convert.ToInt32, and an out-of-range day
    /// or month throws from the DateTime constructor.
    /// </summary>
    public DateTime ConvertStringDdMmYyyyToDate(string DateText)
    {
        int dd = Convert.ToInt32(DateText.Substring(0, DateText.IndexOf("/")));
        int mm = Convert.ToInt32(DateText.Substring(DateText.IndexOf("/") + 1, DateText.LastIndexOf("/") - DateText.IndexOf("/") - 1));
        int yyyy = Convert.ToInt32(DateText.Substring(DateText.LastIndexOf("/") + 1, 4));
        DateTime d = new DateTime(yyyy, mm, dd);
        return d;
    }


}
