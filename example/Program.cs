// The start: plays Unity's part (UnityEngine.Host runs the frames and sends the focus messages) and
// the game's part (creates the infrastructure classes and calls them), and prints what happens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ApiCommunication.Network;
using ColorGarden.GameSettings;
using Core.Http;
using Infra.AudioManager;
using Infra.Communication;
using Infra.Communication.Model;
using Infra.Core;
using Infra.Logging;
using Infra.Notification;
using Infra.Notification.Android;
using Infra.Observers;
using Unity.Notifications.Android;
using UnityEngine;
using AudioType = Infra.AudioManager.AudioType;

// Resources.Load reads "<path>.wav" under this folder, so the AudioPath "Audio/Background"
// resolves to Resources/Audio/Background.wav beside the built program.
Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

Console.WriteLine("== Audio");
var container = new GameObject("Audio").AddComponent<AudioContainer>();
// Sets the private serialized fields the way a scene would: 4 for the sfx sources and 1 for the
// music source.
Host.SetSerializedField(container, "SfxSourcesMax", 4);
Host.SetSerializedField(container, "MusicSourcesMax", 1);
var audioManager = new AudioManager(container, new AudioList
{
    List = new[]
    {
        new AudioInfo { Id = AudioMap.Background, Type = AudioType.Music, AudioPath = "Audio/Background", Volume = 0.6f },
        new AudioInfo { Id = AudioMap.ButtonClicked, Type = AudioType.Sfx, AudioPath = "Audio/ButtonClicked" },
        new AudioInfo { Id = AudioMap.PopupOpen, Type = AudioType.Sfx, AudioPath = "Audio/PopupOpen" }
    }
});
var popupView = new GameObject("PopupView").AddComponent<ViewAudioLink>();
popupView.ViewAudioManager = audioManager;

// The tests show that IfNotPlaying refuses to start an id that is already playing, so repeated
// calls here keep a single music source.
audioManager.PlaySound(AudioMap.Background, playType: PlayType.IfNotPlaying, isLooped: true);
// Adds a fade-in: the mask's value follows the curve from 0 at 0 s to 1 at 1 s and then stays at
// 1.
audioManager.AddDynamicVolumeMask(AudioMap.Background, new VolumeMask(), AnimationCurve.Linear(0, 0, 1, 1), 1f);
popupView.ViewAudioManager.PlaySound(AudioMap.ButtonClicked);
popupView.ViewAudioManager.PlaySound(AudioMap.PopupOpen, AudioTags.Popup);
// A zero-length frame runs Update and coroutines without moving time and then applies any destroys
// that are waiting for the end of the frame.
Host.Frame(0f);
PrintPlaying("after the plays");
// Six frames of 0.1 s make 0.6 s in all, and the next loop brings the total to 1.2 s.
for (var frame = 0; frame < 6; frame++)
    Host.Frame(0.1f);
PrintPlaying("after 0.6 s (the click has ended, the music fades in)");
for (var frame = 0; frame < 6; frame++)
    Host.Frame(0.1f);
PrintPlaying("after 1.2 s");

Console.WriteLine("== Reminders");
// The file is read back if it already exists, so settings and stored values from earlier runs
// carry over into this run.
var storage = new LocalStorage(Path.Combine(Path.GetTempPath(), "infra-example-storage.json"));
var settings = new GameSettingsHandler(storage);
Console.WriteLine($"Notifications enabled: {settings.IsNotificationsEnabled}");
var applicationEvents = new GameObject("ApplicationEvents").AddComponent<ApplicationEvents>();
var notifications = new LocalNotificationsService(storage, new AndroidNotificationProcessor(),
    new List<ILocalNotificationScheduler> { new ComeBackScheduler() }, settings, applicationEvents);
await notifications.Initialize(CancellationToken.None);
// Host.Focus sends OnApplicationFocus to every live MonoBehaviour, so ApplicationEvents raises
// FocusLost here and FocusRestore two lines below.
Host.Focus(false);
PrintPending("after focus lost");
Host.Focus(true);
PrintPending("after focus restore");

Console.WriteLine("== Communication");
var monitor = new NetworkStatusMonitor();
monitor.Changed += (old, status) => Console.WriteLine($"Network: {old.Connection} -> {status.Connection} (fast: {status.IsFast})");
// The first Check runs while reachability is still NotReachable, the enum's default. Setting LAN
// reachability before the second Check gives the monitor a change it can report.
monitor.Check();
Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
monitor.Check();

var rpcAddress = new RpcAddress { RpcMethod = "profile.get" };
var request = new UniformRequest().WithSessionToken("example-session");
var apiLogger = new ApiLogger();
apiLogger.OnStart(rpcAddress, request);
// Builds a finished response by hand, with status 200, response time 35 and the JSON body as its
// result; no request is sent.
var response = new HttpResponse<string>(new HttpRequest { Uri = new Uri("http://localhost/api/profile.get") }, 200, 35,
    "{\"data\":{\"coins\":120},\"service\":{\"errorCode\":0}}");
// The body's "data" object is read as a dictionary from names to ints, which is why
// dto.data["coins"] gives 120 from this body.
var dto = (CommonServerResponseDto<Dictionary<string, int>>) new JsonFormatter()
    .Deserialize(typeof(CommonServerResponseDto<Dictionary<string, int>>), response.GetResult());
// The success flag comes from the body's errorCode, which is 0 here, so IsSuccessful is true.
apiLogger.OnProcessed(rpcAddress, request, response, new UniformResponse<Dictionary<string, int>> { IsSuccessful = dto.service.ErrorCode == 0 });
Console.WriteLine($"Coins from the server body: {dto.data["coins"]}");

void PrintPlaying(string when)
{
    Console.WriteLine($"-- Playing {when}:");
    // Sources are listed depth first under the container. Sources whose objects were destroyed at
    // the end of a frame have been unparented, so they no longer appear.
    foreach (var source in container.GetComponentsInChildren<AudioSource>())
        Console.WriteLine($"   {source.gameObject.name}: {source.clip.name} ({source.clip.length:0.0} s), " +
                          $"loop {source.loop}, volume {source.volume:0.00}, playing {source.isPlaying}");
}

void PrintPending(string when)
{
    // Pending is keyed by the id that SendNotification returned for each notification.
    Console.WriteLine($"-- Notification centre {when}: {AndroidNotificationCenter.Pending.Count} pending");
    foreach (var pair in AndroidNotificationCenter.Pending)
        Console.WriteLine($"   #{pair.Key} \"{pair.Value.Title}\" at {pair.Value.FireTime:G}, repeat {pair.Value.RepeatInterval?.ToString() ?? "none"}");
}

/// <summary>The game's reminder: come back tomorrow, every day.</summary>
internal class ComeBackScheduler : ILocalNotificationScheduler
{
    /// <summary>
    /// Fire times are taken from DateTime.Now on each call: one notification fires once, 3 hours
    /// ahead, and the other fires a day ahead and then repeats every day.
    /// </summary>
    public List<ScheduledNotification> GetNotifications() => new List<ScheduledNotification>
    {
        new ScheduledNotification(new LocalNotificationMessage("Your garden misses you", "New tiles are waiting"),
            DateTime.Now.AddHours(3)),
        new ScheduledNotification(new LocalNotificationMessage("Daily gift", "Collect today's reward"),
            DateTime.Now.AddDays(1)) { RepeatInterval = TimeSpan.FromDays(1) }
    };
}
