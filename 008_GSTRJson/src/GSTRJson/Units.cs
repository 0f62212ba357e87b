/*
 * Plain key and value string pairs gathered in a list on a wrapper object, with the pairs and the
 * list null until assigned.
 */
using System.Collections.Generic;

namespace GSTRJson
{
    public class Unit
    {
        string _Key = null;
        string _Value = null;
        public string Key { get { return _Key; } set { _Key = value; } }
        public string Value { get { return _Value; } set { _Value = value; } }
    }
    public class RootObject_unit
    {
        public List<Unit> _Units = null;
        public List<Unit> Units { get { return _Units; } set { _Units = value; } }
    }
}
