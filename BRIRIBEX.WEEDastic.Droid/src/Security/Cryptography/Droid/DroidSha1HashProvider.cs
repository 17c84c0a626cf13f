/*
 * Computes a SHA-1 digest of a string's UTF-8 bytes through PCLCrypto and returns it as uppercase
 * hexadecimal, two characters per byte, so a result is 40 characters long; null input yields null.
 */
using System.Text;
using PCLCrypto;

namespace BRIRIBEX.WEEDastic.Security.Cryptography.Droid
{
    public class DroidSha1HashProvider : ISha1HashProvider
    {
        public string CalculateSha1Hash(string input)
        {
            if (null == input)
            {
                return null;
            }

            var algorithm = WinRTCrypto.HashAlgorithmProvider.OpenAlgorithm(HashAlgorithm.Sha1);

            var bytes = Encoding.UTF8.GetBytes(input);
            var hash = algorithm.HashData(bytes);

            var builder = new StringBuilder();

            foreach (var c in hash)
            {
                builder.Append(c.ToString("X2"));
            }

            return builder.ToString();
        }
    }
}
