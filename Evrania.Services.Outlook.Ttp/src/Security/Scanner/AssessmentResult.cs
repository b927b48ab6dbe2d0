/*
 * Combines the scan findings for one email into a single verdict. The constructor copies the
 * details, ORs their flags and adds their ratings to a 0.05 base. Possibility scales LimitTo(1) of
 * that total to a percent, Risk buckets it, and Conclusion rebuilds its text on every read.
 */
using Evrania.Services.Outlook.Ttp.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Evrania.Services.Outlook.Ttp.Security.Scanner
{
    public class AssessmentResult
    {
        public string LegacySmash { get; set; }
        public int Possibility => (int)(TotalRating.LimitTo(1) * 100);
        public double TotalRating { get; }
        public string Conclusion => new ConclusionTextBuilder(this).Text;
        public int UserRating { get; set; }
        public SenderDetails SenderDetails { get; }
        /// <summary>
        /// A Possibility of 32 is Low, 33 through 66 is Medium, and 67 or more is High.
        /// </summary>
        public AssessmentRisk Risk => Possibility < 33 ? AssessmentRisk.Low : Possibility <= 66 ? AssessmentRisk.Medium : AssessmentRisk.High;
        public ObservableCollection<ScanResultDetail> ScanResultDetails { get; }
        public RiskFlags RiskFlags { get; }

        /// <summary>
        /// This gives an empty detail list, a default sender, no flags and the base rating.
        /// </summary>
        public AssessmentResult() : this(null, default(SenderDetails), null)
        { }

        public AssessmentResult(IEnumerable<ScanResultDetail> scanResultDetails, SenderDetails senderDetails, string legacySmash)
        {
            ScanResultDetails = scanResultDetails != null
                ? new ObservableCollection<ScanResultDetail>(scanResultDetails)
                : new ObservableCollection<ScanResultDetail>();

            SenderDetails = senderDetails;
            TotalRating = 0.05;
            LegacySmash = legacySmash;

            if (ScanResultDetails == null)
            {
                return;
            }

            // Duplicate flags collapse in the OR, but each detail still adds its rating, so two
            // macro documents add 0.75 twice.
            foreach (var scanResultDetail in ScanResultDetails)
            {
                RiskFlags |= scanResultDetail.RiskFlag;
                TotalRating += scanResultDetail.Rating;
            }
        }
    }
}
