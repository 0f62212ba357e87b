/*
 * Base class for the GST handlers. It holds period and form-number state shared by the whole
 * application, resolves connection strings per software and financial year, and provides logging,
 * folder setup, download and bulk-insert helpers. FinPeriod and _formName derive filing labels
 * from _period, _formNo and the inherited Finyear, so those must be set first. API_EInvoice writes
 * its masked requests and replies through Log.
 */
using Handler;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using EvraNia.CommFunctions;
namespace GstHandler
{
    public class CtrlComman : HandlerCommon
    {
        /// <summary>
        /// Static, so every request in the application sees one shared value.
        /// </summary>
        public static int _period;
        public static string _formNo;
        public Solution SOL = Solution.GST;

        public enum FileType
        {
            pdf,
            excel,
            zip
        }

        public static string _periodstr {
            get { return _period.ToString().PadLeft(2, '0'); }
        }
        public static string FinPeriod
        {
            get
            {
                // Periods above 3 fall in the first calendar year of the financial year, and 1 to
                // 3 fall in the next. With Finyear 2023, period 5 gives "052023" and period 2
                // gives "022024".
                if(_period > 3) return _period.ToString().PadLeft(2, '0') + Finyear.ToString();
                else return _period.ToString().PadLeft(2, '0') + (Finyear + 1).ToString();
            }
        }
        public static string _formName
        {
            get
            {
                // Forms "4" and "CMP08" map to CMP08 after 2018 and to GSTR4 up to 2018. Any other
                // form number is prefixed, so "1" becomes "GSTR1".
                if ((_formNo == "4" || _formNo == "CMP08") && Handler.HandlerCommon.Finyear > 2018) return "CMP08";
                else if ((_formNo == "4" || _formNo == "CMP08") && Handler.HandlerCommon.Finyear <= 2018) return "GSTR4";
                else return "GSTR" + _formNo;
            }
        }
        public static string conn
        {
            get
            {
                // Resolved again on every access for the current Finyear, without caching.
                return (new EvraNia.Function.Function()).GetDatabaseString(sSoftwares.SOFT_GST, Finyear);
            }
        }
        public static string CIconn
        {
            get
            {
                return (new EvraNia.Function.Function()).GetDatabaseString(21, Finyear);
            }
        }
        public Handler.en_Soft SoftId
        {
            get
            {
                if (SOL == Solution.GST) return Handler.en_Soft.CMS_GST;
                else return Handler.en_Soft.CMSCI;
            }
        }
        public static string connOffice
        {
            get
            {
                // Year 0 is passed for this database and the connRalviNia one.
                return (new EvraNia.Function.Function()).GetDatabaseString(sSoftwares.OfficeDB, 0);
            }
        }
        public static string connRalviNia
        {
            get
            {
                return (new EvraNia.Function.Function()).GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            }
        }
        public static string connAny(Handler.en_Soft Soft, int Year)
        {
            return (new EvraNia.Function.Function()).GetDatabaseString(Convert.ToInt32(Soft), Year);
        }
        /// <summary>
        /// Returns DBNull.Value instead of throwing when conversion fails, so the result can go
        /// straight into a DataRow.
        /// </summary>
        protected object doConvert(object Value, Type T)
        {
            try
            {
                return Convert.ChangeType(Value, T);
            }
            catch
            {
                return DBNull.Value;
            }
        }
        /// <summary>
        /// Builds PData/BrineVik/&lt;year&gt;/&lt;codeno&gt; under the site root, creating each
        /// missing level, and returns the full path.
        /// </summary>
        protected string pdatapath(string _codeno, string _fyear)
        {
            string bdatapath = HttpContext.Current.Server.MapPath("~\\PData\\BrineVik");
            if (!Directory.Exists(bdatapath)) Directory.CreateDirectory(bdatapath);

            bdatapath = Path.Combine(bdatapath, _fyear.ToString());
            if (!Directory.Exists(bdatapath)) Directory.CreateDirectory(bdatapath);
            bdatapath = Path.Combine(bdatapath, _codeno);
            if (!Directory.Exists(bdatapath)) Directory.CreateDirectory(bdatapath);

            return bdatapath;
        }

        /// <summary>
        /// Appends to one file per day named log_ddMMyy.txt; each entry starts with a blank line,
        /// the time to milliseconds and the code number.
        /// </summary>
        public void Log(string sCodeNo, string sData)
        {
            string dir = HttpContext.Current.Server.MapPath("~/BrineVik/GSTApi/logs");
            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            System.IO.File.AppendAllText(System.IO.Path.Combine(dir, "log_" + DateTime.Now.ToString("ddMMyy") + ".txt"), "\r\n\r\n" + DateTime.Now.ToString("HH:mm:ss fff") + " [" + sCodeNo + "] : " + sData);
        }

