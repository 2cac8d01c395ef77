// This C# file was added to the DradaLio project to provide support for our Logging in the application. This file is used
// to define the binary data conversion contract for more advanced Analytics logging.

namespace DradaLio.Services.Logging
{
    // Log attachment with binary data.
    public class BinaryAttachment : LogAttachment
    {
        /// <summary>
        /// Holds the bytes, file name and content type that Logger passes to App Center as a binary
        /// error attachment.
        /// </summary>
        public BinaryAttachment(byte[] binaryData, string fileName, string contentType) : base(fileName)
        {
            BinaryData = binaryData;
            ContentType = contentType;
        }

        /// <summary>
        /// The array reference is kept as given, so changes made to it by the caller still show up
        /// here.
        /// </summary>
        public byte[] BinaryData { get; }
        public string ContentType { get; }
    }
}
