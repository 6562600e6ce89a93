/*
 * Wraps a sequence of Provider objects as a search result.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class ProviderSearchResult
    {
        public IEnumerable<Provider> Providers { get; set; }
    }
}
