/*
 * Derives PDF standard-security keys from the user and owner passwords and checks a supplied
 * password against a document's stored /U and /O values. Join calls ToggleMemory to read the
 * encryption dictionary and pick a subclass. It then tries the password as user password with
 * ViewMemory and as owner password with JoinPackage. DisposeEmulator runs CloseFile, CopyPciture,
 * RebuildMethod and BuildSymbol in that order, leaving the document key, owner key, user key and
 * per-object key length in fields that GetObjectEncryptionKey and RemoveForm read. SetupRC4 and
 * EncryptRC4 share one state array, so each encryption must follow its own setup.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Core.Security
{
    /// <summary>
    /// Represents a base class for PDF standard security handler.
    /// Implementation is based on PDF 1.7 specification provided by Adobe.
    /// </summary>
    public abstract class PdfStandardSecurityHandler : PdfSecurityHandler
    {
        #region Fields

        private bool cancelLength;
        private string lastPath;
        private string lockLength;
        private int messageHeader;
        private int propStoreHeader;
        private bool pathAvailable;

        /// <summary>
        /// Thirty-two byte pad table: CloseFile appends it after a password shorter than 32 bytes
        /// and copies all of it when a password is absent; BuildSymbol also feeds it into the user
        /// key.
        /// </summary>
        private byte[] lastData = new byte[]
                                        {
                                            0x28,0xBF,0x4E,0x5E,0x4E,0x75,0x8A,0x41,0x64,0x00,0x4E,0x56,0xFF,0xFA,0x01,0x08,
                                            0x2E,0x2E,0x00,0xB6,0xD0,0x68,0x3E,0x80,0x2F,0x0C,0xA9,0xFE,0x64,0x53,0x69,0x7A
                                        };
        /// <summary>
        /// Permission bits written as /P. The default 0xfffffffc has its two lowest bits clear and
        /// every higher bit set, so all Enable* properties start true.
        /// </summary>
        private long address;
        /// <summary>
        /// Document key, KeySize/8 bytes long, filled by RebuildMethod; BuildSymbol and
        /// GetObjectEncryptionKey read it, so DisposeEmulator must have run first.
        /// </summary>
        private byte[] messageMap;

        /// <summary>
        /// Gets or sets the latest state of the RC4 encryption (the <see cref="EncryptRC4"/> algorithm).
        /// <para>This should be always 256 bytes length.</para>
        /// </summary>
        protected byte[] stateRC4 = new byte[256];

        /// <summary>
        /// Value written as /O; CopyPciture either computes it from the passwords or copies the
        /// first 32 bytes of a stored one.
        /// </summary>
        protected byte[] ownerKey = new byte[32];

        /// <summary>
        /// Length in bytes of each per-object key, set at the end of DisposeEmulator.
        /// </summary>
        private int firstReason;

        /// <summary>
        /// Replaced with a fresh instance at the start of DisposeEmulator and JoinPackage, before
        /// any key step uses it.
        /// </summary>
        internal SolutionLoader nextTimer;

        /// <summary>
        /// Owner password padded to 32 bytes by CloseFile.
        /// </summary>
        private byte[] variableHeader = new byte[32];

        /// <summary>
        /// Encoded user password; UserPassword refreshes it, and JoinPackage overwrites it with the
        /// 32 bytes it recovers from /O.
        /// </summary>
        private byte[] nodeDisposed;

        /// <summary>
        /// Value written as /U; in the extended derivation only its first 16 bytes are computed and
        /// compared.
        /// </summary>
        protected byte[] userKey = new byte[32];

        /// <summary>
        /// User password padded to 32 bytes by CloseFile; it is the first input to the document
        /// key.
        /// </summary>
        private byte[] generatorInitialized = new byte[32];

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStandardSecurityHandler"/> class.
        /// </summary>
        public PdfStandardSecurityHandler()
        {
            address = 0xfffffffc;
            lastPath = null;
            lockLength = null;
            // Key length in bits; 128 gives 16-byte document and object keys.
            messageHeader = 128;
            cancelLength = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to encrypt metadata in the PDF file, otherwise false.
        /// </summary>
        /// <value>True to encrypt metadata, otherwise false.</value>
        public bool EncryptMetadata
        {
            get
            {
                return cancelLength;
            }
            set
            {
                cancelLength = value;
                if (cancelLength)
                {
                    // Turning metadata encryption on raises the key length to at least 128 bits,
                    // so 40 becomes 128; turning it off leaves the length alone.
                    if (messageHeader < 128)
                    {
                        messageHeader = 128;
                    }
                }
            }
        }

        /// <summary>
        /// User password.
        /// </summary>
        public string UserPassword
        {
            get
            {
                return lastPath;
            }
            set
            {
                lastPath = value;
                // Caches the encoded bytes that CloseFile pads; a null password clears the cache,
                // so the pad table is used instead.
                nodeDisposed = lastPath != null ? StoreSettings.SaveStore.SplitProject(lastPath) : null;
            }
        }

        /// <summary>
        /// Owner password.
        /// </summary>
        public string OwnerPassword
        {
            get
            {
                return lockLength;
            }
            set
            {
                lockLength = value;
            }
        }

        /// <summary>
        /// Gets or sets encryption key size.
        /// </summary>
        public virtual int KeySize
        {
            get
            {
                return messageHeader;
            }
            // No check is made; the value is divided by 8 to size the document key, so 40 gives 5
            // bytes and a value not divisible by 8 is rounded down.
            set
            {
                messageHeader = value;
            }
        }

        /// <summary>
        /// Determines whethe to enable document printing.
        /// <para>Default value is true</para>
        /// </summary>
        public bool EnablePrint
        {
            // Each Enable* property reads or flips one bit of the same permission value that
            // GenerateAssistant exposes and RemoveForm writes as /P; here bit value 4.
            get { return (address & 4L) == 4L; }
            set { if (value) address |= 4L; else address &= ~4L; }
        }

        /// <summary>
        /// Determines whether to enable printing in high quality. 
        /// (Only useful for revision 3+ encrypted docs)
        /// <para>Default value is true.</para>
        /// </summary>
        public bool HighQualityPrint
        {
            get { return (address & 2048L) == 2048L; }
            set { if (value) address |= 2048L; else address &= ~2048L; }
        }

        /// <summary>
        /// Determines whether to enable modification other than annotation creation or modification,form fields creation or modification and filling. 
        /// <para>Default value is true.</para>
        /// </summary>
        public bool EnableDocumentChange
        {
            get { return (address & 8L) == 8L; }
            set { if (value) address |= 8L; else address &= ~8L; }
        }

        /// <summary>
        /// Determines whether to enable adding or modifying comments or annotations (low or high print must be enabled).
        /// </summary>
        public bool EnableAnnotationsAndFieldsEdit
        {
            get { return (address & 32L) == 32L; }
            set { if (value) address |= 32L; else address &= ~32L; }
        }

        /// <summary>
        /// Determines whether to enable filling form field (high print must be enabled and if ModifyForm is true ).
        /// </summary>
        public bool EnableFormsFill
        {
            get { return (address & 256L) == 256L; }
            set { if (value) address |= 256L; else address &= ~256L; }
        }

        /// <summary>
        /// Determines whether the document can be assembled (page insertion, rotation, or deletion and outline object creation or modification).
        /// </summary>
        public bool EnableDocumentAssembly
        {
            get { return (address & 1024L) == 1024L; }
            set { if (value) address |= 1024L; else address &= ~1024L; }
        }

        /// <summary>
        /// Determines whether to enable copying of textual content expect for the accessibility.
        /// </summary>
        public bool EnableContentExtraction
        {
            get { return (address & 16L) == 16L; }
            set { if (value) address |= 16L; else address &= ~16L; }
        }

        /// <summary>
        /// Determines whether to enable text extraction for accessibility.
        /// </summary>
        public bool EnableContentExtractionForAccessibility
        {
            get { return (address & 512L) == 512L; }
            set { if (value) address |= 512L; else address &= ~512L; }
        }

        /// <summary>
        /// Revision number, set from /R; a value of 3 selects the extended 50-round and 19-pass
        /// derivation even for a 40-bit key.
        /// </summary>
        internal int ChangeMenu
        {
            get
            {
                return propStoreHeader;
            }
            set
            {
                propStoreHeader = value;
            }
        }

        internal bool RemoveAspect
        {
            get
            {
                return pathAvailable;
            }
            set
            {
                pathAvailable = value;
            }
        }

        /// <summary>
        /// Raw permission value; RebuildMethod mixes its low four bytes into the document key, so
        /// changing it changes every derived key.
        /// </summary>
        internal long GenerateAssistant
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        /// <summary>
        /// Derives all keys from the passwords alone: the null argument makes CopyPciture compute
        /// the owner key rather than copy one.
        /// </summary>
        internal override void DisableDisk()
        {
            DisposeEmulator(null);
        }

        /// <summary>
        /// Runs the key steps in a fixed order: passwords are padded first, the owner key must
        /// exist before the document key is built from it, and the user key is encrypted with that
        /// document key. A non-null handler is taken as the stored /O value and must hold at least
        /// 32 bytes.
        /// </summary>
        internal virtual void DisposeEmulator(byte[] handler)
        {
            nextTimer = new SolutionLoader();

            CloseFile();
            CopyPciture(handler);
            RebuildMethod();
            BuildSymbol();

            // Per-object key length: 128 bits gives 16; otherwise key bytes plus 5, capped at 16,
            // so 40 bits gives 10 and 96 bits gives min(17, 16) = 16.
            if (messageHeader == 128)
            {
                firstReason = 16;
            }
            else
            {
                firstReason = Math.Min(messageHeader / 8 + 5, 16);
            }
        }

        /// <summary>
        /// Builds the two 32-byte padded passwords: a password's own bytes first, up to 32, then
        /// bytes from the start of the pad table to fill the rest.
        /// </summary>
        private void CloseFile()
        {
            if (nodeDisposed == null)
                Array.Copy(lastData, 0, generatorInitialized, 0, 32);
            else
            {
                Array.Copy(nodeDisposed, 0, generatorInitialized, 0, Math.Min(nodeDisposed.Length, 32));
                if (nodeDisposed.Length < 32)
                    Array.Copy(lastData, 0, generatorInitialized, lastPath.Length, 32 - nodeDisposed.Length);
            }

            byte[] owner = lockLength == null ? null : StoreSettings.SaveStore.SplitProject(lockLength);

            // A null or empty owner password becomes the pad table alone.
            if (owner == null || owner.Length == 0)
            {
                Array.Copy(lastData, 0, variableHeader, 0, 32);
                return;
            }

            Array.Copy(owner, 0, variableHeader, 0, Math.Min(owner.Length, 32));

            if (lockLength.Length < 32)
                Array.Copy(lastData, 0, variableHeader, lockLength.Length, 32 - lockLength.Length);
        }

        /// <summary>
        /// Builds the document key from the padded user password, the owner key, the permission
        /// value, the document ID when present, and four 0xff bytes when metadata is left
        /// unencrypted, then keeps the first KeySize/8 bytes.
        /// </summary>
        private void RebuildMethod()
        {
            int num = messageHeader / 8;
            messageMap = new byte[num];

            MemoryStream stream = new MemoryStream();
            stream.Write(generatorInitialized, 0, generatorInitialized.Length);
            stream.Write(ownerKey, 0, ownerKey.Length);
            // Only the low four bytes of the permission value are written, least significant
            // first; 0xfffffffc gives FC FF FF FF.
            long pos = GenerateAssistant;
            byte[] buffer = new byte[4];
            buffer[0] = (byte)pos;
            buffer[1] = (byte)(pos >> 8);
            buffer[2] = (byte)(pos >> 16);
            buffer[3] = (byte)(pos >> 24);
            stream.Write(buffer, 0, 4);
            if (documentID != null)
                stream.Write(documentID, 0, documentID.Length);

            if (cancelLength == false)
            {
                stream.WriteByte(0xff);
                stream.WriteByte(0xff);
                stream.WriteByte(0xff);
                stream.WriteByte(0xff);
            }

            byte[] data = nextTimer.RebuildMethod(stream.ToArray());
            // The extended derivation applies unless the key is 40 bits with a revision other than
            // 3; each of its 50 extra rounds reprocesses only the first num bytes of the previous
            // result.
            if (messageHeader != 40 || propStoreHeader == 3)
            {
                for (int i = 0; i < 50; i++)
                {
                    data = nextTimer.RebuildMethod(data, 0, num);
                    nextTimer.TestDialog();
                }
            }
            Array.Copy(data, 0, messageMap, 0, messageMap.Length);
        }

        /// <summary>
        /// Sets the owner key. With no stored value, the padded owner password is processed into an
        /// RC4 key of KeySize/8 bytes that encrypts the padded user password; otherwise the first
        /// 32 bytes of the stored value are copied.
        /// </summary>
        private void CopyPciture(byte[] handler)
        {
            if (handler == null)
            {
                byte[] ipod = nextTimer.RebuildMethod(variableHeader);
                if (messageHeader != 40 || propStoreHeader == 3)
                {
                    for (int i = 0; i < 50; i++)
                        ipod = nextTimer.RebuildMethod(ipod);
                }
                byte[] c2 = new byte[messageHeader / 8];

                Array.Copy(ipod, 0, c2, 0, c2.Length);

                SetupRC4(c2, 0, c2.Length);
                EncryptRC4(generatorInitialized, 0, ownerKey.Length, ownerKey);

                // Extended derivation: 19 more RC4 passes, each keyed by the base key XORed with
                // the pass number 1 to 19; JoinPackage undoes these in reverse order.
                if (messageHeader != 40 || propStoreHeader == 3)
                {
                    for (int num2 = 1; num2 < 20; num2++)
                    {
                        for (int num3 = 0; num3 < c2.Length; num3++)
                        {
                            c2[num3] = (byte)(ipod[num3] ^ num2);
                        }
                        SetupRC4(c2, 0, c2.Length);
                        EncryptRC4(ownerKey, 0, ownerKey.Length, ownerKey);
                    }
                }
            }
            else
            {
                Array.Copy(handler, 0, ownerKey, 0, ownerKey.Length);
            }
        }

        /// <summary>
        /// Sets the user key. The extended path processes the pad table and document ID,
        /// RC4-encrypts the first 16 bytes with the document key, applies 19 more passes with the
        /// key XORed by the pass number, and fills bytes 16 to 31 randomly; the other path
        /// RC4-encrypts the whole pad table with the document key.
        /// </summary>
        private void BuildSymbol()
        {
            if (messageHeader != 40 || propStoreHeader == 3)
            {
                MemoryStream stream = new MemoryStream();
                stream.Write(lastData, 0, lastData.Length);
                if (documentID != null)
                    stream.Write(documentID, 0, documentID.Length);

                byte[] data = nextTimer.RebuildMethod(stream.ToArray());
                Array.Copy(data, 0, userKey, 0, 16);

                SetupRC4(messageMap, 0, messageMap.Length);
                EncryptRC4(userKey, 0, userKey.Length, userKey);

                for (int i = 1; i <= 19; i++)
                {
                    // The processed buffer is reused to hold each XORed key, so it must be at
                    // least as long as the document key.
                    for (int j = 0; j < messageMap.Length; j++)
                        data[j] = (byte)(messageMap[j] ^ i);
                    SetupRC4(data, 0, messageMap.Length);
                    EncryptRC4(userKey, 0, 16, userKey);
                }

                // These 16 bytes are never compared: ViewMemory checks only the first 16 bytes on
                // this path.
                Random rand = new Random();

                for (int i = 16; i < 32; i++)
                    userKey[i] = (byte)rand.Next(256);
            }
            else
            {
                SetupRC4(messageMap, 0, messageMap.Length);
                EncryptRC4(lastData, 0, lastData.Length, userKey);
            }
        }

        /// <summary>
        /// Makes the key for one object: document key, low three bytes of the object number and low
        /// two of the generation (least significant first), then the optional salt are processed
        /// together and the first firstReason bytes kept. Needs DisposeEmulator to have run.
        /// </summary>
        protected byte[] GetObjectEncryptionKey(int objectID, int generationNumber, byte[] salt)
        {
            // Object 0x012345 with generation 0 gives the bytes 45 23 01 00 00.
            var idBytes = new byte[5];
            idBytes[0] = (byte)objectID;
            idBytes[1] = (byte)(objectID >> 8);
            idBytes[2] = (byte)(objectID >> 16);
            idBytes[3] = (byte)generationNumber;
            idBytes[4] = (byte)(generationNumber >> 8);
            byte[] keyNumber = idBytes;
            MemoryStream stream = new MemoryStream();
            stream.Write(messageMap, 0, messageMap.Length);
            stream.Write(keyNumber, 0, keyNumber.Length);
            if (salt != null)
            {
                stream.Write(salt, 0, salt.Length);
            }

            byte[] data = nextTimer.RebuildMethod(stream.ToArray());
            byte[] key = new byte[firstReason];
            Array.Copy(data, 0, key, 0, firstReason);
            return key;
        }

        /// <summary>
        /// RC4 key schedule over key[offset..offset+length), restarting from the identity
        /// permutation; the key bytes repeat cyclically, so length must be positive.
        /// </summary>
        protected void SetupRC4(byte[] key, int offset, int length)
        {
            int num = 0, num2 = 0;
            for (int i = 0; i < 256; i++)
            {
                stateRC4[i] = (byte)i;
            }
            for (int j = 0; j < 256; j++)
            {
                num2 = (((key[num + offset] + stateRC4[j]) + num2) & 0xff);
                byte c = stateRC4[j];
                stateRC4[j] = stateRC4[num2];
                stateRC4[num2] = c;
                num = (num + 1) % length;
            }
        }

        /// <summary>
        /// RC4 keystream applied to dataIn[offset..offset+length), written to dataOut from index 0.
        /// Each call restarts both indices at zero but keeps the permuted state left in stateRC4,
        /// so call SetupRC4 before each use. In-place use with the same array works when offset is
        /// 0, since each byte is read before it is written.
        /// </summary>
        protected void EncryptRC4(byte[] dataIn, int offset, int length, byte[] dataOut)
        {
            length += offset;
            int num = 0, num2 = 0;
            for (int i = offset; i < length; i++)
            {
                num = (num + 1) & 0xff;
                num2 = (stateRC4[num] + num2) & 0xff;
                byte b = stateRC4[num];
                stateRC4[num] = stateRC4[num2];
                stateRC4[num2] = b;
                dataOut[i - offset] = (byte)(dataIn[i] ^ stateRC4[(stateRC4[num] + stateRC4[num2]) & 0xff]);
            }
        }

        /// <summary>
        /// Checks the user password against the stored /U value (handler), using the stored /O
        /// value (syncObjectLength) for keys other than 256 bits; returns true on a match.
        /// </summary>
        internal bool ViewMemory(byte[] handler, byte[] syncObjectLength)
        {
            bool ret = true;
            if (messageHeader == 256)
            {
                if (handler == null || handler.Length < 48)
                    return false;

                byte[] key = new byte[8];
                byte[] vSalt = new byte[8];

                // For 256-bit keys, bytes 32 to 39 of /U hold the validation salt appended to the
                // password before processing.
                Array.Copy(handler, 32, key, 0, 8);
                Array.Copy(handler, 40, vSalt, 0, 8);

                string pass = FunctionLayout.GenerateEmulator(lastPath ?? "");
                byte[] passUTF8 = Encoding.UTF8.GetBytes(pass);
                // The encoded password is cut to 127 bytes; a 200-byte password contributes only
                // its first 127.
                int len = passUTF8.Length > 127 ? 127 : passUTF8.Length;

                byte[] test = new byte[len + 8];
                Array.Copy(passUTF8, 0, test, 0, len);
                Array.Copy(key, 0, test, len, 8);

                MemoryManager sha = new MemoryManager();
                byte[] hash = sha.QuoteNode(test);

                // Revision 6 passes the truncated password and the first result through
                // ComputeStrongHash, with no /U input.
                if (propStoreHeader == 6)
                {
                    if (len < passUTF8.Length)
                    {
                        byte[] passTemp = new byte[len];
                        Buffer.BlockCopy(passUTF8, 0, passTemp, 0, len);
                        passUTF8 = passTemp;
                    }
                    hash = ComputeStrongHash(passUTF8, hash, null);
                }

                for (int idx = 0; idx < 32; idx++)
                {
                    if (handler[idx] != hash[idx])
                    {
                        ret = false;
                        break;
                    }
                }
            }
            else
            {
                // The extended derivation compares 16 bytes, since the rest of the user key is
                // random; the 40-bit path compares all 32.
                int num = messageHeader != 40 || propStoreHeader == 3 ? 16 : 32;
                if (handler == null || handler.Length < num)
                    return false;

                // Rebuilds every key from the current passwords as a side effect; an /O shorter
                // than 32 bytes is ignored and the owner key is recomputed.
                DisposeEmulator(syncObjectLength != null && syncObjectLength.Length < ownerKey.Length ? null : syncObjectLength);
                for (int idx = 0; idx < num; ++idx)
                {
                    if (handler[idx] != userKey[idx])
                    {
                        ret = false;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Checks the password as owner password. For 256-bit keys it compares against /O directly;
        /// otherwise it recovers the user password from /O and checks that through ViewMemory.
        /// </summary>
        internal bool JoinPackage(byte[] handler, byte[] syncObjectLength)
        {
            if (messageHeader == 256)
            {
                if (handler == null || handler.Length < 48 || syncObjectLength == null || syncObjectLength.Length < 48)
                    return false;

                byte[] key = new byte[8];
                byte[] vSalt = new byte[8];

                // The salt comes from /O bytes 32 to 39, and the 48 bytes of /U follow password
                // and salt in the processed input.
                Array.Copy(syncObjectLength, 32, key, 0, 8);
                Array.Copy(syncObjectLength, 40, vSalt, 0, 8);

                string pass = FunctionLayout.GenerateEmulator(lockLength ?? "");
                byte[] passUTF8 = Encoding.UTF8.GetBytes(pass);
                int len = passUTF8.Length > 127 ? 127 : passUTF8.Length;

                byte[] test = new byte[len + 8 + 48];
                Array.Copy(passUTF8, 0, test, 0, len);
                Array.Copy(key, 0, test, len, 8);
                Array.Copy(handler, 0, test, len + 8, 48);

                MemoryManager sha = new MemoryManager();
                byte[] hash = sha.QuoteNode(test);

                if (propStoreHeader == 6)
                {
                    // Revision 6 uses only the first 48 bytes of /U in ComputeStrongHash.
                    if (handler.Length > 48)
                    {
                        byte[] uTemp = new byte[48];
                        Buffer.BlockCopy(handler, 0, uTemp, 0, 48);
                        handler = uTemp;
                    }

                    if (len < passUTF8.Length)
                    {
                        byte[] passTemp = new byte[len];
                        Buffer.BlockCopy(passUTF8, 0, passTemp, 0, len);
                        passUTF8 = passTemp;
                    }
                    hash = ComputeStrongHash(passUTF8, hash, handler);
                }

                bool ret = true;
                for (int idx = 0; idx < 32; ++idx)
                {
                    if (syncObjectLength[idx] != hash[idx])
                    {
                        ret = false;
                        break;
                    }
                }
                return ret;
            }

            if (syncObjectLength == null || syncObjectLength.Length < 32)
                return false;

            nextTimer = new SolutionLoader();

            CloseFile();

            byte[] ipod = nextTimer.RebuildMethod(variableHeader);
            if (messageHeader != 40 || propStoreHeader == 3)
            {
                for (int i = 0; i < 50; i++)
                    ipod = nextTimer.RebuildMethod(ipod);
            }
            byte[] c2 = new byte[messageHeader / 8];
            Array.Copy(ipod, 0, c2, 0, c2.Length);

            byte[] userPass = new byte[32];
            // The 40-bit path with a revision other than 3 needs one RC4 decryption of /O; since
            // RC4 is symmetric, encrypting reverses it.
            if (messageHeader == 40 && propStoreHeader != 3)
            {
                SetupRC4(c2, 0, c2.Length);
                EncryptRC4(syncObjectLength, 0, userPass.Length, userPass);
            }
            else
            {
                Array.Copy(syncObjectLength, 0, userPass, 0, userPass.Length);

                // Undoes CopyPciture by running the passes backwards, XOR 19 down to 0, where 0
                // leaves the base key unchanged and so reverses the first pass.
                for (int num2 = 19; num2 >= 0; num2--)
                {
                    for (int num3 = 0; num3 < c2.Length; num3++)
                    {
                        c2[num3] = (byte)(ipod[num3] ^ num2);
                    }
                    SetupRC4(c2, 0, c2.Length);
                    EncryptRC4(userPass, 0, userPass.Length, userPass);
                }
            }

            // The recovered 32 bytes become the user password bytes, so ViewMemory rebuilds the
            // keys from them and compares the result with /U.
            nodeDisposed = userPass;
            return ViewMemory(handler, syncObjectLength);
        }

        /// <summary>
        /// Iterative transform for revision 6: each round repeats password, k and u 64 times,
        /// encrypts that buffer with AssistantProvider set up from the two halves of k's first 32
        /// bytes, and processes the result with one of three functions chosen by the first 16
        /// encrypted bytes. Returns at most 32 bytes.
        /// </summary>
        protected byte[] ComputeStrongHash(byte[] password, byte[] k, byte[] u)
        {
            var hashFunctions = new ServerScope[3];
            hashFunctions[0] = new MemoryManager();
            hashFunctions[1] = new Menu(384);
            hashFunctions[2] = new Menu(512);
            var functions = hashFunctions;

            // Buffers of 65536 bytes are ample: a 127-byte password, a 64-byte k and a 48-byte u
            // repeated 64 times need 15296 bytes.
            byte[] k1 = new byte[65536];
            byte[] ke = new byte[16];
            byte[] ki = new byte[16];
            int ke_length = 0;

            byte[] e = new byte[65536];
            int e_length = 1;

            // At least 64 rounds run; from then on, round i runs only while the last byte of the
            // previous round's output exceeds i - 32, so at round 64 a last byte of 33 or more
            // continues.
            for (int i = 0; i < 64 || i - 32 < e[e_length - 1]; i++)
            {
                ke_length = 0;
                // Sixty-four repetitions make the length a multiple of 64 and thus of 16, so the
                // block loop covers whole blocks.
                for (int j = 0; j < 64; j++)
                {
                    Buffer.BlockCopy(password, 0, k1, ke_length, password.Length);
                    ke_length += password.Length;

                    Buffer.BlockCopy(k, 0, k1, ke_length, k.Length);
                    ke_length += k.Length;

                    if (u != null)
                    {
                        Buffer.BlockCopy(u, 0, k1, ke_length, u.Length);
                        ke_length += u.Length;
                    }
                }

                e_length = ke_length;

                // k must hold at least 32 bytes: bytes 0 to 15 and 16 to 31 feed the cipher setup.
                Buffer.BlockCopy(k, 0, ke, 0, 16);
                Buffer.BlockCopy(k, 16, ki, 0, 16);

                // aes-128
                var aes = new AssistantProvider();
                aes.DisposePane(true, ki, ke);

                ke_length = 0;

                for (; ke_length < e_length; ke_length += 16)
                {
                    aes.SplitPackage(k1, ke_length, e, ke_length);
                }

                // The sum of the first 16 bytes modulo 3 picks the function: a sum of 100 gives 1,
                // Menu(384).
                int q = 0;
                for (int ma = 0; ma < 16; ma++)
                {
                    q += e[ma];
                }

                k = functions[q % 3].QuoteNode(e, 0, e_length);
            }

            // Results longer than 32 bytes are cut to their first 32.
            if (k.Length > 32)
            {
                byte[] uTemp = new byte[32];
                Buffer.BlockCopy(k, 0, uTemp, 0, 32);
                k = uTemp;
            }

            return k;
        }
        internal override byte[] UpdateCondition(byte[] data, int num, int num2)
        {
            return data;
        }

        internal override byte[] ResolvePciture(byte[] data, int num, int num2)
        {
            return data;
        }

        /// <summary>
        /// Builds the encryption dictionary from the current key length, owner and user keys and
        /// permissions; call after DisposeEmulator so those are set.
        /// </summary>
        internal override PdfCosDictionaryContainer RemoveForm()
        {
            PdfCosDictionaryContainer e = new PdfCosDictionaryContainer();

            e[PdfNames.Filter] = PdfNames.Standard;
            e[PdfNames.Length] = new PdfCosNumber(messageHeader);
            e[PdfNames.O] = new PdfCosString(ownerKey);
            e[PdfNames.U] = new PdfCosString(userKey);
            // The cast keeps the low 32 bits as a signed value, so 0xfffffffc is written as -4.
            e[PdfNames.P] = new PdfCosNumber((int)GenerateAssistant);

            return e;
        }

        /// <summary>
        /// Opens a handler for reading: no dictionary gives a BookmarkScope; otherwise the one
        /// password is tried as user and then as owner password, and failing both throws
        /// PdfInvalidPasswordException.
        /// </summary>
        internal static PdfSecurityHandler Join(PdfCosDictionary handler, byte[] syncObjectLength, string firstName)
        {
            if (handler == null)
                return new BookmarkScope();

            byte[] a1, a2, a3, b3, b2;
            PdfStandardSecurityHandler params1 = ToggleMemory(handler, syncObjectLength, firstName, out a1, out a2, out a3, out b2, out b3);
            bool flag = params1.ViewMemory(a1, a2);

            if (!flag)
            {
                if (!params1.JoinPackage(a1, a2))
                {
                    throw new PdfInvalidPasswordException("Can not decrypt pdf file. Invalid password.");
                }
            }

            // 256-bit keys need the extra stored values; the arguments are the user-match flag,
            // /U, /UE, /O, /OE and /Perms.
            if (params1.KeySize == 256)
                (params1 as PdfAesSecurityHandler).DisposeConfig(flag, a1, a3, a2, b2, b3);

            return params1;
        }

        /// <summary>
        /// Reads the encryption dictionary, checks the filter and V/R pair, picks the subclass and
        /// fills it in; /U is required, while /O, /UE, /OE and /Perms come back null when absent.
        /// </summary>
        internal static PdfStandardSecurityHandler ToggleMemory(PdfCosDictionary handler, byte[] syncObjectLength, string firstName, out byte[] uriCollection, out byte[] containerAvailable, out byte[] nextAddress, out byte[] uri, out byte[] lastName)
        {
            string dict = handler.ExtractRegistry("/Filter", "");
            if (dict != "/Standard")
            {
                throw new PdfEncryptionException("Unknown encryption filter.");
            }

            int a = handler.AttachControl("/V", -1);
            int b = handler.AttachControl("/R", -1);

            // Accepted V/R pairs: 1/2, 1/3, 2/2, 2/3, 4/4, 5/5 and 5/6; any other pair throws.
            if (a != 1 || b != 2)
            {
                if (a != 1 || b != 3)
                {
                    if (a != 2 || b != 3)
                    {
                        if (a != 2 || b != 2)
                        {
                            if (a != 5 || b != 5) // experimental Adobe Pdf Reader extensions R. 5
                            {
                                if (a != 5 || b != 6) // PDF 2.0 R. 6
                                {
                                    if (a != 4 || b != 4) // AES-128-CBC
                                    {
                                        throw new PdfEncryptionException("Unknown encryption algorithm.");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // /P is read as a number and truncated to long; a missing /P gives -1, as does a
            // missing /Length.
            long p = (long)handler.OpenMemory("/P", -1d);
            int length = handler.AttachControl("/Length", -1);

            uriCollection = handler.AttachDirectory("/U", null);
            if (uriCollection == null)
            {
                throw new PdfEncryptionException(@"/U key is mising.");
            }

            containerAvailable = handler.AttachDirectory("/O", null);
            nextAddress = handler.AttachDirectory("/UE", null);
            uri = handler.AttachDirectory("/OE", null);
            lastName = handler.AttachDirectory("/Perms", null);

            PdfStandardSecurityHandler ret = null;

            // For these pairs the crypt filter named by /StmF in /CF decides: /AESV2 or /AESV3
            // gives the AES subclass, any other method the RC4 subclass.
            if ((a == 4 && b == 4) || (a == 5 && b == 6) || (a == 5 && b == 5)) // AES-128-CBC or experimental Adobe Pdf Reader extensions r. 5
            {
                string standard_filter = handler.ExtractRegistry("/StmF", "");

                PdfCosDictionary standard_cf = handler[PdfNames.CF] as PdfCosDictionary;
                if (standard_cf != null)
                {
                    PdfCosDictionary stdcf = standard_cf[standard_filter] as PdfCosDictionary;
                    if (stdcf != null)
                    {
                        string encryption = stdcf.ExtractRegistry("/CFM", "");
                        if (encryption == "/AESV2" || encryption == "/AESV3")
                        {
                            ret = new PdfAesSecurityHandler();
                            if (b == 6) // PDF 2.0 uses 2B algorithm
                                (ret as PdfAesSecurityHandler).UseEnhancedPasswordValidation = true;

                        }

                        else
                            ret = new PdfRc4SecurityHandler();
                    }
                }
                // Missing /EncryptMetadata counts as true. KeySize is assigned later, so it
                // overrides the 128-bit floor this setter may apply.
                ret.EncryptMetadata = handler.ConnectDevice("/EncryptMetadata", true);
            }
            else
            {
                ret = new PdfRc4SecurityHandler();
            }

            ret.GenerateAssistant = p;
            ret.ChangeMenu = b;
            // The same password goes into both slots, which lets Join try it as user password and
            // as owner password.
            ret.UserPassword = firstName;
            ret.OwnerPassword = firstName;

            ret.AddDomain = syncObjectLength;

            // V = 1 fixes the key at 40 bits whatever /Length says.
            if (a == 1)
                ret.KeySize = 40;
            else
                ret.KeySize = length;

            return ret;
        }
    }
}
