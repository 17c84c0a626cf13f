/*
 * Computes a SHA-1 hash of a string, returned as a string.
 */
namespace BRIRIBEX.WEEDastic.Security.Cryptography
{
    public interface ISha1HashProvider
    {
        string CalculateSha1Hash(string input);
    }
}
