/*
 * Plain data classes hold one return as a tree of nested objects rooted at GSTR3bGet. The root
 * carries two strings and eight child objects, and some of those hold lists or further child
 * objects, down to leaves of double amounts. Every member is a public property over a private
 * field, with no constructor, validation or computed value, so whatever is set is stored and read
 * back unchanged. Nothing allocates children: a fresh instance has null in every object, list and
 * string member and 0 in every double and int, so a builder must create each level before filling
 * the one below it.
 */
using System.Collections.Generic;



namespace GSTRJsonGet
{
/// <summary>
/// Root of the tree. gstin and ret_period are free strings, and each of the eight object members is
/// independent, so any of them may be left null while the others are filled.
/// </summary>
public class GSTR3bGet
{
private string _gstin;
 private string _ret_period;
 private SupDetails _sup_details;
 private InterSup _inter_sup;
 private ItcElg _itc_elg;
 private InwardSup _inward_sup;
 private TxPmt _tx_pmt;
 private IntrLtfee _intr_ltfee;
 private TtVal _tt_val;
 private EcoDtls _eco_dtls;

 /// <summary>
 /// No length or pattern check happens here, so an empty or malformed string is kept exactly as
 /// set.
 /// </summary>
 public string gstin
{
get { return _gstin; }
set { _gstin = value; }
}

public string ret_period
{
get { return _ret_period; }
set { _ret_period = value; }
}

public SupDetails sup_details
{
get { return _sup_details; }
set { _sup_details = value; }
}

public InterSup inter_sup
{
get { return _inter_sup; }
set { _inter_sup = value; }
}

public ItcElg itc_elg
{
get { return _itc_elg; }
set { _itc_elg = value; }
}

public InwardSup inward_sup
{
get { return _inward_sup; }
set { _inward_sup = value; }
}

public TxPmt tx_pmt
{
get { return _tx_pmt; }
set { _tx_pmt = value; }
}

public IntrLtfee intr_ltfee
{
get { return _intr_ltfee; }
set { _intr_ltfee = value; }
}

public TtVal tt_val
{
get { return _tt_val; }
set { _tt_val = value; }
}

public EcoDtls eco_dtls
{
get { return _eco_dtls; }
set { _eco_dtls = value; }
}

}


/// <summary>
/// Groups two children of different widths: eco_sup has five amounts while eco_reg_sup has only
/// txval, so code that sums across both cannot expect iamt, camt, samt or csamt on the second.
/// </summary>
public class EcoDtls
{
private EcoSup _eco_sup;
 private EcoRegSup _eco_reg_sup;

 public EcoSup eco_sup
{
get { return _eco_sup; }
set { _eco_sup = value; }
}

public EcoRegSup eco_reg_sup
{
get { return _eco_reg_sup; }
set { _eco_reg_sup = value; }
}

}


public class EcoRegSup
{
/// <summary>
/// A double defaults to 0, so reading 0 back cannot tell an explicit zero from a value that was
/// never set.
/// </summary>
private double _txval;

 public double txval
{
get { return _txval; }
set { _txval = value; }
}

}


/// <summary>
/// The amounts are binary floating point, so a value such as 0.1 is not held exactly and long sums
/// can drift by tiny fractions; round before comparing or displaying totals.
/// </summary>
public class EcoSup
{
private double _txval;
 private double _iamt;
 private double _camt;
 private double _samt;
 private double _csamt;

 public double txval
{
get { return _txval; }
set { _txval = value; }
}

public double iamt
{
get { return _iamt; }
set { _iamt = value; }
}

public double camt
{
get { return _camt; }
set { _camt = value; }
}

public double samt
{
get { return _samt; }
set { _samt = value; }
}

public double csamt
{
get { return _csamt; }
set { _csamt = value; }
}

}


/// <summary>
/// Each of the three amounts holds only what was set; no relation between them is computed or
/// checked here.
/// </summary>
public class TtVal
{
private double _tt_pay;
 private double _tt_csh_pd;
 private double _tt_itc_pd;

 public double tt_pay
{
get { return _tt_pay; }
set { _tt_pay = value; }
}

public double tt_csh_pd
{
get { return _tt_csh_pd; }
set { _tt_csh_pd = value; }
}

public double tt_itc_pd
{
get { return _tt_itc_pd; }
set { _tt_itc_pd = value; }
}

}


/// <summary>
/// Pairs two detail objects of different widths: intr_details has iamt, camt, samt and csamt, while
/// ltfee_details has only camt and samt.
/// </summary>
public class IntrLtfee
{
private IntrDetails _intr_details;
 private LtfeeDetails _ltfee_details;

