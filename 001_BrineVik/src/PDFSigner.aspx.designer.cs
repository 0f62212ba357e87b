// The page's server controls its code uses (the part of the page class Visual Studio keeps in
// the .designer.cs file beside the code; the markup in site/ declares the same controls).
public partial class BrineVik_GSTR1_Signer_PDFSigner
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvApplet;
}
