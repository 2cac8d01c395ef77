// This C# file was added to the DradaLio project to provide support for our Logging in the application. This file is used
// to define the TEXT data conversion contract for more advanced Analytics logging.

namespace DradaLio.Services.Logging
{
    // Log attachment with text.
    public class TextAttachment : LogAttachment
    {
        /// <summary>
        /// Holds the text and file name that Logger passes to App Center as a text error
        /// attachment.
        /// </summary>
        public TextAttachment(string textData, string fileName) : base(fileName)
        {
            TextData = textData;
        }

        public string TextData { get; }
    }
}
