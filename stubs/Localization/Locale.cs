// Stand-in for Unity's Locale and LocaleIdentifier (UnityEngine.Localization): a plain data object, not an asset.
namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code)
        {
            Code = code;
        }

        /// <summary>The locale code, also the column header in the table files (en, ru).</summary>
        public string Code { get; }

        public override string ToString() => Code;
    }

    public sealed class Locale
    {
        internal Locale(string code, string name)
        {
            Identifier = new LocaleIdentifier(code);
            LocaleName = name;
        }

        public LocaleIdentifier Identifier { get; }

        public string LocaleName { get; }

        public override string ToString() => LocaleName;
    }
}
