namespace BELBEFEN.DC.ILR.Model.Loose.ReadWrite
{
    /// <summary>
    /// The file a Message was read from: the Parent of the Message, giving the records their SourceFileName.
    /// </summary>
    public class MessageFile
    {
        public string Filename { get; set; }

        public Message Message { get; set; }
    }
}
