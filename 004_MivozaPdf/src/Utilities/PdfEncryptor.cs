using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.Utilities
{
	/// <summary>
	/// Static helpers that rewrite a whole PDF, adding, changing or removing its encryption.
	/// </summary>
	public class PdfEncryptor
	{
		internal PdfEncryptor()
		{

		}

		/// <summary>
		/// Encrypts PDF file from <paramref name="input"/> to <paramref name="output"/>.
		/// </summary>
		/// <param name="input">The stream with the PDF document to be encrypted.</param>
		/// <param name="output">The stream to write the encrypted PDF document to.</param>
		/// <param name="securityHandler">The security handler to encrypt PDF document with.</param>
		/// <param name="enableObjectCompression">Should object stream be enabled for output document.</param>
		public static void EncryptFile(Stream input, Stream output, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
		{
			EncryptFile(input, null, output, securityHandler, enableObjectCompression);
		}

		/// <summary>
		/// Encrypts PDF file from <paramref name="input"/> to <paramref name="output"/> using passwords.
		/// </summary>
		/// <param name="input">The stream with the PDF document to be encrypted.</param>
		/// <param name="inputPassword">Input file password.</param>
		/// <param name="output">The stream to write the encrypted PDF document to.</param>
		/// <param name="securityHandler">The security handler to encrypt PDF document with.</param>
		/// <param name="enableObjectCompression">Should object stream be enabled for output document.</param>
		public static void EncryptFile(Stream input, string inputPassword, Stream output, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
		{
			// The input is opened with its password, so an encrypted input can be read before it
			// is written again.
			var file = new PdfFile(input, inputPassword, null);
			PdfCosObject pagesRef = file.Catalog[PdfNames.Pages];

			// A new 16 byte file ID is made on each call, so two runs on the same input give
			// different IDs.
			var random = new Random();
			var id = new byte[16];
			random.NextBytes(id);

			if(securityHandler != null)
			{
				// The handler gets the same ID that is written to the file, because the keys
				// depend on it; these must match or readers cannot decrypt the output.
				securityHandler.AddDomain = id;
				securityHandler.DisableDisk();
			}

			file.ShowBitmap(output, id, securityHandler, enableObjectCompression);
		}

		/// <summary>
		/// Decrypts PDF file from <paramref name="input"/> to <paramref name="output"/>.
		/// </summary>
		/// <param name="input">The stream with the PDF document to be decrypted.</param>
		/// <param name="inputPassword">Input file password.</param>
		/// <param name="output">The stream to write the decrypted PDF document to.</param>
		/// <param name="enableObjectCompression">Should object stream be enabled for output document.</param>
		public static void DecryptFile(Stream input, string inputPassword, Stream output, bool enableObjectCompression = false)
		{
			// Decryption is encryption with no handler, so the output is written without
			// encryption.
			EncryptFile(input, inputPassword, output, null, enableObjectCompression);
		}

		/// <summary>
		/// Encrypts PDF file from <paramref name="inputFileName"/> to <paramref name="outputFileName"/>.
		/// </summary>
		/// <param name="inputFileName">The name of the file to encrypt.</param>
		/// <param name="outputFileName">The name of the file to write the encrypted PDF document to.</param>
		/// <param name="securityHandler">The security handler to encrypt PDF document with.</param>
		/// <param name="enableObjectCompression">Should object stream be enabled for output document.</param>
		public static void EncryptFile(string inputFileName, string outputFileName, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
		{
			EncryptFile(inputFileName, null, outputFileName, securityHandler, enableObjectCompression);
		}

		/// <summary>
		/// Encrypts PDF file from <paramref name="inputFileName"/> to <paramref name="outputFileName"/>.
		/// </summary>
		/// <param name="inputFileName">The name of the file to encrypt.</param>
		/// <param name="inputPassword">Input file password.</param>
		/// <param name="outputFileName">The name of the file to write the encrypted PDF document to.</param>
		/// <param name="securityHandler">The security handler to encrypt PDF document with.</param>
		/// <param name="enableObjectCompression">Should object stream be enabled for output document.</param>
		public static void EncryptFile(string inputFileName, string inputPassword, string outputFileName, PdfSecurityHandler securityHandler, bool enableObjectCompression = false)
		{
			// The output file is created or overwritten only after the input opens; if writing
			// fails, a partial output file stays.
			using(Stream input = File.OpenRead(inputFileName))
			{
				using(var output = File.Create(outputFileName))
				{
					EncryptFile(input, inputPassword, output, securityHandler, enableObjectCompression);
					// Flushing before dispose makes sure buffered bytes reach the file.
					output.Flush();
				}
			}
		}

		/// <summary>
		/// Decrypts PDF file from <paramref name="inputFileName"/> to <paramref name="outputFileName"/>.
		/// </summary>
		/// <param name="inputFileName">The name of the file to decrypt.</param>
		/// <param name="inputPassword">Input file password.</param>
		/// <param name="outputFileName">The name of the file to write the decrypted PDF document to.</param>
		/// <param name="enableObjectCompression">Should object stream be enabled for output document.</param>
		public static void DecryptFile(string inputFileName, string inputPassword, string outputFileName, bool enableObjectCompression = false)
		{
			using(Stream input = File.OpenRead(inputFileName))
			{
				using(var output = File.Create(outputFileName))
				{
					DecryptFile(input, inputPassword, output, enableObjectCompression);
					output.Flush();
				}
			}
		}
	}
}
