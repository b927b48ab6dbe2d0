// Stand-in for Ninject 3's [Inject] attribute (Ninject): marks the constructor to use, and the methods
// the kernel calls after construction (027 Mssql/MysqlVersionedPersistence.Init).
namespace Ninject
{
    using System;

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class InjectAttribute : Attribute
    {
    }
}
