// The page's server controls its code uses (the part of the page class Visual Studio keeps in
// the .designer.cs file beside the code; the markup in site/ declares the same controls).
public partial class BrineVik_OnlineActivity_GstCaptchaImg
{
    protected global::System.Web.UI.WebControls.Image img_gstcaptcha;
    protected global::System.Web.UI.WebControls.TextBox txt_gstcaptcha;
}
