namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// Which secret a logon or a password change is about. Input is a secret typed by the user,
    /// checked as a password.
    /// </summary>
    public enum ValidationType
    {
        NotSpecified = 0,
        Password,
        PIN,
        Input
    }
}
