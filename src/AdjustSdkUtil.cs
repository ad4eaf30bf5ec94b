/*
 * Wraps the Adjust SDK. init creates one persistent host object with the Adjust component, builds
 * an AdjustConfig with logging, background sending, deferred deeplink launching and six result
 * callbacks, and then starts the SDK. traceEvent and tracePayEvent each build an AdjustEvent from
 * a token and pass it to Adjust.trackEvent; the second also adds revenue and a transaction id
 * under the REVENUE token. The callbacks only write what the SDK reports to the Unity log, and
 * they skip fields that are null. The static inited flag is the only shared state, and it makes
 * init's body run once.
 */
using UnityEngine;
using com.adjust.sdk;
using UnityEngine.UI;
using System;

public static class AdjustSdkUtil
{
    /// <summary>
    /// Set at the start of the first init call, before any SDK setup, so every later call skips the
    /// whole body.
    /// </summary>
    static bool inited = false;
    static string appToken = "YOUR_ADJUST_APP_TOKEN";
    static AdjustEnvironment environment = AdjustEnvironment.Production;
    /// <summary>
    /// Event tokens handed to AdjustEvent; tracePayEvent sends every payment under REVENUE.
    /// </summary>
    public const string Purchase = "5w64q6";
    public const string REVENUE = "cb3s9l";

    public static void init()
    {
        if (!inited)
        {
            inited = true;
            // Hosts the Adjust component; DontDestroyOnLoad keeps this object, and the component
            // with it, alive across scene loads.
            GameObject gameObject = new GameObject();
            gameObject.AddComponent<Adjust>();
            UnityEngine.Object.DontDestroyOnLoad(gameObject);

            AdjustConfig adjustConfig = new AdjustConfig(appToken, environment, true);
            adjustConfig.setLogLevel(AdjustLogLevel.Info);
            adjustConfig.setLogLevel(AdjustLogLevel.Verbose);
            // Forwards SDK log lines to Debug.Log, so they appear in the Unity console and player
            // log.
            adjustConfig.setLogDelegate(delegate (string msg)
            {
                Debug.Log(msg);
            });
            adjustConfig.setSendInBackground(true);
            // With deferred deeplink launching on, the SDK opens the link itself;
            // DeferredDeeplinkCallback below only logs the URL.
            adjustConfig.setLaunchDeferredDeeplink(true);
            // The delegates are set on the config before Adjust.start receives it, so they are in
            // place for the first session and event results.
            adjustConfig.setEventSuccessDelegate(new System.Action<AdjustEventSuccess>(EventSuccessCallback), "Adjust");
            adjustConfig.setEventFailureDelegate(new System.Action<AdjustEventFailure>(EventFailureCallback), "Adjust");
            adjustConfig.setSessionSuccessDelegate(new System.Action<AdjustSessionSuccess>(SessionSuccessCallback), "Adjust");
            adjustConfig.setSessionFailureDelegate(new System.Action<AdjustSessionFailure>(SessionFailureCallback), "Adjust");
            adjustConfig.setDeferredDeeplinkDelegate(new System.Action<string>(DeferredDeeplinkCallback), "Adjust");
            adjustConfig.setAttributionChangedDelegate(new System.Action<AdjustAttribution>(AttributionChangedCallback), "Adjust");
            Adjust.start(adjustConfig);
        }
    }

    public static void traceEvent(string eventName)
    {
        // Sends a plain event, with no revenue, for whatever token the caller passes; init is
        // expected to have started the SDK first.
        AdjustEvent adjustEvent = new AdjustEvent(eventName);
        Adjust.trackEvent(adjustEvent);
    }

    public static void tracePayEvent(string orderId, double amount, string currency)
    {
        // Every payment uses the REVENUE token. For example, tracePayEvent("A1", 4.99, "USD")
        // sends revenue 4.99 USD with transaction id A1, which lets the SDK recognise the same
        // order reported twice.
        AdjustEvent adjustEvent = new AdjustEvent(REVENUE);
        adjustEvent.setRevenue(amount, currency);
        adjustEvent.setTransactionId(orderId);
        Adjust.trackEvent(adjustEvent);
    }

    /// <summary>
    /// Called by the SDK after an event is accepted; each field is logged only when it is not null,
    /// and the response is printed through GetJsonResponse as text.
    /// </summary>
    public static void EventSuccessCallback(AdjustEventSuccess eventSuccessData)
    {
        Debug.Log("Event tracked successfully!");
        if (eventSuccessData.Message != null)
        {
            Debug.Log("Message: " + eventSuccessData.Message);
        }
        if (eventSuccessData.Timestamp != null)
        {
            Debug.Log("Timestamp: " + eventSuccessData.Timestamp);
        }
        if (eventSuccessData.Adid != null)
        {
            Debug.Log("Adid: " + eventSuccessData.Adid);
        }
        if (eventSuccessData.EventToken != null)
        {
            Debug.Log("EventToken: " + eventSuccessData.EventToken);
        }
        if (eventSuccessData.JsonResponse != null)
        {
            Debug.Log("JsonResponse: " + eventSuccessData.GetJsonResponse());
        }
    }

