// The program's hidden string table. Its strings are not part of these sources and are not
// decoded here: Get returns null for every id.
namespace PSTConverterWizard
{
    internal static class StringTable
    {
        public static string Get(int id)
        {
            return null;
        }
    }
}