 public IntrDetails intr_details
{
get { return _intr_details; }
set { _intr_details = value; }
}

public LtfeeDetails ltfee_details
{
get { return _ltfee_details; }
set { _ltfee_details = value; }
}

}


public class LtfeeDetails
{
private double _camt;
 private double _samt;

 public double camt
{
get { return _camt; }
set { _camt = value; }
}

public double samt
{
get { return _samt; }
set { _samt = value; }
}

}


public class IntrDetails
{
private double _iamt;
 private double _camt;
 private double _samt;
 private double _csamt;

 public double iamt
{
get { return _iamt; }
set { _iamt = value; }
}

public double camt
{
get { return _camt; }
set { _camt = value; }
}

public double samt
{
get { return _samt; }
set { _samt = value; }
}

public double csamt
{
get { return _csamt; }
set { _csamt = value; }
}

}


/// <summary>
/// tx_py and pdcash are null until a list is assigned, so calling Add or foreach on a fresh
/// instance throws NullReferenceException; pditc is one object, not a list.
/// </summary>
public class TxPmt
{
private List<TxPy> _tx_py;
 private List<Pdcash> _pdcash;
 private Pditc _pditc;

 public List<TxPy> tx_py
{
get { return _tx_py; }
set { _tx_py = value; }
}

public List<Pdcash> pdcash
{
get { return _pdcash; }
set { _pdcash = value; }
}

public Pditc pditc
{
get { return _pditc; }
set { _pditc = value; }
}

}


/// <summary>
/// Sixteen doubles form a four-by-four grid, each prefix i, c, s and cs joined to each suffix pdi,
/// pdc, pds and pdcs; c_pds, for example, is the cell in row c and column pds. There is no array or
/// indexer, so a loop over the grid must name each property.
/// </summary>
public class Pditc
{
/// <summary>
/// liab_ldg_id and trans_typ are plain int, so an unset value reads as 0 rather than null.
/// </summary>
private int _liab_ldg_id;
 private int _trans_typ;
 private double _i_pdi;
 private double _i_pdc;
 private double _i_pds;
 private double _i_pdcs;
 private double _c_pdi;
 private double _c_pdc;
 private double _c_pds;
 private double _c_pdcs;
 private double _s_pdi;
 private double _s_pdc;
 private double _s_pds;
 private double _s_pdcs;
 private double _cs_pdi;
 private double _cs_pdc;
 private double _cs_pds;
 private double _cs_pdcs;

 public int liab_ldg_id
{
get { return _liab_ldg_id; }
set { _liab_ldg_id = value; }
}

public int trans_typ
{
get { return _trans_typ; }
set { _trans_typ = value; }
}

public double i_pdi
{
get { return _i_pdi; }
set { _i_pdi = value; }
}

public double i_pdc
{
get { return _i_pdc; }
set { _i_pdc = value; }
}

public double i_pds
{
get { return _i_pds; }
set { _i_pds = value; }
}

public double i_pdcs
{
get { return _i_pdcs; }
set { _i_pdcs = value; }
}

public double c_pdi
{
get { return _c_pdi; }
set { _c_pdi = value; }
}

public double c_pdc
{
get { return _c_pdc; }
set { _c_pdc = value; }
}

public double c_pds
{
get { return _c_pds; }
set { _c_pds = value; }
}

public double c_pdcs
{
get { return _c_pdcs; }
set { _c_pdcs = value; }
}

public double s_pdi
{
get { return _s_pdi; }
set { _s_pdi = value; }
}

public double s_pdc
{
get { return _s_pdc; }
set { _s_pdc = value; }
}

public double s_pds
{
get { return _s_pds; }
set { _s_pds = value; }
}

public double s_pdcs
{
get { return _s_pdcs; }
set { _s_pdcs = value; }
}

public double cs_pdi
{
get { return _cs_pdi; }
set { _cs_pdi = value; }
}

public double cs_pdc
{
get { return _cs_pdc; }
set { _cs_pdc = value; }
}

public double cs_pds
{
get { return _cs_pds; }
set { _cs_pds = value; }
}

public double cs_pdcs
{
get { return _cs_pdcs; }
set { _cs_pdcs = value; }
}

}


/// <summary>
/// ipd, cpd, spd and cspd are doubles, but the eight intrpd and lfeepd members are strings. Adding
/// them to numbers needs double.Parse or double.TryParse, and a null or empty string has to be
/// handled before parsing.
/// </summary>
public class Pdcash
{
private int _liab_ldg_id;
 private int _trans_typ;
 private double _ipd;
 private double _cpd;
 private double _spd;
 private double _cspd;
 /// <summary>
 /// Strings default to null, unlike the doubles above, which default to 0.
 /// </summary>
 private string _i_intrpd;
 private string _c_intrpd;
 private string _s_intrpd;
 private string _cs_intrpd;
 private string _i_lfeepd;
 private string _c_lfeepd;
 private string _s_lfeepd;
 private string _cs_lfeepd;