        /// <summary>
        /// Codes 1–12 give short month names, and 13–16 and 21–24 give quarter labels. Any other
        /// value comes back as its number in text.
        /// </summary>
        public static string getMonthName(int month)
        {
            string strmonth = (month).ToString();

            switch (Convert.ToInt32(month))
            {
                case 1:
                    strmonth = "Jan";
                    break;
                case 2:
                    strmonth = "Feb";
                    break;
                case 3:
                    strmonth = "Mar";
                    break;
                case 4:
                    strmonth = "Apr";
                    break;
                case 5:
                    strmonth = "May";
                    break;
                case 6:
                    strmonth = "Jun";
                    break;
                case 7:
                    strmonth = "Jul";
                    break;
                case 8:
                    strmonth = "Aug";
                    break;
                case 9:
                    strmonth = "Sep";
                    break;
                case 10:
                    strmonth = "Oct";
                    break;
                case 11:
                    strmonth = "Nov";
                    break;
                case 12:
                    strmonth = "Dec";
                    break;
                case 13:
                    strmonth = "Apr-Jun";
                    break;
                case 14:
                    strmonth = "Jul-Sep";
                    break;
                case 15:
                    strmonth = "Oct-Dec";
                    break;
                case 16:
                    strmonth = "Jan-Mar";
                    break;
                case 21:
                    strmonth = "Apr-Jun";
                    break;
                case 22:
                    strmonth = "Jul-Sep";
                    break;
                case 23:
                    strmonth = "Oct-Dec";
                    break;
                case 24:
                    strmonth = "Jan-Mar";
                    break;
            }
            return strmonth;
        }

        /// <summary>
        /// Indexed by the same codes as getMonthName but holds full month names; indexes 0 and
        /// 17–20 are empty.
        /// </summary>
        public string[] month = new string[] {"", "January","February","March","April","May","June","July","August","September","October","November","December","Apr-Jun","Jul-Sep","Oct-Dec","Jan-Mar","","","","",
            "Apr-Jun","Jul-Sep","Oct-Dec","Jan-Mar"};

        /// <summary>
        /// Reads the whole file into memory, defaults to the PDF content type, and ends the
        /// response, so code after the call does not run in that request.
        /// </summary>
        protected void DownloadFile(string path, string FileName, FileType enT)
        {
            byte[] bytes = File.ReadAllBytes(path);
            HttpContext.Current.Response.Clear();
            if (enT == FileType.pdf) HttpContext.Current.Response.ContentType = "Application/pdf";
            else if (enT == FileType.excel) HttpContext.Current.Response.ContentType = "Application/vnd.ms-excel";
            else if (enT == FileType.zip) HttpContext.Current.Response.ContentType = "Application/x-zip-compressed";
            else HttpContext.Current.Response.ContentType = "Application/pdf";

            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + FileName + "\"");
            HttpContext.Current.Response.Flush();
            HttpContext.Current.Response.BinaryWrite(bytes);
            HttpContext.Current.Response.End();
        }
        /// <summary>
        /// Prefers the client's businessnm over Name when businessnm is not empty.
        /// </summary>
        protected string Compname
        {
            get
            {
                DataRow ClientDR = new EvraNia.Pridedor().GetClientDetailDro("Name", codeno);
                string CompName = ClientDR["Name"].ToString();
                if (ClientDR["businessnm"].ToString() != "")
                {
                    CompName = ClientDR["businessnm"].ToString();
                }
                return CompName;
            }
        }

        /// <summary>
        /// Maps every DataTable column to a same-named column of the dbo table, so the names must
        /// match. The timeout is int.MaxValue seconds, and failures are rethrown with the full
        /// exception text.
        /// </summary>
        protected void BulkInsert(string con, string tblName, DataTable dt)
        {
            try
            {
                using (SqlBulkCopy bulkData = new SqlBulkCopy(con))
                {
                    foreach (DataColumn item in dt.Columns)
                    {
                        bulkData.ColumnMappings.Add(item.ColumnName, item.ColumnName);
                    }

                    bulkData.DestinationTableName = "dbo." + tblName;
                    bulkData.BulkCopyTimeout = int.MaxValue;
                    bulkData.WriteToServer(dt);
                    bulkData.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("BulkInsert(), " + ex.ToString());
            }
        }



    }

}
