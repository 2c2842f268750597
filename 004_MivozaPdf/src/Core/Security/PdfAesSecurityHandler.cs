// The standard security handler with AES (AESV2: 128-bit keys made per object; AESV3: the 256-bit file
// key of R5/R6). Missing from the tree; written from its callers (PdfStandardSecurityHandler, the
// parser), the cipher handed on to System.Security.Cryptography.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Security
{
    using Cos;

    /// <summary>
    /// Represent the standard PDF encryption security handler that uses AES algorithm.
    /// </summary>
    public class PdfAesSecurityHandler : PdfStandardSecurityHandler
    {
        private static readonly byte[] aesSalt = new byte[] { 0x73, 0x41, 0x6C, 0x54 }; // "sAlT"

        private byte[] fileKey;

        /// <summary>
        /// Initializes a new instance of the PdfAesSecurityHandler class.
        /// </summary>
        public PdfAesSecurityHandler()
            : base()
        {
            base.KeySize = 128;
        }

        /// <summary>
        /// True for revision 6 (PDF 2.0), whose password hash is the iterated one.
        /// </summary>
        internal bool UseEnhancedPasswordValidation { get; set; }

        /// <summary>
        /// Finds the 256-bit file key from /UE with the user password when that one matched, else
        /// from /OE with the owner password.
        /// </summary>
        internal void DisposeConfig(bool userPasswordMatched, byte[] u, byte[] ue, byte[] o, byte[] oe, byte[] perms)
        {
            string password = FunctionLayout.GenerateEmulator((userPasswordMatched ? UserPassword : OwnerPassword) ?? "");
            byte[] passUTF8 = Encoding.UTF8.GetBytes(password);
            int len = passUTF8.Length > 127 ? 127 : passUTF8.Length;
            byte[] pass = new byte[len];
            Array.Copy(passUTF8, 0, pass, 0, len);

            byte[] userKey48 = null;
            byte[] test;
            if (userPasswordMatched)
            {
                test = new byte[len + 8];
                Array.Copy(pass, 0, test, 0, len);
                Array.Copy(u, 40, test, len, 8);
            }
            else
            {
                userKey48 = new byte[48];
                Array.Copy(u, 0, userKey48, 0, 48);
                test = new byte[len + 8 + 48];
                Array.Copy(pass, 0, test, 0, len);
                Array.Copy(o, 40, test, len, 8);
                Array.Copy(userKey48, 0, test, len + 8, 48);
            }

            byte[] hash = new MemoryManager().QuoteNode(test);
            if (UseEnhancedPasswordValidation)
                hash = ComputeStrongHash(pass, hash, userKey48);

            byte[] encryptedKey = userPasswordMatched ? ue : oe;
            if (encryptedKey == null || encryptedKey.Length < 32)
                throw new PdfEncryptionException("Missing /UE or /OE key.");

            using (Aes aes = Aes.Create())
            {
                aes.Key = hash;
                fileKey = aes.DecryptCbc(new ReadOnlySpan<byte>(encryptedKey, 0, 32), new byte[16], PaddingMode.None);
            }
        }

        private byte[] GetKey(int objectNumber, int generation)
        {
            if (KeySize == 256)
                return fileKey;
            return GetObjectEncryptionKey(objectNumber, generation, aesSalt);
        }

        /// <summary>
        /// Encrypts: a random initialization vector, then the data in CBC mode with PKCS#7 padding.
        /// </summary>
        internal override byte[] UpdateCondition(byte[] source, int objectNumber, int generation)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey(objectNumber, generation);
                byte[] iv = new byte[16];
                RandomNumberGenerator.Fill(iv);
                byte[] data = aes.EncryptCbc(source, iv, PaddingMode.PKCS7);
                byte[] result = new byte[16 + data.Length];
                Array.Copy(iv, result, 16);
                Array.Copy(data, 0, result, 16, data.Length);
                return result;
            }
        }

        /// <summary>
        /// Decrypts: the first 16 bytes are the initialization vector. Data too short or badly padded
        /// gives null.
        /// </summary>
        internal override byte[] ResolvePciture(byte[] source, int objectNumber, int generation)
        {
            if (source == null || source.Length < 32 || source.Length % 16 != 0)
                return source != null && source.Length == 16 ? new byte[0] : null;
            using (Aes aes = Aes.Create())
            {
                aes.Key = GetKey(objectNumber, generation);
                try
                {
                    return aes.DecryptCbc(new ReadOnlySpan<byte>(source, 16, source.Length - 16), new ReadOnlySpan<byte>(source, 0, 16), PaddingMode.PKCS7);
                }
                catch (CryptographicException)
                {
                    return null;
                }
            }
        }

        internal override void TestDialog(Stream source, Stream destination, int objectNumber, int generation)
        {
            MemoryStream data = new MemoryStream();
            source.CopyTo(data);
            byte[] result = UpdateCondition(data.ToArray(), objectNumber, generation);
            destination.Write(result, 0, result.Length);
        }

        internal override Stream UpdateCondition(Stream source, int objectNumber, int generation)
        {
            return Transform(UpdateCondition(ReadAll(source), objectNumber, generation));
        }

        internal override Stream ResolvePciture(Stream source, int objectNumber, int generation)
        {
            return Transform(ResolvePciture(ReadAll(source), objectNumber, generation));
        }

        private byte[] userEncryptedKey;
        private byte[] ownerEncryptedKey;
        private byte[] permissions;

        /// <summary>
        /// With 256-bit keys (revision 6): a random file key, /U and /O made of the password hash
        /// and its two salts, the file key encrypted under each password (/UE, /OE) and the
        /// encrypted permissions (/Perms). Shorter keys are made as the standard handler makes them.
        /// </summary>
        internal override void DisposeEmulator(byte[] handler)
        {
            if (KeySize != 256)
            {
                base.DisposeEmulator(handler);
                return;
            }
            UseEnhancedPasswordValidation = true;
            fileKey = RandomNumberGenerator.GetBytes(32);

            byte[] user = PreparePassword(UserPassword);
            userKey = RandomNumberGenerator.GetBytes(48);
            Array.Copy(PasswordHash(user, userKey, 32, null), userKey, 32);
            userEncryptedKey = EncryptFileKey(PasswordHash(user, userKey, 40, null));

            byte[] owner = PreparePassword(OwnerPassword);
            ownerKey = RandomNumberGenerator.GetBytes(48);
            Array.Copy(PasswordHash(owner, ownerKey, 32, userKey), ownerKey, 32);
            ownerEncryptedKey = EncryptFileKey(PasswordHash(owner, ownerKey, 40, userKey));

            byte[] perms = new byte[16];
            BitConverter.TryWriteBytes(new Span<byte>(perms, 0, 4), (int)GenerateAssistant);
            perms[4] = perms[5] = perms[6] = perms[7] = 0xFF;
            perms[8] = (byte)(EncryptMetadata ? 'T' : 'F');
            perms[9] = (byte)'a';
            perms[10] = (byte)'d';
            perms[11] = (byte)'b';
            RandomNumberGenerator.Fill(new Span<byte>(perms, 12, 4));
            using (Aes aes = Aes.Create())
            {
                aes.Key = fileKey;
                permissions = aes.EncryptEcb(perms, PaddingMode.None);
            }
        }

        private static byte[] PreparePassword(string password)
        {
            byte[] utf8 = Encoding.UTF8.GetBytes(FunctionLayout.GenerateEmulator(password ?? ""));
            byte[] pass = new byte[Math.Min(utf8.Length, 127)];
            Array.Copy(utf8, pass, pass.Length);
            return pass;
        }

        // The revision 6 hash of a password with the 8-byte salt at saltOffset of key (and the
        // 48-byte /U for the owner password).
        private byte[] PasswordHash(byte[] password, byte[] key, int saltOffset, byte[] u)
        {
            byte[] input = new byte[password.Length + 8 + (u == null ? 0 : 48)];
            Array.Copy(password, input, password.Length);
            Array.Copy(key, saltOffset, input, password.Length, 8);
            if (u != null)
                Array.Copy(u, 0, input, password.Length + 8, 48);
            return ComputeStrongHash(password, new MemoryManager().QuoteNode(input), u);
        }

        private byte[] EncryptFileKey(byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                return aes.EncryptCbc(fileKey, new byte[16], PaddingMode.None);
            }
        }

        /// <summary>
        /// The encryption dictionary: revision 4 with the AESV2 crypt filter for streams and strings,
        /// or revision 6 with AESV3 for 256-bit keys.
        /// </summary>
        internal override PdfCosDictionaryContainer RemoveForm()
        {
            PdfCosDictionaryContainer dictionary = base.RemoveForm();
            bool aes256 = KeySize == 256;
            dictionary["/V"] = new PdfCosNumber(aes256 ? 5 : 4);
            dictionary["/R"] = new PdfCosNumber(aes256 ? 6 : 4);
            if (aes256)
            {
                dictionary["/OE"] = new PdfCosString(ownerEncryptedKey);
                dictionary["/UE"] = new PdfCosString(userEncryptedKey);
                dictionary["/Perms"] = new PdfCosString(permissions);
            }
            dictionary["/StmF"] = new PdfCosName("/StdCF");
            dictionary["/StrF"] = new PdfCosName("/StdCF");

            PdfCosDictionary stdCF = new PdfCosDictionary();
            stdCF["/CFM"] = new PdfCosName(aes256 ? "/AESV3" : "/AESV2");
            stdCF["/AuthEvent"] = new PdfCosName("/DocOpen");
            stdCF["/Length"] = new PdfCosNumber(aes256 ? 32 : 16);
            PdfCosDictionary cf = new PdfCosDictionary();
            cf["/StdCF"] = stdCF;
            dictionary["/CF"] = cf;

            if (!EncryptMetadata)
            {
                dictionary["/EncryptMetadata"] = new PdfCosBoolean(false);
            }
            return dictionary;
        }

        private static byte[] ReadAll(Stream source)
        {
            MemoryStream data = new MemoryStream();
            source.CopyTo(data);
            return data.ToArray();
        }

        private static Stream Transform(byte[] result)
        {
            PdfBlockStream destination = new PdfBlockStream();
            if (result != null)
                destination.Write(result, 0, result.Length);
            destination.Position = 0;
            return destination;
        }
    }
}
