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
        /// Encodes with Encoding.Unicode, so each character of the JSON text becomes two bytes in
        /// UTF-16 little-endian, not UTF-8. For example "{}" becomes four bytes.
        /// </summary>
        public byte[] Serialize(object dto)
        {
            var serialized = JsonConvert.SerializeObject(dto);
            return Encoding.Unicode.GetBytes(serialized);
        }
    }
}
