// Stand-in for Google Analytics v4 for Unity (GoogleAnalyticsV4): an analytics service, not rebuilt. Each call writes
// one log line and nothing else.
using UnityEngine;

public class GoogleAnalyticsV4
{
	static GoogleAnalyticsV4 instance;

	public static GoogleAnalyticsV4 getInstance()
	{
		if (instance == null)
		{
			instance = new GoogleAnalyticsV4();
		}
		return instance;
	}

	public void LogScreen(string title)
	{
		Debug.Log("[GoogleAnalytics] screen: " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log(string.Format("[GoogleAnalytics] event: {0} / {1} / {2} = {3}", eventCategory, eventAction, eventLabel, value));
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Debug.Log(string.Format("[GoogleAnalytics] transaction: {0} at {1}, revenue {2} {5}, tax {3}, shipping {4}", transID, affiliation, revenue, tax, shipping, currencyCode));
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		Debug.Log(string.Format("[GoogleAnalytics] item: {0}: {2} ({1}, {3}), {5} at {4} {6}", transID, name, sku, category, price, quantity, currencyCode));
	}
}
