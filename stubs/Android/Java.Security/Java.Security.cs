// Stands in for the Android API (Java.Security): digests come from .NET's hash algorithms.
using System;
using System.Security.Cryptography;

namespace Java.Security
{
    public class NoSuchAlgorithmException : Exception
    {
        public NoSuchAlgorithmException(string message) : base(message) { }
    }

    public abstract class MessageDigest : Java.Lang.Object
    {
        public static MessageDigest GetInstance(string algorithm)
        {
            switch (algorithm?.ToUpperInvariant())
            {
                case "SHA":
                case "SHA1":
                case "SHA-1": return new HashDigest(HashAlgorithmName.SHA1);
                case "SHA-256": return new HashDigest(HashAlgorithmName.SHA256);
                case "SHA-384": return new HashDigest(HashAlgorithmName.SHA384);
                case "SHA-512": return new HashDigest(HashAlgorithmName.SHA512);
                case "MD5": return new HashDigest(HashAlgorithmName.MD5);
                default: throw new NoSuchAlgorithmException(algorithm + " MessageDigest not available");
            }
        }

        public abstract void Update(byte[] input);
        public abstract byte[] Digest();
    }

    internal sealed class HashDigest : MessageDigest
    {
        readonly IncrementalHash hash;

        internal HashDigest(HashAlgorithmName name) { hash = IncrementalHash.CreateHash(name); }

        public override void Update(byte[] input) => hash.AppendData(input);
        public override byte[] Digest() => hash.GetHashAndReset();
    }
}
