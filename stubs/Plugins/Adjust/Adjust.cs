// Stand-in for the Adjust SDK (analytics): Adjust, AdjustConfig, AdjustEvent and the callback data. Plain: no
// network; it records the config and every tracked event and answers through the delegates it was handed.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose,
        Info
    }

    public class Adjust : MonoBehaviour
    {
        /// <summary>
        /// The config given to start (null before).
        /// </summary>
        public static AdjustConfig Config { get; private set; }

        /// <summary>
        /// Every event given to trackEvent, in order.
        /// </summary>
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        /// <summary>
        /// Records the config and answers at once: session success, then attribution changed (nothing attributed).
        /// </summary>
        public static void start(AdjustConfig adjustConfig)
        {
            Config = adjustConfig;
            if (adjustConfig.LogDelegate != null)
            {
                adjustConfig.LogDelegate("Adjust started (" + adjustConfig.Environment + ")");
            }
            if (adjustConfig.SessionSuccessDelegate != null)
            {
                adjustConfig.SessionSuccessDelegate(new AdjustSessionSuccess { Message = "Session tracked", Timestamp = Now() });
            }
            if (adjustConfig.AttributionChangedDelegate != null)
            {
                adjustConfig.AttributionChangedDelegate(new AdjustAttribution());
            }
        }

        /// <summary>
        /// Records the event; once started, answers with event success carrying its token.
        /// </summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            TrackedEvents.Add(adjustEvent);
            if (Config == null)
            {
                return;
            }
            if (Config.LogDelegate != null)
            {
                Config.LogDelegate("Adjust event tracked: " + adjustEvent.EventToken);
            }
            if (Config.EventSuccessDelegate != null)
            {
                Config.EventSuccessDelegate(new AdjustEventSuccess
                {
                    Message = "Event tracked",
                    Timestamp = Now(),
                    EventToken = adjustEvent.EventToken
                });
            }
        }

        private static string Now()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }
    }

    /// <summary>
    /// Keeps what start and trackEvent read; the settings and the failure/deeplink delegates they never use are
    /// taken and dropped (this stand-in never fails).
    /// </summary>
    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; private set; }
        public AdjustEnvironment Environment { get; private set; }
        public AdjustLogLevel LogLevel { get; private set; }
        public Action<string> LogDelegate { get; private set; }
        public Action<AdjustEventSuccess> EventSuccessDelegate { get; private set; }
        public Action<AdjustSessionSuccess> SessionSuccessDelegate { get; private set; }
        public Action<AdjustAttribution> AttributionChangedDelegate { get; private set; }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            // The level is stored, but nothing here reads it, so no log message is filtered. In
            // the Adjust SDK, the log level decides which messages are logged.
            LogLevel = logLevel;
        }

        public void setLogDelegate(Action<string> logDelegate)
        {
            LogDelegate = logDelegate;
        }

        public void setSendInBackground(bool sendInBackground)
        {
        }

        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink)
        {
        }

        public void setEventSuccessDelegate(Action<AdjustEventSuccess> eventSuccessDelegate, string sceneName)
        {
            EventSuccessDelegate = eventSuccessDelegate;
        }

        public void setEventFailureDelegate(Action<AdjustEventFailure> eventFailureDelegate, string sceneName)
        {
        }

        public void setSessionSuccessDelegate(Action<AdjustSessionSuccess> sessionSuccessDelegate, string sceneName)
        {
            SessionSuccessDelegate = sessionSuccessDelegate;
        }

        public void setSessionFailureDelegate(Action<AdjustSessionFailure> sessionFailureDelegate, string sceneName)
        {
        }

        public void setDeferredDeeplinkDelegate(Action<string> deferredDeeplinkDelegate, string sceneName)
        {
        }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName)
        {
            AttributionChangedDelegate = attributionChangedDelegate;
        }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        public string EventToken { get; private set; }
        public double? Revenue { get; private set; }
        public string Currency { get; private set; }
        public string TransactionId { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            Revenue = amount;
            Currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            TransactionId = transactionId;
        }
    }

    /// <summary>
    /// What every session and event callback carries.
    /// </summary>
    public class AdjustResponse
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public string GetJsonResponse()
        {
            return JsonMapper.ToJson(JsonResponse);
        }
    }

    public class AdjustEventSuccess : AdjustResponse
    {
        public string EventToken { get; set; }
    }

    public class AdjustEventFailure : AdjustResponse
    {
        public string EventToken { get; set; }
        public bool WillRetry { get; set; }
    }

    public class AdjustSessionSuccess : AdjustResponse
    {
    }

    public class AdjustSessionFailure : AdjustResponse
    {
        public bool WillRetry { get; set; }
    }

    public class AdjustAttribution
    {
        public string trackerToken { get; set; }
        public string trackerName { get; set; }
        public string network { get; set; }
        public string campaign { get; set; }
        public string adgroup { get; set; }
        public string creative { get; set; }
        public string clickLabel { get; set; }
        public string adid { get; set; }
    }
}
