// Stand-in for the organisation's serialization package (BELBEFEN.DC.Serialization.Interfaces), which is not served here.
// Only the members this solution calls.
using System.IO;

namespace BELBEFEN.DC.Serialization.Interfaces
{
    public interface IJsonSerializationService
    {
        T Deserialize<T>(Stream stream);
    }
}
