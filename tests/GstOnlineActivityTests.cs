using System;
using System.IO;
using System.Text;
using GSTREFiling;
using Xunit;

namespace Tests
{
    public class GstOnlineActivityTests
    {
        // The sign-in without OTP: the captcha comes from the portal's services host (the setting
        // GstServicesUrl) and the sign-in counts only when the portal's
        // answer carries no error.
        [Fact]
        public void CaptchaAndSignIn_GoToTheServicesHostAtItsSetting()
        {
            using (LocalWebApp portal = new LocalWebApp(r =>
            {
                if (r.Url.AbsolutePath == "/services/captcha")
                    return "GIF89a-captcha";
                if (r.Url.AbsolutePath == "/services/authenticate")
                {
                    string body = new StreamReader(r.InputStream).ReadToEnd();
                    return body.Contains("\"captcha\":\"X7K2Q\"") ? "{\"status\":1}" : "{\"error\":{\"errorCode\":\"SWEB_9000\",\"message\":\"Enter valid Letters shown\"}}";
                }
                return "<html></html>";
            }))
            {
                AppDomain domain = portal.DomainWithSettings("services", "GstServicesUrl");
                try
                {
                    domain.DoCallBack(SignIn);
                    Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("GIF89a-captcha")), domain.GetData("captcha"));
                    Assert.Equal(true, domain.GetData("right"));
                    Assert.Equal(false, domain.GetData("wrong"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
                Assert.Contains("GET /services/login", portal.Seen.ToString());
                Assert.Contains("POST /services/authenticate", portal.Seen.ToString());
            }
        }

        private static void SignIn()
        {
            GstOnlineActivity act = new GstOnlineActivity();
            AppDomain.CurrentDomain.SetData("captcha", act.GetCaptchaImgWOTP());
            AppDomain.CurrentDomain.SetData("right", act.LoginGstWithCaptchaIdPassWOTP("user1", "pass1", "X7K2Q", "C1", false));
            AppDomain.CurrentDomain.SetData("wrong", act.LoginGstWithCaptchaIdPassWOTP("user1", "pass1", "AAAAA", "C1", false));
        }
    }
}
