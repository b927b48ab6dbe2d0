using System.Linq;
using Xunit;

namespace Evrania.Services.Outlook.UI.Infrastructure.Tests
{
    /// <summary>
    /// The search box's query text parsed into the terms a search runs on (TokenHelper). The parts that build
    /// TokenData (its highlight colour is a WPF brush) can't load under Mono, so these use the other paths.
    /// </summary>
    public class TokenHelperTests
    {
        [Fact]
        public void TypedQueryBecomesTerms()
        {
            // Logical operators between the words are dropped.
            Assert.Equal("budget forecast plan draft", TokenHelper.RemoveLogicalOperators("budget and forecast or plan -draft"));

            // A qualified term loses its qualifier, which is handed back.
            string qualifier;
            Assert.Equal("bob@x.example", TokenHelper.RemoveMuseFieldQualifier("  from: bob@x.example", out qualifier));
            Assert.Equal("from:", qualifier);

            // A quoted phrase is one term; a repeated word counts once.
            Assert.Equal(new[] { "annual budget", "draft" }, TokenHelper.GetSearchKeywords("\"annual budget\" draft draft").ToArray());
        }

        [Fact]
        public void TextWithoutTermsGivesNone()
        {
            Assert.Null(TokenHelper.GetSearchKeywords("   "));
            Assert.Equal(string.Empty, TokenHelper.GetCurrentToken(null, 0));
        }
    }
}
