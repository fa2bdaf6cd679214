/*
 * Turns game and engine events into JSON records posted to the endpoint named in remote config.
 * Initialize creates a Sender component and subscribes handlers to Unity's log and to the
 * SharedTracking events. Each handler builds the shared device and app fields through GetFields,
 * using its own method name as the action, adds its event data and passes the result to Track.
 * Track serializes the fields and hands them to Sender, which queues the requests and runs them
 * one at a time. Subclasses add fields through PopulateFields and send their own events through
 * SendLogstash. Initialize must run before any event arrives, because sender is created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using CalveNor.Shared.Common;
using CalveNor.Shared.Services;
using CalveNor.Shared.Store;
using CalveNor.Shared.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace CalveNor.Shared.Trackings
{
	internal abstract class SharedLogstashTracking : ITracking
	{
		public bool trackIfSandboxBroken => true;
		
		/// <summary>
		/// Created in Initialize and used by every Track call.
		/// </summary>
		private Sender sender;
		/// <summary>
		/// The endpoint comes from the remote config's pingUrl setting; none is set by default.
		/// </summary>
		private string targetUrl => Models.RemoteConfigBase.instance?.pingUrl;

		/// <summary>
		/// When the last event was built, in seconds since startup.
		/// </summary>
		private protected float lastRealtime;

		/// <summary>
		/// Each call creates another sender object and adds every handler again, so repeated calls
		/// make each event be sent more than once.
		/// </summary>
		public virtual void Initialize()
		{
			sender = new GameObject("[MonoBehaviour] LogstashTracking.Sender")
					.AddComponent<Sender>();

			Application.logMessageReceived += HandleUnityLog;
			SharedTracking.OnStartConsent += OnStartConsent;
			SharedTracking.OnStartSession += OnStartSession;
			SharedTracking.OnTargetedAdsOnInstall += OnTargetedAdsOnInstall;
			SharedTracking.OnNotificationClick += OnNotificationClick;
			SharedTracking.OnAdRequest += OnAdRequest;
			SharedTracking.OnAdNotReady += OnAdNotReady;
			SharedTracking.OnAdOpenDelay += OnAdOpenDelay;
			SharedTracking.OnAdLoaded += OnAdLoaded;
			SharedTracking.OnAdImpression += OnAdImpression;
			SharedTracking.OnAdFailedToLoad += OnAdFailedToLoad;
			SharedTracking.OnAdFailedToShow += OnAdFailedToShow;
			SharedTracking.OnFirebaseInstallState += OnFirebaseInstallState;
			SharedTracking.OnRating += OnRating;
			SharedTracking.OnRemoteConfigDelay += OnRemoteConfigDelay;
			SharedTracking.OnTrackPurchase += OnTrackPurchase;
			SharedTracking.OnShare += OnShare;
			SharedTracking.OnToastShow += OnToastShow;
		}

		/// <summary>
		/// Errors and exceptions both map to ERROR; plain Log messages hit the default case and are
		/// not sent. When a stack trace is present it is appended after a newline.
		/// </summary>
		private void HandleUnityLog(string condition, string stackTrace, LogType type)
		{
			string level;
			switch (type)
			{
				case LogType.Error:
				case LogType.Exception:
					level = "ERROR";
					break;
				case LogType.Assert:
					level = "ASSERT";
					break;
				case LogType.Warning:
					level = "WARN";
					break;
				default:
					return;
			}

			var fields = GetFields(level);
			fields.Add("message", $"{condition}{(string.IsNullOrEmpty(stackTrace) ? string.Empty : "\n" + stackTrace)}");

			Track(fields);
		}

		private void OnStartConsent(bool attAuthorized)
		{
			// The action is the handler's own name, here "OnStartConsent", and the same pattern is
			// used in the handlers below.
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("attAuthorized", attAuthorized);

			Track(fields);
		}

		private void OnStartSession()
		{
			Track(GetFields(MethodBase.GetCurrentMethod().Name));
		}

		private void OnTargetedAdsOnInstall(bool targetedAds)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("targetedAds", targetedAds);

			Track(fields);
		}

		private void OnNotificationClick(string key)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("key", key);

			Track(fields);
		}

		private void OnAdRequest(string network, string adType, string placement)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("network", network);
			fields.Add("adType", adType);
			fields.Add("placement", placement);

			Track(fields);
		}

		private void OnAdNotReady(string network, string adType, string placement)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("network", network);
			fields.Add("adType", adType);
			fields.Add("placement", placement);

			Track(fields);
		}

		private void OnAdOpenDelay(string network, string adType, string placement, float delay)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("network", network);
			fields.Add("adType", adType);
			fields.Add("placement", placement);
			fields.Add("loadDuration", delay);

			Track(fields);
		}

		private void OnAdLoaded(string network, string adType, string placement, float timeSinceStartup, float loadDuration)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("network", network);
			fields.Add("adType", adType);
			fields.Add("placement", placement);
			fields.Add("timeSinceStartup", timeSinceStartup);
			fields.Add("loadDuration", loadDuration);

			Track(fields);
		}

		private void OnAdImpression(string network, string adType, string placement)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("network", network);
			fields.Add("adType", adType);
			fields.Add("placement", placement);

			Track(fields);
		}

		private void OnAdFailedToLoad(string network, string adType, string placement, string error)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("network", network);
			fields.Add("adType", adType);
			fields.Add("placement", placement);
			fields.Add("error", error);

			Track(fields);
		}

		private void OnAdFailedToShow(string network, string adType, string placement, string error)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("network", network);
			fields.Add("adType", adType);
			fields.Add("placement", placement);
			fields.Add("error", error);

			Track(fields);
		}

		private void OnFirebaseInstallState(string state, int initializeCount)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("state", state);
			fields.Add("initializeCount", initializeCount);

			Track(fields);
		}

		private void OnRating(int stars)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("stars", stars);

			Track(fields);
		}

		private void OnRemoteConfigDelay(float delay)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("delay", delay);

			Track(fields);
		}

		/// <summary>
		/// Only the product's log text and the reason are sent; the receipt, signature and
		/// transaction id are not added.
		/// </summary>
		private void OnTrackPurchase(IapProduct iapProduct, string reason, string receipt, string signature, string transactionId)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("iapProduct", iapProduct.Log());
			fields.Add("reason", reason);

			Track(fields);
		}

		private void OnShare()
		{
			Track(GetFields(MethodBase.GetCurrentMethod().Name));
		}

		private void OnToastShow(string gameId, string toastKey, int totalShows)
		{
			var fields = GetFields(MethodBase.GetCurrentMethod().Name);
			fields.Add("gameId", gameId);
			fields.Add("toastKey", toastKey);
			fields.Add("totalShows", totalShows);

			Track(fields);
		}

        /// <summary>
        /// callerMethod takes the name from the frame that called this method: "HandleUnityLog" for
        /// log events, or "SendLogstash" for subclass events. PopulateFields runs last, so a
        /// subclass sees all the common fields when it adds its own.
        /// </summary>
        private protected Dictionary<string, object> GetFields(string action)
        {
	        var fields = new Dictionary<string, object>
	        {
		        { "timezone", AppStateModel.instance.serverTimeOffset },
	        	{ "version", Application.version },
		        { "platform", Application.platform.ToString() },
		        { "graphicsDeviceType", SystemInfo.graphicsDeviceType.ToString() },
		        { "modelIdentifier", AppInformation.modelIdentifier },
		        { "cpuName", SystemInfo.processorType },
		        { "cpuCount", SystemInfo.processorCount },
		        { "graphicsName", SystemInfo.graphicsDeviceName },
		        { "graphicsMemory", SystemInfo.graphicsMemorySize },
		        { "systemMemory", SystemInfo.systemMemorySize.ToString() },
		        { "screen.width", Screen.width },
		        { "screen.height", Screen.height },
		        { "screen.dpi", Screen.dpi },
		        { "iosShipmentAt", AppInformation.iosShipmentAt },
		        { "timeSinceStartup", Time.realtimeSinceStartup },
		        { "attAuthorized", ConsentService.attAuthorized },
		        { "callerMethod", new System.Diagnostics.StackFrame(1).GetMethod().Name + "@SharedLogstashTracking.cs" },

		        { DefaultLogField.C_TIME_UTC, DateTime.UtcNow.ToMillisecondsSinceEpoch() },
		        { DefaultLogField.C_DEVICE_ID, Common.Environment.deviceId },
		        { DefaultLogField.NETWORK_TIME, AppStateModel.instance.GetNetworkTime().ToMillisecondsSinceEpoch() },
		        { DefaultLogField.BUILD_VERSION, Application.version },
		        { DefaultLogField.PLATFORM, Application.platform.ToString() },
		        { DefaultLogField.CONTENT_VERSION, AppInformation.contentVersion },
		        { DefaultLogField.ACTION, action },
		        { DefaultLogField.COUNTRY, Localizer.countryCode }
	        };
	        PopulateFields(fields);
	        return fields;
        }

		private protected void Track(Dictionary<string, object> fields)
        {
	        if (!trackIfSandboxBroken && !Debug.isDebugBuild && !AppStateModel.instance.FulfillsMainConditions())
	        {
		        return;
	        }
			
	        DAORegistry.debugDAO.Log("TRACK " + fields["name"]);

	        // The single object is serialized here; Sender wraps it in square brackets to form a
	        // one-element JSON array.
	        var json = JsonConvert.SerializeObject(fields);

	        sender.Send(targetUrl, json);
        }

		private protected virtual void PopulateFields(Dictionary<string, object> fields)
		{
		}

		/// <summary>
		/// Sends a subclass's event: the common fields, then the given ones, named by name.
		/// </summary>
		private protected void SendLogstash(string name, int levelNumber, bool debugBuild, Dictionary<string, object> fields)
		{
			// Assigning through the indexer lets a caller's field replace a common field with the
			// same key. level_number and debugBuild are set last, so they take precedence over any
			// supplied values.
			var allFields = GetFields(name);
			foreach (var field in fields)
			{
				allFields[field.Key] = field.Value;
			}
			allFields["level_number"] = levelNumber;
			allFields["debugBuild"] = debugBuild;

			Track(allFields);
		}
        
        /// <summary>
        /// Sends requests one after another on its own GameObject, keeping at most the queue size
        /// in waiting or in-flight requests.
        /// </summary>
        private class Sender : MonoBehaviour
        {
	        private static readonly int MAX_QUEUE_SIZE = 50;
					
	        private bool sending;
	        private Queue<IEnumerator> queue;

	        /// <summary>
	        /// Calling SendCo only creates the iterator; the request is built and sent when the
	        /// drain loop enumerates it. The queue is created on first use.
	        /// </summary>
	        internal void Send(string targetUrl, string json)
	        {
		        var item = SendCo(targetUrl, json);
		        if (queue == null)
		        {
			        queue = new Queue<IEnumerator>();
		        }
		        // The oldest items are dropped until there is room; for example, 50 queued becomes
		        // 49, and the new item brings the count back to 50.
		        for (var i = queue.Count; i >= MAX_QUEUE_SIZE; --i) queue.Dequeue();
		        
		        queue.Enqueue(item);
		        if (!sending)
		        {
			        // A drain is started only when none is running; a drain already running picks
			        // up the new item.
			        SendQueueCo().Start();
		        }
	        }

	        /// <summary>
	        /// The request is built with Put and then changed to POST. The body is encoded as
	        /// ASCII, so each non-ASCII character is sent as '?'. A failed request is neither
	        /// retried nor recorded.
	        /// </summary>
	        private IEnumerator SendCo(string targetUrl, string json)
	        {
		        using (var unityWebRequest =
			               UnityWebRequest.Put(targetUrl, Encoding.ASCII.GetBytes("[" + json + "]")))
		        {
			        unityWebRequest.method = "POST";
			        unityWebRequest.SetRequestHeader("Content-Type", "application/json");

			        yield return unityWebRequest.SendWebRequest();

			        if (unityWebRequest.result != UnityWebRequest.Result.Success)
			        {
				        yield break;
			        }

			        // Only successful sends are recorded, keyed by the current time in
			        // milliseconds.
			        DAORegistry.historyDAO.Insert(DateTime.UtcNow.ToMillisecondsSinceEpoch(), json);
		        }
	        }

	        /// <summary>
	        /// Yielding the nested iterator makes Unity finish that request before resuming. The
	        /// item stays at the head while in flight and is dequeued afterwards. The sending flag
	        /// keeps Send from starting a second drain.
	        /// </summary>
	        private IEnumerator SendQueueCo()
	        {
		        sending = true;
		        
		        while (queue != null && queue.Count > 0)
		        {
			        yield return queue.Peek();
			        queue.Dequeue();
		        }

		        sending = false;
	        }
        }
	}
}
