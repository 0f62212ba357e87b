/*
 * Helpers for the import class that look up ledger and group rows in the master DataSet held in
 * datasetMaster, and that reshape XML. Ledger and group lookups share the cached views _viewLedger
 * and _viewGroup. Each lookup sets a RowFilter on them and leaves it applied, so a result must be
 * read before the next lookup. GetLedgerGroup walks the group chain through
 * GetParentChildHierarchy, which filters the GROUP table's DefaultView, the same view object
 * cached in _viewGroup. GetPartyLedgerNameDetail reads a party's registration, identifier and
 * supply-nature fields, falling back to the voucher row for the identifier. RemoveAttributes
 * strips attributes from selected XML nodes and all their descendants.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Xml;
using System.Xml.Schema;


using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using EvraNia.CommFunctions;
using EvraNia.Function;

using GSTExtLib.Sql;
using GSTExtLib.Event;

namespace GSTExtLib.Tally
{
    /// <summary>
    /// Tally Import Class
    /// </summary>
    public partial class TallyImport : Utility.Util
    {
        /// <summary>
        /// Returned by GetPartyLedgerNameDetail. String fields stay null when the ledger lacks the
        /// column or its value is not a mapped case, and ISECOMMOPERATOR stays false.
        /// </summary>
        internal class PartyLedgerNameDetail
        {
            public string GSTIN;
            public string PARTYTYPE;
            public string REGISTRATIONTYPE;
            public string ECOMMMERCHANTID;
            public bool ISECOMMOPERATOR;
        }

        #region Delegates

        /// <summary>
        /// Handler signatures for process notifications, each taking a single event-args object.
        /// </summary>
        public delegate void Start(StartEventArgs e);

        public delegate void StatusTextChanged(StatusTextChangedEventArgs e);

        public delegate void Success(SuccessEventArgs e);
        public delegate void Failed(FailedEventArgs e);

        public delegate void Complete(CompleteEventArgs e);

        #endregion

        #region Generic Functions

        /// <summary>
        /// Retrieve State Name of the Ledger from the master ledger table and return it
        /// </summary>
        /// <param name="MasterXML"></param>
        /// <param name="LedgerName"></param>
        /// <returns></returns>
        private string GetLedgerStateName(string MasterXML, string LedgerName)
        {
            // Returns the ledger's state, or "OVERSEAS" when its country is set and is not India.
            // It returns an empty string when there is no LEDGER table or no matching ledger.
            string ledgerState = string.Empty;
            string countryName = string.Empty;

            // The LEDGER view is taken once and reused. GetLedgerGroup initialises the same field,
            // so whichever method runs first sets it.
            if (_viewLedger == null)
            {
                if (datasetMaster.Tables.Contains("LEDGER"))
                {
                    _viewLedger = datasetMaster.Tables["LEDGER"].DefaultView;
                }
            }

            // Single quotes are doubled for the filter literal, so ledger Cash 'A' becomes NAME =
            // 'Cash ''A'''. The filter stays on the shared view after return.
            if (_viewLedger != null)
                _viewLedger.RowFilter = string.Format("NAME = '{0}'", LedgerName.Replace("'", "''"));
            if (_viewLedger != null && _viewLedger.Count > 0)
            {
                // LEDSTATENAME wins when both state columns exist; STATENAME is the fallback.
                if (_viewLedger.Table.Columns.Contains("LEDSTATENAME"))
                {
                    ledgerState = _viewLedger[0]["LEDSTATENAME"].ToString();
                }
                else if (_viewLedger.Table.Columns.Contains("STATENAME"))
                {
                    ledgerState = _viewLedger[0]["STATENAME"].ToString();
                }

                if (_viewLedger.Table.Columns.Contains("COUNTRYNAME"))
                {
                    countryName = _viewLedger[0]["COUNTRYNAME"].ToString();
                }

                // The comparison trims and upper-cases, so " india " keeps the state while "Nepal"
                // gives OVERSEAS. An empty country leaves the state as read.
                if (!string.IsNullOrEmpty(countryName) && countryName.ToUpper().Trim() != "INDIA")
                {
                    ledgerState = "OVERSEAS";
                }
            }
            return ledgerState;
        }

        /// <summary>
        /// Gets Ledger Group of the specified Ledger Name
        /// From Ledger Name Collection get Group Name
        /// Then retrieve Group Name, Parent Group Name from the Group Collection
        /// Send It Back as Dictionary with Keys - LEDGERGROUPNAME ,PARENTGROUPNAME
        /// </summary>
        /// <param name="LedgerName"></param>
        private Dictionary<string, string> GetLedgerGroup(string LedgerName)
        {
            // Always returns all six keys: LEDGERGROUPNAME, PARENTGROUPNAME, LEDSTATENAME,
            // COUNTRYNAME, APPROPRIATEFOR and GSTAPPROPRIATETO. Anything not found is an empty
            // string.
            Dictionary<string, string> diDetails = new Dictionary<string, string>();

            if (_viewLedger == null)
            {
                if (datasetMaster.Tables.Contains("LEDGER"))
                {
                    _viewLedger = datasetMaster.Tables["LEDGER"].DefaultView;
                }
            }

            if (_viewGroup == null)
            {
                if (datasetMaster.Tables.Contains("GROUP"))
                {
                    _viewGroup = datasetMaster.Tables["GROUP"].DefaultView;
                }
            }

            string LedgerGroupName = string.Empty;
            string ParentGroupName = string.Empty;

            if (_viewLedger != null)
                _viewLedger.RowFilter = string.Format("NAME = '{0}'", LedgerName.Replace("'", "''"));
            if (_viewLedger != null && _viewLedger.Count > 0)
            {
                // A matched ledger is read through a PARENT column, so the LEDGER table must have
                // one.
                LedgerGroupName = _viewLedger[0]["PARENT"].ToString();
                diDetails.Add("LEDGERGROUPNAME", LedgerGroupName);

                if (_viewLedger.Table.Columns.Contains("COUNTRYNAME"))
                {
                    diDetails.Add("COUNTRYNAME", _viewLedger[0]["COUNTRYNAME"].ToString());
                }

                if (_viewLedger.Table.Columns.Contains("LEDSTATENAME"))
                {
                    diDetails.Add("LEDSTATENAME", _viewLedger[0]["LEDSTATENAME"].ToString());
                }
                else if (_viewLedger.Table.Columns.Contains("STATENAME"))
                {
                    diDetails.Add("LEDSTATENAME", _viewLedger[0]["STATENAME"].ToString());
                }

                // Same OVERSEAS rule as GetLedgerStateName, but here the key is added even when
                // the ledger table has no state column.
                if (diDetails.ContainsKey("COUNTRYNAME") && diDetails["COUNTRYNAME"].ToUpper().Trim() != "" && diDetails["COUNTRYNAME"].ToUpper().Trim() != "INDIA")
                {
                    if (diDetails.ContainsKey("LEDSTATENAME"))
                    {
                        diDetails["LEDSTATENAME"] = "OVERSEAS";
                    }
                    else
                    {
                        diDetails.Add("LEDSTATENAME", "OVERSEAS");
                    }
                }

                if (_viewLedger.Table.Columns.Contains("APPROPRIATEFOR"))
                {
                    diDetails.Add("APPROPRIATEFOR", _viewLedger[0]["APPROPRIATEFOR"].ToString());
                }

                if (_viewLedger.Table.Columns.Contains("GSTAPPROPRIATETO"))
                {
                    diDetails.Add("GSTAPPROPRIATETO", _viewLedger[0]["GSTAPPROPRIATETO"].ToString());
                }
            }

            // With no matching ledger, LedgerGroupName is empty and this filter looks for a group
            // with an empty name.
            if (_viewGroup != null)
                _viewGroup.RowFilter = string.Format("NAME = '{0}'", LedgerGroupName.Replace("'", "''"));
            if (_viewGroup != null && _viewGroup.Count > 0)
            {
                ParentGroupName = _viewGroup[0]["PARENT"].ToString();
            }

            if (datasetMaster.Tables.Contains("GROUP"))
            {
                // Collects the chain from the ledger's own group upward, one NAME/PARENT row per
                // level. Its filter replaces the one just set on _viewGroup, because both use the
                // same DefaultView.
                DataTable tblBack = GetParentChildHierarchy(LedgerGroupName, datasetMaster.Tables["GROUP"]);
                DataRow[] rw2009 = new DataRow[0];
                // If any group in the chain has "Duties & Taxes" or "Duty & Taxes" as its parent,
                // that parent is the result. The chain (Output Tax, Duties & Taxes), (Duties &
                // Taxes, Current Liabilities) yields "Duties & Taxes".
                rw2009 = tblBack.Select("[PARENT] in('" + "Duties & Taxes" + "', '" + "Duty & Taxes" + "')");

                if (rw2009.Length > 0)
                {
                    ParentGroupName = rw2009[0]["PARENT"]?.ToString() ?? "";
                }
                else
                {
                    // Otherwise the result is the chain's top group, whose parent is empty or
                    // Primary. The chain (Sundry Debtors, Current Assets), (Current Assets,
                    // Primary) yields "Current Assets". If neither select matches, the direct
                    // parent read from _viewGroup is kept.
                    rw2009 = tblBack.Select("[PARENT] = '' OR [PARENT] = 'Primary'");
                    if (rw2009.Length > 0)
                    {
                        ParentGroupName = rw2009[0]["NAME"]?.ToString() ?? "";
                    }
                }
            }
            else
            {
                // Without a GROUP table, the ledger's own group stands in as the parent.
                ParentGroupName = LedgerGroupName;
            }

            diDetails.Add("PARENTGROUPNAME", ParentGroupName);

            if (!diDetails.ContainsKey("LEDGERGROUPNAME"))
            {
                diDetails.Add("LEDGERGROUPNAME", string.Empty);
            }

            if (!diDetails.ContainsKey("PARENTGROUPNAME"))
            {
                diDetails.Add("PARENTGROUPNAME", string.Empty);
            }

            if (!diDetails.ContainsKey("LEDSTATENAME"))
            {
                diDetails.Add("LEDSTATENAME", string.Empty);
            }

            if (!diDetails.ContainsKey("COUNTRYNAME"))
            {
                diDetails.Add("COUNTRYNAME", string.Empty);
            }

            if (!diDetails.ContainsKey("APPROPRIATEFOR"))
            {
                diDetails.Add("APPROPRIATEFOR", string.Empty);
            }

            if (!diDetails.ContainsKey("GSTAPPROPRIATETO"))
            {
                diDetails.Add("GSTAPPROPRIATETO", string.Empty);
            }

            return diDetails;
        }

        /// <summary>
        /// Follows PARENT links from Name, adding one row per group found, and stops at the first
        /// name with no row in the table. Parent links must therefore end at such a name for the
        /// loop to finish. Rows come out ordered from the starting group to the topmost one found.
        /// </summary>
        private DataTable GetParentChildHierarchy(string Name, DataTable table)
        {
            DataTable tblBack = new DataTable();
            tblBack.Columns.AddRange(new DataColumn[] { new DataColumn("NAME", typeof(string)), new DataColumn("PARENT", typeof(string)) });

            DataView view1 = table.DefaultView;
            bool flag = true;
            do
            {
                // Setting RowFilter changes table.DefaultView for every other user of that view.
                view1.RowFilter = string.Format("NAME = '{0}'", Name.Replace("'", "''"));
                if (view1.Count == 0) flag = false;
                else
                {
                    DataRow row1 = tblBack.NewRow();
                    row1["NAME"] = Name;
                    row1["PARENT"] = view1[0]["PARENT"];
                    tblBack.Rows.Add(row1);
                    Name = view1[0]["PARENT"]?.ToString() ?? "";
                }
            }
            while (flag);

            return tblBack;
        }

        /// <summary>
        /// Depth-first: clears all attributes of each node, then recurses into its children, so
        /// whole subtrees end up attribute-free. Nodes without attributes, such as text nodes, are
        /// only recursed into.
        /// </summary>
        private void RemoveRecursive(System.Xml.XmlNodeList xmlNodeList)
        {
            foreach (System.Xml.XmlNode rw2030 in xmlNodeList)
            {
                if (rw2030.Attributes != null)
                {
                    rw2030.Attributes.RemoveAll();
                }

                RemoveRecursive(rw2030.ChildNodes);
            }
        }

        private string RemoveAttributes(string FilePath, string TagName)
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // The file is read into memory and never written back; the stripped XML is returned as
            // a string.
            xmlDocument.Load(FilePath);

            // TagName is evaluated as an XPath expression, e.g. "//VOUCHER" selects every VOUCHER
            // element. An expression that matches nothing returns the document unchanged.
            System.Xml.XmlNodeList nodes = xmlDocument.SelectNodes(TagName);
            RemoveRecursive(nodes);
            return xmlDocument.InnerXml;
        }

        private PartyLedgerNameDetail GetPartyLedgerNameDetail(string PartyName, DataRow VOUCHER_ROW)
        {
            // Returns null when there is no LEDGER table, the table is empty, PartyName is empty,
            // or no ledger has that name.
            if (datasetMaster == null || !datasetMaster.Tables.Contains("LEDGER") || datasetMaster.Tables["LEDGER"].Rows.Count == 0) return null;
            if (string.IsNullOrEmpty(PartyName)) return null;

            PartyName = PartyName.Replace("'", "''");
            DataRow[] rows = datasetMaster.Tables["LEDGER"].Select("NAME = '" + PartyName + "'");
            if (rows.Length == 0) return null;

            PartyLedgerNameDetail LedgerDetail = new PartyLedgerNameDetail();

            if (rows[0].Table.Columns.Contains("GSTREGISTRATIONTYPE"))
            {
                // Registration type is normalised by its trimmed, lower-cased value. composition
                // gives Composition, while regular, consumer and unregistered all give Regular.
                // Any other value leaves it null.
                switch ((rows[0]["GSTREGISTRATIONTYPE"]?.ToString() ?? "").Trim().ToLower())
                {
                    case "composition":
                        LedgerDetail.REGISTRATIONTYPE = "Composition"; break;
                    case "regular":
                    case "consumer":
                    case "unregistered":
                        LedgerDetail.REGISTRATIONTYPE = "Regular"; break;
                }
            }

            if (rows[0].Table.Columns.Contains("PARTYGSTIN"))
            {
                // Only a value of exactly 15 characters is kept. Anything else leaves GSTIN null.
                if ((rows[0]["PARTYGSTIN"]?.ToString() ?? "").Length == 15)
                {
                    LedgerDetail.GSTIN = rows[0]["PARTYGSTIN"]?.ToString() ?? "";
                }
            }

            if (rows[0].Table.Columns.Contains("GSTNATUREOFSUPPLY"))
            {
                // deemed export maps to EOU and sez to SEZ; any other value leaves PARTYTYPE null.
                switch ((rows[0]["GSTNATUREOFSUPPLY"]?.ToString() ?? "").Trim().ToLower())
                {
                    case "deemed export":
                        LedgerDetail.PARTYTYPE = "EOU"; break;
                    case "sez":
                        LedgerDetail.PARTYTYPE = "SEZ"; break;
                }
            }

            if (rows[0].Table.Columns.Contains("ISECOMMOPERATOR"))
            {
                // Case-sensitive: only the exact text "Yes" sets the flag.
                LedgerDetail.ISECOMMOPERATOR = (rows[0]["ISECOMMOPERATOR"]?.ToString() ?? "") == "Yes";
            }

            if (rows[0].Table.Columns.Contains("ECOMMMERCHANTID"))
            {
                LedgerDetail.ECOMMMERCHANTID = rows[0]["ECOMMMERCHANTID"]?.ToString() ?? "";
            }

            // When the ledger gives no 15-character value, the voucher row's PARTYGSTIN is tried.
            // If that value has 15 characters, REGISTRATIONTYPE is forced to Regular, replacing
            // even a Composition value read from the ledger. VOUCHER_ROW must be non-null when
            // this branch runs.
            if (string.IsNullOrEmpty(LedgerDetail.GSTIN) && VOUCHER_ROW.Table.Columns.Contains("PARTYGSTIN"))
            {
                if ((VOUCHER_ROW["PARTYGSTIN"]?.ToString() ?? "").Length == 15)
                {
                    LedgerDetail.GSTIN = VOUCHER_ROW["PARTYGSTIN"]?.ToString() ?? "";
                }

                if (!string.IsNullOrEmpty(LedgerDetail.GSTIN))
                {
                    LedgerDetail.REGISTRATIONTYPE = "Regular";
                }
            }

            return LedgerDetail;
        }

        #endregion
    }
}
