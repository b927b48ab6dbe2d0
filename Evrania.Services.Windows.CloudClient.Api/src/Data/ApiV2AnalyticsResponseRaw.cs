/*
 * Response type for the analytics call; it carries no members.
 */
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;

namespace Evrania.Services.Windows.CloudClient.Api.Data
{
    public class ApiV2AnalyticsResponseRaw
    {
    }
}
