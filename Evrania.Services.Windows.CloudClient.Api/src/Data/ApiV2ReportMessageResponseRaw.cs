/*
 * Declares a response type with no members, so it carries no data.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data

{
    public class ApiV2ReportMessageResponseRaw
	{

	}
}
