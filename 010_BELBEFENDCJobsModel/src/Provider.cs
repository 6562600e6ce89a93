/*
 * Job-model provider type that declares no members.
 */
namespace BELBEFEN.DC.Jobs.Model
{
    public class Provider
    {
    }
}
