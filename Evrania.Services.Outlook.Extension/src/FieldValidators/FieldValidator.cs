/*
 * Concrete validator that uses FieldValidatorBase's behaviour unchanged.
 */
namespace Evrania.Services.Outlook.Extension.FieldValidators
{
    public class FieldValidator : FieldValidatorBase
    {
        public FieldValidator() : base()
        {
        }
    }
}
