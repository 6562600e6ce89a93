/*
 * Pairs a rule name with a flag saying whether it triggered.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ValidationRuleDto
    {
        public string RuleName { get; set; }
        
        public bool IsTriggered { get; set; }
    }
}
