/*
 * Records and lists filings for software id 16 and fetches stored return PDFs. Insert turns a
 * ReturnMaster into the positional argument list of InsertFilingEntry, with ReturnMaster deriving
 * the quarter code, form name, year text and filing date from raw year, period and form number.
 * GetAllReturn reads the filings back and turns each quarter code into a months sort key that
 * undoes the monthly encoding, so rows come out by year, month and form.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Handler;
using EvraNia.CommFunctions;
using GSTExtLib.Sql;
using EvraNia.Function;
using System.Web;

namespace GstHandler.Repository
{
    public class repco_ReturnFilingMaster : CtrlComman
    {
        public DataTable GetReturmPDF(string codeno,int year,int period,string formno)
        {
            DataSet ds = new DataSet("record");
            try
            {
                using (SqlConnection conn = new SqlConnection(new Function().GetDatabaseString((int)en_Soft.ProQsys, 0)))
                {
                    conn.Open();

                    SqlCommand cmd = new SqlCommand("usp_gst_ReturmPDF", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@Qrytyp", "GET"));
                    cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                    cmd.Parameters.Add(new SqlParameter("@Year", year));
                    cmd.Parameters.Add(new SqlParameter("@formno", formno));
                    cmd.Parameters.Add(new SqlParameter("@period", period));

                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    ds = SqlManager.GetDataSet(da);
                    ds.Tables[0].TableName = "record";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Only the first result set is returned; an empty DataSet throws
            // IndexOutOfRangeException here.
            return ds.Tables[0];
        }


        #region SaveObj

        public static void Insert(ReturnMaster obj)
        {
            try
            {
                // A failure while writing the access log is swallowed so the filing entry is still
                // written.
                EvraNia.UserPermission.AddCodeAccessLog(4, 16, obj.codeno);
            }
            catch { }

            dataConnSQL mydataconsql = new dataConnSQL();
            // The tilde-separated names and the array values are listed in matching order, twenty
            // of each; adding or moving a parameter means changing both at the same position.
            mydataconsql.ExecNonQry("InsertFilingEntry",
                "@CodeNo~@Quarter~@SoftwareId~@ReturnType~@FilingDate~@SNo~@ModeOfFiling~@AssOrderDate~@AssIncome~@AmtRefundRecd~@OrderPassedSection~@FilledUnderSection~@autoReturnId~@FormNo~@OperationType~@Yr~@CPCDate~@RetType~@UserId~@userIp",
                new object[]
                {
                    obj.codeno,
                    obj.Quarter,
                    16,
                    0,
                    obj.DateOfFile,
                    obj.refid,
                    2,
                    DBNull.Value,
                    0,
                    0,
                    "",
                    "",
                    0,
                    obj.FormName,
                    "Insert",
                    obj.finyear,
                    DBNull.Value,
                    0,
                    obj.UserId,
                    obj.localIp
                });
        }

        #endregion

        protected DataTable GetAllReturn()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection conn = new SqlConnection(connAny((en_Soft)en_Soft.ProQsys, 0)))
            {
                conn.Open();

                // months inverts ReturnMaster.Quarter for monthly forms: period 7 is stored as 11
                // and sorts as 7, period 2 as 18 and sorts as 2. Quarter codes 1 to 4 become 21 to
                // 24, sorting after a year's months, and 5 becomes 3. GSTR1 rows filed under IFF
                // get TmpName "IFF"; tick starts at 0 and srno follows the final order.
                SqlCommand cmd = new SqlCommand(@"SELECT ROW_NUMBER() OVER(ORDER BY AssYear,months,FormNo) AS srno,CONVERT(BIT,0) AS tick,* FROM (
		                        SELECT CodeNo,FormNo
                                ,CASE WHEN [FormNo] ='GSTR1' AND FilledUnderSection='IFF' THEN 'IFF' ELSE  FormNo END AS TmpName
				                ,SUBSTRING(Yr,1,4) AS  AssYear,Yr
				                ,[Quarter] AS QTR
				                ,CASE WHEN [Quarter] < 5 THEN [Quarter] + 20
					                  WHEN [Quarter] = 5 THEN 3
					                  WHEN [Quarter] >= 8 AND [Quarter] <= 16 THEN [Quarter]-4
					                  WHEN [Quarter] >= 17 AND [Quarter] <= 19 THEN [Quarter]-16 ELSE [Quarter] END AS  months
				                FROM dbo.syn_co_tblreturnfilingmaster
			                WHERE SoftwareId=16 AND CodeNo=@codeno AND FormNo IN ('GSTR1','GSTR9','GSTR9A','GSTR3B','GSTR7','GSTR8','GSTR9C','CMP08','GSTR4','GSTR4X','GSTR6')) AS z
			                ORDER BY AssYear,months,FormNo", conn);

                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);

                SqlDataAdapter da = new SqlDataAdapter(cmd);

                da.Fill(dt);
            }
            return dt;
        }

        public class ReturnMaster
        {
            /// <summary>
            /// For example year 10 gives "10-11".
            /// </summary>
            public string finyear { get { return (year.ToString() + "-" + (year + 1).ToString()); } }
            public int   year;
            public int   period;
            public string codeno;
            public string formno;
            /// <summary>
            /// formno must be non-null or ToUpper throws. For "4" or CMP08, periods 3 or 16 give 4,
            /// 6 or 13 give 1, 9 or 14 give 2, 12 or 15 give 3, and any other period keeps 8. For
            /// 9, 9A, 9C and 4X the code is 5. Otherwise periods up to 3 add 16 and later ones add
            /// 4, e.g. 3 gives 19 and 4 gives 8.
            /// </summary>
            public int Quarter
            {
                get
                {
                    int Quarter = 8;

                    if ((formno == "4") || formno.ToUpper() == "CMP08")
                    {
                        switch (period)
                        {
                            case 3: Quarter = 4; break;
                            case 16: Quarter = 4; break;
                            case 6: Quarter = 1; break;
                            case 13: Quarter = 1; break;
                            case 9: Quarter = 2; break;
                            case 14: Quarter = 2; break;
                            case 12: Quarter = 3; break;
                            case 15: Quarter = 3; break;
                        }
                    }
                    else if (formno == "9" || formno.ToUpper() == "9A" || formno.ToUpper() == "9C" || formno.ToUpper() == "4X")
                    {
                        Quarter = 5;
                    }
                    else
                    {
                        Quarter = (period <= 3) ? (period + 16) : (period + 4);
                    }
                    return Quarter;
                }
            }
            /// <summary>
            /// CMP08 in any case is returned upper-cased; every other value gets a GSTR prefix, so
            /// "9c" becomes "GSTR9C".
            /// </summary>
            public string FormName
            {
                get
                {
                    if (formno.ToUpper() == "CMP08")
                    { return formno.ToUpper(); }
                    else
                    { return "GSTR" + formno.ToUpper(); }
                }
            }

            /// <summary>
            /// Unset means today's date; a set value goes through DateTime.Parse, which throws
            /// FormatException on unreadable text, then gets reformatted.
            /// </summary>
            public string DateOfFile
            {
                get
                {
                    if (_dof == null) { return (DateTime.Now.ToString("dd-MMM-yyyy")); }
                    else return DateTime.Parse(_dof).ToString("dd-MMM-yyyy");

                }
                set { _dof = value; }
            }
            public string refid;
            /// <summary>
            /// Both fields are read at construction, so a ReturnMaster can only be built inside a
            /// request whose session holds UserId; otherwise ToString throws
            /// NullReferenceException.
            /// </summary>
            public readonly string UserId = HttpContext.Current.Session["UserId"].ToString();
            public readonly string localIp = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            private string _dof;

        }
    }
}
