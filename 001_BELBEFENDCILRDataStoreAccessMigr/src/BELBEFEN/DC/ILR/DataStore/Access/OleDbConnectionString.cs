/*
 * Builds an OLE DB connection string template for an Access .mdb database from a fixed provider
 * name.
 */
namespace BELBEFEN.DC.ILR.DataStore.Access
{
    public static class OleDbConnectionString
    {
        public static string MdbConnectionStringTemplate()
        {
            var oleDbProvider = GetBestOleDbConnectionString();
            // {0} is left for the caller to fill with the folder that holds the database file.
            return "Provider=" + oleDbProvider + ";Data Source={0}\\BELBEFEN.DC.ILR.DataStore.Database.mdb;";
        }

        public static string GetBestOleDbConnectionString()
        {
            return "Microsoft.Jet.OLEDB.4.0;";
        }
    }
}
