/*
 * Turns client data into printable documents and their building blocks. ReplaceInDocFile fills
 * ReplaceValueCollection through SetReplaceValueCollection, which draws on client, address, bank,
 * deductor and auditor rows, then swaps each «placeholder» in a Word document using Aspose.Words
 * and returns it as RTF. GetObjectHTML and GetObjectHTMLNew wrap document bytes as base64 inside
 * an HTML OBJECT tag. Towords spells whole amounts in the crore/lakh system, using the DigitWords
 * table that SetArray fills and SetDigit reads. The private helpers read settings such as template
 * bytes, the default bank, the UPI id, the address type and flags from several databases, and the
 * QR helpers render QR codes as PNG bytes or an RTF picture.
 */
using EvraNia.Function;
using QRCodeEncoderLib;
using RTFDoc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Web;
using EvraNia.CommFunctions;

public partial class TempleteCommon
{
    /// <summary>
    /// Running totals start at zero.
    /// </summary>
    private decimal tot_qty = new Decimal(0);
    private decimal tot_amt = new Decimal(0);
    private decimal tot_disc = new Decimal(0);
    private decimal tot_txval = new Decimal(0);
    private decimal tot_amt1 = new Decimal(0);
    private decimal tot_amt2 = new Decimal(0);
    private decimal tot_amt3 = new Decimal(0);
    private decimal tot_amt4 = new Decimal(0);
    private decimal tot_amt5 = new Decimal(0);
    private decimal forward_grand_total = new Decimal(0);
    private decimal OtherChargeAmt = new Decimal(0);
    private decimal DiscountAmt = new Decimal(0);
    private decimal grand_totMM = new Decimal(0);
    private decimal DisCntRTF;
    private string OtherChargeRTF = string.Empty;
    private string RemarkRTF = string.Empty;
    private string client_banknoRTF = string.Empty;
    private string client_IFSCCodeRTF = string.Empty;
    private string client_banknameRTF = string.Empty;
    private string client_bankaddRTF = string.Empty;
    private RTFFunctions RTFFunc = new RTFFunctions();
    private string LeftMargin = "0.6";
    private string RightMargin = "0.6";
    private string TopMargin = "0.6";
    private string BotMargin = "0.6";
    private short pageorientation;
    private bool col136printer;
    /// <summary>
    /// Holds 91 slots so that index 90 ("NINETY") is valid. Only 0–20 and the multiples of ten are
    /// filled, by SetArray, so SetDigit never reads any other slot.
    /// </summary>
    private string[] DigitWords = new string[91];
    private bool FirstPage = true;
    private byte shirnk;
    private bool TopBorder;
    private bool BottomBorder;
    private bool LeftBorder;
    private bool RightBorder;
    private string FontSizeRTF;
    private string FontName;
    private short ColumnHeight;
    private short MergeRowNo;
    private short samefontforwhole = (short) 12;
    private bool inncol;
    private byte FontSizeDOS = (byte) 12;
    private short CellLeftMargin;
    private short CellRightMargin;
    private short CellTopMargin;
    private short CellBottomMargin;
    private byte TopBotBothBorder;
    private string TableAlignment = "C";
    private string ColDataAlignment = "T";
    private bool KeepRowtogether = true;
    private bool FontRotateOnMergeRow;
    private string MergeValue = "";
    private string CellAlignment = "";
    private short[] Colwidth = new short[1];
    private short[] LeftLineRemove = new short[1];
    private short[] RightLineRemove = new short[1];
    private short[] TopLineDisplay = new short[1];
    private short[] MergeCols1 = new short[1];
    private short[] MergeCols2 = new short[1];
    private RTF RtfDocument;
    private EvraNia.CommFunctions.frontEndFunctions CommonFunctions = new EvraNia.CommFunctions.frontEndFunctions();
    private string Codeno = "";
    private string client_NameG = "";
    private bool printBillofSupply;
    private string _codeno = "";
    /// <summary>
    /// Maps each «placeholder» to its replacement text. Dictionary.Add throws on a duplicate key,
    /// so each key can be added only once per instance.
    /// </summary>
    private Dictionary<string, string> ReplaceValueCollection = new Dictionary<string, string>();
    private string strShowShadow = "";

    /// <summary>
    /// Shorthand overload that passes empty replacements and an empty format type, so the tag
    /// carries only the b64code parameter.
    /// </summary>
    public string GetObjectHTML(byte[] srcBT)
    {
        string empty1 = string.Empty;
        string empty3 = string.Empty;
        return this.GetObjectHTML(srcBT, empty1, empty3);
    }

