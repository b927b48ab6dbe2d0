namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ContinuityKind
    {
        User,
        Soft,
        Admin,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        Mailbox,
        Administrator = Admin
    }
}
