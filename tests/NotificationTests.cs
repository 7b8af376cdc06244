/*
 * Drives the local notification service through Host focus and quit events, then checks which
 * Android notifications are pending and which ids are saved in storage. Each test gets its own
 * temporary JSON file behind LocalStorage, plus a settings handler over that file. StartService
 * wires up three schedulers, a processor and an ApplicationEvents component, then waits for
 * Initialize to finish before any event is raised. Pending notifications and Host state are shared
 * statics, so the constructor resets Host and cancels every notification before each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ColorGarden.GameSettings;
using Infra.Core;
using Infra.Notification;
using Infra.Notification.Android;
using Infra.Observers;
using Unity.Notifications.Android;
using UnityEngine;
using Xunit;

public class NotificationTests : IDisposable
{
    /// <summary>
    /// The storage key under which the service saves scheduled ids. Tests read it directly to check
    /// that ids were stored or cleared.
    /// </summary>
    private const string IdsKey = "LocalNotificationsService_NotificationIdsKey";

    /// <summary>
    /// A unique path per test instance keeps stored settings and ids from leaking between tests.
    /// Dispose deletes the file.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"infra-tests-{Guid.NewGuid()}.json");
    private readonly LocalStorage _storage;
    private readonly GameSettingsHandler _settings;
    private readonly ScheduledNotification _later = new ScheduledNotification(new LocalNotificationMessage("Later", "Come back"), DateTime.Now.AddHours(5));
    /// <summary>
    /// Due before _later and repeating daily, so both ordering and the repeat interval can be
    /// checked.
    /// </summary>
    private readonly ScheduledNotification _sooner = new ScheduledNotification(new LocalNotificationMessage("Sooner", "Daily gift"), DateTime.Now.AddHours(1))
        { RepeatInterval = TimeSpan.FromDays(1) };

    private class ListScheduler : ILocalNotificationScheduler
    {
        private readonly List<ScheduledNotification> _notifications;
        /// <summary>
        /// A null params array leaves the list null, which gives StartService a scheduler that
        /// returns no list at all.
        /// </summary>
        public ListScheduler(params ScheduledNotification[] notifications) => _notifications = notifications?.ToList();
        public List<ScheduledNotification> GetNotifications() => _notifications;
    }

    public NotificationTests()
    {
        Host.Reset();
        AndroidNotificationCenter.CancelAllNotifications();
        _storage = new LocalStorage(_file);
        _settings = new GameSettingsHandler(_storage);
    }

    public void Dispose() => File.Delete(_file);

    private LocalNotificationsService StartService(INotificationProcessor processor)
    {
        // The schedulers are listed latest-first with a null list in between. Expecting Sooner
        // before Later shows that the service orders reminders by time and copes with a null
        // result.
        var schedulers = new List<ILocalNotificationScheduler> { new ListScheduler(_later), new ListScheduler(null), new ListScheduler(_sooner) };
        var service = new LocalNotificationsService(_storage, processor, schedulers, _settings,
            new GameObject("Events").AddComponent<ApplicationEvents>());
        // Blocks until Initialize finishes so the event handlers are attached before a test raises
        // focus or quit.
        service.Initialize(CancellationToken.None).Wait();
        return service;
    }

    private static string[] PendingTitles() =>
        AndroidNotificationCenter.Pending.OrderBy(pair => pair.Key).Select(pair => pair.Value.Title).ToArray();

    [Fact]
    public void Settings_NotificationsOnByDefault_StoredAsDisabled_KeptAcrossRestart()
    {
        Assert.True(_settings.IsNotificationsEnabled);

        _settings.SetNotificationsState(false);

        Assert.False(_settings.IsNotificationsEnabled);
        // The setting is stored inverted under NotificationDisabled. A new handler over the same
        // file reads the disabled state back.
        Assert.True(_storage.GetData<bool>(GameSettingsHandler.NotificationDisabled));
        Assert.False(new GameSettingsHandler(new LocalStorage(_file)).IsNotificationsEnabled);
    }

    [Fact]
    public void FocusLost_SchedulesEverySchedulersRemindersEarliestFirst_AndStoresTheirIds()
    {
        StartService(new AndroidNotificationProcessor());

        Host.Focus(false);

        Assert.Equal(new[] { "Sooner", "Later" }, PendingTitles());
        Assert.Equal(AndroidNotificationCenter.Pending.Keys.OrderBy(id => id), new LocalStorage(_file).GetData<List<int>>(IdsKey));

        // A second focus loss still leaves exactly the two reminders pending, not four.
        Host.Focus(false);

        Assert.Equal(new[] { "Sooner", "Later" }, PendingTitles());
    }

    [Fact]
    public void Quit_SchedulesLikeFocusLost()
    {
        StartService(new AndroidNotificationProcessor());

        Host.Quit();

        Assert.Equal(new[] { "Sooner", "Later" }, PendingTitles());
    }

    [Fact]
    public void FocusRestore_CancelsStoredIdsAndEverythingElse()
    {
        StartService(new AndroidNotificationProcessor());
        Host.Focus(false);
        // This notification was not scheduled by the service, yet focus restore must cancel it as
        // well.
        AndroidNotificationCenter.SendNotification(new AndroidNotification { Title = "Other" }, "com.default.play");

        Host.Focus(true);

        Assert.Empty(AndroidNotificationCenter.Pending);
        Assert.Empty(_storage.GetData<List<int>>(IdsKey));
    }

    [Fact]
    public void WhenDisabled_FocusLostOnlyCancels()
    {
        StartService(new AndroidNotificationProcessor());
        Host.Focus(false);
        _settings.SetNotificationsState(false);

        Host.Focus(false);

        Assert.Empty(AndroidNotificationCenter.Pending);
        Assert.Empty(_storage.GetData<List<int>>(IdsKey));
    }

    [Fact]
    public void Dispose_UnhooksTheService()
    {
        StartService(new AndroidNotificationProcessor()).Dispose();

        Host.Focus(false);
        Host.Quit();

        Assert.Empty(AndroidNotificationCenter.Pending);
        // After Dispose no handler runs, so the ids key is never written and reads as null rather
        // than empty.
        Assert.Null(_storage.GetData<List<int>>(IdsKey));
    }

    [Fact]
    public void AndroidProcessor_RegistersItsChannel_AndSendsEachReminderWhole()
    {
        var ids = new AndroidNotificationProcessor().ScheduleNotifications(new[] { _sooner, _later });

        // Scheduling registers the com.default.play channel with High importance. It copies title,
        // text, time, icon and repeat interval, and a reminder that does not repeat gets no
        // interval.
        Assert.Equal(Importance.High, AndroidNotificationCenter.Channels["com.default.play"].Importance);
        var sooner = AndroidNotificationCenter.Pending[ids[0]];
        Assert.Equal(("Sooner", "Daily gift", _sooner.Time, "icon_0", TimeSpan.FromDays(1)),
            (sooner.Title, sooner.Text, sooner.FireTime, sooner.SmallIcon, sooner.RepeatInterval));
        Assert.Null(AndroidNotificationCenter.Pending[ids[1]].RepeatInterval);
    }

    [Fact]
    public void NoBackendProcessor_SchedulesNothing()
    {
        StartService(new NotificationProcessorStub());

        Host.Focus(false);

        Assert.Empty(AndroidNotificationCenter.Pending);
        Assert.Empty(_storage.GetData<List<int>>(IdsKey));
    }

    [Fact]
    public void ScheduledNotification_RepeatsOnlyForAPositiveInterval_AndKeepsLocalTime()
    {
        var utcNoon = new DateTime(2026, 6, 1, 12, 0, 0, DateTimeKind.Utc);
        var notification = new ScheduledNotification(new LocalNotificationMessage("t", "m"), utcNoon);

        // A UTC time given to the constructor is read back as local time.
        Assert.Equal(utcNoon.ToLocalTime(), notification.Time);
        Assert.False(notification.IsRepeated);
        notification.RepeatInterval = TimeSpan.FromHours(1);
        Assert.True(notification.IsRepeated);
        // A zero interval counts as not repeated.
        notification.RepeatInterval = TimeSpan.Zero;
        Assert.False(notification.IsRepeated);
    }
}
