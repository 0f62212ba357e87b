/*
 * Subclasses the COfficeExt rtfTableCol with three constructors. Each passes width, name, field
 * and data type to the base, optionally adding bold and then alignment.
 */
namespace GstHandler
{
    public class rtfTableCol : COfficeExt.Function.rtfTableCol
    {
        public rtfTableCol(short _Width, string _Name, string _field, string _datatype)
            : base(_Width, _Name, _field, _datatype)
        {
        }

        public rtfTableCol(short _Width, string _Name, string _field, string _datatype, bool _bold)
            : base(_Width, _Name, _field, _datatype, _bold)
        {
        }

        public rtfTableCol(short _Width, string _Name, string _field, string _datatype, bool _bold, string _Align)
            : base(_Width, _Name, _field, _datatype, _bold, _Align)
        {
        }
    }
}
