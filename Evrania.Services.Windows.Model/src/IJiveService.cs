/*
 * Declares a disposable contract whose two operations, a parameterized search and an integer-id
 * lookup, both return JiveSearchResult.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    public interface IJiveService : IDisposable
    {
        JiveSearchResult Search(JiveSearchParameters jiveSearchParameters);
        JiveSearchResult GetContent(int contentId);
    }
}
