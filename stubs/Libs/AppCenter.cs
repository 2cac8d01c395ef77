// Stand-in for Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes: keeps what the app sends in lists the phone can print.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Every tracked event in order; lock the list while reading it.
        /// </summary>
        public static readonly List<(string Name, IDictionary<string, string> Properties)> TrackedEvents =
            new List<(string Name, IDictionary<string, string> Properties)>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (TrackedEvents)
            {
                TrackedEvents.Add((name, properties));
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// Every tracked error in order; lock the list while reading it.
        /// </summary>
        public static readonly List<(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments)> TrackedErrors =
            new List<(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments)>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            lock (TrackedErrors)
            {
                TrackedErrors.Add((exception, properties, attachments));
            }
        }
    }

    public class ErrorAttachmentLog
    {
        public string FileName { get; private set; }

        public string ContentType { get; private set; }

        public byte[] Data { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
            => new ErrorAttachmentLog { Data = Encoding.UTF8.GetBytes(text ?? string.Empty), FileName = fileName, ContentType = "text/plain" };

        public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string fileName, string contentType)
            => new ErrorAttachmentLog { Data = data, FileName = fileName, ContentType = contentType };
    }
}
