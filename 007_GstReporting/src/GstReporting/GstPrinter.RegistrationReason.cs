/*
 * Turns a four-letter GST registration reason code into the text printed for it. A blank or
 * unrecognised code gives an empty string instead.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.WebControls;
using HtmlAgilityPack;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;
using Newtonsoft.Json;

namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// Looks the code up in a fixed table of fifteen entries. Callers must pass a non-null
        /// string, because Trim is called on it before any lookup.
        /// </summary>
        private string getRegReason(string RegReason)
        {
            // Stays empty for blank input and for any code that matches no case, so callers always
            // get a string back to print.
            string result = "";
            // Only trims for this blank check, so an all-whitespace code such as "   " skips the
            // switch and returns "".
            if (RegReason.Trim() != "")
            {
                // Matches the untrimmed value with case-sensitive ordinal comparison. "CRTH" gives
                // "Crossing the threshold", but " CRTH" or "crth" matches nothing and returns "".
                switch (RegReason)
                {
                    case "CRTH":
                        {
                            result = "Crossing the threshold";
                            break;
                        }
                    case "INSS":
                        {
                            result = "Inter-State supply";
                            break;
                        }
                    case "LPRS":
                        {
                            result = "Liability to pay tax as recipient of goods or services u/s 9(3) or 9(4)";
                            break;
                        }
                    case "TBCO":
                        {
                            result = "Transfer / Succession of business";
                            break;
                        }
                    case "DPRO":
                        {
                            result = "Death of the Proprietor";
                            break;
                        }
                    case "DMER":
                        {
                            result = "De-merger";
                            break;
                        }
                    case "CICB":
                        {
                            result = "Change in constitution of business";
                            break;
                        }
                    case "ECOM":
                        {
                            result = "E-Commerce Operator";
                            break;
                        }
                    case "DSEP":
                        {
                            result = "Selling through e-Commerce portal";
                            break;
                        }
                    case "VOLN":
                        {
                            result = "Voluntary Basis";
                            break;
                        }
                    case "ISDN":
                        {
                            result = "Input Service Distributor only";
                            break;
                        }
                    case "SBOP":
                        {
                            result = "Supplies on behalf of other taxable Person";
                            break;
                        }
                    case "SEZU":
                        {
                            result = "SEZ Unit";
                            break;
                        }
                    case "SDEV":
                        {
                            result = "SEZ Developer";
                            break;
                        }
                    // Only the exact code NOTA maps to "Others". Unknown codes do not fall back to
                    // this text; they leave the result empty.
                    case "NOTA":
                        {
                            result = "Others";
                            break;
                        }
                }
            }
            // Returns either the matched description or the empty default, with no other outcome
            // for a non-null argument.
            return result;
        }
    }
}
