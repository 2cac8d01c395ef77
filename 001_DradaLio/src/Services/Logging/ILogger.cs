/*
 * The logging contract the app reports through: exceptions with optional keyed properties and file
 * attachments, and named analytics events.
 */
using System;
using System.Collections.Generic;

namespace DradaLio.Services.Logging
{
    /// <summary>
    /// Reports exceptions and analytics events.
    /// </summary>
    public interface ILogger
    {
        void LogException(
            Exception ex,
            IDictionary<LogEventPropertyType, string> properties = default,
            IEnumerable<LogAttachment> attachments = default);

        /// <summary>
        /// Properties default to null rather than to an empty dictionary, and the severity defaults
        /// to Information.
        /// </summary>
        void LogEvent(
            LogEventType eventType,
            LogSeverityLevel severityLevel = LogSeverityLevel.Information,
            IDictionary<LogEventPropertyType, string> properties = default);
    }
}
