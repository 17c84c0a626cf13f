// Stand-in for PCLCrypto (WinRTCrypto.HashAlgorithmProvider, IHashAlgorithmProvider, HashAlgorithm):
// hashing over System.Security.Cryptography.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum HashAlgorithm
    {
        Md5,
        Sha1,
        Sha256,
        Sha384,
        Sha512,
    }

    public interface IHashAlgorithmProviderFactory
    {
        IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm);
    }

    public interface IHashAlgorithmProvider
    {
        HashAlgorithm Algorithm { get; }

        byte[] HashData(byte[] data);
    }

    public static class WinRTCrypto
    {
        public static IHashAlgorithmProviderFactory HashAlgorithmProvider { get; } = new HashAlgorithmProviderFactory();

        private sealed class HashAlgorithmProviderFactory : IHashAlgorithmProviderFactory
        {
            public IHashAlgorithmProvider OpenAlgorithm(HashAlgorithm algorithm)
            {
                return new SystemHashAlgorithmProvider(algorithm);
            }
        }

        private sealed class SystemHashAlgorithmProvider : IHashAlgorithmProvider
        {
            public SystemHashAlgorithmProvider(HashAlgorithm algorithm)
            {
                Algorithm = algorithm;
            }

            public HashAlgorithm Algorithm { get; }

            public byte[] HashData(byte[] data)
            {
                if (data == null) throw new ArgumentNullException(nameof(data));
                switch (Algorithm)
                {
                    case HashAlgorithm.Md5: return MD5.HashData(data);
                    case HashAlgorithm.Sha1: return SHA1.HashData(data);
                    case HashAlgorithm.Sha256: return SHA256.HashData(data);
                    case HashAlgorithm.Sha384: return SHA384.HashData(data);
                    case HashAlgorithm.Sha512: return SHA512.HashData(data);
                    default: throw new NotSupportedException(Algorithm.ToString());
                }
            }
        }
    }
}
