/*
 * Exposes the comment window's texts, and one error message, as properties that each look up a
 * fixed id in StringTable. Nothing is cached, so every read of a property calls
 * StringTable.ReadString again. ErrorMessage sits in the outer ObsaNor namespace, apart from
 * ResStrings, so callers reach it without the Strings namespace.
 */
using PdfSigning;

namespace ObsaNor.Strings
{
    /// <summary>
    /// The texts of the comment window, the same as their twins in the string table.
    /// </summary>
    internal static class ResStrings
    {
        public static string FrmCmntTitle => StringTable.ReadString(13947);

        public static string SaveText => StringTable.ReadString(15553);

        public static string FrmCmntOpenfile => StringTable.ReadString(14254);

        public static string OnlyPdfSupport => StringTable.ReadString(14307);

        public static string PromptSaveFile => StringTable.ReadString(15029);

        public static string PdfFileFilter => StringTable.ReadString(15124);

        public static string SampleSaveFile => StringTable.ReadString(15179);

        public static string DoneSave => StringTable.ReadString(15208);

        public static string CannotSave => StringTable.ReadString(15243);
    }
}

namespace ObsaNor
{
    internal static class ErrorMessage
    {
        public static string UnableToOpenFile => StringTable.ReadString(14364);
    }
}
