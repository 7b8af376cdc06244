/*
 * Logs each API call when it starts, when the HTTP response arrives and after the parsed response
 * is processed, and also logs a broken-response case. At Trace level, messages include an
 * ObjectDumper dump of the request or the parsed response; otherwise shorter Info lines are
 * written. Failed responses are logged at Error with a full dump whatever the level. Most messages
 * label the call with the RPC method and the request's runtime type name.
 */
using ApiCommunication.Exceptions;
using ApiCommunication.Logger;
using ApiCommunication.Network;
using ApiCommunication.Utils;
using Core.Http;
using XLog;
using Environment = System.Environment;

namespace Infra.Logging
{
    public class ApiLogger : IApiLogger
    { 
        private static readonly Logger Log = LogManager.Default.GetLogger("ApiRequestManager");

        public void OnStart(RpcAddress rpcAddress,
                            object request)
        {
            if (Log.IsEnabled(LogLevel.Trace))
            {
                // Placeholder {3} is the request type name and sits beside the method. With method
                // Login and a LoginRequest object, the header reads "API request to [Login -
                // LoginRequest]", followed by a newline and the dump.
                Log.Trace(LogGroups.Network, string.Format("API request to [{0} - {3}]{1}{2}", rpcAddress.RpcMethod, Environment.NewLine, ObjectDumper.Dump(request), TryGetCmd(request)));
            }
            else
            {
                Log.Info(LogGroups.Network, string.Format("API request to [{0} - {1}]", rpcAddress.RpcMethod, TryGetCmd(request)));
            }
        }

        public void OnExecuted(HttpResponse<string> response)
        {
            // Nothing is logged below Trace, so the HTTP status code appears only in trace output.
            if (Log.IsEnabled(LogLevel.Trace))
            {
                Log.Trace(LogGroups.Network, string.Format("API request to [{0}] - StatusCode: {1}", response.Request.Uri, response.StatusCode));
            }
        }

        public void OnProcessed<T>(RpcAddress rpcAddress,
                                 object request,
                                 HttpResponse<string> response,
                                 UniformResponse<T> apiResponse)
        {
            if (!apiResponse.IsSuccessful)
            {
                Log.Error(LogGroups.Network, string.Format("API response from [{0} - {4}]. FAIL <?in {1}ms?>{2}{3}", rpcAddress.RpcMethod, response.ResponseTime, Environment.NewLine, ObjectDumper.Dump(apiResponse), TryGetCmd(request)));
            }
            else
            {
                if (Log.IsEnabled(LogLevel.Trace))
                {
                    Log.Trace(LogGroups.Network, string.Format("API response from [{0} - {4}]. OK in {1}ms {2}{3}", rpcAddress.RpcMethod, response.ResponseTime, Environment.NewLine, ObjectDumper.Dump(apiResponse), TryGetCmd(request)));
                }
                else
                {
                    Log.Info(LogGroups.Network, string.Format("API response from [{0} - {2}]. OK in {1}ms", rpcAddress.RpcMethod, response.ResponseTime, TryGetCmd(request)));
                }
            }
        }

        public void OnInvalidResponse(RpcAddress rpcAddress,
                                      object request,
                                      HttpResponse<string> response,
                                      InvalidResponseException ex)
        {
            var content = response.GetResult();
            // The raw body from GetResult is logged because it could not be parsed into a typed
            // response; {3} puts a newline before both the exception and the body.
            Log.Error(LogGroups.Network, string.Format("Broken API response from [{0} - {1}]. FAIL <?in {2}ms ?>{3}{4}{3}{5}", rpcAddress.RpcMethod, TryGetCmd(request), response.ResponseTime, Environment.NewLine, ex, content));
        }

        private static string TryGetCmd(object request)
        {
            // Reads the runtime type, so a null request throws here; every logging method
            // therefore needs a non-null request.
            return request.GetType().Name;
        }
    }
}
