/*
 * Static helpers used across the library, mostly standing alone. The zip check and the zip
 * extraction both apply ZIP_PASSWORD, and Logger reads LogPath and ApplicationPath to place its
 * file. Most members are plain conversions of a string or number. GetGstStateList and
 * GetPDataDirectory reach outside the process, to a database and to the web server's folders.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using System.Reflection;
using EvraNia.CommFunctions;

namespace GSTExtLib.Utility
{
    public class Util
    {
        /// <summary>
        /// Set by the host. When left null or empty, Logger falls back to ApplicationPath.
        /// </summary>
        public static string LogPath;

        public static string GSTIN_REGEX_PATTERN
        {
            get
            {
                // The pattern matches 15 characters: 2 digits, 5 letters, 4 digits, a letter, then
                // one character each from three narrower sets. It is anchored only at the start,
                // so trailing extra characters still match.
                return @"^[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}";
            }
        }

        public static string ZIP_PASSWORD
        {
            get
            {
                return "ZIP_PASSWORD_PLACEHOLDER";
            }
        }

        public static string ApplicationPath
        {
            get
            {
                // GetCallingAssembly returns the assembly of the code that called this getter, so
                // the folder follows that caller's assembly location.
                return Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            }
        }

        /// <summary>
        /// Returns true only when the file exists, is not empty and every entry can be read to its
        /// end with the password set. Any exception while opening or reading, such as a wrong
        /// password or corrupt data, gives false.
        /// </summary>
        public static bool IsvalidZipfile(string Zip)
        {
            if (!File.Exists(Zip))
            {
                return false;
            }

            try
            {
                FileInfo fi = new FileInfo(Zip);

                if (fi.Length == 0)
                {
                    return false;
                }
            }
            catch { return false; }

            bool result = true;
            try
            {
                using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(Zip)))
                {
                    if (!string.IsNullOrEmpty(ZIP_PASSWORD))
                    {
                        zipStream.Password = ZIP_PASSWORD;
                    }

                    ZipEntry theEntry = null;
                    while ((theEntry = zipStream.GetNextEntry()) != null)
                    {
                        string fileName = theEntry.Name;
                        // Entries of size 0 are not read, and GetNextEntry still moves past them.
                        // An entry whose size is unknown (-1) is read in full.
                        if (theEntry.Size != 0)
                        {
                            using (Stream streamWriter = new MemoryStream())
                            {
                                // The data is copied into a throwaway memory stream only to force
                                // full decompression, which is what surfaces any read error.
                                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, new byte[4096]);
                            }
                        }
                    }
                }
            }
            catch { result = false; }
            return result;
        }

        /// <summary>
        /// Extracts every file entry into Extractpath, creating the folder if needed.
        /// Path.GetFileName drops any folder part of the entry name, so all files land flat in one
        /// folder. Two entries with the same file name overwrite each other, and the later one
        /// stays.
        /// </summary>
        public static void ExtractZip(string Zipfile, string Extractpath)
        {
            if (!Directory.Exists(Extractpath))
            {
                Directory.CreateDirectory(Extractpath);
            }

            using (ZipInputStream s = new ZipInputStream(File.OpenRead(Zipfile)))
            {
                if (!string.IsNullOrEmpty(ZIP_PASSWORD))
                {
                    s.Password = ZIP_PASSWORD;
                }

                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    if (theEntry.IsFile)
                    {
                        string filename = Path.Combine(Extractpath, Path.GetFileName(theEntry.Name));
                        using (FileStream streamWriter = File.Create(filename))
                        {
                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(s, streamWriter, new byte[1024]);

                            streamWriter.Close();
                            streamWriter.Dispose();

                            // Gives the extracted file the time stored in the archive instead of
                            // the extraction time.
                            File.SetLastWriteTime(filename, theEntry.DateTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts exactly two characters after trimming: "04" gives "Apr", while "4", "13" or "ab"
        /// throw. A failed parse leaves i at 0, which the range check rejects.
        /// </summary>
        public static string GetMonthShortName(string value)
        {
            value = value.Trim();
            if (value.Length != 2)
            {
                throw new Exception("Invalid value");
            }

            int i = 0;
            int.TryParse(value, out i);

            if (i < 1 || i > 12)
            {
                throw new Exception("Invalid value");
            }

            switch (i)
            {
                case 1:
                    value = "Jan";
                    break;
                case 2:
                    value = "Feb";
                    break;
                case 3:
                    value = "Mar";
                    break;
                case 4:
                    value = "Apr";
                    break;
                case 5:
                    value = "May";
                    break;
                case 6:
                    value = "Jun";
                    break;
                case 7:
                    value = "Jul";
                    break;
                case 8:
                    value = "Aug";
                    break;
                case 9:
                    value = "Sep";
                    break;
                case 10:
                    value = "Oct";
                    break;
                case 11:
                    value = "Nov";
                    break;
                case 12:
                    value = "Dec";
                    break;
            }
            return value;
        }

        /// <summary>
        /// Builds a date in the given month and formats its full name in the current culture, so 4
        /// gives "April" in English. A period outside 1 to 12 makes the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetMonthName(int period)
        {
            DateTime date = new DateTime(1900, period, 1);
            return date.ToString("MMMM");
        }

        /// <summary>
        /// One value per thread, so calls from several threads at once do not overwrite each other's value.
        /// </summary>
        [ThreadStatic]
        private static DateTime localDateTime;
        /// <summary>
        /// Text that DateTime.TryParse accepts in the current culture is used as it is. Otherwise
        /// the first eight characters are read as four year digits, two month digits and two day
        /// digits, and a shorter or non-numeric value throws. Either way the result uses the
        /// culture's short month name.
        /// </summary>
        public static string TallyToSqlDate(string value)
        {
            if (DateTime.TryParse(value, out localDateTime))
            {
                return localDateTime.ToString("dd-MMM-yyyy");
            }

            int year = int.Parse(value.Substring(0, 4));
            int month = int.Parse(value.Substring(4, 2));
            int day = int.Parse(value.Substring(6, 2));
            DateTime date = new DateTime(year, month, day);

            return date.ToString("dd-MMM-yyyy");
        }

        /// <summary>
        /// Matching ignores case and outer spaces. Spellings with "&amp;" or "AND", and with or
        /// without a space, map to the same code. Codes keep their leading zero, so "delhi " gives
        /// "07". An unknown name returns an empty string.
        /// </summary>
        public string GetGstStateCodeByStateName(string StateName)
        {
            string x = "";

            switch (StateName.ToUpper().Trim())
            {
                case "ANDAMAN & NICOBAR":
                case "ANDAMAN AND NICOBAR":
                case "ANDAMAN & NICOBAR ISLANDS":
                case "ANDAMAN AND NICOBAR ISLANDS":
                    x = "35";
                    break;
                case "ANDHRAPRADESH":
                case "ANDHRA PRADESH":
                    x = "37";
                    break;
                case "ARUNACHALPRADESH":
                case "ARUNACHAL PRADESH":
                    x = "12";
                    break;
                case "ASSAM":
                    x = "18";
                    break;
                case "BIHAR":
                    x = "10";
                    break;
                case "CHANDIGARH":
                    x = "04";
                    break;
                case "CHHATTISGARH":
                    x = "22";
                    break;
                case "DADRA & NAGAR HAVELI":
                case "DADRA AND NAGAR HAVELI":
                    x = "26";
                    break;
                case "DAMAN & DIU":
                case "DAMAN AND DIU":
                    x = "25";
                    break;
                case "DELHI":
                    x = "07";
                    break;
                case "GOA":
                    x = "30";
                    break;
                case "GUJARAT":
                    x = "24";
                    break;
                case "HARYANA":
                    x = "06";
                    break;
                case "HIMACHALPRADESH":
                case "HIMACHAL PRADESH":
                    x = "02";
                    break;
                case "JAMMU & KASHMIR":
                case "JAMMU AND KASHMIR":
                    x = "01";
                    break;
                case "JHARKHAND":
                    x = "20";
                    break;
                case "KARNATAKA":
                    x = "29";
                    break;
                case "KERALA":
                    x = "32";
                    break;
                case "LAKSHADWEEP":
                    x = "31";
                    break;
                case "MADHYAPRADESH":
                case "MADHYA PRADESH":
                    x = "23";
                    break;
                case "MAHARASHTRA":
                    x = "27";
                    break;
                case "MANIPUR":
                    x = "14";
                    break;
                case "MEGHALAYA":
                    x = "17";
                    break;
                case "MIZORAM":
                    x = "15";
                    break;
                case "NAGALAND":
                    x = "13";
                    break;
                case "ORISHA":
                case "ODISHA":
                    x = "21";
                    break;
                case "OVERSEAS":
                    x = "99";
                    break;
                case "PUDUCHERRY":
                    x = "34";
                    break;
                case "PUNJAB":
                    x = "03";
                    break;
                case "RAJASTHAN":
                    x = "08";
                    break;
                case "SIKKIM":
                    x = "11";
                    break;
                case "TAMILNADU":
                case "TAMIL NADU":
                    x = "33";
                    break;
                case "TELANGANA":
                    x = "36";
                    break;
                case "TRIPURA":
                    x = "16";
                    break;
                case "UTTARPRADESH":
                case "UTTAR PRADESH":
                    x = "09";
                    break;
                case "UTTARAKHAND":
                    x = "05";
                    break;
                case "WESTBENGAL":
                case "WEST BENGAL":
                    x = "19";
                    break;
                case "OTHER TERRITORY":
                    x = "97";
                    break;
                default:
                    break;
            }
            return x;
        }


        /// <summary>
        /// Reads the state master, ordered by name, into a DataSet named "state" whose one table is
        /// also renamed "state". StateCodeNum comes back twice, once under the alias StateCode. The
        /// using block closes the connection even if the fill throws.
        /// </summary>
        public static DataSet GetGstStateList()
        {
            DataSet dsState = new DataSet("state");
            using (SqlConnection cn = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
            {

                cn.Open();
                SqlDataAdapter da = new SqlDataAdapter("SELECT StateName, StateCodeNum AS StateCode, StateCodeNum FROM dbo.tbl_gst_tmp_statemaster ORDER BY STATENAME", cn);

                da.Fill(dsState);
                dsState.Tables[0].TableName = "state";
                cn.Close();
            }
            return dsState;
        }

        /// <summary>
        /// Builds ~/pdata/BrineVik/{Year}/{Codeno} and creates any missing level; needs an
        /// HttpContext, so it cannot run from the service.
        /// </summary>
        public static string GetPDataDirectory(string Codeno, string Year)
        {
            // A missing code or year throws before any path is built.
            if(string.IsNullOrEmpty(Codeno) || string.IsNullOrEmpty(Year))
            {
                throw new Exception("Invalid Information");
            }

            string directory = System.Web.HttpContext.Current.Server.MapPath(string.Format("~/pdata/BrineVik/{0}/{1}", Year, Codeno));

            if (!Directory.Exists(directory))
            {
                string directory2 = System.Web.HttpContext.Current.Server.MapPath(string.Format("~/pdata/BrineVik/{0}", Year));

                if (!Directory.Exists(directory2))
                {
                    string directory3 = System.Web.HttpContext.Current.Server.MapPath("~/pdata/BrineVik");

                    if (!Directory.Exists(directory3))
                    {
                        Directory.CreateDirectory(directory3);
                    }

                    Directory.CreateDirectory(directory2);
                }
                Directory.CreateDirectory(directory);
            }

            return directory;
        }
    }
}
