using System;
using System.IO;
using System.Security.Cryptography;

namespace merged
{
    internal sealed class StreamLayout : Stream
    {
        public StreamLayout(
            Stream urlInitialized,
            int channel,
            byte[] commandsEnable,
            DirectoryInvoker editContext)
        {
            this.urlInitialized = urlInitialized;
            this.childOutput = UpdateFunction(channel, commandsEnable, editContext);
        }

        public static bool NavigateDisk(
            string urlInitialized,
            long bufferHandle,
            int channel,
            byte[] outputEnabled,
            DirectoryInvoker editContext,
            string urlString)
        {
            var buffer = new byte[8192];

            var sourceStream = new StreamLayout(File.OpenRead(urlInitialized), channel, outputEnabled,
                                                editContext);

            var destinationStream = File.OpenWrite(urlString);

            //  Overwrite
            destinationStream.SetLength(0);

            while (true)
            {
                int read = sourceStream.Read(buffer, 0, buffer.Length);

                if (read == 0)
                    break;

                destinationStream.Write(buffer, 0, read);
            }

            //  Possibly some padding in the encrypted source.
            if (destinationStream.Position - bufferHandle <= 16)
                destinationStream.SetLength(bufferHandle);

            sourceStream.Close();

            destinationStream.Close();

            return true;
        }

        public static MemoryStream FreeDevice(
            string urlInitialized,
            long bufferHandle,
            int channel,
            byte[] outputEnabled,
            DirectoryInvoker editContext)
        {
            var buffer = new byte[8192];

            var sourceStream = new StreamLayout(File.OpenRead(urlInitialized), channel, outputEnabled,
                                                editContext);

            var destinationStream = new MemoryStream();

            //  Overwrite
            destinationStream.SetLength(0);

            while (true)
            {
                int read = sourceStream.Read(buffer, 0, buffer.Length);

                if (read == 0)
                    break;

                destinationStream.Write(buffer, 0, read);
            }

            //  Possibly some padding in the encrypted source.
            if (destinationStream.Position - bufferHandle <= 16)
                destinationStream.SetLength(bufferHandle);

            sourceStream.Close();

            return destinationStream;
        }

        public static Stream FreeBitmap(
            Stream sourceStream,
            byte[] outputEnabled)
        {
            var AES = new RijndaelManaged();

            AES.Key = outputEnabled;
            AES.IV = new byte[128 / 8];
            AES.Mode = CipherMode.CBC;

            var encryptor = AES.CreateEncryptor();

            return new CryptoStream(sourceStream, encryptor, CryptoStreamMode.Read);
        }

        public static bool AttachClient(
            int channel,
            byte[] commandsEnable,
            DirectoryInvoker editContext)
        {
            var InputHash = new ProjectOptions(editContext.idToken[channel].outputEnabled);
            var ChecksumedPassword = new byte[commandsEnable.Length - sizeof(int)];

            Buffer.BlockCopy(commandsEnable, sizeof(int), ChecksumedPassword, 0, ChecksumedPassword.Length);

            try
            {
                byte[] chirality = InputHash.QuoteBookmark(ChecksumedPassword);
            }
            catch (CryptographicException)
            {
                return false;
            }
            return true;
        }

        public static byte[] CloneToolbox(
            int channel,
            byte[] commandsEnable,
            DirectoryInvoker editContext)
        {
            if (editContext.urlInitialized >= 3)
                if (editContext.idToken[channel].idHandle == 1)
                {
                    return null;
                }

            var InputHash = new ProjectOptions(editContext.idToken[channel].outputEnabled);
            var ChecksumedPassword = new byte[commandsEnable.Length - sizeof(int)];

            Buffer.BlockCopy(commandsEnable, sizeof(int), ChecksumedPassword, 0, ChecksumedPassword.Length);

            return InputHash.QuoteBookmark(ChecksumedPassword);
        }

        public static ICryptoTransform UpdateFunction(
            int channel,
            byte[] commandsEnable,
            DirectoryInvoker editContext)
        {
            const int keySize = 32;

            var key = CloneToolbox(channel, commandsEnable, editContext);

            var AES = new RijndaelManaged();

            AES.Key = key;
            AES.IV = new byte[keySize / 2];
            AES.Mode = CipherMode.CBC;
            AES.Padding = PaddingMode.PKCS7;

            return AES.CreateDecryptor();
        }

        private sealed class PartitionQueue : Exception { }

        public event PathLoader rootAddress;
        public event PathLoader userDataLength;
        public event PathLoader parentReason;

        private Stream urlInitialized;

        private long userDataHandle;

        private long outputEnabled = -1;

        private const int idHandle = 65536 / 2;

        private ICryptoTransform childOutput;

        private byte[] managerAvailable;

        protected void UpdateMethod(int count)
        {
            if (rootAddress != null)
            {
                DeploymentEditor e = new DeploymentEditor(count, Length, userDataHandle, true);
                rootAddress(this, e);
            }
        }

