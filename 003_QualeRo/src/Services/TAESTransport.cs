/*
 * A layered Thrift transport that encrypts what it writes and decrypts what it reads with AES
 * (CBC, PKCS7 padding) under a fixed key and IV. Writes collect in a buffer; each flush sends the
 * buffer as one frame, a 4-byte big-endian length followed by the ciphertext. Reads take one
 * whole frame from the inner transport, decrypt it and serve the plain bytes until they run out.
 * The server makes one instance for reading and one for writing on the same socket.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Transport;

namespace QualeRo.Services
{
    class TAESTransport : TLayeredTransport
    {
        private readonly byte[] key;
        private readonly byte[] iv;
        private readonly MemoryStream writeBuffer = new MemoryStream();
        private MemoryStream readBuffer = new MemoryStream();

        public TAESTransport(TTransport transport, byte[] key, byte[] iv)
            : base(transport)
        {
            this.key = key;
            this.iv = iv;
        }

        /// <summary>
        /// Wraps each accepted connection in a TAESTransport with the same key and IV.
        /// </summary>
        public class Factory : TTransportFactory
        {
            private readonly byte[] key;
            private readonly byte[] iv;

            public Factory(byte[] key, byte[] iv)
            {
                this.key = key;
                this.iv = iv;
            }

            public override TTransport GetTransport(TTransport trans)
            {
                return new TAESTransport(trans, key, iv);
            }
        }

        public override bool IsOpen => InnerTransport.IsOpen;

        public override async Task OpenAsync(CancellationToken cancellationToken)
        {
            if (!InnerTransport.IsOpen)
            {
                await InnerTransport.OpenAsync(cancellationToken);
            }
        }

        public override void Close()
        {
            InnerTransport.Close();
        }

        public override async ValueTask<int> ReadAsync(byte[] buffer, int offset, int length, CancellationToken cancellationToken)
        {
            ValidateBufferArgs(buffer, offset, length);
            while (readBuffer.Position >= readBuffer.Length)
            {
                await ReadFrameAsync(cancellationToken);
            }
            return readBuffer.Read(buffer, offset, length);
        }

        /// <summary>
        /// Reads one length-prefixed frame and replaces the read buffer with its decrypted bytes.
        /// </summary>
        private async Task ReadFrameAsync(CancellationToken cancellationToken)
        {
            var header = new byte[4];
            await InnerTransport.ReadAllAsync(header, 0, header.Length, cancellationToken);
            int size = BinaryPrimitives.ReadInt32BigEndian(header);
            if (size < 0)
            {
                throw new TTransportException(TTransportException.ExceptionType.Unknown, $"Invalid frame size ({size})");
            }
            var cipher = new byte[size];
            await InnerTransport.ReadAllAsync(cipher, 0, size, cancellationToken);
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                readBuffer = new MemoryStream(aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7));
            }
        }

        public override Task WriteAsync(byte[] buffer, int offset, int length, CancellationToken cancellationToken)
        {
            ValidateBufferArgs(buffer, offset, length);
            writeBuffer.Write(buffer, offset, length);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Encrypts everything written since the last flush and sends it as one frame.
        /// </summary>
        public override async Task FlushAsync(CancellationToken cancellationToken)
        {
            byte[] cipher;
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                cipher = aes.EncryptCbc(writeBuffer.ToArray(), iv, PaddingMode.PKCS7);
            }
            writeBuffer.SetLength(0);
            var header = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(header, cipher.Length);
            await InnerTransport.WriteAsync(header, 0, header.Length, cancellationToken);
            await InnerTransport.WriteAsync(cipher, 0, cipher.Length, cancellationToken);
            await InnerTransport.FlushAsync(cancellationToken);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                InnerTransport.Dispose();
                writeBuffer.Dispose();
                readBuffer.Dispose();
            }
        }
    }
}
