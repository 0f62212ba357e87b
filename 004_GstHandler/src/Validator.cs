/*
 * Checks objects and JSON documents against validation rules and collects the failures as
 * messages. The reflection-based Validate overloads run every IDbValidationAttribute found on an
 * object's public fields, descend into fields of non-System class or interface types, and then
 * call public methods marked CustomDatabaseValidationAttribute, all appending to one shared list.
 * The attribute classes hold the individual field rules for null, required, numeric range, string
 * length, regular expression, alternative expressions and fixed value lists, and each formats its
 * Message with the field name. The JSON overload instead loads Newtonsoft.Json.Schema at run time,
 * validates against a schema file under the site and turns each error message into a table row.
 */
namespace GstHandler
{
     using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Data;
    using Newtonsoft.Json.Linq;
    using System.Text.RegularExpressions;
    using GstHandler;
    using System.Web;
    using System.IO;
    

    /// <summary> 
    /// Validator 
    /// </summary> 
    public class Validator:CtrlComman
    {
        /// <summary> 
        /// Validate with attribautes 
        /// </summary> 
        /// <param name="o">Object for validation</param> 
        /// <returns>Errors</returns> 


        public static List<string> Validate(object o)
        {
            // A null object is reported as an error here with the fixed message, because
            // allowNullObject is false.
            return Validate(o, false, "Object cannot be null");
        }

        /// <summary> 
        /// Validate with attribautes 
        /// </summary> 
        /// <param name="o">Object for validation</param> 
        /// <returns>Errors</returns> 
        public static List<string> Validate(object o, bool allowNullObject, string nullMessage)
        {
            // Recursive: nested objects are validated with allowNullObject true, so a null nested
            // field adds no error of its own. Only attributes on the field that holds it can flag
            // it.
            List<string> errors = new List<string>();
            if (o != null)
            {
                // GetFields without flags returns public fields only, static ones included.
                // Properties and non-public fields are never checked.
                FieldInfo[] fields = o.GetType().GetFields();
                foreach (FieldInfo fInfo in fields)
                {
                    // Every attribute implementing IDbValidationAttribute runs, inherited ones
                    // included, and each appends its own messages, so one field can report several
                    // errors.
                    foreach (Attribute attribute in fInfo.GetCustomAttributes(typeof(IDbValidationAttribute), true))
                    {
                        ((IDbValidationAttribute)attribute).Validate(o, fInfo, errors);
                    }
                    // Strings are classes but live in the System namespace, so they are not
                    // descended into. Nested user types are validated, and their errors are merged
                    // in after the field's own.
                    if (fInfo.FieldType.IsClass || fInfo.FieldType.IsInterface)
                    {
                        if (fInfo.FieldType.Namespace != "System")
                        {
                            errors.AddRange(Validate(fInfo.GetValue(o), true, null));
                        }
                    }
                }
                // Methods marked with the custom database validation attribute run and add their errors.
                foreach (MethodInfo mInfo in o.GetType().GetMethods())
                {
                    foreach (Attribute attribute in mInfo.GetCustomAttributes(typeof(CustomDatabaseValidationAttribute), true))
                    {
                        ((CustomDatabaseValidationAttribute)attribute).Validate(o, mInfo, errors);
                    }
                }
            }
            else if (!allowNullObject)
            {
                // With a null object and allowNullObject false, the list holds just nullMessage.
                // With allowNullObject true it is returned empty.
                errors.Add(nullMessage);
            }
            return errors;
        }

        /// <summary>
        /// Returns one row per schema error, with the columns Row, Error, DetailedError and
        /// ErrorPath, all holding strings. An empty table with these columns means either that
        /// there were no errors or that no IsValid method was found.
        /// </summary>
        public static DataTable Validate(string SchemaName, JObject o)
        {


            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("Row"));
            dt.Columns.Add(new DataColumn("Error"));
            dt.Columns.Add(new DataColumn("DetailedError"));
            dt.Columns.Add(new DataColumn("ErrorPath"));

                // The schema is read from ~/BrineVik/Format/Schema under the web root, so this
                // needs a live HttpContext. A missing file throws before any validation runs.
                string fileName = System.IO.Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/Schema"), SchemaName);
                 
