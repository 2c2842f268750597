// A document time stamp (ETSI.RFC3161): a time stamp token over the byte range, asked of a time
// stamp server with System.Security.Cryptography.Pkcs; missing from the tree, written from its
// callers.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Time-stamps the document through the time stamp server at the given address.
    /// </summary>
    public class PdfDocumentTimeStamp : PdfDigitalSignature
    {
        private Uri timeStampServer;

        public PdfDocumentTimeStamp(Uri timeStampServer) : base("/ETSI.RFC3161")
        {
            this.timeStampServer = timeStampServer;
            RemoveIcon[PdfNames.Type] = new PdfCosName("/DocTimeStamp");
        }

        protected override byte[] ComputeSignature(byte[] content)
        {
            // No trial token is asked for: the space reserved is the estimate.
            if (content == null)
                return null;

            Rfc3161TimestampRequest request = Rfc3161TimestampRequest.CreateFromData(content, HashAlgorithmName.SHA256, null, null, true, null);
            using (HttpClient client = new HttpClient())
            {
                ByteArrayContent body = new ByteArrayContent(request.Encode());
                body.Headers.ContentType = new MediaTypeHeaderValue("application/timestamp-query");
                HttpResponseMessage response = client.PostAsync(timeStampServer, body).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                byte[] reply = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                int read;
                Rfc3161TimestampToken token = request.ProcessResponse(reply, out read);
                return token.AsSignedCms().Encode();
            }
        }
    }
}
