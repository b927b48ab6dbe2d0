/*
 * Carries one knowledge graph entity: descriptions, name, industry, employee count, contact and
 * web details, a decimal result score, a source label and logo bytes.
 */
namespace Evrania.Services.Outlook.Ttp.Security
{
    public struct GoogleKnowledgeGraph
    {
        public string DetailedDescription { get; set; }

        public string Description { get; set; }

        public string Name { get; set; }

        public string Industry { get; set; }

        public string Employees { get; set; }

        public string MailAddress { get; set; }

        public string Website { get; set; }

        public decimal ResultScore { get; set; }

        public string Source { get; set; }

        public byte[] Logo { get; set; }
    }
}