        protected void TestBuilder(int count)
        {
            if (userDataLength != null)
            {
                DeploymentEditor e = new DeploymentEditor(count, Length, userDataHandle, false);
                userDataLength(this, e);
            }
        }

        protected void DisposePackage(int count, bool isReading)
        {
            if (parentReason != null)
            {
                DeploymentEditor e = new DeploymentEditor(count, Length, userDataHandle, isReading);
                parentReason(this, e);
            }
        }

        public override bool CanRead
        {
            get
            {
                return true;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override void Flush()
        {
        }

        public override long Length
        {
            get
            {
                return urlInitialized.Length;
            }
        }

        public override long Position
        {
            get
            {
                return userDataHandle;
            }
            set
            {
                userDataHandle = value;
            }
        }

        private byte[] FreeDevice(byte[] deviceOutput, int o, int l)
        {
            //  Could use the CryptoStream for this, but it has no means for reseting it's state.

            var decryptorStream = new CryptoStream(
                                                    new MemoryStream(deviceOutput, o, l),
                                                    childOutput,
                                                    CryptoStreamMode.Read);

            var decryptedOutput = new byte[l];

            int read = decryptorStream.Read(buffer: decryptedOutput,
                                            offset: 0,
                                            count: l);

            return decryptedOutput;
        }

        /// <summary>
        /// Read and decrypt the block of the underlying <paramref name="sourceStream"/> that starts at
        /// byte <paramref name="position"/>.
        /// </summary>
        public bool JoinSelection(Stream sourceStream, long position, out byte[] offset)
        {
            if (position == outputEnabled)
            {
                offset = managerAvailable;
                return true;
            }

            offset = null;
            managerAvailable = null;
            outputEnabled = -1;

            var readLenght = (int)Math.Min(idHandle, Length - position);
            var cipherLenght = ((readLenght + (16 - 1)) / 16) * 16;

            managerAvailable = new byte[cipherLenght];

            if (sourceStream.Position != position)
                throw new PartitionQueue();

            if (sourceStream.Read(managerAvailable, 0, readLenght) == 0)
                return false;

            Buffer.BlockCopy(FreeDevice(managerAvailable, 0, cipherLenght), 0, managerAvailable, 0, readLenght);

            outputEnabled = position;
            offset = managerAvailable;
            return true;
        }

        public int CloseConfig(byte[] buffer, int offset, int count)
        {
            try
            {
                return SelectFile(buffer, offset, count);
            }
            catch (PartitionQueue)
            {
                managerAvailable = null;
                outputEnabled = -1;

                long oldPosition = userDataHandle;

                //  Start
                userDataHandle = 0;
                urlInitialized.Seek(0, SeekOrigin.Begin);

                var discard = new byte[idHandle];

                for (long remains = oldPosition; remains > 0; remains -= Math.Min(remains, idHandle))
                {
                    var check = (int)Math.Min(remains, idHandle);
                    var chassis = SelectFile(discard, 0, check);
                    if (chassis == 0)
                        break;
                }

                return SelectFile(buffer, offset, count);
            }
        }

        private int SelectFile(byte[] buffer, int offset, int count)
        {
            count = Math.Min(Math.Min(buffer.Length - offset, count), (int)(Length - Position));

            if (count < 0)
                count = 0;

            if (count == 0)
                return 0;

            long blockBytes = userDataHandle - userDataHandle % idHandle;
            int inBlockOffset = (int)(userDataHandle - blockBytes);

            if (!JoinSelection(urlInitialized, blockBytes, out byte[] editBuffer))
                return 0;

            var chunk = Math.Min(editBuffer.Length - inBlockOffset, count);

            Buffer.BlockCopy(editBuffer, inBlockOffset, buffer, offset, chunk);

            int read = chunk;

            userDataHandle += chunk;

            while (read < count)
            {
                blockBytes = userDataHandle - userDataHandle % idHandle;

                if (!JoinSelection(urlInitialized, blockBytes, out editBuffer))
                    return read;

                chunk = Math.Min(idHandle, count - read);

                //  Just to make it clearer
                inBlockOffset = 0;

                Buffer.BlockCopy(editBuffer, inBlockOffset, buffer, offset + read, chunk);

                read += chunk;
                userDataHandle += chunk;
            }

            return read;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            count = CloseConfig(buffer, offset, count);

            UpdateMethod(count);

            //  The decrypted content is based on encrypted data.
            DisposePackage(count, true);

            return count;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    userDataHandle = offset;
                    break;
                case SeekOrigin.Current:
                    userDataHandle += offset;
                    break;
                case SeekOrigin.End:
                    userDataHandle = Length + offset;
                    break;
            }

            if (userDataHandle < 0)
                userDataHandle = 0;

            if (userDataHandle > Length)
                userDataHandle = Length;

            return userDataHandle;
        }

        public override void SetLength(long value)
        {
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            TestBuilder(count);

            DisposePackage(count, false);
        }

        public override void Close()
        {
            urlInitialized.Close();
            base.Close();
        }
    }
}
