// Shared set-up: each test starts from an empty engine world, fresh plugin statics and an empty log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static singletons and the engine log, so they rely on running one at a time, as
/// set for the assembly above.
/// </summary>
public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// Every engine log message since construction, in arrival order; Logged and Count match
    /// substrings, so one fragment can match several lines.
    /// </summary>
    protected readonly List<string> Log = new List<string>();

    protected EngineTest()
    {
        EngineHost.Reset();
        foreach (Type type in new[] { typeof(Amplitude), typeof(GoogleMobileAds.Api.RewardBasedVideoAd) })
        {
            // Each analytics and ads singleton is replaced by a new instance made through its
            // non-public constructor, which drops state left by an earlier test.
            type.GetProperty("Instance").SetValue(null, Activator.CreateInstance(type, true));
        }
        foreach (Type type in new[] { typeof(Dordevel.NetworksFactory), typeof(Dordevel.DordevelAds) })
        {
            // Writable static fields of the two ad classes are cleared, except strings, which are
            // written back with their current value and so kept.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                field.SetValue(null, field.FieldType == typeof(string) ? field.GetValue(null) : null);
            }
        }
        PolicyChecker.CanShowPersonalizedAds = true;
        // Log capture starts last, so messages from the reset steps above are not recorded.
        Application.logMessageReceived += OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type) => Log.Add(condition);

    protected bool Logged(string text) => Log.Any(line => line.Contains(text));

    protected int Count(string text) => Log.Count(line => line.Contains(text));

    /// <summary>Builds objects as a scene load does: Awake and OnEnable run after the builder returns.</summary>
    protected static T Make<T>(string name, params Type[] components) where T : Component
    {
        T result = null;
        EngineHost.Build(() => result = new GameObject(name, components.Append(typeof(T)).ToArray()).GetComponent<T>());
        return result;
    }

    public void Dispose()
    {
        // Unsubscribing before the reset stops the static log event from keeping this instance
        // alive and from filling its list during later tests.
        Application.logMessageReceived -= OnLog;
        EngineHost.Reset();
    }
}