 public int liab_ldg_id
{
get { return _liab_ldg_id; }
set { _liab_ldg_id = value; }
}

public int trans_typ
{
get { return _trans_typ; }
set { _trans_typ = value; }
}

public double ipd
{
get { return _ipd; }
set { _ipd = value; }
}

public double cpd
{
get { return _cpd; }
set { _cpd = value; }
}

public double spd
{
get { return _spd; }
set { _spd = value; }
}

public double cspd
{
get { return _cspd; }
set { _cspd = value; }
}

public string i_intrpd
{
get { return _i_intrpd; }
set { _i_intrpd = value; }
}

public string c_intrpd
{
get { return _c_intrpd; }
set { _c_intrpd = value; }
}

public string s_intrpd
{
get { return _s_intrpd; }
set { _s_intrpd = value; }
}

public string cs_intrpd
{
get { return _cs_intrpd; }
set { _cs_intrpd = value; }
}

public string i_lfeepd
{
get { return _i_lfeepd; }
set { _i_lfeepd = value; }
}

public string c_lfeepd
{
get { return _c_lfeepd; }
set { _c_lfeepd = value; }
}

public string s_lfeepd
{
get { return _s_lfeepd; }
set { _s_lfeepd = value; }
}

public string cs_lfeepd
{
get { return _cs_lfeepd; }
set { _cs_lfeepd = value; }
}

}


/// <summary>
/// Holds one object per kind, sgst, cgst, cess and igst, each null until assigned, next to an int
/// id, an int type and a free-text tran_desc.
/// </summary>
public class TxPy
{
private int _trans_typ;
 private string _tran_desc;
 private int _liab_ldg_id;
 private Sgst _sgst;
 private Cgst _cgst;
 private Cess _cess;
 private Igst _igst;

 public int trans_typ
{
get { return _trans_typ; }
set { _trans_typ = value; }
}

public string tran_desc
{
get { return _tran_desc; }
set { _tran_desc = value; }
}

public int liab_ldg_id
{
get { return _liab_ldg_id; }
set { _liab_ldg_id = value; }
}

public Sgst sgst
{
get { return _sgst; }
set { _sgst = value; }
}

public Cgst cgst
{
get { return _cgst; }
set { _cgst = value; }
}

public Cess cess
{
get { return _cess; }
set { _cess = value; }
}

public Igst igst
{
get { return _igst; }
set { _igst = value; }
}

}


/// <summary>
/// Igst, Cess, Cgst and Sgst declare the same three members, intr, tx and fee, but share no base
/// class or interface. Totalling tx across the four children of a TxPy therefore means reading each
/// property by name.
/// </summary>
public class Igst
{
private double _intr;
 private double _tx;
 private double _fee;

 public double intr
{
get { return _intr; }
set { _intr = value; }
}

public double tx
{
get { return _tx; }
set { _tx = value; }
}

public double fee
{
get { return _fee; }
set { _fee = value; }
}

}


public class Cess
{
private double _intr;
 private double _tx;
 private double _fee;

 public double intr
{
get { return _intr; }
set { _intr = value; }
}

public double tx
{
get { return _tx; }
set { _tx = value; }
}

public double fee
{
get { return _fee; }
set { _fee = value; }
}

}


public class Cgst
{
private double _intr;
 private double _tx;
 private double _fee;

 public double intr
{
get { return _intr; }
set { _intr = value; }
}

public double tx
{
get { return _tx; }
set { _tx = value; }
}

public double fee
{
get { return _fee; }
set { _fee = value; }
}

}


public class Sgst
{
private double _intr;
 private double _tx;
 private double _fee;

 public double intr
{
get { return _intr; }
set { _intr = value; }
}

public double tx
{
get { return _tx; }
set { _tx = value; }
}

public double fee
{
get { return _fee; }
set { _fee = value; }
}

}


/// <summary>
/// isup_details starts null; a null list and an empty list are distinct states that a reader may
/// meet.
/// </summary>
public class InwardSup
{
private List<IsupDetail> _isup_details;

 public List<IsupDetail> isup_details
{
get { return _isup_details; }
set { _isup_details = value; }
}

}


/// <summary>
/// Each entry pairs a ty string with the amounts inter and intra; nothing keeps ty unique within a
/// list, so duplicate entries are stored as given.
/// </summary>
public class IsupDetail
{
private string _ty;
 private double _inter;
 private double _intra;

 public string ty
{
get { return _ty; }
set { _ty = value; }
}

public double inter
{
get { return _inter; }
set { _inter = value; }
}

public double intra
{
get { return _intra; }
set { _intra = value; }
}

}



}
