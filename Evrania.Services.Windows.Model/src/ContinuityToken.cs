/*
 * Holds one continuity token: the raw token string wrapped in an MToken, plus its smash string,
 * both fixed once constructed.
 */
namespace Evrania.Services.Windows.Model
{
    public class ContinuityToken
    {
        public ContinuityToken(string mtoken, string smash)
        {
            Token = new MToken(mtoken);
            Smash = smash;
        }

        public MToken Token { get; }

        public string Smash { get; }

        public override string ToString()
        {
            return $"Token: [{Token}], Smash: [{Smash}]";
        }
    }
}
