namespace Oracle.Util.Monitoring
{
    /// <summary>
    /// Describes a custom counter declared with an event; Monitor ignores the values.
    /// </summary>
    public class CustomCounterDescription
    {
    }
}
