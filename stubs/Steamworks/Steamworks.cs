// A plain stand-in for the Steam client (Steamworks.NET's API): it answers as a running Steam client
// would, keeps stats and achievements in memory, and hands queued callbacks to their handlers in
// SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks {
	public enum EResult { k_EResultOK = 1 }

	public struct AppId_t {
		public uint m_AppId;
		public AppId_t(uint appId) { m_AppId = appId; }
	}

	public struct CGameID {
		public ulong m_GameID;
		public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
		public static explicit operator ulong(CGameID id) { return id.m_GameID; }
	}

	public struct UserStatsReceived_t {
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct GameOverlayActivated_t {
		public byte m_bActive;
	}

	public class Callback<T> {
		public delegate void DispatchDelegate(T param);

		private Callback(DispatchDelegate func) {
			SteamAPI.handlers.Add(data => { if (data is T t) func(t); });
		}

		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
	}

	public static class SteamAPI {
		internal static readonly List<Action<object>> handlers = new List<Action<object>>();
		internal static readonly List<object> queue = new List<object>();

		public static bool Init() { return true; }

		// Hands every queued callback to the handlers of its type; callbacks queued meanwhile wait for the next call.
		public static void RunCallbacks() {
			object[] due = queue.ToArray();
			queue.Clear();
			foreach (object data in due)
				foreach (Action<object> handler in handlers.ToArray()) handler(data);
		}

		// Stand-in-only, for tests: forgets stats, achievements, handlers, queued callbacks and the last overlay.
		public static void Reset() {
			handlers.Clear();
			queue.Clear();
			SteamUserStats.stats.Clear();
			SteamUserStats.achievements.Clear();
			SteamFriends.lastOverlayDialog = null;
			SteamManager.Initialized = false;
		}
	}

	public static class SteamUtils {
		public static AppId_t GetAppID() { return new AppId_t(480); }
	}

	public static class SteamUserStats {
		internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		internal static readonly HashSet<string> achievements = new HashSet<string>();

		public static bool RequestCurrentStats() {
			UserStatsReceived_t received;
			received.m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID());
			received.m_eResult = EResult.k_EResultOK;
			SteamAPI.queue.Add(received);
			return true;
		}

		public static bool GetStat(string name, out int data) { stats.TryGetValue(name, out data); return true; }
		public static bool SetStat(string name, int data) { stats[name] = data; return true; }
		public static bool GetAchievement(string name, out bool achieved) { achieved = achievements.Contains(name); return true; }
		public static bool SetAchievement(string name) { achievements.Add(name); return true; }
		public static bool StoreStats() { return true; }
	}

	public static class SteamFriends {
		public static string lastOverlayDialog; // stand-in-only: the dialog the overlay last opened

		public static void ActivateGameOverlay(string dialog) {
			lastOverlayDialog = dialog;
			GameOverlayActivated_t activated;
			activated.m_bActive = 1;
			SteamAPI.queue.Add(activated);
		}
	}
}
