// Stand-in for the ApiCommunication part of the HTTP/API client library: the contracts that the
// communication part plugs into (formatter, logger, conveyor step), the RPC address and uniform
// response it logs, and the object dumper, which hands on to Newtonsoft's indented JSON.
using System;
using Core.Http;
using Newtonsoft.Json;

namespace ApiCommunication.Network
{
    public class RpcAddress
    {
        public string RpcMethod { get; set; }
    }

    public class UniformResponse<T>
    {
        public bool IsSuccessful { get; set; }
    }

    public interface IDtoFormatter
    {
        object Deserialize(Type type, string strData);
        byte[] Serialize(object dto);
    }
}

namespace ApiCommunication.Exceptions
{
    public class InvalidResponseException : Exception
    {
        public InvalidResponseException(string message) : base(message)
        {
        }
    }
}

namespace ApiCommunication.Logger
{
    using ApiCommunication.Exceptions;
    using ApiCommunication.Network;

    public interface IApiLogger
    {
        void OnStart(RpcAddress rpcAddress, object request);
        void OnExecuted(HttpResponse<string> response);
        void OnProcessed<T>(RpcAddress rpcAddress, object request, HttpResponse<string> response, UniformResponse<T> apiResponse);
        void OnInvalidResponse(RpcAddress rpcAddress, object request, HttpResponse<string> response, InvalidResponseException ex);
    }
}

namespace ApiCommunication.Utils
{
    public static class ObjectDumper
    {
        public static string Dump(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }
    }
}

namespace ApiCommunication.API.Infra.Conveyor
{
    public interface IRequestConveyorStep
    {
    }
}
