/*
 * An email recipient, given as a numeric identifier and an email address.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class Recipient
    {
        public int RecipientId { get; set; }

        public string EmailAddress { get; set; }
    }
}
