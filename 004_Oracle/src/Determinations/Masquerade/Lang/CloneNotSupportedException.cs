namespace Oracle.Determinations.Masquerade.Lang {

/// <summary>
/// Java-style checked exception carried over as an ordinary .NET exception.
/// </summary>
[System.Serializable]
public class CloneNotSupportedException : System.Exception {

   /// <summary>
   /// Constructs a CloneNotSupportedException with no message.
   /// </summary>
   public CloneNotSupportedException() {
   }

   /// <summary>
   /// Constructs a CloneNotSupportedException with the specified
   /// message.
   /// </summary>
   /// <param name="s">the detail message or null if none is required</param>
   public CloneNotSupportedException(string s) : base(s) {
   }

   /// <summary>
   /// Constructs a CloneNotSupportedException with the specified
   /// message and cause.
   /// </summary>
   /// <param name="s">the detail message or null if none is required</param>
   /// <param name="e">the cause of this exception</param>
   public CloneNotSupportedException(string s, System.Exception e) : base(s, e) {
   }

   /// <summary>
   /// Constructor for serialization. NOTE: CloneNotSupportedException objects
   /// are not expected to be serialized.
   /// </summary>
   /// <param name="info">object that holds all the data needed to construct the exception</param>
   /// <param name="context">the source and destination context of the stream</param>
   protected CloneNotSupportedException(System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context) : base(info, context) {
   }

   /// <summary>
   /// Java-style accessor so ported code can keep calling getMessage.
   /// </summary>
   public string GetMessage() {
       return base.Message;
   }
}

}
