using System;
using System.IO;

namespace CalteZa.Common
{
    /// <summary>Raised when the template/code cipher cannot be used.</summary>
    public class EncryptException : Exception
    {
        public EncryptException(string message) : base(message) { }

        internal const string NoLicence = "No licence file: encrypted component templates and generated code cannot be read or written.";
    }

    /// <summary>
    /// Reads an encrypted component template. The key comes from the licence file, and there is none
    /// here, so opening one always fails with EncryptException.
    /// </summary>
    public class EncryptedStreamReader : TextReader
    {
        public EncryptedStreamReader(string path)
        {
            throw new EncryptException(EncryptException.NoLicence);
        }
    }

    /// <summary>Encrypts generated code with the licence key; without a licence file it always refuses.</summary>
    public static class EncryptedStreamWriter
    {
        public static string EncryptString(string text)
        {
            throw new EncryptException(EncryptException.NoLicence);
        }
    }
}
