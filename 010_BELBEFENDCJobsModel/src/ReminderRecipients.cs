/*
 * Lists the email addresses attached to one reminder, found by reminder id.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ReminderRecipients
    {
        public int ReminderId { get; set; }

        public IEnumerable<string> Emails { get; set; }
    }
}
