/*
 * Opens ADO.NET connections by provider name. The provider name selects a DbProviderFactory, which
 * creates a DbConnection; the connection gets the connection string, is opened, and is returned
 * wrapped in Connection. The one-string and credential overloads use the static provider, which
 * defaults to System.Data.SqlClient, while the two-string overload is given the provider directly.
 * The provider and the factory table are static state shared by all callers.
 */
namespace Oracle.Determinations.Masquerade.Sql {

using System;
using System.Collections;
using System.Data.Common;

/**
* Obtains database connections through ADO.NET provider factories.
*/
 public static class DriverManager {

   private static string provider = "System.Data.SqlClient";
   private static Hashtable factories = new Hashtable();

   public static void SetProvider(string provider) {
       if (provider == null) {
           throw new Exception("provider cannot be null");
       }
       DriverManager.provider = provider;
   }

   public static string GetProvider() {
       return provider;
   }

   /**
    * This will extract connection information from the connection string and use it.
    */
   public static Connection GetConnection(string connectionString) {
       // With null user and password nothing is appended, so the string is used as given with the
       // current provider.
       return GetConnection(connectionString, null, null);
   }

   public static Connection GetConnection(string provider, string fullConnectionString) {
   
       try {
           DbProviderFactory factory = (DbProviderFactory)factories[provider];
           factory = DbProviderFactories.GetFactory(provider);
           factories[provider] = factory;

           DbConnection connection = factory.CreateConnection();
           connection.ConnectionString = fullConnectionString;
           connection.Open();

           return new Connection(connection);
       } catch(Exception e) {
           // Any failure, whether an unknown provider, a bad connection string or a refused Open,
           // surfaces as SQLException with the original exception as its cause.
           throw new SQLException("Could not connect to the database", e);
       }
   }

   /**
    * This will append the given userID and password to the connection string.
    */
   public static Connection GetConnection(string connectionString, string userId, string password) {
       string connString = connectionString;
       // The builder renders the pairs as connection-string text, e.g. user "u" and password "p"
       // give "User ID=u;Password=p", which is appended directly after connectionString and
       // followed by ";".
       DbConnectionStringBuilder credentials = new DbConnectionStringBuilder();
       if (!string.IsNullOrEmpty(userId)) {
           credentials["User ID"] = userId;
       }
       if (!string.IsNullOrEmpty(password)) {
           credentials["Password"] = password;
       }
       if (credentials.Count > 0) {
           connString = connString + credentials.ConnectionString + ";";
       }
	   
       return GetConnection(provider, connString);
   }
}

}
