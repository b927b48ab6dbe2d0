/*
 * Builds the conclusion shown for an assessment in three parts: an opening naming the risk level,
 * at most one explanation taken from the combined risk flags, and advice for that level. A null
 * assessment gives an empty string. The text is fixed at construction, and
 * AssessmentResult.Conclusion creates a new builder on each read.
 */
using System.Text;

namespace Evrania.Services.Outlook.Ttp.Security.Scanner
{
    public class ConclusionTextBuilder
    {
        public string Text { get; }

        public ConclusionTextBuilder(AssessmentResult assessmentResult)
        {
            if (assessmentResult == null)
            {
                Text = string.Empty;
                return;
            }

            var riskText = string.Empty;
            var text = string.Empty;
            var textBuilder = new StringBuilder();

            // Risk is recomputed from Possibility on this read, and the three cases cover every
            // value that Risk can return.
            switch (assessmentResult.Risk)
            {
                case AssessmentRisk.Low:
                    textBuilder.Append("This is a low risk email. ");
                    riskText = "This email seems fairly safe. However, make sure you always think before you click.";
                    break;
                case AssessmentRisk.Medium:
                    textBuilder.Append("This is a medium risk email. ");
                    riskText = "Treat this email with caution. Think before you click";
                    break;
                case AssessmentRisk.High:
                    textBuilder.Append("This is a high risk email. ");
                    riskText = "Treat this email with caution even if you recognise the sender. Think before you click.";
                    break;
            }

            // Several flags can be set at once, so the else-if chain works as a priority order and
            // only the first match is explained. For example, Macro together with Executable gives
            // only the macro sentence.
            var flags = assessmentResult.RiskFlags;
            
            // CryptoMining is checked first and File last. Embedded, Image, Links and Phishing
            // have no branch, so they leave the explanation empty.
            if ((flags & RiskFlags.CryptoMining) != 0)
            {
                text = "The attachment list contains crypto mining files which can make use of the CPU/GPU resources and mine crypto coins for someone else. ";
            }
            else if ((flags & RiskFlags.Vbscript) != 0)
            {
                text = "It is very unlikely for an email to contain visual basic files in the attachment list. ";
            }
            else if ((flags & RiskFlags.Javascript) != 0)
            {
                text = "It is very unlikely for an email to contain javascript files in the attachment list. ";
            }
            else if ((flags & RiskFlags.Macro) != 0)
            {
                text = "We found one or more documents which contain unsigned macro code. We do not suggest opening these documents. However, if you need to open these documents, use the read-only mode. ";
            }
            else if ((flags & RiskFlags.RegistryAccess) != 0)
            {
                text = "We found a windows registry file in the attachment list. This can be a dangerous file which can access and modify the windows registry. We advise you not to open this file. ";
            }
            else if ((flags & RiskFlags.EmailSenderDomain) != 0)
            {
                text = "We think there is a potential phishing attempt. The sender email domain differes only by few characters compared to your current logged in domain account. This suggests a suspicious phishing attempt. ";
            }
            else if ((flags & RiskFlags.Subdoc) != 0)
            {
                text = "We think there is a potential phishing attempt because the documents contains a subDoc feature. This means it can load a document into the body of a different document. For example, a Word file can load a sub-document from a malicious server. ";
            }
            else if ((flags & RiskFlags.FileSystemAccess) != 0)
            {
                text = "There is an attempt for file system access. ";
            }
            else if ((flags & RiskFlags.Executable) != 0)
            {
                text = "A common method of delivery is through an email attachment that executes a virus when you open the file. We advise you not to open this file. ";
            }
            else if ((flags & RiskFlags.File) != 0)
            {
                // A plain attachment adds nothing beyond the opening and the advice.
                text = "";
            }

            // When no branch matched, the text is empty and the advice follows the opening
            // directly.
            textBuilder.Append(text);
            textBuilder.Append(riskText);
            Text = textBuilder.ToString();
        }
    }
}
