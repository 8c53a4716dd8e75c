using System;
using System.Linq;

namespace Library
{
    /// <summary>
    /// The prefix before the first colon of a keyword, which says what kind of tag it is.
    /// </summary>
    public sealed class TagPrefix
    {
        public static readonly TagPrefix None = new TagPrefix("");
        public static readonly TagPrefix App = new TagPrefix("app");
        public static readonly TagPrefix Web = new TagPrefix("web");
        public static readonly TagPrefix StepCapture = new TagPrefix("stepcapture");

        private static readonly TagPrefix[] _prefixed = { App, Web, StepCapture };

        private TagPrefix(string prefix)
        {
            Prefix = prefix;
        }

        public string Prefix { get; }

        public string PrefixWithColon => Prefix.Length == 0 ? "" : Prefix + ":";

        /// <summary>
        /// A tag with no colon has no prefix; a known prefix gives the rest as the name; any other
        /// prefix gives null.
        /// </summary>
        public static TagPrefix FromString(string tag, out string tagName)
        {
            int colon = tag.IndexOf(':');
            if (colon < 0)
            {
                tagName = tag;
                return None;
            }

            tagName = tag.Substring(colon + 1);
            string prefix = tag.Substring(0, colon);
            return _prefixed.FirstOrDefault(tagPrefix => string.Equals(tagPrefix.Prefix, prefix, StringComparison.OrdinalIgnoreCase));
        }
    }
}
