// Stand-in for QRCodeEncoderLib.QRCodeEncoder (an outside library that no registry serves):
// Encode keeps the text to encode, SaveQRCodeToPngFile writes it as a PNG QR code through QRCoder.
using System.IO;
using QRCoder;

namespace QRCodeEncoderLib
{
    public class QRCodeEncoder
    {
        private string text;

        // pixels per QR module in the saved PNG (the outside library's default)
        private const int ModuleSize = 4;

        public void Encode(string StringData)
        {
            text = StringData ?? string.Empty;
        }

        /// <summary>Segments are encoded one after another, as one QR code.</summary>
        public void Encode(string[] StringDataArray)
        {
            text = string.Concat(StringDataArray ?? new string[0]);
        }

        public void SaveQRCodeToPngFile(Stream OutputStream)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
            {
                byte[] png = new PngByteQRCode(data).GetGraphic(ModuleSize);
                OutputStream.Write(png, 0, png.Length);
            }
        }
    }
}
