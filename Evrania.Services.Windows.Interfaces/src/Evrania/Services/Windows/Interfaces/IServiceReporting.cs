/*
 * Reports counter increments, counter decrements and general exceptions.
 */
using System;

namespace Evrania.Services.Windows.Interfaces
{
    public interface IServiceReporting
    {
        void Increment();

        void Decrement();

        void GeneralError(Exception ex);
    }
}