    /// <summary>
    /// Same logging as the success case plus WillRetry, a bool that is printed unconditionally and
    /// tells whether the SDK will send the event again.
    /// </summary>
    public static void EventFailureCallback(AdjustEventFailure eventFailureData)
    {
        Debug.Log("Event tracking failed!");
        if (eventFailureData.Message != null)
        {
            Debug.Log("Message: " + eventFailureData.Message);
        }
        if (eventFailureData.Timestamp != null)
        {
            Debug.Log("Timestamp: " + eventFailureData.Timestamp);
        }
        if (eventFailureData.Adid != null)
        {
            Debug.Log("Adid: " + eventFailureData.Adid);
        }
        if (eventFailureData.EventToken != null)
        {
            Debug.Log("EventToken: " + eventFailureData.EventToken);
        }
        Debug.Log("WillRetry: " + eventFailureData.WillRetry.ToString());
        if (eventFailureData.JsonResponse != null)
        {
            Debug.Log("JsonResponse: " + eventFailureData.GetJsonResponse());
        }
    }

    /// <summary>
    /// Logs the non-null fields of a recorded session: message, timestamp, adid and the JSON
    /// response.
    /// </summary>
    public static void SessionSuccessCallback(AdjustSessionSuccess sessionSuccessData)
    {
        Debug.Log("Session tracked successfully!");
        if (sessionSuccessData.Message != null)
        {
            Debug.Log("Message: " + sessionSuccessData.Message);
        }
        if (sessionSuccessData.Timestamp != null)
        {
            Debug.Log("Timestamp: " + sessionSuccessData.Timestamp);
        }
        if (sessionSuccessData.Adid != null)
        {
            Debug.Log("Adid: " + sessionSuccessData.Adid);
        }
        if (sessionSuccessData.JsonResponse != null)
        {
            Debug.Log("JsonResponse: " + sessionSuccessData.GetJsonResponse());
        }
    }

    /// <summary>
    /// Failure counterpart for sessions; as with events, WillRetry is logged even when every other
    /// field is null.
    /// </summary>
    public static void SessionFailureCallback(AdjustSessionFailure sessionFailureData)
    {
        Debug.Log("Session tracking failed!");
        if (sessionFailureData.Message != null)
        {
            Debug.Log("Message: " + sessionFailureData.Message);
        }
        if (sessionFailureData.Timestamp != null)
        {
            Debug.Log("Timestamp: " + sessionFailureData.Timestamp);
        }
        if (sessionFailureData.Adid != null)
        {
            Debug.Log("Adid: " + sessionFailureData.Adid);
        }
        Debug.Log("WillRetry: " + sessionFailureData.WillRetry.ToString());
        if (sessionFailureData.JsonResponse != null)
        {
            Debug.Log("JsonResponse: " + sessionFailureData.GetJsonResponse());
        }
    }

    /// <summary>
    /// Private, unlike the other callbacks, and reached only through the delegate registered in
    /// init; a null URL is logged explicitly rather than skipped.
    /// </summary>
    private static void DeferredDeeplinkCallback(string deeplinkURL)
    {
        Debug.Log("Deferred deeplink reported!");
        if (deeplinkURL != null)
        {
            Debug.Log("Deeplink URL: " + deeplinkURL);
        }
        else
        {
            Debug.Log("Deeplink URL is null!");
        }
    }

    /// <summary>
    /// Logs each non-null attribution field the SDK reports when the attribution changes.
    /// </summary>
    public static void AttributionChangedCallback(AdjustAttribution attributionData)
    {
        Debug.Log("Attribution changed!");
        if (attributionData.trackerName != null)
        {
            Debug.Log("Tracker name: " + attributionData.trackerName);
        }
        if (attributionData.trackerToken != null)
        {
            Debug.Log("Tracker token: " + attributionData.trackerToken);
        }
        if (attributionData.network != null)
        {
            Debug.Log("Network: " + attributionData.network);
        }
        if (attributionData.campaign != null)
        {
            Debug.Log("Campaign: " + attributionData.campaign);
        }
        if (attributionData.adgroup != null)
        {
            Debug.Log("Adgroup: " + attributionData.adgroup);
        }
        if (attributionData.creative != null)
        {
            Debug.Log("Creative: " + attributionData.creative);
        }
        if (attributionData.clickLabel != null)
        {
            Debug.Log("Click label: " + attributionData.clickLabel);
        }
        if (attributionData.adid != null)
        {
            Debug.Log("ADID: " + attributionData.adid);
        }
    }
}
