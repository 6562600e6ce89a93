/*
 * Container whose Jobs map groups DasMismatchLookupModel rows in lists.
 */
namespace BELBEFEN.DC.Jobs.Model.Processing.DasMismatch
{
    public class DasMismatchModel : ProcessingModelBase<DasMismatchLookupModel>
    {
    }
}
