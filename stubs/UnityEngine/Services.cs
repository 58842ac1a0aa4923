// Stand-in for UnityEngine.Analytics, UnityEngine.Advertisements and the store's billing (services not available: events are logged, ads are never ready and purchases never paid unless a test says so).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			Debug.Log("Analytics " + customEventName + " {" + data + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool TestReady;
		public static ShowResult TestResult = ShowResult.Failed;

		public static bool IsReady(string placementId)
		{
			return TestReady;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			// The callback runs at once, inside Show, and gets TestResult only when TestReady is
			// set. The real service reports after the ad closes.
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(TestReady ? TestResult : ShowResult.Failed);
		}
	}
}

namespace UnityEngine.Purchasing
{
	public static class Billing
	{
		public static bool TestPaid;

		public static void Purchase(string productId, Action<bool> paid)
		{
			Debug.Log("Billing " + productId + (TestPaid ? ": paid" : ": unpaid"));
			paid(TestPaid);
		}
	}
}
