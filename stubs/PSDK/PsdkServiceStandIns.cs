// Stand-in for the TabTale PSDK plug-in (TabTale.Plugins.PSDK): the services PSDKMgr hands out (life cycle, banners,
// rewarded ads, locations, game level data, analytics). They answer from PsdkStandIn's settings and keep their
// records there; no ad network, server or analytics back-end is contacted. Not TabTale's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    internal class AppLifeCycleStandIn : IPsdkAppLifeCycleManager
    {
        public void SetConfigParams(int first, int second, int third)
        {
        }
    }

    internal class BannersStandIn : IPsdkBanners
    {
        public bool IsActive()
        {
            return PsdkStandIn.BannersReady;
        }

        /// <summary>Ready: onBannerShownEvent follows on a later frame. Not ready: onBannerFailedEvent follows on a
        /// later frame.</summary>
        public void Show()
        {
            if (PsdkStandIn.BannersReady)
            {
                Debug.Log("[PSDK stand-in] banner shown");
                PsdkStandIn.Later(delegate { PsdkEventSystem.Instance.RaiseBannerShown(); });
            }
            else
            {
                Debug.Log("[PSDK stand-in] banner not ready");
                PsdkStandIn.Later(delegate { PsdkEventSystem.Instance.RaiseBannerFailed(); });
            }
        }

        public void Hide()
        {
        }

        public float GetAdHeight()
        {
            return PsdkStandIn.BannersReady ? 50f : 0f;
        }
    }

    internal class RewardedAdsStandIn : IPsdkRewardedAds
    {
        public bool IsAdReady()
        {
            return PsdkStandIn.RewardedAdReady;
        }

        public bool IsAdPlaying()
        {
            return PsdkStandIn.RewardedAdPlaying;
        }

        /// <summary>Ready: raises onRewardedAdWillShowEvent, then on a later frame the ad closes with
        /// shouldReward = PsdkStandIn.RewardedAdRewards (true by default). Not ready or playing: false.</summary>
        public bool ShowAd()
        {
            if (!PsdkStandIn.RewardedAdReady || PsdkStandIn.RewardedAdPlaying)
            {
                Debug.Log("[PSDK stand-in] rewarded ad not shown");
                return false;
            }
            PsdkStandIn.RewardedAdPlaying = true;
            PsdkStandIn.RewardedAdsShown++;
            Debug.Log("[PSDK stand-in] rewarded ad shown");
            PsdkEventSystem.Instance.RaiseRewardedAdWillShow();
            PsdkStandIn.Later(delegate
            {
                PsdkStandIn.RewardedAdPlaying = false;
                bool reward = PsdkStandIn.RewardedAdRewards;
                Debug.Log("[PSDK stand-in] rewarded ad closed, shouldReward " + reward);
                PsdkEventSystem.Instance.RaiseRewardedAdClosed(reward);
            });
            return true;
        }
    }

    internal class LocationsStandIn : IPsdkLocationManagerService
    {
        /// <summary>Ready: answers a non-zero id, raises onShownEvent on the next frame and onClosedEvent on the
        /// frame after. Not ready: 0.</summary>
        public long Show(string location)
        {
            if (!IsLocationReady(location))
            {
                Debug.Log("[PSDK stand-in] location " + location + " not ready");
                return 0L;
            }
            long id = PsdkStandIn.NextShowId();
            PsdkStandIn.ShownLocations.Add(location);
            Debug.Log("[PSDK stand-in] location " + location + " shown");
            PsdkStandIn.Later(delegate
            {
                PsdkEventSystem.Instance.RaiseShown(location, id);
                PsdkStandIn.Later(delegate { PsdkEventSystem.Instance.RaiseClosed(location, id); });
            });
            return id;
        }

        public long Show(PsdkLocation location)
        {
            return Show(PsdkStandIn.LocationName(location));
        }

        public bool IsLocationReady(string location)
        {
            return PsdkStandIn.IsMoreAppsName(location) ? PsdkStandIn.MoreAppsReady : PsdkStandIn.InterstitialReady;
        }

        public bool IsLocationReady(PsdkLocation location)
        {
            return IsLocationReady(PsdkStandIn.LocationName(location));
        }
    }

    internal class GameLevelDataStandIn : IPsdkGameLevelData
    {
        /// <summary>"Info": the JSON object in PsdkStandIn.GameDataFile; no file, another key or unreadable data:
        /// an empty dictionary.</summary>
        public IDictionary<string, object> GetData(string key)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            string file = PsdkStandIn.GameDataFile;
            if (key != "Info" || string.IsNullOrEmpty(file))
            {
                return data;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        Debug.LogError("[PSDK stand-in] game level data in " + file + " is not a JSON object");
                        return data;
                    }
                    data = (Dictionary<string, object>)ToObject(doc.RootElement);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[PSDK stand-in] cannot read game level data " + file + ": " + e.Message);
                return new Dictionary<string, object>();
            }
            return data;
        }

        private static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = ToObject(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }

    internal class AnalyticsStandIn : IPsdkAnalytics
    {
        public void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
        {
            Record(eventName, parameters, timed, false);
        }

        public void EndLogEvent(string eventName, Dictionary<string, string> parameters)
        {
            Record(eventName, parameters, false, true);
        }

        private static void Record(string eventName, Dictionary<string, string> parameters, bool timed, bool ended)
        {
            PsdkStandIn.AnalyticsEvent e = new PsdkStandIn.AnalyticsEvent();
            e.Name = eventName;
            e.Parameters = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
            e.Timed = timed;
            e.Ended = ended;
            PsdkStandIn.AnalyticsEvents.Add(e);
            Debug.Log("[PSDK stand-in] analytics " + e);
        }
    }
}
