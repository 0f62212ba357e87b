/*
 * Lists five form kinds whose numeric values equal the numbers in their names.
 */
namespace GSTExtLib
{
	public enum FormType
	{
		FORM3 =3,
        FORM4 =4,
        FORM6 =6,
        FORM7 =7,
        FORM8 =8
	}
}
