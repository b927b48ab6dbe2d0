namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum ContinuityKind
    {
        User,
        Soft,
        Admin
    }
}
