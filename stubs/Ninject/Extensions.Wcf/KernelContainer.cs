// Stand-in for Ninject.Extensions.Wcf's KernelContainer (Ninject.Extensions.Wcf): the kernel that WCF service
// instances are built from. 027 StandaloneHost sets it at start; OutlookServiceStreams, StubServiceHost and
// StubViewerSession resolve from it (every one of them imports Ninject.Extensions.Wcf for it).
namespace Ninject.Extensions.Wcf
{
    public static class KernelContainer
    {
        public static IKernel Kernel { get; set; }
    }
}
