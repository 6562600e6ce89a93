// Stands in for EntityFrameworkCore.Jet.Metadata.JetValueGenerationStrategy of the
// EntityFrameworkCore.Jet provider package (not served): the value the rulebase model snapshot names.
namespace EntityFrameworkCore.Jet.Metadata
{
    public enum JetValueGenerationStrategy
    {
        None,
        IdentityColumn
    }
}
