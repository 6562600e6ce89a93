namespace Oracle.Util {
using System;

/// <summary>
/// Raised for malformed Base64 input.
/// </summary>
public class InvalidBase64DataException : Exception {

   /// <summary>
   /// Constructs the exception with the specified message.
   /// </summary>
   /// <param name="message">the detail message</param>
   public InvalidBase64DataException(string message) : base(message) {
   }
}

}
