// Stand-in for Ninject 3's parameters (Ninject.Parameters): the value WithConstructorArgument gives a named
// constructor parameter (027 InjectionModule: logExecutionMetrics, resetUpgrades, connectionString).
namespace Ninject.Parameters
{
    public interface IParameter
    {
        string Name { get; }

        object Value { get; }
    }

    public class ConstructorArgument : IParameter
    {
        public ConstructorArgument(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
