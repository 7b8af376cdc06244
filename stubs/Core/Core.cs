// Stand-in for the Core part of the HTTP/API client library: its exception base, the network
// status contract and the HTTP response that the communication part reads.
using System;

namespace Core
{
    public class AppException : Exception
    {
        public AppException(string message) : base(message)
        {
        }
    }
}

namespace Core.Network
{
    public enum NetworkConnection
    {
        Offline,
        Cell,
        WiFi
    }

    public struct NetworkStatus
    {
        public NetworkConnection Connection { get; }
        public bool IsFast { get; }

        public NetworkStatus(NetworkConnection connection, bool isFast)
        {
            Connection = connection;
            IsFast = isFast;
        }
    }

    public interface INetworkStatusMonitor
    {
        NetworkStatus Status { get; }
        event Action<NetworkStatus, NetworkStatus> Changed;
        void Check();
    }
}

namespace Core.Http
{
    public class HttpRequest
    {
        public Uri Uri { get; set; }
    }

    public class HttpResponse<T>
    {
        private readonly T _result;

        public HttpResponse(HttpRequest request, int statusCode, long responseTime, T result)
        {
            Request = request;
            StatusCode = statusCode;
            ResponseTime = responseTime;
            _result = result;
        }

        public HttpRequest Request { get; }
        public int StatusCode { get; }
        public long ResponseTime { get; }

        public T GetResult()
        {
            return _result;
        }
    }
}
