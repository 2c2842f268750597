/*
 * Transforms PDF strings and streams with RC4 and describes that setup in the encryption
 * dictionary. Each operation first derives a key from the object and generation numbers and passes
 * it to SetupRC4, then runs the RC4 keystream over the shared stateRC4 table. XOR with the same
 * keystream both encrypts and decrypts, so UpdateCondition and ResolvePciture do identical work.
 * For streamed data, SortComponent resets the keystream, RebuildPane processes each chunk in turn,
 * and ListDialog has nothing to flush. RemoveForm picks the /V and /R values from KeySize and
 * EncryptMetadata.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.Core.Security
{
    using Cos;

    /// <summary>
    /// Represent the standard PDF encryption security handler that uses RC4 algorithm.
    /// </summary>
    public class PdfRc4SecurityHandler : PdfStandardSecurityHandler
    {
        /// <summary>
        /// These keystream indices are kept between RebuildPane calls, so one object's data can be
        /// split across several chunks; SortComponent resets both to 0.
        /// </summary>
        private int firstVersion;
        private int keywordsPosition;

        /// <summary>
        /// Initializes a new instance of the PdfRc4SecurityHandler class.
        /// </summary>
        public PdfRc4SecurityHandler()
            : base()
        {
            // This writes the base property directly, so the 128 default skips this class's
            // validation.
            base.KeySize = 128;
        }

        /// <summary>
        /// Gets or sets the key size.
        /// </summary>
        /// <value>The key size.</value>
        public override int KeySize
        {
            get { return base.KeySize; }
            set
            {
                // Only whole bytes from 5 to 16 are accepted. For example, 40 and 128 pass, while
                // 44 (not a multiple of 8) and 136 (too large) throw.
                if (value < 40 || value > 128 || value % 8 != 0) throw new ArgumentOutOfRangeException("KeySize", "Valid values for KeySize property are 40, 48, 56, 64, 72, 80, 88, 96, 104, 112, 120 and 128.");
                // RemoveForm writes /V 4 /R 4 whenever EncryptMetadata is false, and this check
                // rejects 40 for that case. Every other accepted size still passes.
                if (!EncryptMetadata && value == 40)
                {
                    throw new ArgumentOutOfRangeException("KeySize", "When EncryptMetadata is false the only valid value for KeySize property is 128.");
                }

                base.KeySize = value;
            }
        }

        #region RC4 encryption

        /// <summary>
        /// The indices start at 0, so this is only correct immediately after SetupRC4 has prepared
        /// stateRC4. It reads one byte at a time until ReadByte returns -1, XORs each byte with the
        /// next keystream byte, and changes stateRC4 as it goes.
        /// </summary>
        private void RC4(Stream source, Stream destination)
        {
            int kIndex = 0;
            int keyValue = 0;
            int v;
            while ((v = source.ReadByte()) != -1)
            {
                kIndex = (kIndex + 1) & 255;
                keyValue = (stateRC4[kIndex] + keyValue) & 255;
                //// swap                        
                byte temp = stateRC4[kIndex];
                stateRC4[kIndex] = stateRC4[keyValue];
                stateRC4[keyValue] = temp;
                // This picks the keystream byte from the two swapped entries, masking the index to
                // 0..255.
                v ^= stateRC4[(stateRC4[kIndex] + stateRC4[keyValue]) & 255];
                destination.WriteByte((byte)v);
            }
        }

        /// <summary>
        /// The whole output is collected into a new PdfBlockStream, which is returned without being
        /// rewound by this code.
        /// </summary>
        private PdfStream RC4(Stream source)
        {
            PdfBlockStream destination = new PdfBlockStream();
            RC4(source, destination);
            return destination;
        }

        #endregion

        /// <summary>
        /// The output array has the same length as the input, so an empty source gives an empty
        /// result. Because RC4 is its own inverse, ResolvePciture with the same numbers reverses
        /// this.
        /// </summary>
        internal override byte[] UpdateCondition(byte[] source, int objectNumber, int generation)
        {
            byte[] result;

            byte[] key = GetObjectEncryptionKey(objectNumber, generation, null);
            SetupRC4(key, 0, key.Length);
            result = new byte[source.Length];
            EncryptRC4(source, 0, source.Length, result);
            return result;
        }

        internal override byte[] ResolvePciture(byte[] source, int objectNumber, int generation)
        {
            byte[] result;
            byte[] key = GetObjectEncryptionKey(objectNumber, generation, null);
            SetupRC4(key, 0, key.Length);
            result = new byte[source.Length];
            EncryptRC4(source, 0, source.Length, result);
            return result;
        }

        /// <summary>
        /// This must run before the first RebuildPane call for an object. Otherwise the chunks
        /// would continue the previous object's keystream.
        /// </summary>
        internal override void SortComponent(int objectNumber, int generation)
        {
            byte[] key = GetObjectEncryptionKey(objectNumber, generation, null);
            SetupRC4(key, 0, key.Length);
            this.firstVersion = 0;
            this.keywordsPosition = 0;
        }

        /// <summary>
        /// Each call carries on the keystream from the fields, so feeding one object's bytes in any
        /// chunking gives the same output as a single call. The length transformed bytes are
        /// buffered and then written once.
        /// </summary>
        internal override void RebuildPane(byte[] source, int startIndex, int length, Stream destination)
        {
            byte[] memBuffer = new byte[length];

            for (int i = 0; i < length; i++)
            {
                this.firstVersion = (this.firstVersion + 1) & 255;
                this.keywordsPosition = (stateRC4[this.firstVersion] + this.keywordsPosition) & 255;
                //// swap                        
                byte oldState = stateRC4[this.firstVersion];
                stateRC4[this.firstVersion] = stateRC4[this.keywordsPosition];
                stateRC4[this.keywordsPosition] = oldState;

                memBuffer[i] = (byte)(source[startIndex + i] ^ stateRC4[(stateRC4[this.firstVersion] + stateRC4[this.keywordsPosition]) & 255]);
            }

            destination.Write(memBuffer, 0, length);
        }

        /// <summary>
        /// Do final of RC4 stream.
        /// </summary>
        /// <param name="destination">The destination.</param>
        internal override void ListDialog(Stream destination)
        {
            // nothing to do here
        }

        /// <summary>
        /// This processes the whole stream in one pass with fresh indices, so it does not touch the
        /// chunked-state fields.
        /// </summary>
        internal override void TestDialog(Stream source, Stream destination, int objectNumber, int generation)
        {
            byte[] key = GetObjectEncryptionKey(objectNumber, generation, null);
            SetupRC4(key, 0, key.Length);
            RC4(source, destination);
        }

        internal override Stream UpdateCondition(Stream source, int objectNumber, int generation)
        {
            byte[] key = GetObjectEncryptionKey(objectNumber, generation, null);
            SetupRC4(key, 0, key.Length);
            return RC4(source);
        }

        internal override Stream ResolvePciture(Stream source, int objectNumber, int generation)
        {
            byte[] key = GetObjectEncryptionKey(objectNumber, generation, null);
            SetupRC4(key, 0, key.Length);
            return RC4(source);
        }

        /// <summary>
        /// The chosen values map as follows: EncryptMetadata false gives V4/R4; KeySize 40 gives
        /// V1/R2; any other size, such as 128, gives V2/R3.
        /// </summary>
        internal override PdfCosDictionaryContainer RemoveForm()
        {
            int keySize = this.KeySize;

            int v, r;
            if (!EncryptMetadata)
            {
                v = 4;
                r = 4;
            }
            else if (this.KeySize == 40)
            {
                v = 1;
                r = 2;
            }
            else
            {
                v = 2;
                r = 3;
            }

            // The base dictionary is filled with the owner and user strings, the permission value
            // cast to int, and the chosen V and R.
            PdfCosDictionaryContainer dictionary = base.RemoveForm();

            dictionary["/O"] = new PdfCosString(ownerKey);
            dictionary["/U"] = new PdfCosString(userKey);
            dictionary["/P"] = new PdfCosNumber((int)GenerateAssistant);
            dictionary["/V"] = new PdfCosNumber(v);
            dictionary["/R"] = new PdfCosNumber(r);

            // V4 needs a named crypt filter. /StdCF uses /V2 (RC4) with the current key size and
            // serves as the filter for both streams and strings.
            if (v == 4 && r == 4)
            {
                dictionary["/StmF"] = new PdfCosName("/StdCF");
                dictionary["/StrF"] = new PdfCosName("/StdCF");

                PdfCosDictionary stdCF = new PdfCosDictionary();
                stdCF["/CFM"] = new PdfCosName("/V2");
                stdCF["/AuthEvent"] = new PdfCosName("/DocOpen");
                stdCF["/Length"] = new PdfCosNumber(keySize);

                PdfCosDictionary cf = new PdfCosDictionary();
                cf["/StdCF"] = stdCF;
                dictionary["/CF"] = cf;

                // The /EncryptMetadata entry is only written when it is false.
                if (!EncryptMetadata)
                {
                    dictionary["/EncryptMetadata"] = new PdfCosBoolean(false);
                }
            }

            return dictionary;
        }
    }
}
