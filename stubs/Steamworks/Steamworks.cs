// Stand-in for Steamworks.NET (the older API the game calls) and for the Steam client behind it: no network,
// achievements kept in memory for this app, answers sent as callbacks when SteamAPI.RunCallbacks pumps them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Steamworks.NET's SteamManager script: the first one is kept across level loads and Steam runs while it lives; it pumps the callbacks each frame.</summary>
public class SteamManager : MonoBehaviour
{
	static SteamManager instance;

	public static bool Initialized { get { return instance != null; } }

	public void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		if (Steamworks.SteamAPI.Init()) instance = this;
	}

	public void Update() { Steamworks.SteamAPI.RunCallbacks(); }

	public void OnDestroy()
	{
		if (instance != this) return;
		instance = null;
		Steamworks.SteamAPI.Shutdown();
	}
}

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		readonly ulong id;
		public CGameID(AppId_t appId) { id = appId.m_AppId; }
		public static explicit operator ulong(CGameID g) { return g.id; }
	}

	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; }

	public static class SteamAPI
	{
		internal const uint APP_ID = 480;
		internal static readonly Queue<Action> pending = new Queue<Action>();
		internal static event Action shutdown;

		/// <summary>Starts a session with the client: nothing pending, no one listening.</summary>
		public static bool Init()
		{
			Shutdown();
			return true;
		}

		public static void Shutdown()
		{
			pending.Clear();
			if (shutdown != null) shutdown();
		}

		/// <summary>Delivers the answers queued since the last pump.</summary>
		public static void RunCallbacks()
		{
			for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
		}
	}

	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		internal static readonly List<DispatchDelegate> listeners = new List<DispatchDelegate>();

		static Callback() { SteamAPI.shutdown += listeners.Clear; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			listeners.Add(func);
			return new Callback<T>();
		}

		internal static void Post(T param)
		{
			SteamAPI.pending.Enqueue(() => { foreach (var l in listeners.ToArray()) l(param); });
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(SteamAPI.APP_ID); }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return "Player"; }
	}

	/// <summary>This app's achievements, kept by the client: every one the game names exists, none got until set, got until cleared.</summary>
	public static class SteamUserStats
	{
		static readonly HashSet<string> achieved = new HashSet<string>();

		public static bool RequestCurrentStats()
		{
			Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_nGameID = SteamAPI.APP_ID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetAchievement(string name, out bool pbAchieved)
		{
			pbAchieved = name != null && achieved.Contains(name);
			return !string.IsNullOrEmpty(name);
		}

		public static bool SetAchievement(string name)
		{
			if (string.IsNullOrEmpty(name)) return false;
			achieved.Add(name);
			Callback<UserAchievementStored_t>.Post(new UserAchievementStored_t { m_nGameID = SteamAPI.APP_ID, m_rgchAchievementName = name });
			return true;
		}

		public static bool ClearAchievement(string name)
		{
			return achieved.Remove(name ?? "");
		}

		public static bool StoreStats()
		{
			Callback<UserStatsStored_t>.Post(new UserStatsStored_t { m_nGameID = SteamAPI.APP_ID, m_eResult = EResult.k_EResultOK });
			return true;
		}
	}
}
