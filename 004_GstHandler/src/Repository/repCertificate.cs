/*
 * Inserts, updates, deletes and lists certificate records through usp_gst_certificate, with
 * @Qrytyp choosing the operation. Every method is static and opens its own dataConnSQL for
 * HandlerCommon.Finyear. save, Update and Delete take codeno from the caller, while Get reads both
 * codeno and period from HandlerCommon.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Handler;
using EvraNia.CommFunctions;
using System.Collections.Generic;

namespace GstHandler.Repository
{
    public class repCertificate : CtrlComman
    {        
        /// <summary>
        /// Sends Qrytyp "insert" with the period, form number, GSTIN, both names and the PDF name
        /// of one certificate.
        /// </summary>
        public static void save(string codeno, int AssYear, int Period, string formno, string Gstin, string TrdName, string LegalName, string PDFName)
        {
            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@Qrytyp", "insert"));
            sqlParams.Add(new SqlParameter("@codeno", codeno));
            sqlParams.Add(new SqlParameter("@period", Period));
            sqlParams.Add(new SqlParameter("@formno", formno));
            sqlParams.Add(new SqlParameter("@Gstin", Gstin));
            sqlParams.Add(new SqlParameter("@TrdName", TrdName));
            sqlParams.Add(new SqlParameter("@LegalName", LegalName));
            sqlParams.Add(new SqlParameter("@PDFName", PDFName));
            
            mydataconsql.ExecuteNonQuery("usp_gst_certificate", CommandType.StoredProcedure, sqlParams.ToArray());
        }

        /// <summary>
        /// Qrytyp "update" identifies the row by codeno and rowid only and passes Email; no period
        /// is sent, unlike Delete.
        /// </summary>
        public static void Update(string codeno, int AssYear, string Email,int rowid)
        {
            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@Qrytyp", "update"));
            sqlParams.Add(new SqlParameter("@codeno", codeno));
           
            sqlParams.Add(new SqlParameter("@Email", Email));
            sqlParams.Add(new SqlParameter("@rowid", rowid));
            mydataconsql.ExecuteNonQuery("usp_gst_certificate", CommandType.StoredProcedure, sqlParams.ToArray());
        }

        /// <summary>
        /// The row to delete is matched by codeno, rowid and period together.
        /// </summary>
        public static void Delete(string codeno, int AssYear, int Period,int rowid)
        {
            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@Qrytyp", "delete"));
            sqlParams.Add(new SqlParameter("@codeno", codeno));            
            sqlParams.Add(new SqlParameter("@rowid", rowid));
            sqlParams.Add(new SqlParameter("@period", Period));
            mydataconsql.ExecuteNonQuery("usp_gst_certificate", CommandType.StoredProcedure, sqlParams.ToArray());
        }

        public static DataSet Get()
        {
            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@Qrytyp", "select"));
            sqlParams.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            // A missing "period" entry in HandlerCommon.nvc converts to 0 and a non-numeric one
            // throws FormatException; the procedure's DataSet is returned with default table
            // names.
            sqlParams.Add(new SqlParameter("@period", Convert.ToInt32(HandlerCommon.nvc["period"])));
            return mydataconsql.FillDataset("usp_gst_certificate", CommandType.StoredProcedure, sqlParams.ToArray());
        }
    }
}