                if (!File.Exists(fileName))
                {
                    throw new Exception("Schema File Not Exist");
                }
                string schemaDataText = File.ReadAllText(fileName);

            IList<string> errors = new List<string>();


            string d1 = System.Web.HttpContext.Current.Server.MapPath("~/bin/Newtonsoft.Json.Schema.dll");

            new GstHandler.CtrlComman().Log("dll Path : ",d1);

            // The schema library is loaded by path from the site's bin folder and used only
            // through reflection, so its types and methods are looked up by name at run time.
            System.Reflection.Assembly a = System.Reflection.Assembly.LoadFrom(d1);
            new GstHandler.CtrlComman().Log("Load", d1);
            Type sp = a.GetType("Newtonsoft.Json.Schema.JSchema");
            // JSchema.Parse(string) is static, so the target passed to Invoke is ignored. The
            // parsed schema travels on as a plain object.
            var schema = sp.GetMethod("Parse", new Type[] { typeof(string) }).Invoke(sp, new object[] { schemaDataText });

            new GstHandler.CtrlComman().Log("schema Load", "Done");

            Type sp2 = a.GetType("Newtonsoft.Json.Schema.SchemaExtensions");

            new GstHandler.CtrlComman().Log("Type2", "Done");

            foreach (var x in sp2.GetMethods())
            {
                // The first SchemaExtensions method named IsValid with three parameters is taken.
                // The loop breaks after it, so only one validation call is made.
                if (x.Name == "IsValid" && x.GetParameters().Length == 3)
                {
                    new GstHandler.CtrlComman().Log("IsValid", "Found");

                    var parameters = new object[] { o, schema, errors };
                    // The third parameter is an out list of messages. Reflection writes out values
                    // back into the argument array, which is why the list is read from
                    // parameters[2] and not from the local.
                    x.Invoke(sp2, parameters);
                    new GstHandler.CtrlComman().Log("output", "Get");

                    errors = (IList<string>)parameters[2];

                    string d3 = "";
                    string eer = "";
                    foreach (string s1 in errors)
                    {
                        eer = s1;
                        new GstHandler.CtrlComman().Log("Error : ", s1);
                        string dr1 = "", dr2 = "", dr3 = "", dr5 = "";
                        dr1 = dr2 = dr3 = dr5 = "";
                        // A message with more than three comma parts keeps its last two parts as
                        // the second and third fields and rejoins the rest as the text. Setting d3
                        // to ",," gives a three-slot array to fill.
                        string[] erarray = eer.Split(',');
                        if (erarray.Length > 3)
                        {
                            d3 = ",,";
                        }
                        else
                        {
                            d3 = eer;
                        }
                        string[] earray = d3.Split(',');
                        if (erarray.Length > 3)
                        {
                            int j = erarray.Length - 1;
                            int i = erarray.Length - 2;
                            for (int s = 0; s < i; s++)
                            {
                                if (s > 0)
                                {
                                    earray[0] += ",";
                                }
                                earray[0] += erarray[s];
                            }
                            earray[1] = erarray[i];
                            earray[2] = erarray[j];

                        }
                        for (int j = 0; j < earray.Length; j++)
                        {
                            if (j == 0)
                            {
                                dr1 = earray[j];
                                // A fixed line is appended to Form_JsonGen.txt under
                                // ~/RenlarelBal/BalLog for every message. The call throws if that
                                // folder does not exist.
                                System.IO.File.AppendAllText(System.Web.HttpContext.Current.Server.MapPath("~/RenlarelBal/BalLog/Form_JsonGen.txt"), "6.14\r\n");
                                dr3 = dr1;
                            }
                            else if (j == 1)
                            {
                                dr2 = earray[j].Trim().Replace("line","").Trim() ;
                            }

                        }

                        DataRow dr = dt.NewRow();
                        dr["Row"] = dr2;
                        dr["Error"] = dr1;
                        dr["DetailedError"] = dr3;
                        // ErrorPath is always empty and DetailedError repeats Error, because dr5
                        // is never assigned and dr3 copies dr1.
                        dr["ErrorPath"] = dr5;
                        dt.Rows.Add(dr);
                    }

                    break;
                }
            }