    /// <summary>
    /// Passes an empty format type, so the FormatType parameter is left out of the tag.
    /// </summary>
    public string GetObjectHTML(byte[] srcBT, string replaces)
    {
        string empty1 = string.Empty;
        return this.GetObjectHTML(srcBT, replaces, empty1);
    }

    /// <summary>
    /// Builds an OBJECT tag whose b64code parameter is the base64 form of srcBT. A "replacement"
    /// parameter is added only when replaces is non-empty, and a "FormatType" parameter only when
    /// FormatType is non-empty, which gives four tag shapes. Both strings must be non-null because
    /// .Equals is called on them.
    /// </summary>
    public string GetObjectHTML(byte[] srcBT, string replaces, string FormatType)
    {
        string str1 = string.Empty;
        string str2 = Convert.ToBase64String(srcBT);
        if (replaces.Equals(string.Empty))
            str1 = FormatType.Equals(string.Empty) ? "<OBJECT id=\"controlObject\" classid=\"CLSID:06201414-5004-4B63-9C55-DA0DFB851589\" Width=\"100%\" Height=\"100%\"><PARAM NAME=\"b64code\" VALUE=\"" + str2 + "\"></OBJECT>" : "<OBJECT id=\"controlObject\" classid=\"CLSID:06201414-5004-4B63-9C55-DA0DFB851589\" Width=\"100%\" Height=\"100%\"><PARAM NAME=\"b64code\" VALUE=\"" + str2 + "\"><PARAM NAME=\"FormatType\" VALUE=\"" + FormatType + "\"></OBJECT>";
        else
        {
            // The replacement text is encoded with System.Text.Encoding.Default before base64, so
            // its bytes depend on the machine's default code page.
            string str3 = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(replaces));
            str1 = !FormatType.Equals(string.Empty) ? "<OBJECT id=\"controlObject\" classid=\"CLSID:06201414-5004-4B63-9C55-DA0DFB851589\" Width=\"100%\" Height=\"100%\"><PARAM NAME=\"b64code\" VALUE=\"" + str2 + "\"><PARAM NAME=\"replacement\" VALUE=\"" + str3 + "\"><PARAM NAME=\"FormatType\" VALUE=\"" + FormatType + "\"> </OBJECT>" : "<OBJECT id=\"controlObject\" classid=\"CLSID:06201414-5004-4B63-9C55-DA0DFB851589\" Width=\"100%\" Height=\"100%\"><PARAM NAME=\"b64code\" VALUE=\"" + str2 + "\"><PARAM NAME=\"replacement\" VALUE=\"" + str3 + "\"> </OBJECT>";
        }
        return str1;
    }

    /// <summary>
    /// The tag depends only on srcBT and MergeFields. A MergeFields parameter, base64 of its
    /// Default-encoding bytes, is added only when MergeFields is non-empty.
    /// </summary>
    public string GetObjectHTMLNew(byte[] srcBT, string replaces, string MergeFields)
    {
        string str2 = Convert.ToBase64String(srcBT);
        string str3;
        if (MergeFields.Equals(string.Empty))
            str3 = "<OBJECT id=\"controlObject\" classid=\"CLSID:06201414-5004-4B63-9C55-DA0DFB851589\" Width=\"100%\" Height=\"100%\"><PARAM NAME=\"b64code\" VALUE=\"" + str2 + "\"></OBJECT>";
        else
            str3 = "<OBJECT id=\"controlObject\" classid=\"CLSID:06201414-5004-4B63-9C55-DA0DFB851589\" Width=\"100%\" Height=\"100%\"><PARAM NAME=\"b64code\" VALUE=\"" + str2 + "\"><PARAM NAME=\"MergeFields\" VALUE=\"" + Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(MergeFields)) + "\"> </OBJECT>";
        return str3;
    }

    /// <summary>
    /// Throws if OldValue is already a key, for example when the placeholders were already loaded
    /// by SetReplaceValueCollection.
    /// </summary>
    public void AddReplaceValue(string OldValue, string NewValue)
    {
        this.ReplaceValueCollection.Add(OldValue, NewValue);
    }

    /// <summary>
    /// Loads every placeholder for one client and year. The name row comes first, then the address
    /// row for the client's default address type and the bank row for the default bank id. Those
    /// two ids come from GetClientDefAddType and GetDefaultBankid, which hit the database
    /// themselves. Because it uses Add, calling it twice on the same instance throws.
    /// </summary>
    public void SetReplaceValueCollection(string codeno, int finYear)
    {
        EvraNia.Coffice coffice = new EvraNia.Coffice();
        DataRow clientDetailDro1 = coffice.GetClientDetailDro("Name", codeno, 0);
        int clientDefAddType = this.GetClientDefAddType(finYear, codeno);
        DataRow clientDetailAddressDro1 = coffice.GetClientDetailAddressDro("Address", codeno, 0, clientDefAddType);
        int defaultBankid = this.GetDefaultBankid(finYear, codeno);
        DataRow clientDetailAddressDro2 = coffice.GetClientDetailAddressDro("Bank", codeno, defaultBankid, 0);
        string empty1 = string.Empty;
        string empty2 = string.Empty;
        string empty4 = string.Empty;
        string empty5 = string.Empty;
        string empty6 = string.Empty;
        string empty7 = string.Empty;
        string empty8 = string.Empty;
        string empty9 = string.Empty;
        string empty10 = string.Empty;
        string empty11 = string.Empty;
        string empty12 = string.Empty;
        string empty13 = string.Empty;
        string empty14 = string.Empty;
        string empty16 = string.Empty;
        string empty17 = string.Empty;
        string empty19 = string.Empty;
        string empty20 = string.Empty;
        string empty21 = string.Empty;
        string empty22 = string.Empty;
        EvraNia.CommFunctions.dataConnSQL dataConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0);
        // The deductor row supplies «AddAssee», «cin» and «email». CIN and email get a label
        // prefix only when non-blank, so blank values stay empty in the document.
        DataRow dataRow = dataConnSql.FillDeductorData(codeno);
        string empty23 = dataRow["DrAddress"].ToString().Trim();
        string empty24 = dataRow["cin"].ToString().Trim();
        string empty25 = dataRow["email"].ToString().Trim();
        if (empty24.Trim() != "")
            empty24 = "CIN : " + empty24;
        if (empty25.Trim() != "")
            empty25 = "Email : " + empty25;
        if (clientDetailDro1 != null)
        {
            string str1 = Convert.ToString(clientDetailDro1["businessnm"]);
            // The business name is preferred, and the plain name is used only when businessnm is
            // null or empty.
            empty1 = Convert.ToString(string.IsNullOrEmpty(str1) ? clientDetailDro1["name"] : str1);
            empty2 = Convert.ToString(clientDetailDro1["GSTIN"]);
            empty20 = clientDetailDro1["namert"].ToString();
            empty21 = clientDetailDro1["desig"].ToString();
            // When no designation is stored, it is derived from the status code. A code outside
            // the listed ones leaves the designation empty.
            if (empty21 == "")
            {
                if (clientDetailDro1["statu"] != null)
                {
                    string str3 = clientDetailDro1["statu"].ToString();
                    if (str3 == "12" || str3 == "13" || str3 == "14")
                        empty21 = "Director";
                    else if (str3 == "05")
                        empty21 = "Partner";
                    else if (str3 == "03")
                        empty21 = "Karta";
                    else if (str3 == "07" || str3 == "08")
                        empty21 = "Trustee";
                    else if (str3 == "11")
                        empty21 = "Member";
                    else if (str3 == "01")
                        empty21 = "Proprietor";
                }
            }
        }
        empty4 = empty1;
        if (clientDetailAddressDro1 != null)
        {
            empty5 = Convert.ToString(clientDetailAddressDro1["fulladdress"]);
            empty8 = Convert.ToString(clientDetailAddressDro1["city"]);
            // The mobile number is always appended. A blank address gives "Mob. No.: n" and a
            // non-blank one gives "addr, Mob. No.: n".
            empty5 = !string.IsNullOrEmpty(empty5.Trim()) ? empty5 + ", Mob. No.: " + Convert.ToString(clientDetailAddressDro1["mobile"]) : empty5 + "Mob. No.: " + Convert.ToString(clientDetailAddressDro1["mobile"]);
            // Both mail ids are joined with a comma even when blank, so two empty ids yield ",".
            empty6 = Convert.ToString(clientDetailAddressDro1["mailid1"]) + "," + Convert.ToString(clientDetailAddressDro1["mailid2"]);
            empty7 = Convert.ToString(clientDetailAddressDro1["state"]);
            Convert.ToString(clientDetailAddressDro1["statecode_gst"]);
        }
        if (clientDetailAddressDro2 != null)
        {
            Convert.ToString(clientDetailAddressDro2["bankno"]);
            Convert.ToString(clientDetailAddressDro2["IFSCCode"]);
        }
        // Year strings are built from finYear. For finYear 2023, «FinYear» is "2023-2024" and
        // «AssYear» is "2024-2025".
        int num3 = finYear + 1;
        empty12 = finYear.ToString() + "-" + num3.ToString();
        empty13 = num3.ToString() + "-" + (num3 + 1).ToString();
        EvraNia.CommFunctions.dataConnSQL dataConnSql1 = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, finYear);
        string itemStr = "select";
        string empty27 = codeno;
        DataSet dataSet = dataConnSql1.FillDataset("usp_gst_ginfo", "@qrytype~@codeno", itemStr, empty27);
        // Auditor details are filled only when the first row has an AuditorID that parses to a
        // number above zero. Otherwise the CA placeholders stay empty.
        if (dataSet.Tables[0].Rows.Count > 0)
        {
            int result;
            int.TryParse(dataSet.Tables[0].Rows[0]["AuditorID"].ToString(), out result);
            if (result > 0)
            {
                DataRow auditorInfo = new EvraNia.Function.Function().getAuditorInfo(result);
                if (auditorInfo != null)
                {
                    if (!auditorInfo.IsNull("Name"))
                        empty14 = auditorInfo["Name"].ToString();
                    // Each non-blank address part is prefixed with ", " and the pin with a space,
                    // then one leading comma is stripped. With Place blank, RoadStreet "MG Road",
                    // city "Pune" and pin "411001", the text goes from ", MG Road, Pune 411001" to
                    // " MG Road, Pune 411001".
                    empty16 = "";
                    if (auditorInfo["Place"].ToString().Trim() != "")
                        empty16 = empty16 + ", " + auditorInfo["Place"].ToString().Trim();
                    if (auditorInfo["RoadStreet"].ToString().Trim() != "")
                        empty16 = empty16 + ", " + auditorInfo["RoadStreet"].ToString().Trim();
                    if (auditorInfo["Address"].ToString().Trim() != "")
                        empty16 = empty16 + ", " + auditorInfo["Address"].ToString().Trim();
                    if (auditorInfo["city"].ToString().Trim() != "")
                        empty16 = empty16 + ", " + auditorInfo["city"].ToString().Trim();
                    if (auditorInfo["pin"].ToString().Trim() != "")
                        empty16 = empty16 + " " + auditorInfo["pin"].ToString().Trim();
                    if (empty16.Trim().StartsWith(","))
                        empty16 = empty16.Substring(1);
                    if (!auditorInfo.IsNull("FirmType"))
                        empty22 = auditorInfo["FirmType"].ToString();
                    // Mail and phone are appended after the comma strip, each with a single space.
                    if (auditorInfo["mail"].ToString() != "")
                        empty16 = empty16 + " " + auditorInfo["mail"].ToString();
                    if (auditorInfo["Phone"].ToString() != "")
                        empty16 = empty16 + " " + auditorInfo["Phone"].ToString();
                }
            }
        }
        // Both «ClientState» and «ClientPos» take the address state. «BsDate», «Dir1», «Dir2»,
        // «din1» and «din2» get empty strings, so those placeholders are erased from the document.
        this.AddReplaceValue("«Name»", empty4);
        this.AddReplaceValue("«AddAssee»", empty23);
        this.AddReplaceValue("«CAFirm»", empty14);
        this.AddReplaceValue("«AddCAFirm»", empty16);
        this.AddReplaceValue("«CAStatus»", empty22);
        this.AddReplaceValue("«cin»", empty24);
        this.AddReplaceValue("«email»", empty25);
        this.AddReplaceValue("«ClientName»", empty1);
        this.AddReplaceValue("«ClientAddress»", empty5);
        this.AddReplaceValue("«ClientMailId»", empty6);
        this.AddReplaceValue("«ClientGSTIN»", empty2);
        this.AddReplaceValue("«ClientState»", empty7);
        this.AddReplaceValue("«ClientPos»", empty7);
        this.AddReplaceValue("«yearclos»", (finYear + 1).ToString());
        this.AddReplaceValue("«pyyearclos»", finYear.ToString());
        this.AddReplaceValue("«place»", empty8);
        // The system date uses the "dd-MMM-yyyy" pattern with a month abbreviation.
        this.AddReplaceValue("«SysDate»", DateTime.Now.ToString("dd-MMM-yyyy"));
        this.AddReplaceValue("«FinYear»", empty12);
        this.AddReplaceValue("«AssYear»", empty13);
        this.AddReplaceValue("«AssSignPer»", empty20);
        this.AddReplaceValue("«AssDesiSign»", empty21);
        this.AddReplaceValue("«BsDate»", empty17);
        this.AddReplaceValue("«Dir1»", empty9);
        this.AddReplaceValue("«Dir2»", empty10);
        this.AddReplaceValue("«din1»", empty11);
        this.AddReplaceValue("«din2»", empty19);
    }

    /// <summary>
    /// Fills the placeholders, opens DocBytes as an Aspose.Words document, replaces every key
    /// across the whole document range, and returns the result saved as RTF. Any exception inside,
    /// including a duplicate placeholder key, is caught and the method returns null.
    /// </summary>
    public byte[] ReplaceInDocFile(byte[] DocBytes, string codeno, int finYear)
    {
        byte[] buffer = (byte[]) null;
        try
        {
            this.SetReplaceValueCollection(codeno, finYear);
            Aspose.Words.Document doc = new Aspose.Words.Document((Stream) new MemoryStream(DocBytes));
            foreach (KeyValuePair<string, string> current in this.ReplaceValueCollection)
                doc.Range.Replace(current.Key, current.Value, false, false);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                doc.Save((Stream) memoryStream, Aspose.Words.SaveFormat.Rtf);
                // Shrinking Capacity to Length makes GetBuffer return exactly the saved bytes
                // instead of the larger internal buffer.
                memoryStream.Capacity = (int) memoryStream.Length;
                return memoryStream.GetBuffer();
            }
        }
        catch (Exception)
        {
        }
        return buffer;
    }

    /// <summary>
    /// Upper-cases the shared helper's wording, puts a space before "RUPEE AND", and removes "AND
    /// ZERO PAISA", so whole-rupee amounts read without a paisa part.
    /// </summary>
    public string RupeeInWords(decimal value)
    {
        EvraNia.CommFunctions.frontEndFunctions frontEndFunctions = new EvraNia.CommFunctions.frontEndFunctions();
        return frontEndFunctions.RupeeInWords(value).ToUpper().Replace("RUPEE AND", " RUPEE AND").Replace("AND ZERO PAISA", "");
    }

    /// <summary>
    /// Fills the DigitWords lookup. Slot 0 holds a single space, so a zero units digit adds only
    /// blank space, as in "FORTY  " for 40.
    /// </summary>
    private void SetArray()
    {
        this.DigitWords[0] = " ";
        this.DigitWords[1] = "ONE";
        this.DigitWords[2] = "TWO";
        this.DigitWords[3] = "THREE";
        this.DigitWords[4] = "FOUR";
        this.DigitWords[5] = "FIVE";
        this.DigitWords[6] = "SIX";
        this.DigitWords[7] = "SEVEN";
        this.DigitWords[8] = "EIGHT";
        this.DigitWords[9] = "NINE";
        this.DigitWords[10] = "TEN";
        this.DigitWords[11] = "ELEVEN";
        this.DigitWords[12] = "TWELVE";
        this.DigitWords[13] = "THIRTEEN";
        this.DigitWords[14] = "FOURTEEN";
        this.DigitWords[15] = "FIFTEEN";
        this.DigitWords[16] = "SIXTEEN";
        this.DigitWords[17] = "SEVENTEEN";
        this.DigitWords[18] = "EIGHTEEN";
        this.DigitWords[19] = "NINETEEN";
        this.DigitWords[20] = "TWENTY";
        this.DigitWords[30] = "THIRTY";
        this.DigitWords[40] = "FORTY";
        this.DigitWords[50] = "FIFTY";
        this.DigitWords[60] = "SIXTY";
        this.DigitWords[70] = "SEVENTY";
        this.DigitWords[80] = "EIGHTY";
        this.DigitWords[90] = "NINETY";
    }

    /// <summary>
    /// Turns 0–99 into words. Up to 20 is a direct lookup. Above that, the first digit times ten
    /// and the second digit are looked up separately, so 45 becomes "FORTY" + " " + "FIVE".
    /// </summary>
    private string SetDigit(int num)
    {
        string index = string.Empty;
        string str;
        if (num <= 20)
        {
            index = this.DigitWords[num].ToString();
        }
        else
        {
            string Expression1 = num.ToString().Substring(0, 1);
            str = num.ToString().Substring(1, 1);
            index = this.DigitWords[Convert.ToInt16(Expression1) * 10] + " " + this.DigitWords[Convert.ToInt16((object) str)];
        }
        return index;
    }

    /// <summary>
    /// Spells the integer part of Num, cutting off anything from the first "." onward. The amount
    /// must be non-negative, since a minus sign would not parse in GroupToWords. SetArray runs
    /// first on every call, so the table is always ready.
    /// </summary>
    public string Towords(decimal Num)
    {
        this.SetArray();
        string Expression = string.Empty;
        string src = Convert.ToString(Num);
        int StartIndex = src.IndexOf(".", 0);
        if (StartIndex > 0)
            src = src.Substring(0, StartIndex);
        int length1 = src.Length;
        string str3 = src;
        // More than nine digits are split. All but the last seven digits are spelled as a crore
        // count, then the last seven are spelled normally. For 1234567890, "123" gives "ONE
        // HUNDRED TWENTY THREE CRORE" and "4567890" gives "FORTY FIVE LAKH SIXTY SEVEN THOUSAND
        // EIGHT HUNDRED NINETY".
        if (src.Length > 9)
        {
            src = src.Substring(0, length1 - 7);
            Expression += this.GroupToWords(src);
            Expression += " CRORE ";
            src = str3.Substring(str3.Length - 7);
        }
        Expression += this.GroupToWords(src);
        return Expression.Trim().Trim();
    }

    /// <summary>
    /// Peels the highest group off src by its digit count until src is empty, then reduces src to
    /// the remainder. Convert.ToString drops leading zeros, so zero groups are skipped: 100005
    /// yields "ONE LAKH" and then "FIVE". The remainder is held in an Int32, so src must fit one.
    /// </summary>
    private string GroupToWords(string src)
    {
        string Expression = string.Empty;
        for (int length = src.Length; length > 0; length = src.Length)
        {
            int num;
            switch (length)
            {
                case 8:
                case 9:
                    num = Convert.ToInt32(src) / 10000000;
                    Expression += string.Format(" {0} CRORE ", this.SetDigit(num));
                    src = Convert.ToString(Convert.ToInt32(src) % 10000000);
                    break;
                case 6:
                case 7:
                    num = Convert.ToInt32(src) / 100000;
                    Expression += string.Format(" {0} LAKH ", this.SetDigit(num));
                    src = Convert.ToString(Convert.ToInt32(src) % 100000);
                    break;
                case 4:
                case 5:
                    num = Convert.ToInt32(src) / 1000;
                    Expression += string.Format(" {0} THOUSAND ", this.SetDigit(num));
                    src = Convert.ToString(Convert.ToInt32(src) % 1000);
                    break;
                case 3:
                    num = Convert.ToInt32(src) / 100;
                    Expression += string.Format(" {0} HUNDRED ", this.SetDigit(num));
                    src = Convert.ToString(Convert.ToInt32(src) % 100);
                    break;
                case 2:
                case 1:
                    // One or two digits end the loop, since src is set to empty. A remainder of 0
                    // spells as the blank slot 0.
                    num = Convert.ToInt16((object) src);
                    Expression += string.Format(" {0} ", this.SetDigit(num));
                    src = "";
                    break;
                default:
                    break;
            }
        }
        return Expression;
    }

    /// <summary>
    /// Reads recipient or supplier details for the year's database. A supp_typ of "in", ignoring
    /// case and surrounding spaces, selects type "S", and anything else selects "R". The first
    /// returned table is renamed "recsupDtl", and a call that returns no table throws.
    /// </summary>
    private DataSet Get_RecpSupp_Details(int finYear, string codeNo, string supp_typ, string sorter)
    {
        DataSet ds = new DataSet();
        string str1 = "R";
        try
        {
            if (supp_typ.Trim().ToLower() == "in")
                str1 = "S";
            string str2 = new Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
            using (SqlConnection sqlConnection = new SqlConnection(str2))
            {
                sqlConnection.Open();
                SqlCommand command = new SqlCommand("usp_gst_RecipientsDtl", sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@action", 1));
                command.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                command.Parameters.Add(new SqlParameter("@dtlType", str1));
                command.Parameters.Add(new SqlParameter("@sorter", sorter));
                new dataConnSQLGST().Fill(command, ds);
                sqlConnection.Close();
            }
            ds.Tables[0].TableName = "recsupDtl";
            return ds;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Returns the client's current template of the given tag type as bytes. The result is null
    /// when no row comes back. Database errors are rethrown.
    /// </summary>
    private byte[] GetCurrentTemplateBytes(string codeno, string tag_type)
    {
        DataSet dataSet = new DataSet();
        byte[] numArray = (byte[]) null;
        try
        {
            string str = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection sqlConnection = new SqlConnection(str))
            {
                sqlConnection.Open();
                try
                {
                    SqlCommand command = new SqlCommand("usp_gst_gettmpltfrmt", sqlConnection);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new SqlParameter("@tag_type", tag_type));
                    command.Parameters.Add(new SqlParameter("@codeno", codeno));
                    command.Parameters.Add(new SqlParameter("@action", "get_currenttemplate"));
                    new dataConnSQLGST().Fill(command, dataSet);
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        // A "ut" template keeps its file bytes in the row. Any other type stores a
                        // file name under ~/BrineVik/Format/, and a missing file leaves the result
                        // null.
                        if (Convert.ToString(dataSet.Tables[0].Rows[0]["tmplt_type"]).ToLower() == "ut")
                        {
                            numArray = (byte[]) dataSet.Tables[0].Rows[0]["tmplt_file"];
                        }
                        else
                        {
                            string str2 = dataSet.Tables[0].Rows[0]["tmplt_file"].ToString();
                            string path = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + str2);
                            if (File.Exists(path))
                                numArray = File.ReadAllBytes(path);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                sqlConnection.Close();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return numArray;
    }

    /// <summary>
    /// Resolves the bank id used for the «Bank» address row. It first tries DefaultBankId from the
    /// year's GETALLDATA general-info query. When that is missing, unparsable or 0, it takes the
    /// first bankid whose changedt is null or empty. It returns 0 when neither source has a row.
    /// </summary>
    private int GetDefaultBankid(int finYear, string codeno)
    {
        int assyr = finYear;
        int summ = 0;
        DataTable copy = new EvraNia.Coffice().GetClientDetailDro("Name", codeno, summ).Table.Copy();
        copy.TableName = "pmnam";
        DataSet ds = new DataSet();
        string str1 = new Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
        using (SqlConnection sqlConnection2 = new SqlConnection(str1))
        {
            sqlConnection2.Open();
            try
            {
                SqlCommand command = new SqlCommand("usp_gst_ginfo", sqlConnection2);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@QryType", "GETALLDATA"));
                command.Parameters.Add(new SqlParameter("@codeno", codeno));
                command.Parameters.Add(new SqlParameter("@AssYear", assyr));
                new dataConnSQLGST().Fill(command, ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            sqlConnection2.Close();
        }
        int result = 0;
        // ds is never null at this point. A missing or empty first table leaves the result at 0,
        // so the first-bank fallback below applies.
        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            DataTable table = ds.Tables[0];
            int.TryParse(table.Rows[0]["DefaultBankId"].ToString(), out result);
        }
        if (result == 0)
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database databaseConnection = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
            DbCommand bankCommand = databaseConnection.GetSqlStringCommand("select bankid from pmbnk where CodeNo=@codeno and (isnull(changedt,'')='') ");
            databaseConnection.AddInParameter(bankCommand, "@codeno", DbType.String, codeno);
            DataSet dataSet = databaseConnection.ExecuteDataSet(bankCommand);
            DataTable table = dataSet.Tables[0];
            if (table.Rows.Count > 0)
                int.TryParse(table.Rows[0]["bankid"].ToString(), out result);
        }
        return result;
    }

    /// <summary>
    /// Returns the client's UPI id from the year's QR settings table, or an empty string when there
    /// is no row.
    /// </summary>
    private string GetUPI_id(int finYear, string codeno)
    {
        string str1 = "";
        string str2 = "Select UPI_id from tbl_gst_QRSetting where codeno = @codeno";
        Microsoft.Practices.EnterpriseLibrary.Data.Database databaseConnection = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, finYear);
        DbCommand upiCommand = databaseConnection.GetSqlStringCommand(str2);
        databaseConnection.AddInParameter(upiCommand, "@codeno", DbType.String, codeno);
        DataSet dataSet = databaseConnection.ExecuteDataSet(upiCommand);
        DataTable table = dataSet.Tables[0];
        if (table.Rows.Count > 0)
            str1 = table.Rows[0]["UPI_id"].ToString();
        return str1;
    }

    /// <summary>
    /// Returns the first column of the first row as the client's default address type, or 0 when
    /// nothing comes back. SetReplaceValueCollection passes it when loading the address row.
    /// </summary>
    private int GetClientDefAddType(int finYear, string codeno)
    {
        DataSet dataSet = new DataSet();
        int num = 0;
        try
        {
            string str = new Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
            using (SqlConnection sqlConnection = new SqlConnection(str))
            {
                sqlConnection.Open();
                try
                {
                    SqlCommand command = new SqlCommand("usp_gst_getTmpltPrntData", sqlConnection);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add(new SqlParameter("@codeNo", codeno));
                    command.Parameters.Add(new SqlParameter("@action", "Get_ClientDefAddType"));
                    new dataConnSQLGST().Fill(command, dataSet);
                    if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                        num = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                sqlConnection.Close();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return num;
    }

    /// <summary>
    /// Passes the client code and the round-off action as name/value pairs to the common template
    /// procedure, and returns its whole DataSet.
    /// </summary>
    private DataSet GetInvValRoundoff(int finYear, string codeno)
    {
        try
        {
            object[,] objArr = {
                {
                    "codeno",
                    codeno
                },
                {
                    "action",
                    "get_roundoffinvval_ginfo"
                }
            };
            return new GSTREFiling.ClsComnFunAll().FillDataset_Comm("usp_gst_tmpltmstcomm", GSTExtLib.DB.ID, finYear, objArr);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Encodes one string as a QR code and returns the PNG bytes. Position is reset before the
    /// bytes are read.
    /// </summary>
    private byte[] get_qrcodeimgB1(string value)
    {
        QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
        qrCodeEncoder.Encode(value);
        MemoryStream memoryStream = new MemoryStream();
        qrCodeEncoder.SaveQRCodeToPngFile((Stream) memoryStream);
        memoryStream.Position = 0L;
        memoryStream.Capacity = (int) memoryStream.Length;
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Same as get_qrcodeimgB1 but encodes an array of strings.
    /// </summary>
    private byte[] get_qrcodeimgB(string[] value)
    {
        QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
        qrCodeEncoder.Encode(value);
        MemoryStream memoryStream = new MemoryStream();
        qrCodeEncoder.SaveQRCodeToPngFile((Stream) memoryStream);
        memoryStream.Position = 0L;
        memoryStream.Capacity = (int) memoryStream.Length;
        return memoryStream.ToArray();
    }

    /// <summary>
    /// Renders the QR code for the strings and wraps the PNG in an RTF picture with a goal size of
    /// 215 by 80.
    /// </summary>
    private string get_qrcodeimg(string[] value)
    {
        QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
        qrCodeEncoder.Encode(value);
        MemoryStream memoryStream = new MemoryStream();
        qrCodeEncoder.SaveQRCodeToPngFile((Stream) memoryStream);
        memoryStream.Position = 0L;
        memoryStream.Capacity = (int) memoryStream.Length;
        byte[] bytes = memoryStream.ToArray();
        return this.GetLogo(bytes, 215, 80);
    }

    /// <summary>
    /// Builds an RTF \pict group for PNG bytes, with the real pixel size, the requested goal size
    /// and a scale pair. Images at most 122 high and 79 wide get scale 600/1500, and all others get
    /// 1100/1400. The bytes follow as hex without dashes, so {0x0A, 0xFF} becomes "0AFF".
    /// </summary>
    private string GetLogo(byte[] bytes, int width, int height)
    {
        Stream stream = (Stream) new MemoryStream(bytes);
        Image image = Image.FromStream(stream);
        string s1;
        string s2;
        if (image.Height <= 122 && image.Width <= 79)
        {
            s1 = "600";
            s2 = "1500";
        }
        else
        {
            s1 = "1100";
            s2 = "1400";
        }
        string str1 = "{\\pict\\pngblip\\picw" + (object) image.Width + "\\pich" + (object) image.Height + "\\picwgoal" + (object) width + "\\pichgoal" + (object) height + "\\picscalex" + (object) s1 + "\\picscaley" + (object) s2 + "\\bin ";
        string str2 = System.BitConverter.ToString(bytes, 0).Replace("-", string.Empty);
        return str1 + str2 + "}";
    }

    /// <summary>
    /// Reads InvoiceTemplateFlag for the code held in _codeno, where null counts as empty. Single
    /// quotes are doubled before the code is placed into the SQL text. It returns 0 when no row
    /// exists and otherwise parses the value as Int16.
    /// </summary>
    private int getTemplateFlag()
    {
        string codeno = this._codeno ?? "";
        string str2 = "select isnull(InvoiceTemplateFlag,0) InvoiceTemplateFlag from tbl_gst_pinfo where codeno = '" + codeno.Replace("'", "''") + "' ";
        DataTable table = new GSTREFiling.ClsComnFunAll().FillDatasetText_Comm(str2, 99, 0).Tables[0];
        int num2;
        if (table.Rows.Count <= 0)
            num2 = 0;
        else
            num2 = Convert.ToInt16(table.Rows[0][0].ToString());
        return num2;
    }

    /// <summary>
    /// True only when the master setup's first Checktaxinvoice value is "true" (ignoring case) or
    /// "1". No row, any other value or any exception gives false.
    /// </summary>
    private bool getChecktaxinvoice()
    {
        bool flag1 = false;
        try
        {
            EvraNia.CommFunctions.dataConnSQL dataConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string selectCommandString = "SELECT Checktaxinvoice FROM dbo.tbl_gst_MasterSetup";
            DataSet dataSet = dataConnSql.FillDataset(selectCommandString, CommandType.Text);
            string str = "";
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                str = dataSet.Tables[0].Rows[0]["Checktaxinvoice"].ToString();
                flag1 = str.Trim().ToString().ToLower() == "true" || str.Trim().ToString().Trim() == "1";
            }
        }
        catch (Exception)
        {
        }
        return flag1;
    }
}
