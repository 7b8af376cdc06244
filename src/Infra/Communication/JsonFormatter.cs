using System;
using System.Text;
using ApiCommunication.Network;
using Newtonsoft.Json;
using XLog;

namespace Infra.Communication
{
    public class JsonFormatter : IDtoFormatter
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("JsonFormatter");

        public object Deserialize(Type type, string strData)
        {
            try
            {
                return JsonConvert.DeserializeObject(strData, type);
            }
            catch (Exception ex)
            {
                Log.Error("Failed to deserialize object => ", ex);
                throw;
            }
        }

        /// <summary>
        /// Encodes the JSON text as UTF-8, with no byte order mark. For example "{}" becomes two bytes.
        /// </summary>
        public byte[] Serialize(object dto)
        {
            var serialized = JsonConvert.SerializeObject(dto);
            return Encoding.UTF8.GetBytes(serialized);
        }
    }
}
