// The page's server controls its code uses (the part of the page class Visual Studio keeps in
// the .designer.cs file beside the code; the markup in site/ declares the same controls).
public partial class BrineVik_GSTApi_FileGSTR
{
    protected global::System.Web.UI.WebControls.HiddenField hdnFType;
}
