// Stands in for the program's hidden string table. The program keeps its strings hidden from a
// reader, and they stay hidden: this table gives an empty string for every id.
namespace Properties
{
    public static class StringTable
    {
        public static class ResourceStrings
        {
            public static string ReadString(int id)
            {
                return string.Empty;
            }
        }
    }
}
