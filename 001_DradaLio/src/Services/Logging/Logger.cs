/*
 * Reports errors and events to App Center, first turning the caller's enum-keyed properties into
 * string-keyed dictionaries. LogException sends the exception to Crashes along with any
 * attachments converted to ErrorAttachmentLog. LogEvent sends to Analytics under the event type's
 * name, with a severity entry added to its properties.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;

// This C# file was added to the DradaLio project to provide support for our Logging in the application. This file is used
// for more advanced Logging (using App Center Analytics) in support of diagnostics for the application.

namespace DradaLio.Services.Logging
{
    public class Logger : ILogger
    {
        const string _severityLevelKey = "SeverityLevel";

        public void LogException(
            Exception ex,
            IDictionary<LogEventPropertyType, string> properties = default,
            IEnumerable<LogAttachment> attachments = default)
        {
            var errorAttachmentLogs = GetErrorAttachmentLogs(attachments);

            // Enum keys become their names; a null or empty property set sends null rather than an
            // empty dictionary.
            var dd = properties is not null && properties.Any()
                ? properties.ToDictionary(p => p.Key.ToString(), p => p.Value)
                : null;

            // With no attachments an empty array is passed in place of the null that
            // GetErrorAttachmentLogs returns.
            if (errorAttachmentLogs is not null && errorAttachmentLogs.Any())
            {
                Crashes.TrackError(ex, dd, errorAttachmentLogs);
            }
            else
            {
                Crashes.TrackError(ex, dd, Array.Empty<ErrorAttachmentLog>());
            }
        }

        public void LogEvent(
            LogEventType eventType,
            LogSeverityLevel severityLevel = LogSeverityLevel.Information,
            IDictionary<LogEventPropertyType, string> properties = default)
        {
            // Starts from an empty dictionary when no properties are given, so the severity entry
            // always has a place; because that entry is written after copying, it replaces any
            // caller property whose enum name is SeverityLevel.
            var eventProperties = properties is not null && properties.Any()
                ? properties.ToDictionary(p => p.Key.ToString(), p => p.Value)
                : new Dictionary<string, string>();

            // Add Severity Level.
            eventProperties[_severityLevelKey] = severityLevel.ToString();

            Analytics.TrackEvent(eventType.ToString(), eventProperties);
        }

        /// <summary>
        /// Returns null for null or empty input and otherwise converts each attachment in order;
        /// any subclass other than BinaryAttachment or TextAttachment throws NotSupportedException,
        /// which leaves LogException to its caller.
        /// </summary>
        private static ErrorAttachmentLog[] GetErrorAttachmentLogs(IEnumerable<LogAttachment> attachments)
        {
            if (attachments is null || !attachments.Any())
            {
                return null;
            }

            return attachments
                .Select(a =>
                (
                    a,
                    a switch
                    {
                        BinaryAttachment b => ErrorAttachmentLog.AttachmentWithBinary(b.BinaryData, b.FileName, b.ContentType),
                        TextAttachment t => ErrorAttachmentLog.AttachmentWithText(t.TextData, t.FileName),
                        _ => throw new NotSupportedException()
                    }
                ))
                .Select(a => a.Item2).ToArray();
        }
    }
}
