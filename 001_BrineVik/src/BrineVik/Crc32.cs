using System.Security.Cryptography;

namespace BrineVik
{
    /// <summary>
    /// CRC-32 (the zip/Ethernet polynomial) as a hash algorithm, as GstFun hashes a value with it:
    /// ComputeHash gives the four bytes of the checksum, most significant first. The checksum is
    /// SharpZipLib's.
    /// </summary>
    public class Crc32 : HashAlgorithm
    {
        private readonly ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();

        public Crc32()
        {
            HashSizeValue = 32;
        }

        public override void Initialize()
        {
            crc.Reset();
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            crc.Update(new System.ArraySegment<byte>(array, ibStart, cbSize));
        }

        protected override byte[] HashFinal()
        {
            uint value = (uint)crc.Value;
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
