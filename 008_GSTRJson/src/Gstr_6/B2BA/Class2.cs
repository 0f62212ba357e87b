/*
 * Same nesting as Gstr_6.B2B (ClsB2BA, B2ba, Inv, Itm, ItmDet), but declared as separate types in
 * their own namespace. B2B.Inv and B2BA.Inv are therefore unrelated, and one cannot be assigned to
 * the other; copying means setting each property. Only Inv differs in shape, with four extra
 * members.
 */
namespace Gstr_6.B2BA
{
using System.Collections.Generic;

public class ClsB2BA
{
    private List<B2ba> _b2ba;

    public List<B2ba> b2ba
    {
        get { return this._b2ba; }
        set { this._b2ba = value; }
    }
}

/// <summary>
/// Same members as Gstr_6.B2B.B2b, except that inv holds this namespace's Inv objects.
/// </summary>
public class B2ba
{
    private List<Inv> _inv;
    private string _cfs;
    private string _ctin;

    public List<Inv> inv
    {
        get { return this._inv; }
        set { this._inv = value; }
    }

    public string cfs
    {
        get { return this._cfs; }
        set { this._cfs = value; }
    }

    public string ctin
    {
        get { return this._ctin; }
        set { this._ctin = value; }
    }
}

/// <summary>
/// Has the eight members of Gstr_6.B2B.Inv plus oinum, oidt, inv_typ and rchrg. oinum and oidt form
/// a second number and date pair beside inum and idt, and nothing here links or checks the two
/// pairs.
/// </summary>
public class Inv
{
    private decimal? _val;
    private List<Itm> _itms;
    private string _flag;
    private string _updby;
    private string _pos;
    private string _idt;
    private string _inum;
    private string _chksum;
    private string _oinum;
    private string _inv_typ;
    private string _rchrg;
    private string _oidt;

    public decimal? val
    {
        get { return this._val; }
        set { this._val = value; }
    }

    public List<Itm> itms
    {
        get { return this._itms; }
        set { this._itms = value; }
    }

    public string flag
    {
        get { return this._flag; }
        set { this._flag = value; }
    }

    public string updby
    {
        get { return this._updby; }
        set { this._updby = value; }
    }

    public string pos
    {
        get { return this._pos; }
        set { this._pos = value; }
    }

    public string idt
    {
        get { return this._idt; }
        set { this._idt = value; }
    }

    public string inum
    {
        get { return this._inum; }
        set { this._inum = value; }
    }

    public string chksum
    {
        get { return this._chksum; }
        set { this._chksum = value; }
    }

    public string oinum
    {
        get { return this._oinum; }
        set { this._oinum = value; }
    }

    public string inv_typ
    {
        get { return this._inv_typ; }
        set { this._inv_typ = value; }
    }

    public string rchrg
    {
        get { return this._rchrg; }
        set { this._rchrg = value; }
    }

    public string oidt
    {
        get { return this._oidt; }
        set { this._oidt = value; }
    }
}

/// <summary>
/// Inside Gstr_6.B2BA the name Itm resolves to this class, so Inv.itms accepts only these items,
/// not Gstr_6.B2B.Itm.
/// </summary>
public class Itm
{
    private int? _num;
    private ItmDet _itm_det;

    public int? num
    {
        get { return this._num; }
        set { this._num = value; }
    }

    public ItmDet itm_det
    {
        get { return this._itm_det; }
        set { this._itm_det = value; }
    }
}

/// <summary>
/// Null propagates through arithmetic here too: txval * rt / 100 is null if either txval or rt is
/// unset. With txval 1000 and rt 18 it gives 180.
/// </summary>
public class ItmDet
{
    private decimal? _samt;
    private decimal? _rt;
    private decimal? _txval;
    private decimal? _camt;
    private decimal? _iamt;
    private decimal? _csamt;

    public decimal? samt
    {
        get { return this._samt; }
        set { this._samt = value; }
    }

    public decimal? rt
    {
        get { return this._rt; }
        set { this._rt = value; }
    }

    public decimal? txval
    {
        get { return this._txval; }
        set { this._txval = value; }
    }

    public decimal? camt
    {
        get { return this._camt; }
        set { this._camt = value; }
    }

    public decimal? iamt
    {
        get { return this._iamt; }
        set { this._iamt = value; }
    }

    public decimal? csamt
    {
        get { return this._csamt; }
        set { this._csamt = value; }
    }
}
}
