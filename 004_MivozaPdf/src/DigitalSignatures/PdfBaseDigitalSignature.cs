using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

using System;
using System.Security.Cryptography.X509Certificates;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    ///   Specifies base class for digital signature to be published in pdf document.
    /// </summary>
    /// <example>
    ///   <para>
    ///     The following code example demonstrates how to create pdf file with signed using pfx(pkcs#12) digital signatures.
    ///   </para>
    ///   <code language="c#">
    ///     <![CDATA[
    ///         using System;
    ///         using System.IO;
    ///         using System.Security.Cryptography.X509Certificates;
    ///         using Mivoza.Pdf.Core;
    ///         using Mivoza.Pdf.DigitalSignatures;
    ///     
    ///         static class PdfCreateDocumentWithPfxSignatureSample
    ///         {
    ///             public static void Run()
    ///             {
    ///                 PdfFixedDocument document = null;
    ///     
    ///                 X509Certificate2 certificate = new X509Certificate2(@"MyCompany Doc Signing Pfx (Demo).pfx", "<PFX_PASSWORD>", X509KeyStorageFlags.MachineKeySet);
    ///     
    ///                 try
    ///                 {
    ///                     // Create a document.
    ///                     document = PdfDocumentCreator.CreateFixedDocument();
    ///     
    ///                     // Create PdfSignatureField to store signature.
    ///                     document.SignatureFields.Add(PdfSignatureFieldCreator.CreateSignatureField());
    ///     
    ///                     // Create PdfPkcs12Signature based on an identity.
    ///                     PdfPkcs12Signature signature = new PdfPkcs12Signature(certificate);
    ///     
    ///                     // Specify signing time.
    ///                     signature.SignatureDate = DateTime.Now;
    ///                     signature.Location = "Chicago,US";
    ///                     signature.Reason = "I am approving the document";
    ///     
    ///                     // Sign the document.
    ///                     document.DigitalSignature = signature;
    ///     
    ///                     // Save the document.
    ///                     using (FileStream stream = new FileStream(@"../../../../SampleFiles/MyDocument PDF Pkcs#12 Signed.pdf", FileMode.Create, FileAccess.Write, FileShare.None))
    ///                         document.Save(stream);
    ///                 }
    ///                 finally
    ///                 {
    ///                     if (document != null)
    ///                         document.Close();
    ///     
    ///                     if (certificate != null)
    ///                         certificate.Reset();
    ///                 }
    ///             }
    ///         }
    ///     ]]>
    ///   </code>
    /// </example>
    public abstract class PdfBaseDigitalSignature
    {
        /// <summary>
        /// The Location, Reason, Name, ContactInfo and SignatureDate accessors read and write this
        /// dictionary and throw if it has not been set.
        /// </summary>
        private ActionStream signatureDictionary;
        protected X509Certificate2 certificate;
        protected PdfDigitalSignatureDigestAlgorithm digestAlgorithm;
        /// <summary>
        /// Small starting value for the reserved Contents length; see DisposePane.
        /// </summary>
        protected int contentsLength = 4;

        protected PdfBaseDigitalSignature()
        { }

        internal ActionStream RemoveIcon
        {
            get
            {
                return this.signatureDictionary;
            }
            
            set
            {
                this.signatureDictionary = value;
            }
        }

        /// <summary>
        ///   Gets a signature dictionary.
        /// </summary>
        public PdfCosDictionary SignatureDictionary
        {
            get
            {
                return this.signatureDictionary;
            }
        }

        /// <summary>
        ///   Gets the signature dictionary as the object that other dictionaries refer to.
        /// </summary>
        public PdfCosObject CosObject
        {
            get
            {
                return this.signatureDictionary;
            }
        }

        /// <summary>
        ///   Gets or sets an environment file path or host name where the signing took place.
        /// </summary>
        public string Location
        {
            get
            {
                return this.signatureDictionary.GetKeyValueAsString(PdfNames.Location, "");
            }

            set
            {
                // Setting null removes the entry, and the getter then returns an empty string.
                this.signatureDictionary[PdfNames.Location] = (value != null ? new PdfCosString(value) : null);
            }
        }

        /// <summary>
        ///   Gets or sets a reason why the signing took place.
        /// </summary>
        public string Reason
        {
            get
            {
                return this.signatureDictionary.GetKeyValueAsString(PdfNames.Reason, "");
            }

            set
            {
                this.signatureDictionary[PdfNames.Reason] = (value != null ? new PdfCosString(value) : null);
            }
        }

        /// <summary>
        ///   Gets the name of the person or authority signing the document.
        /// </summary>
        public string Name
        {
            get
            {
                return this.signatureDictionary.GetKeyValueAsString(PdfNames.Name, "");
            }

            set
            {
                this.signatureDictionary[PdfNames.Name] = (value != null ? new PdfCosString(value) : null);
            }
        }

        /// <summary>
        ///   Gets or sets an information provided by the signer to enable a recipient to contact the signer to verify the signature.
        /// </summary>
        public string ContactInfo
        {
            get
            {
                return this.signatureDictionary.GetKeyValueAsString(PdfNames.ContactInfo, "");
            }

            set
            {
                this.signatureDictionary[PdfNames.ContactInfo] = (value != null ? new PdfCosString(value) : null);
            }
        }

        /// <summary>
        ///   Gets or sets date and time when the signature was created.
        /// </summary>
        public DateTime SignatureDate
        {
            get
            {
                // A missing M entry reads back as DateTime.MinValue.
                string s = this.signatureDictionary.GetKeyValueAsString(PdfNames.M, null);
                if (s != null)
                    return EditorTable.RemoveIcon(s);

                return DateTime.MinValue;
            }

            set
            {
                // Setting MinValue stores the current time instead, so the value read back is not
                // MinValue.
                string s = EditorTable.SplitMenu((value == DateTime.MinValue ? DateTime.Now : value));
                this.signatureDictionary[PdfNames.M] = new PdfCosString(s);
            }
        }

        /// <summary>
        ///   Gets a <see cref="X509Certificate2"/> used to sign the document.
        /// </summary>
        public virtual X509Certificate2 Certificate
        {
            get
            {
                return this.certificate;
            }

            set
            {
                this.certificate = value;
                if (this.certificate != null)
                {
                    // Setting a certificate overwrites Name with the certificate's email name, so
                    // any Name set earlier is lost; set Name after Certificate to keep a custom
                    // one.
                    this.Name = this.certificate.GetNameInfo(X509NameType.EmailName, false);
                }
            }
        }

        public virtual PdfDigitalSignatureDigestAlgorithm SignatureDigestAlgorithm
        {
            get
            {
                return this.digestAlgorithm;
            }

            set
            {
                // Unknown is refused so signing always has a concrete digest algorithm.
                if (value == PdfDigitalSignatureDigestAlgorithm.Unknown)
                    throw new ArgumentOutOfRangeException("SignatureDigestAlgorithm cannot be Unknown.");

                this.digestAlgorithm = value;
            }
        }

        internal int DisposePane
        {
            get
            {
                return this.contentsLength;
            }
            set
            {
                this.contentsLength = value;
            }
        }

        internal long IncreaseDrive
        {
            get
            {
                return this.signatureDictionary.CheckMenuItem;
            }
        }

        internal long SelectReference
        {
            get
            {
                return this.signatureDictionary.BatchBuildSolution;
            }
        }


        internal long SplitPackage
        {
            get
            {
                return this.signatureDictionary.RemoveComponent;
            }
        }

        internal virtual byte[] ReduceTreeNode(ToolbarInfo info)
        {
            return null;
        }

        /// <summary>
        /// Default size of 4096 that subclasses can override.
        /// </summary>
        internal virtual int BatchBuildConnection()
        {
            return 4 * 1024;
        }
    }
}
