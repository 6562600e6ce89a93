namespace Oracle.Determinations.Masquerade.Sql {
using System;
using System.Data;

/**
 * A class that wraps a {@link IDbConnection}.
 */
 public class Connection {

   private IDbConnection connection;

   public Connection(IDbConnection connection) {
       this.connection=connection;
   }

   /**
    * Create a new statement object that uses this connection.
    *
    * @return a new {@link Statement} instance.
    */
   public virtual Statement CreateStatement() {
       return new Statement(connection);
   }

   /// <summary>
   /// Only the plain overload is supported.
   /// </summary>
   public virtual Statement CreateStatement(int resultSetType, int resultSetConcurrency) {
       throw new Exception("Unimplemented");
   }

   public virtual PreparedStatement PrepareStatement(string sql) {
       return new PreparedStatement(connection, sql);
   }

   public virtual bool IsClosed() {
       // Only Closed counts as closed; Broken and other states report open.
       return connection.State == ConnectionState.Closed;
   }

   /**
    * Close the underlying connection.
    */
   public virtual void Close() {
       connection.Close();
   }

   /**
    * Set the auto-commit property. Not implemented; always throws.
    *
    * @param autoCommit true if auto-commit should be set
    */
   public virtual void SetAutoCommit(bool autoCommit) {
       throw new Exception("Unimplemented");
   }

   /**
    * Commit the transaction. Not implemented; always throws.
    */
   public virtual void Commit() {
       throw new Exception("Unimplemented");
   }

   /**
    * Rollback the transaction. Not implemented; always throws.
    */
   public virtual void Rollback() {
       throw new Exception("Unimplemented");
   }
}

}
