// Stand-in for Ninject 3's ActivationException (Ninject): thrown when the kernel cannot build a requested object.
namespace Ninject
{
    using System;

    [Serializable]
    public class ActivationException : Exception
    {
        public ActivationException(string message)
            : base(message)
        {
        }
    }
}
