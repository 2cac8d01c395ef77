// Stand-in for the Java.* binding types the head calls: Locale, TimeUnit, IOException.

namespace Java.IO
{
    public class IOException : System.IO.IOException
    {
        public IOException(string message) : base(message)
        {
        }
    }
}

namespace Java.Util
{
    public class Locale
    {
        private readonly string _language;
        private readonly string _country;

        public Locale(string language, string country)
        {
            _language = language;
            _country = country;
        }

        /// <summary>The phone is set to English (United States).</summary>
        public static Locale Default { get; } = new Locale("en", "US");

        public override string ToString()
        {
            return string.IsNullOrEmpty(_country) ? _language : _language + "_" + _country;
        }
    }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit
    {
        Milliseconds,
        Seconds,
        Minutes,
        Hours,
        Days,
    }
}
