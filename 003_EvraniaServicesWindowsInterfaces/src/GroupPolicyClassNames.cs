namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum GroupPolicyClassNames
    {
        User,
        Machine
    }
}
