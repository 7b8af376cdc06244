using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Infra.Core
{
    /// <summary>
    /// Keeps every value as JSON in one file, written on each SetData, so a new instance on the
    /// same file reads back what was set.
    /// </summary>
    public class LocalStorage : ILocalStorage
    {
        private readonly string _filePath;
        private readonly JObject _data;

        public LocalStorage(string filePath)
        {
            _filePath = filePath;
            _data = File.Exists(filePath) ? JObject.Parse(File.ReadAllText(filePath)) : new JObject();
        }

        public T GetData<T>(string key)
        {
            var token = _data[key];
            return token == null ? default(T) : token.ToObject<T>();
        }

        public void SetData<T>(string key, T value)
        {
            _data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            File.WriteAllText(_filePath, _data.ToString(Formatting.Indented));
        }
    }
}
