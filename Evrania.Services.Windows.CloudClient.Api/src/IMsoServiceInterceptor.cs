namespace Evrania.Services.Windows.CloudClient.Api
{
    using Castle.DynamicProxy;

    /// <summary>
    /// The interceptor that the IMsoService proxy runs every call through.
    /// </summary>
    public interface IMsoServiceInterceptor : IInterceptor
    {
    }
}
