namespace TelviVia.Validation
{
    /// <summary>
    /// The user being validated by AddUser; it carries no rules of its own.
    /// </summary>
    public class User
    {
    }
}
