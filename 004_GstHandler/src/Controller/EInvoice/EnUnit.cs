/*
 * Lists unit codes for e-invoices; values are implicit and follow declaration order from BAG as 0
 * to YDS as 44, so inserting a member renumbers every later one.
 */
namespace GstHandler.Controller.EInvoice
{
    public enum enUnit
    {
        BAG,
        BAL,
        BDL,
        BKL,
        BOU,
        BOX,
        BTL,
        BUN,
        CAN,
        CBM,
        CCM,
        CMS,
        CTN,
        DOZ,
        DRM,
        GGK,
        GMS,
        GRS,
        GYD,
        KGS,
        KLR,
        KME,
        LTR,
        MTR,
        MLT,
        MTS,
        NOS,
        OTH,
        PAC,
        PCS,
        PRS,
        QTL,
        ROL,
        SET,
        SQF,
        SQM,
        SQY,
        TBS,
        TGM,
        THD,
        TON,
        TUB,
        UGS,
        UNT,
        YDS
    }
}
