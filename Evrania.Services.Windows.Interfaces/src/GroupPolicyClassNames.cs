namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum GroupPolicyClassNames
    {
        User,
        Machine,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        EvraniaServiceUser = User,
        EvraniaServiceMachine = Machine
    }
}
