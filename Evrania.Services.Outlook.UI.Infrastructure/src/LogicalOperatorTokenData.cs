/*
 * Token for a logical operator; its text is the bare token.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public class LogicalOperatorTokenData : TokenData
    {
        public override string ToString()
        {
            return Token;
        }
    }
}
