// This C# file was added to the DradaLio project to provide support for our Logging in the application. This file is used
// to define the Logging attachment for more advanced Analytics logging.

namespace DradaLio.Services.Logging
{
    /// <summary>
    /// Abstract attachment that can be used to add context to a log event.
    /// </summary>
    public abstract class LogAttachment
    {
        /// <summary>
        /// Derived attachments must pass a file name, because App Center reports every attachment
        /// under one.
        /// </summary>
        protected LogAttachment(string fileName)
        {
            // The name is stored as given, with no check for null or empty.
            FileName = fileName;
        }

        /// <summary>
        /// Gets the file name of the attachment to be reported as part of the
        /// event itself.
        /// </summary>
        public string FileName { get; }
    }
}