            return dt;
        }
    }

        #region class

        /// <summary>
        /// Marks a public method whose returned string list is appended to the errors. The method
        /// loop in Validate picks it up, and its field overload does nothing.
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Method)]
        public class CustomDatabaseValidationAttribute : Attribute, IDbValidationAttribute
        {
            public void Validate(object o,FieldInfo FieldInfo, IList<string> errors)
            {

            }
            public void Validate(object o, MethodInfo info, IList<string> errors)
            {
                // The method is invoked with no arguments and must return an IList<string>. A
                // method that takes parameters or returns another type throws here.
                foreach (string val in (IList<string>)info.Invoke(o, null))
                {
                    errors.Add(val);
                }

            }




        }
        /// <summary>
        /// Reports a field whose value is null unless IsNullable is set. The default message puts
        /// the field name at {0}.
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Field)]
        public class FieldNullableAttribute : Attribute, IDbValidationAttribute
        {
            #region IDbValidationAttribute Members

            private bool mIsNullable = false;

            public bool IsNullable
            {
                get { return mIsNullable; }
                set { mIsNullable = value; }
            }

            private string mMessage = "{0} cannot be null";

            public string Message
            {
                get
                {
                    {
                        return mMessage;
                    }
                }
                set
                {
                    // A null message is stored as an empty string, so a failed check then adds an
                    // empty error entry instead of throwing in String.Format. Every attribute
                    // below treats Message the same way.
                    if (value == null)
                    {
                        mMessage = string.Empty;
                        return;
                    }
                    mMessage = value;
                }
            }

            private string _errTyp = "";
            public string errTyp
            {
                get
                {
                    {
                        return _errTyp;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        _errTyp = string.Empty;
                        return;
                    }
                    _errTyp = value;
                }
            }

            public void Validate(object o, MethodInfo info, IList<string> errors)
            {

            }
            public void Validate(object o, FieldInfo FieldInfo, IList<string> errors)
            {
                // Value types such as int are boxed and never null, so this check only catches
                // reference-type fields and Nullable fields holding no value.
                if (FieldInfo.GetValue(o) == null && !IsNullable)
                {
                    errors.Add(String.Format(mMessage, FieldInfo.Name));
                }
            }

            #endregion
        }

        /// <summary>
        /// Reports a field whose value converts to null or an empty string. A value of 0 or false
        /// passes, because it converts to "0" or "False".
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Field)]
        public class FieldRequiredAttribute : Attribute, IDbValidationAttribute
        {
            #region IDbValidationAttribute Members

            private string mMessage = "{0} is Mandetory";

            public string Message
            {
                get
                {
                    {
                        return mMessage;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        mMessage = string.Empty;
                        return;
                    }
                    mMessage = value;
                }
            }

            private string _errTyp = "";
            public string errTyp
            {
                get
                {
                    {
                        return _errTyp;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        _errTyp = string.Empty;
                        return;
                    }
                    _errTyp = value;
                }
            }

            public void Validate(object o, MethodInfo info, IList<string> errors)
            {

            }
            public void Validate(object o, FieldInfo FieldInfo, IList<string> errors)
            {
                // Convert.ToString turns null into an empty string, so a null field and an empty
                // string field give the same error.
                if (string.IsNullOrEmpty(Convert.ToString(FieldInfo.GetValue(o))))
                {
                    errors.Add(String.Format(mMessage, FieldInfo.Name));
                }
            }

            #endregion
        }

        /// <summary>
        /// Checks int, double and decimal fields against MinValue and MaxValue. Other types,
        /// including long, float and null, are not checked.
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Field)]
        public class FieldValueInRangeAttribute : Attribute, IDbValidationAttribute
        {
            #region IDbValidationAttribute Members

            private string mMessage = "{0} between {1} to {2}";

            public string Message
            {
                get
                {
                    {
                        return mMessage;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        mMessage = string.Empty;
                        return;
                    }
                    mMessage = value;
                }
            }

            private string _errTyp = "";
            public string errTyp
            {
                get
                {
                    {
                        return _errTyp;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        _errTyp = string.Empty;
                        return;
                    }
                    _errTyp = value;
                }
            }
            /// <summary>
            /// A bound of -1 means the bound is not set, so a limit of exactly -1 cannot be
            /// enforced.
            /// </summary>
            private double mMaxValue = -1;

            public double MaxValue
            {
                get { return mMaxValue; }
                set { mMaxValue = value; }
            }

            private double mMinValue = -1;

            public double MinValue
            {
                get { return mMinValue; }
                set { mMinValue = value; }
            }

            public void Validate(object o, MethodInfo info, IList<string> errors)
            {

            }
            public void Validate(object o, FieldInfo FieldInfo, IList<string> errors)
            {
                object val = FieldInfo.GetValue(o);
                if (val is int)
                {
                    // The bounds are cast to int, which drops any fraction, so a MaxValue of 12.9
                    // acts as 12. For example, with MinValue 1 and MaxValue 12, a field named
                    // Month holding 13 adds "Month between 1 to 12".
                    if ((MaxValue != -1 && (int)val > (int)MaxValue) ||
                        (MinValue != -1 && (int)val < (int)MinValue))
                    {
                        errors.Add(String.Format(mMessage, FieldInfo.Name, MinValue, MaxValue));
                    }
                }
                else if (val is double)
                {
                    if ((MaxValue != -1 && (double)val > MaxValue) ||
                        (MinValue != -1 && (double)val < MinValue))
                    {
                        errors.Add(String.Format(mMessage, FieldInfo.Name, MinValue, MaxValue));
                    }
                }
                else if (val is decimal)
                {
                    // The double bounds are converted to decimal for the comparison, while the
                    // message still shows them as doubles.
                    if ((MaxValue != -1 && (decimal)val > (decimal)MaxValue) ||
                        (MinValue != -1 && (decimal)val < (decimal)MinValue))
                    {
                        errors.Add(String.Format(mMessage, FieldInfo.Name, MinValue, MaxValue));
                    }
                }
            }

            #endregion
        }
        /// <summary>
        /// Checks the length of non-empty string fields. Empty strings and values of other types
        /// pass.
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Field)]
        public class FieldLengthInRangeAttribute : Attribute, IDbValidationAttribute
        {
            #region IDbValidationAttribute Members

            private int mMaxLegnth = -1;

            public int MaxLength
            {
                get { return mMaxLegnth; }
                set { mMaxLegnth = value; }
            }

            private int mMinLegnth = -1;

            public int MinLength
            {
                get { return mMinLegnth; }
                set { mMinLegnth = value; }
            }
            /// <summary>
            /// The default text shows MinLength at {1}. With MinLength and MaxLength both 15, a
            /// 14-character value in a field named GSTIN gives "GSTIN can only be 15 character(s)
            /// long".
            /// </summary>
            private string mMessage = "{0} can only be {1} character(s) long";

            public string Message
            {
                get
                {
                    {
                        return mMessage;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        mMessage = string.Empty;
                        return;
                    }
                    mMessage = value;
                }
            }

            private string _errTyp = "";
            public string errTyp
            {
                get
                {
                    {
                        return _errTyp;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        _errTyp = string.Empty;
                        return;
                    }
                    _errTyp = value;
                }
            }

            public void Validate(object o, MethodInfo info, IList<string> errors)
            {

            }
            public void Validate(object o, FieldInfo FieldInfo, IList<string> errors)
            {
                object val = FieldInfo.GetValue(o);
                if (val is string)
                {
                    if ((string)val != String.Empty)
                    {
                        // A value of -1 in either bound switches that side off, as in the value
                        // range attribute.
                        if ((MaxLength != -1 && ((string)val).Length > MaxLength) ||
                            (MinLength != -1 && ((string)val).Length < MinLength))
                        {
                            errors.Add(String.Format(mMessage, FieldInfo.Name, MinLength, MaxLength));
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Matches non-empty string fields against Pattern. Values of other types and empty strings
        /// are skipped.
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Field)]
        public class FieldPatternAttribute : Attribute, IDbValidationAttribute
        {
            #region IDbValidationAttribute Members

            private string mPattern;

            public string Pattern
            {
                get { return mPattern; }
                set { mPattern = value; }
            }
            private string mMessage = "{0} is Invalid Pattern.";

            public string Message
            {
                get
                {
                    {
                        return mMessage;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        mMessage = string.Empty;
                        return;
                    }
                    mMessage = value;
                }
            }
            private string _errTyp = "";
            public string errTyp
            {
                get
                {
                    {
                        return _errTyp;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        _errTyp = string.Empty;
                        return;
                    }
                    _errTyp = value;
                }
            }
            public void Validate(object o, MethodInfo info, IList<string> errors)
            {

            }
            public void Validate(object o, FieldInfo FieldInfo, IList<string> errors)
            {
                object val = FieldInfo.GetValue(o);
                if (val is string)
                {
                    // Regex.IsMatch succeeds on a match anywhere in the value, so a pattern needs
                    // ^ and $ to check the whole string. For example, "\d{6}" accepts "A123456".
                    Regex regex = new Regex(Pattern);
                    if ((string)val != String.Empty)
                    {

                        if (!regex.IsMatch((string)val))
                        {
                            errors.Add(String.Format(mMessage, FieldInfo.Name));
                        }
                    }
                }
            }

            #endregion
        }
        /// <summary>
        /// Works like FieldPatternAttribute, but Pattern holds several expressions separated by
        /// '#', and the value passes if any one of them matches.
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Field)]
        public class FieldMultPatternAttribute : Attribute, IDbValidationAttribute
        {
            #region IDbValidationAttribute Members

            private string mPattern;

            public string Pattern
            {
                get { return mPattern; }
                set { mPattern = value; }
            }
            private string mMessage = "{0} is Invalid Pattern.";

            public string Message
            {
                get
                {
                    {
                        return mMessage;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        mMessage = string.Empty;
                        return;
                    }
                    mMessage = value;
                }
            }
            private string _errTyp = "";
            public string errTyp
            {
                get
                {
                    {
                        return _errTyp;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        _errTyp = string.Empty;
                        return;
                    }
                    _errTyp = value;
                }
            }

            public void Validate(object o, MethodInfo info, IList<string> errors)
            {

            }
            public void Validate(object o, FieldInfo FieldInfo, IList<string> errors)
            {
                object val = FieldInfo.GetValue(o);
                if (val is string)
                {
                    if ((string)val != String.Empty)
                    {
                        bool mflag = true;
                        // For example, "^\d{6}$#^NA$" accepts "NA" on its second piece. An empty
                        // piece, as produced by a trailing '#', matches every value.
                        string[] p = Pattern.Split('#');
                        foreach (string p1 in p)
                        {
                            Regex regex = new Regex(p1);
                            if (regex.IsMatch((string)val))
                            {
                                mflag = false;
                                break;
                            }
                        }
                        if (mflag)
                        {
                            errors.Add(string.Format(mMessage, FieldInfo.Name));
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Accepts a non-empty string field only when its value equals one of the '|'-separated
        /// entries in FixValue.
        /// </summary>
        [global::System.AttributeUsage(AttributeTargets.Field)]
        public class FieldFixValuesAttribute : Attribute, IDbValidationAttribute
        {
            #region IDbValidationAttribute Members

            private string mFixValue;

            public string FixValue
            {
                get { return mFixValue; }
                set { mFixValue = value; }
            }
            private string mMessage = "{0} Not in {1}.";

            public string Message
            {
                get
                {
                    {
                        return mMessage;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        mMessage = string.Empty;
                        return;
                    }
                    mMessage = value;
                }
            }
            private string _errTyp = "";
            public string errTyp
            {
                get
                {
                    {
                        return _errTyp;
                    }
                }
                set
                {
                    if (value == null)
                    {
                        _errTyp = string.Empty;
                        return;
                    }
                    _errTyp = value;
                }
            }

            public void Validate(object o, MethodInfo info, IList<string> errors)
            {

            }
            public void Validate(object o, FieldInfo FieldInfo, IList<string> errors)
            {
                object val = FieldInfo.GetValue(o);
                if (val is string)
                {
                    if ((string)val != String.Empty)
                    {
                        object[] strArray = FixValue.Split('|');
                        // Array.IndexOf compares with Equals, so matching is exact and
                        // case-sensitive. For a field named Code, FixValue "Y|N" rejects "y" with
                        // "Code Not in Y|N.".
                        if (Array.IndexOf(strArray, val) == -1)
                        {
                            errors.Add(String.Format(mMessage, FieldInfo.Name, FixValue));
                        }
                    }
                }
            }

            #endregion
        }

        #endregion

}
