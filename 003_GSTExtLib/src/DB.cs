/*
 * Supplies the library's software id and makes sure a company database has synonyms to shared
 * tables held in other databases. ID reads the id from the web session when there is one and falls
 * back to 16 otherwise, as in the service. UpdateSynonym runs one synonym-check procedure against
 * three databases in turn. For software id 21 it also drops a fixed set of local tables and points
 * synonyms at the database listed for software id 16 in that year. Every step checks the
 * connection's LastError and throws on the first failure.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvraNia.CommFunctions;

namespace GSTExtLib
{
    public class DB
    {

        /// <summary>
        /// With no HttpContext, as in a service, or no GatewayId in the session, the value is 16;
        /// otherwise the session value is converted through a 16-bit integer.
        /// </summary>
        public static int ID
        {
            get
            {
                if (System.Web.HttpContext.Current != null)
                {
                    if (System.Web.HttpContext.Current.Session["GatewayId"] != null)
                    {
                        return Convert.ToInt16(System.Web.HttpContext.Current.Session["GatewayId"]);
                    }
                }
                return 16;
            }
        }

        /// <summary>
        /// Returns true on every path that does not throw. Errors come back through LastError and
        /// are turned into exceptions, so no later step runs after a failed one.
        /// </summary>
        public static bool UpdateSynonym(int SoftId, int Year)
        {
            ///Check synonym In RenlarelData 
            string XML = "<objects><object name='tbl_gst_InvalidGstin'/> <object name='tbl_gst_validGstin'/>  <object name='tbl_gst_GSTNoDb'/> <object name='tbl_gst_additionalSignatoryDtl'/><object name='tbl_gst_addressDetail'/><object name='tbl_gst_GoodsServices'/><object name='tbl_gst_pinfo'/><object name='tbl_gst_Pinfo_banks'/><object name='tbl_gst_taskmaster'/><object name='tbl_gst_taskdetail'/><object name='tbl_eway_Settings'/><object name='tbl_CI_Settings'/><object name='tbl_Mst_EmailTemplate'/> <object name='tbl_gst_AssetRegister'/></objects>";
            dataConnSQL cn = new dataConnSQL(SoftId, Year);
            // Parameter names are passed as one string split on "~" and matched in order with the
            // values that follow: the target database name, then the XML listing the objects to
            // check.
            cn.ExecNonQry("usp_co_CheckSynonyms", "@CO_DB~@ObjXML", "RenlarelData", XML);
            if (!string.IsNullOrEmpty(cn.LastError))
                throw new Exception(cn.LastError);

            ///Check synonym In RenlarelMail 
            XML = "<objects> <object name='tbl_mail_EmailList'/><object name='tbl_mail_EmailAttachments'/><object name='tbl_mail_EmailAttFiles'/> </objects>";
            cn.ExecNonQry("usp_co_CheckSynonyms", "@CO_DB~@ObjXML", "RenlarelMail", XML);
            if (!string.IsNullOrEmpty(cn.LastError))
                throw new Exception(cn.LastError);

            ///Check synonym In evrania 
            XML = "<objects> <object name='pmnam'/><object name='pmadd'/><object name='tblreturnfilingmaster'/> </objects>";
            cn.ExecNonQry("usp_co_CheckSynonyms", "@CO_DB~@ObjXML", "evrania", XML);
            if (!string.IsNullOrEmpty(cn.LastError))
                throw new Exception(cn.LastError);

            // Only software id 21 takes this branch; any other id returns after the three checks
            // above.
            if (SoftId == 21)
            {
                cn = new dataConnSQL(sSoftwares.OfficeDB, 0);
                // The year is an int, so appending it keeps the query a plain number comparison;
                // the result is the database name listed for software id 16 in that year.
                string DBResult = cn.ExecSclrQryText("SELECT DataBaseNm FROM tbl_co_AppDatabases WHERE SoftId=16 AND [Year]=" + Year);

                if (!string.IsNullOrEmpty(cn.LastError))
                    throw new Exception(cn.LastError);
                // With no soft id 16 database listed for the year, the local tables stay as they are.
                if (string.IsNullOrEmpty(DBResult))
                    return true;

                cn = new dataConnSQL(SoftId, Year);
                string[] Tbuld = { "tbl_gst_GoodsItem", "tbl_gst_RecipientsDtl", "tbl_gst_SuppliersDtl", "tbl_gst_EPortalDtl", "tbl_gst_GoodsItem_unused", "tbl_gst_RecipientsDtl_unused", "tbl_gst_SuppliersDtl_unused", "tbl_gst_EPortalDtl_unused" };
                // Each table is dropped only if it exists as a user table, so a repeat run does
                // not fail on tables that are already gone. The drops come before the synonym
                // check so that four of these names are free for synonyms.
                foreach (string tab in Tbuld)
                {
                    cn.ExecNonQryText("IF OBJECT_ID('" + tab + "', 'u') IS NOT NULL BEGIN DROP TABLE " + tab + " END");
                    if (!string.IsNullOrEmpty(cn.LastError))
                        throw new Exception(cn.LastError);
                }


                // Only four of the eight dropped names get synonyms; the "_unused" names are
                // dropped and not recreated.
                XML = "<objects> <object name='tbl_gst_EPortalDtl'/><object name='tbl_gst_GoodsItem'/><object name='tbl_gst_RecipientsDtl'/><object name='tbl_gst_SuppliersDtl'/> </objects>";
                // DBResult was looked up before the drops and is known to name a listed
                // soft id 16 database for the year.
                cn.ExecNonQry("usp_co_CheckSynonyms", "@CO_DB~@ObjXML", DBResult, XML);


                if (!string.IsNullOrEmpty(cn.LastError))
                    throw new Exception(cn.LastError);
            }

            return true;
        }


    }
}
