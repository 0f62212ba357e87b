using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class GSTSignerTests
    {
        // The signer is started as GSTSigner.exe "<text>" <file> and always answers in that file,
        // beside the program: a signature, CANCEL, or ERR~ with the reason.
        [Fact]
        public void Main_WritesItsAnswerBesideTheProgram()
        {
            string dir = System.AppDomain.CurrentDomain.BaseDirectory;
            string answer = Path.Combine(dir, "signer-answer.txt");
            File.Delete(answer);
            var start = new ProcessStartInfo("mono", "GSTSigner.exe \"text to sign\" signer-answer.txt")
            { WorkingDirectory = dir, UseShellExecute = false };
            using (var p = Process.Start(start)) Assert.True(p.WaitForExit(60000));
            string text = File.ReadAllText(answer);
            Assert.True(text == "CANCEL" || text.StartsWith("ERR~") || System.Convert.FromBase64String(text).Length > 0, text);
        }
    }
}
