// Stand-in for the organisation's JSON serialization service: hands on to Newtonsoft.Json.
using System.IO;
using BELBEFEN.DC.Serialization.Interfaces;
using Newtonsoft.Json;

namespace BELBEFEN.DC.Serialization.Json
{
    public class JsonSerializationService : IJsonSerializationService
    {
        private readonly JsonSerializer _serializer = JsonSerializer.CreateDefault();

        public T Deserialize<T>(Stream stream)
        {
            using (var streamReader = new StreamReader(stream))
            using (var jsonReader = new JsonTextReader(streamReader))
            {
                return _serializer.Deserialize<T>(jsonReader);
            }
        }
    }
}
