namespace Evrania.Services.Windows.Common
{
    using Castle.DynamicProxy;

    /// <summary>
    /// Interceptor that LogFactory puts around every logger it hands out; the host sets
    /// LogFactory.LogInterceptor to its implementation.
    /// </summary>
    public interface ILogInterceptor : IInterceptor
    {
    }
}
