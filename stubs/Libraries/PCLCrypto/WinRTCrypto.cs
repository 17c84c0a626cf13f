// Stand-in for PCLCrypto (WinRTCrypto.HashAlgorithmProvider, IHashAlgorithmProvider, HashAlgorithm):
// SHA-1 hashing over System.Security.Cryptography.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum HashAlgorithm
    {
        Sha1,
    }

    public interface IHashAlgorithmProviderFactory
    {
        IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm);
    }

    public interface IHashAlgorithmProvider
    {
        byte[] HashData(byte[] data);
    }

    public static class WinRTCrypto
    {
        public static IHashAlgorithmProviderFactory HashAlgorithmProvider { get; } = new HashAlgorithmProviderFactory();

        private sealed class HashAlgorithmProviderFactory : IHashAlgorithmProviderFactory
        {
            public IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm)
            {
                // The algorithm argument is ignored and SHA-1 is always used, whereas PCLCrypto
                // opens the algorithm asked for.
                return new Sha1Provider();
            }
        }

        private sealed class Sha1Provider : IHashAlgorithmProvider
        {
            public byte[] HashData(byte[] data)
            {
                if (data == null) throw new ArgumentNullException(nameof(data));
                return SHA1.HashData(data);
            }
        }
    }
}
