/*
 * Extends the Castle DynamicProxy invocation with a Reset operation.
 */
using Castle.DynamicProxy;

namespace Evrania.Services.Windows.Model
{
    public interface IResettableInvocation:IInvocation
    {
        void Reset();
    }
}
