/*
 * Validates an e-way bill payload in two stages. First, Validator.Validate checks the EwbDtls
 * object and each of its items. Only if that yields no messages are the cross-field rules applied.
 * These tie subSupplyType to supplyType, docType to subSupplyType, the GSTINs to the kind of
 * supply, transport documents to transMode, and vehicleNo to a set of accepted shapes. Messages
 * are collected into one list rather than stopping at the first.
 */
using System.Collections.Generic;

namespace GstHandler.Controller.EWay
{

    public class EWCommon : CtrlComman
    {
        /// <summary>
        /// o.itemList must be non-null, because a foreach over a null list throws
        /// NullReferenceException.
        /// </summary>
        public List<string> EWay_Validator(EWSchema.EwbDtls o)
        {
            List<string> vErrors = Validator.Validate(o);

            foreach (EWSchema.ItemList t in o.itemList)
            {
                vErrors.AddRange(Validator.Validate(t));
            }
            // Cross-field rules run only when every per-field check passed, so a single format
            // error hides all the rules below.
            if (vErrors.Count == 0)
            {
                #region Invoice(supplytype, subsupplytype, documnettype, catage, from gstin, to gstin) Validation
                // A missing supplyType or docType, or subSupplyType "0", skips the supply-type,
                // document-type and GSTIN rules entirely.
                if (!string.IsNullOrEmpty(o.supplyType) && o.subSupplyType != "0" && !string.IsNullOrEmpty(o.docType))
                {
                    bool isok = true;
                    // Inward allows subtypes 1, 2, 5, 6, 7, 8, 9 and 12; outward allows 1, 3, 4,
                    // 5, 8, 9, 10, 11 and 12. For example, inward with "3" fails here, and isok
                    // then skips the docType and GSTIN rules.
                    if (o.supplyType == "I" && System.Array.IndexOf(new string[] { "1", "2", "5", "6", "7", "8", "9", "12" }, o.subSupplyType) == -1)
                    {
                        vErrors.Add("subSupplyType is Invalid ...!!!");
                        isok = false;
                    }
                    else if (o.supplyType == "O" && System.Array.IndexOf(new string[] { "1", "3", "4", "5", "8", "9", "10", "11", "12" }, o.subSupplyType) == -1)
                    {
                        vErrors.Add("subSupplyType is Invalid ...!!!");
                        isok = false;
                    }
                    if (isok == true)
                    {
                        #region DocType
                        // The first branch whose condition holds wins. Some conditions include the
                        // docType test, so a valid pair such as "2" with "BOE" falls through the
                        // rest of the chain. That is harmless only as long as no later branch also
                        // matches that subtype.
                        if (o.subSupplyType == "1" || o.subSupplyType == "3")
                        {
                            if (o.docType != "INV" && o.docType != "BIL")
                            {
                                vErrors.Add("docType is Invalid ...!!!");
                            }
                        }
                        else if (o.subSupplyType == "2" && o.docType != "BOE")
                        {
                            vErrors.Add("docType is Invalid ...!!!");
                        }
                        else if (System.Array.IndexOf(new string[] { "4", "5", "6", "7", "12", "10" }, o.subSupplyType) != -1 && o.docType != "CHL")
                        {
                            vErrors.Add("docType is Invalid ...!!!");
                        }
                        else if (o.supplyType == "O" && o.subSupplyType == "9" && o.docType != "INV" && o.docType != "BIL" && o.docType != "CHL")
                        {
                            // Outward subtype 9 accepts INV, BIL or CHL; the inward branch below
                            // also accepts BOE.
                            vErrors.Add("docType is Invalid ...!!!");
                        }
                        else if (o.supplyType == "I" && o.subSupplyType == "9" && o.docType != "INV" && o.docType != "BIL" && o.docType != "CHL" && o.docType != "BOE")
                        {
                            vErrors.Add("docType is Invalid ...!!!");
                        }
                        else if (o.subSupplyType == "11" || o.subSupplyType == "8")
                        {
                            // Subtypes 8 and 11 accept CHL or OTH.
                            if (o.docType != "CHL" && o.docType != "OTH")
                            {
                                vErrors.Add("docType is Invalid ...!!!");
                            }
                        }

                        #endregion
                        #region GSTIN

                        // GSTIN rules apply only when toGstin is present. "URP" is matched as a
                        // literal value against both GSTIN fields.
                        if (!string.IsNullOrEmpty(o.toGstin))
                        {
                            if (o.supplyType == "O")
                            {
                                // Outward subtype 3 needs toGstin "URP", and subtypes 11, 5, 12
                                // and 10 need toGstin equal to fromGstin. The else-if means only
                                // the first failing rule is reported.
                                if (o.subSupplyType == "3" && o.toGstin != "URP")
                                {
                                    vErrors.Add("In case of Export Invoice toGstin should be URP...!!!");
                                }
                                else if ((o.subSupplyType == "11" || o.subSupplyType == "5" || o.subSupplyType == "12" || o.subSupplyType == "10") && o.toGstin != o.fromGstin)
                                {
                                    vErrors.Add("In case of (Line Sales,Recipient Not Known,Exhibition or Fairs,For Own Use) toGstin should be equal to fromGstin...!!!");
                                }
                            }
                            else
                            {
                                // Inward "2" requires fromGstin "URP". Inward "9" with a "BOE"
                                // document also requires fromGstin "URP".
                                if (o.subSupplyType == "2" && o.fromGstin != "URP")
                                {
                                    vErrors.Add("In case of Import Invoice fromGstin should be URP...!!!");
                                }
                                else if (o.subSupplyType == "9" && o.docType == "BOE" && o.fromGstin != "URP")
                                {
                                    vErrors.Add("In case of SKD/CKD Invoice fromGstin should be URP...!!!");
                                }
                                else if (o.subSupplyType == "5" || o.subSupplyType == "12")
                                {
                                    // Inward 5 and 12 need equal GSTINs as the outward ones do.
                                    // Inward 10 and 11 never reach this point, because isok was
                                    // cleared for them.
                                    if (o.toGstin != o.fromGstin)
                                    {
                                        vErrors.Add("In case of (Exhibition or Fairs,For Own Use) fromGstin should be equal to toGstin...!!!");
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                }
                #endregion

                #region Transport
                // Modes "2", "3" and "4" need both transDocNo and transDocDate. Any other value
                // except "0", including null, needs nothing here, while mode "0" instead requires
                // transporterId.
                if (o.transMode != "0")
                {
                    if (o.transMode == "2" || o.transMode == "3" || o.transMode == "4")
                    {
                        if (string.IsNullOrEmpty(o.transDocNo))
                        {
                            vErrors.Add("transDocNo is mandatory ...!!!");
                        }
                        if (string.IsNullOrEmpty(o.transDocDate))
                        {
                            vErrors.Add("transDocDate is mandatory ...!!!");
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(o.transporterId))
                    {
                        vErrors.Add("transporterId is mandatory ...!!!");
                    }
                }
                #endregion

                #region VehicleNumber
                // An empty vehicleNo skips this check. A non-empty one must match at least one of
                // the six patterns or the prefix rule.
                if (!string.IsNullOrEmpty(o.vehicleNo))
                {
                    // IgnoreCase makes the patterns accept lower case too. For example,
                    // "AB12CD1234" matches r2 and "abc1234" matches r3.
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^[a-zA-Z]{2}[0-9]{6}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Regex r1 = new System.Text.RegularExpressions.Regex("^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{1}[0-9]{4}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Regex r2 = new System.Text.RegularExpressions.Regex("^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{2}[0-9]{4}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Regex r3 = new System.Text.RegularExpressions.Regex("^[a-zA-Z]{3}[0-9]{4}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Regex r4 = new System.Text.RegularExpressions.Regex("^[a-zA-Z]{2}[0-9]{3}[a-zA-Z]{1}[0-9]{4}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Regex r5 = new System.Text.RegularExpressions.Regex("^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{3}[0-9]{4}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    #region External Conditions
                    bool rvalue = r.IsMatch(o.vehicleNo);
                    bool r1value = r1.IsMatch(o.vehicleNo);
                    bool r2value = r2.IsMatch(o.vehicleNo);
                    bool r3value = r3.IsMatch(o.vehicleNo);
                    bool r4value = r4.IsMatch(o.vehicleNo);
                    bool r5value = r5.IsMatch(o.vehicleNo);

                    // The prefix rule is case-sensitive and checks only a length of 8. So
                    // "TR12AB34", which fits no pattern, passes here, while "tr12ab34" fails.
                    bool r6value = (o.vehicleNo.StartsWith("DF") || o.vehicleNo.StartsWith("TR") || o.vehicleNo.StartsWith("BP") || o.vehicleNo.StartsWith("NP")) && o.vehicleNo.Length == 8;
                    #endregion

                    if (!rvalue && !r1value && !r2value && !r3value && !r4value && !r5value && !r6value)
                    {
                        vErrors.Add("Invalid vehicle number. It must be in format of [AB1234, AB12A1234, AB12AB1234, ABC1234, AB123A1234, AB12ABC1234, DFXXXXXX (for Defence Vehicle), TRXXXXXX (for Temporary Vehicle), BPXXXXXX (for Bhutan), NPXXXXXX (for Nepal)]");
                    }
                }
                #endregion
            }
            // The list holds either Validator's messages or the rule messages, never both, since
            // the rules run only when the first list is empty.
            return vErrors;
        }
    }
}
