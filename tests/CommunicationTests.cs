/*
 * Exercises the communication layer through its public calls and checks what reaches the console:
 * building request fields, reading and writing JSON, API logging at two log levels, reachability
 * tracking, proxy switching, async execution strategies and store key data. The constructor resets
 * Host state and sends Console.Out into a StringWriter, so log assertions see only what the
 * current test wrote. Dispose puts back the real writer and the Info log level. Tests that change
 * reachability or the log level depend on this reset-and-restore order, because that state lives
 * longer than a single test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ApiCommunication.Network;
using Core;
using Core.Http;
using Core.Network;
using Infra.Communication;
using Infra.Communication.Model;
using Infra.Communication.Strategy;
using Infra.Logging;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing.Security;
using XLog;
using Xunit;

public class CommunicationTests : IDisposable
{
    /// <summary>
    /// Holds every console write made during one test. LogLines splits it so assertions can pick
    /// lines by position.
    /// </summary>
    private readonly StringWriter _log = new StringWriter();
    /// <summary>
    /// Captured at construction so Dispose can restore it; otherwise later tests would keep writing
    /// into this instance's buffer.
    /// </summary>
    private readonly TextWriter _stdout = Console.Out;

    public CommunicationTests()
    {
        // Runs before capture begins, so each test starts with Host reachability at its reset
        // value, which the monitor test reads as Offline.
        Host.Reset();
        Console.SetOut(_log);
    }

    public void Dispose()
    {
        Console.SetOut(_stdout);
        // Some tests lower the shared level to Trace. Resetting it to Info here keeps trace dumps
        // out of the next test's expected log lines.
        LogManager.Default.MinLevel = LogLevel.Info;
    }

    /// <summary>
    /// RemoveEmptyEntries drops the blank element a trailing newline would leave, so index 0 is the
    /// first line written.
    /// </summary>
    private string[] LogLines() => _log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

    [Fact]
    public void UniformRequest_SetsReplacesAndSkipsEmptyFields_WithTheSessionToken()
    {
        // The second WithField for "a" replaces the first. WithFieldIfNotNull skips both the empty
        // string and null, so only "a"="2" and sessionToken remain in Fields.
        var request = new UniformRequest().WithField("a", "1").WithField("a", "2")
            .WithFieldIfNotNull("empty", "").WithFieldIfNotNull("null", null).WithSessionToken("token");

        Assert.Equal(new Dictionary<string, string> { ["a"] = "2", ["sessionToken"] = "token" }, request.Fields);
    }

    [Fact]
    public void JsonFormatter_ReadsServerBodiesAndErrorShapes_WritesJsonBytes()
    {
        var formatter = new JsonFormatter();

        // This service block uses only the names code and error_desc, and they still fill
        // ErrorCode and Error_desc with 42 and "late".
        var response = (CommonServerResponseDto<Dictionary<string, int>>) formatter.Deserialize(
            typeof(CommonServerResponseDto<Dictionary<string, int>>), "{\"data\":{\"coins\":5},\"service\":{\"code\":42,\"error_desc\":\"late\"}}");
        Assert.Equal((5, 42L, "late"), (response.data["coins"], response.service.ErrorCode, response.service.Error_desc));

        // When both spellings are present, errorCode 7 and errorDescription "first" win over code
        // 42 and error_desc "late".
        var error = (CommonServerErrorResponseDto) formatter.Deserialize(typeof(CommonServerErrorResponseDto),
            "{\"service\":{\"errorCode\":7,\"code\":42,\"errorDescription\":\"first\",\"error_desc\":\"late\"}}");
        Assert.Equal((7L, "first"), (error.service.ErrorCode, error.service.Error_desc));
        var json = (JsonErrorResponse) formatter.Deserialize(typeof(JsonErrorResponse), "{\"errorCode\":3,\"errorMessage\":\"m\"}");
        var user = (UserDataErrorResponse) formatter.Deserialize(typeof(UserDataErrorResponse), "{\"resultCode\":4,\"result\":\"r\"}");
        var auth = (AuthErrorResponse) formatter.Deserialize(typeof(AuthErrorResponse), "{\"code\":5,\"incidentId\":\"i\",\"message\":\"x\"}");
        Assert.Equal((3, "m", 4, "r", 5, "i", "x"), (json.errorCode, json.errorMessage, user.resultCode, user.result, auth.code, auth.incidentId, auth.message));

        // The request is written as compact UTF-8 JSON, with its Fields dictionary under the key
        // Fields.
        var bytes = formatter.Serialize(new UniformRequest().WithSessionToken("t"));
        Assert.Equal(Encoding.UTF8.GetBytes("{\"Fields\":{\"sessionToken\":\"t\"}}"), bytes);
    }

    [Fact]
    public void JsonFormatter_LogsABrokenBody_AndThrowsOn()
    {
        // The malformed body makes JsonFormatter throw JsonReaderException, and an ERROR line
        // naming that exception must already be the first captured line.
        Assert.Throws<JsonReaderException>(() => new JsonFormatter().Deserialize(typeof(ServiceMessage), "{broken"));

        Assert.StartsWith("ERROR JsonFormatter Failed to deserialize object =>  Newtonsoft.Json.JsonReaderException", LogLines()[0]);
    }

    [Fact]
    public void ApiLogger_WritesShortLinesAtInfo_DumpsAtTrace_AndFailuresAlways()
    {
        var logger = new ApiLogger();
        var address = new RpcAddress { RpcMethod = "login" };
        var request = new UniformRequest();
        // The body "{broken" is not JSON. It only shows up on failure paths, where the logger
        // appends the raw body. The 12 is reported as elapsed milliseconds.
        var http = new HttpResponse<string>(new HttpRequest { Uri = new Uri("http://localhost/api") }, 200, 12, "{broken");

        // At Info level, the start call and the successful processing call each write one short
        // line, and OnExecuted writes none.
        logger.OnStart(address, request);
        logger.OnExecuted(http);
        logger.OnProcessed(address, request, http, new UniformResponse<int> { IsSuccessful = true });
        Assert.Equal(new[]
        {
            "INFO ApiRequestManager [Network] API request to [login - UniformRequest]",
            "INFO ApiRequestManager [Network] API response from [login - UniformRequest]. OK in 12ms"
        }, LogLines());

        // Failures log at ERROR even at Info level. An unsuccessful response is dumped as indented
        // JSON after its header line. An invalid response ends with the exception text and then
        // the raw body.
        logger.OnProcessed(address, request, http, new UniformResponse<int> { IsSuccessful = false });
        logger.OnInvalidResponse(address, request, http, new InvalidResponseException("bad json"));
        Assert.Contains("ERROR ApiRequestManager [Network] API response from [login - UniformRequest]. FAIL <?in 12ms?>" +
                        Environment.NewLine + "{" + Environment.NewLine + "  \"IsSuccessful\": false", _log.ToString());
        Assert.EndsWith("InvalidResponseException: bad json" + Environment.NewLine + "{broken" + Environment.NewLine, _log.ToString());

        // Clearing the buffer separates the Trace-level output from the Info lines checked above.
        _log.GetStringBuilder().Clear();
        LogManager.Default.MinLevel = LogLevel.Trace;
        // At Trace level the request is dumped with its fields, including the session token.
        // OnExecuted logs the URI and status code, and the success line is followed by a JSON
        // dump.
        logger.OnStart(address, request.WithSessionToken("t"));
        logger.OnExecuted(http);
        logger.OnProcessed(address, request, http, new UniformResponse<int> { IsSuccessful = true });
        var trace = _log.ToString();
        Assert.Contains("TRACE ApiRequestManager [Network] API request to [login - UniformRequest]" + Environment.NewLine + "{", trace);
        Assert.Contains("\"sessionToken\": \"t\"", trace);
        Assert.Contains("TRACE ApiRequestManager [Network] API request to [http://localhost/api] - StatusCode: 200", trace);
        Assert.Contains("API response from [login - UniformRequest]. OK in 12ms " + Environment.NewLine + "{", trace);
    }

    [Fact]
    public void NetworkStatusMonitor_MapsReachability_AndReportsOnlyChanges()
    {
        var monitor = new NetworkStatusMonitor();
        var changes = new List<(NetworkConnection Old, NetworkConnection New)>();
        // Each event records the previous connection and the new one.
        monitor.Changed += (old, status) => changes.Add((old.Connection, status.Connection));

        // The first Check reports Offline to Offline. The second Check, with reachability
        // unchanged, adds nothing.
        monitor.Check();
        monitor.Check();
        // Carrier data maps to Cell, which counts as fast. Local area network then maps to WiFi.
        Host.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        monitor.Check();
        Assert.True(monitor.Status.IsFast);
        Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        monitor.Check();
        // Repeating the check with no change adds no entry, which leaves exactly three recorded
        // changes.
        monitor.Check();

        Assert.Equal(new[]
        {
            (NetworkConnection.Offline, NetworkConnection.Offline),
            (NetworkConnection.Offline, NetworkConnection.Cell),
            (NetworkConnection.Cell, NetworkConnection.WiFi)
        }, changes);
    }

    [Fact]
    public void ProxyInfoProvider_ActivatesOnAHost_AndDeactivates()
    {
        var proxy = new ProxyInfoProvider();

        // A host name turns the proxy on at that host on port 8888. An empty host turns it off,
        // and so does DisableProxy.
        proxy.ActivateProxy("localhost");
        Assert.Equal((true, "http://localhost:8888/"), (proxy.IsProxyActive, proxy.ProxyUri.ToString()));
        proxy.ActivateProxy("");
        Assert.False(proxy.IsProxyActive);
        proxy.ActivateProxy("localhost");
        proxy.DisableProxy();
        Assert.False(proxy.IsProxyActive);
    }

    /// <summary>
    /// Returns a factory whose task is already faulted, so the strategy meets the exception when it
    /// awaits.
    /// </summary>
    private static Func<Task<int>> Throws(Exception exception) => () => Task.FromException<int>(exception);

    [Fact]
    public async Task Strategies_ReturnTheirValueOrRunTheirHandler_OnTheExceptionTheyCatch()
    {
        var strategies = new BasicExecutionStrategies();
        var handled = new List<string>();

        // AppException counts as recoverable here. A successful task passes its value 1 through,
        // and a thrown AppException yields the default -1.
        Assert.Equal(1, await strategies.ReturnOnRecoverableException(() => Task.FromResult(1), -1));
        Assert.Equal(-1, await strategies.ReturnOnRecoverableException(Throws(new AppException("a")), -1));
        Assert.Equal(-1, await strategies.ReturnOnException(Throws(new AppException("a")), -1, ex => ex.Message == "a"));
        Assert.Equal(-1, await strategies.ReturnOnException<TimeoutException, int>(Throws(new TimeoutException("t")), -1,
            ex => ex.Message == "t"));
        // Each handler appends a marker when it runs. The final list checks that each ran once, in
        // call order: plain actions, task-returning handlers, and handlers that receive the caught
        // exception.
        await strategies.ExecuteOnRecoverableException(() => Task.FromException(new AppException("a")), () => handled.Add("action"));
        Assert.Equal(-1, await strategies.ExecuteOnRecoverableException(Throws(new AppException("a")),
            () => { handled.Add("task"); return Task.CompletedTask; }, -1));
        Assert.Equal(-1, await strategies.ExecuteOnRecoverableException(Throws(new AppException("a")),
            (AppException ex) => handled.Add(ex.Message), -1));
        await strategies.ExecuteOnException<TimeoutException>(() => Task.FromException(new TimeoutException()),
            () => { handled.Add("on"); return Task.CompletedTask; });
        Assert.Equal(-1, await strategies.ExecuteOnException<TimeoutException, int>(Throws(new TimeoutException()),
            () => { handled.Add("on-value"); return Task.CompletedTask; }, defaultVal: -1));
        Assert.Equal(-1, await strategies.ExecuteOnException<TimeoutException, int>(Throws(new TimeoutException("t")),
            ex => { handled.Add(ex.Message); return Task.CompletedTask; }, defaultVal: -1));

        Assert.Equal(new[] { "action", "task", "a", "on", "on-value", "t" }, handled);
    }

    [Fact]
    public async Task Strategies_RethrowWhenThePredicateSaysNo_AndLetOtherExceptionsThrough()
    {
        var strategies = new BasicExecutionStrategies();
        Func<Task> fails = () => Task.FromException(new TimeoutException());

        // TimeoutException is not recoverable, so it propagates. A false predicate rethrows the
        // caught exception, and an exception of a type other than the generic parameter passes
        // through untouched.
        await Assert.ThrowsAsync<TimeoutException>(() => strategies.ReturnOnRecoverableException(Throws(new TimeoutException()), -1));
        await Assert.ThrowsAsync<AppException>(() => strategies.ReturnOnException(Throws(new AppException("a")), -1, ex => false));
        await Assert.ThrowsAsync<TimeoutException>(() => strategies.ReturnOnException<TimeoutException, int>(Throws(new TimeoutException()), -1, ex => false));
        await Assert.ThrowsAsync<AppException>(() => strategies.ReturnOnException<TimeoutException, int>(Throws(new AppException("a")), -1));
        await Assert.ThrowsAsync<TimeoutException>(() => strategies.IgnoreException<TimeoutException>(fails, ex => false));
        await Assert.ThrowsAsync<TimeoutException>(() => strategies.IgnoreException<TimeoutException, int>(Throws(new TimeoutException()), -1, ex => false));
        await Assert.ThrowsAsync<TimeoutException>(() => strategies.ExecuteOnException<TimeoutException>(fails, () => Task.CompletedTask, ex => false));
        await Assert.ThrowsAsync<TimeoutException>(() => strategies.ExecuteOnException<TimeoutException, int>(Throws(new TimeoutException()),
            () => Task.CompletedTask, ex => false));
    }

    [Fact]
    public async Task Strategies_IgnoreSwallowsAndLogs_IncludingCancellation()
    {
        var strategies = new BasicExecutionStrategies();

        // Each ignored exception is logged at ERROR under BasicExecutionStrategies with its type
        // name, and the call then completes normally. The two TimeoutException calls therefore
        // give two lines.
        await strategies.IgnoreCancellation(() => Task.FromException(new TaskCanceledException()));
        await strategies.IgnoreException<TimeoutException>(() => Task.FromException(new TimeoutException()));
        Assert.Equal(-1, await strategies.IgnoreException<TimeoutException, int>(Throws(new TimeoutException()), -1));

        var lines = LogLines();
        Assert.StartsWith("ERROR BasicExecutionStrategies TaskCanceledException System.Threading.Tasks.TaskCanceledException", lines[0]);
        Assert.Equal(2, Array.FindAll(lines, line => line.StartsWith("ERROR BasicExecutionStrategies TimeoutException")).Length);
    }

    [Fact]
    public void StoreKeys_HandTheirDataToTheStoreLibrary_AFreshCopyEachCall()
    {
        // Each Data call must return a non-empty array that equals the previous result but is a
        // different instance.
        foreach (var data in new Func<byte[]>[] { AppleTangle.Data, GooglePlayTangle.Data })
        {
            var first = data();
            Assert.NotEmpty(first);
            Assert.NotSame(first, data());
            Assert.Equal(first, data());
        }
    }
}
