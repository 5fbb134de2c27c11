/*
 * Tests how the game uses its outside services: local notifications, analytics, interstitial,
 * rewarded, banner and more-apps ads, the connection check and ad pacing. Each test places game
 * components into the engine host, drives frames, pauses, timed runs and level loads, and then
 * asserts on what the recorder classes captured. ServicesTest supplies Psdk(), which fetches
 * PSDKSetup.Instance and lets it settle, and Days, which turns days into milliseconds. Most tests
 * set readiness flags, network reachability or PlayerPrefs before building components, so the
 * components see those values when they start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Area730.Notifications;
using ELAN;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Base of the services tests: the PSDK setup and time helpers.</summary>
    public abstract class ServicesTest : GameTest
    {
        /// <summary>The PSDKSetup object with its ad components, as the game builds it, after the SDK reported ready.</summary>
        protected static new PSDKSetup Psdk()
        {
            PSDKSetup setup = PSDKSetup.Instance;
            // Three frames pass before the setup is handed back, so its start-up and ready
            // callbacks have run. Any ready flag a test needs must be set before this call.
            EngineHost.Frames(3);
            return setup;
        }

        /// <summary>
        /// Returns milliseconds, to match notification delays. The 24L literal makes the product
        /// long: Days(25) is 2,160,000,000, which would overflow an int.
        /// </summary>
        protected static long Days(int days)
        {
            return days * 24L * 3600L * 1000L;
        }
    }

    /// <summary>Local notifications.</summary>
    public class ServicesNotificationTests : ServicesTest
    {
        /// <summary>The lives reminder (5) comes only with a life lost; with full lives only the daily ones.</summary>
        [Theory]
        [InlineData(true, new[] { 1, 2, 3, 4, 5 })]
        [InlineData(false, new[] { 1, 2, 3, 4 })]
        public void PauseSchedulesDailyAndLivesRemindersAndResumeCancelsThem(bool lifeLost, int[] ids)
        {
            Place<NotificationCreator>("NotificationCreator");
            // One frame lets the creator start before the life is lost and before the pause.
            EngineHost.Frame();
            if (lifeLost) LivesController.DecreaseHealth();

            // Pausing the app is what schedules the reminders. ToDictionary throws on a repeated
            // id, so the test also fails if any reminder is scheduled twice.
            EngineHost.Pause(true);
            Dictionary<int, long> delays = Area730StandIn.Pending.ToDictionary(n => n.Id, n => n.Delay);
            Assert.Equal(ids, delays.Keys.OrderBy(id => id));
            // The daily reminders fall 1, 2, 4 and 5 days out. The delay of reminder 5 depends on
            // the lives timer and is tested separately.
            Assert.Equal(new[] { Days(1), Days(2), Days(4), Days(5) }, new[] { delays[1], delays[2], delays[3], delays[4] });

            // Resuming cancels every pending reminder, and the cancelled ids must equal the
            // scheduled ones.
            EngineHost.Pause(false);
            Assert.Empty(Area730StandIn.Pending);
            Assert.Equal(ids, Area730StandIn.Cancelled.OrderBy(id => id));
        }

        [Theory]
        [InlineData("30", 3600)]
        [InlineData("90", 10800)]
        public void LivesReminderIsDueWhenTheLivesAreRefilled(string interval, long seconds)
        {
            // The recovery time is read from gameData as a string of minutes. With two lives lost,
            // 30 minutes gives 2 × 30 × 60 = 3600 seconds and 90 minutes gives 10800.
            Settings.gameData["LivesRecoveryTimeMinutes"] = interval;
            BuildLivesHud();
            Place<LivesController>("LivesController");
            Place<NotificationCreator>("NotificationCreator");
            EngineHost.Frame();
            LivesController.DecreaseHealth();
            LivesController.DecreaseHealth();

            EngineHost.Pause(true);

            long delay = Area730StandIn.Pending.Single(n => n.Id == 5).Delay;
            // The lower bound allows up to two seconds of the refill timer to have run before the
            // pause.
            Assert.InRange(delay, (seconds - 2) * 1000L, seconds * 1000L);
        }

        [Fact]
        public void ASecondNotificationCreatorIsDroppedAndSchedulesNothingTwice()
        {
            Place<NotificationCreator>("NotificationCreator");
            EngineHost.Frame();
            // The first creator is expected to survive the level load. The second, placed in the
            // new level, must be removed within the next two frames.
            EngineHost.LoadLevel("select");
            Place<NotificationCreator>("NotificationCreator");
            EngineHost.Frames(2);

            Assert.Single(UnityEngine.Object.FindObjectsOfType<NotificationCreator>());
            EngineHost.Pause(true);
            // Four schedule calls in all, for the daily reminders only (no life was lost), shows
            // the dropped copy scheduled nothing.
            Assert.Equal(4, Area730StandIn.Scheduled.Count);
        }

        [Fact]
        public void RemindersReplaceTheLastRunsRemindersOnStart()
        {
            Place<Reminders>("Reminders");
            EngineHost.Frame();
            List<int> firstRun = ELANStandIn.Pending.Select(n => n.Id).ToList();

            // A run schedules 13 reminders. The first two are due 1 and 2 days out, in seconds.
            // From the fourth on, each must land on a Friday at 17:00 local time; the third is not
            // checked.
            Assert.Equal(13, firstRun.Count);
            Assert.Equal(new long[] { 86400, 172800 }, ELANStandIn.Pending.Take(2).Select(n => n.DelaySeconds));
            foreach (ELANStandIn.Notification friday in ELANStandIn.Pending.Skip(3))
            {
                // Only weekday and hour are compared, so the time that passes between scheduling
                // and this line, plus the added second, cannot change the result.
                DateTime at = DateTime.Now.AddSeconds(friday.DelaySeconds + 1);
                Assert.Equal(DayOfWeek.Friday, at.DayOfWeek);
                Assert.Equal(17, at.Hour);
            }

            // After a level load a fresh Reminders must cancel the previous run's 13 ids in their
            // original order and then schedule a new set of 13.
            EngineHost.LoadLevel("menu");
            Place<Reminders>("Reminders");
            EngineHost.Frame();
            Assert.Equal(firstRun, ELANStandIn.Cancelled);
            Assert.Equal(13, ELANStandIn.Pending.Count);
        }

        private static void BuildLivesHud()
        {
            // Make with a null parent builds the Canvas/LivesHud path at the root. The HUD gets a
            // RectTransform, with Text and Button children at the paths the lives code uses.
            Transform hud = Make(null, "Canvas/LivesHud").gameObject.AddComponent<RectTransform>();
            Ui<Text>(hud, "Button/TimeLeft");
            Ui<Text>(hud, "Button/LivesLeft");
            Ui<Button>(hud, "Button/ButtonPlus");
            Make(hud, "Button/Button");
        }
    }

    /// <summary>Analytics through FlurryStats.</summary>
    public class ServicesAnalyticsTests : ServicesTest
    {
        [Fact]
        public void MoreAppsClickOnTheMapReachesTheAnalyticsService()
        {
            // The more-apps location must be ready before Psdk() so the map can show the shelf.
            PsdkStandIn.MoreAppsReady = true;
            Psdk();
            EngineHost.LoadLevel("select");
            MainMenuUI menu = Place<MainMenuUI>("MainMenuUI");

            menu.ShowMoreApps();
            EngineHost.Frames(3);

            // Exactly one analytics event is expected: Map_Clicks, with General_Clicks set to
            // More_Apps. The shelf must also be shown once, at the "moreApps" location.
            PsdkStandIn.AnalyticsEvent click = Assert.Single(PsdkStandIn.AnalyticsEvents);
            Assert.Equal("Map_Clicks", click.Name);
            Assert.Equal("More_Apps", click.Parameters["General_Clicks"]);
            Assert.Equal(new[] { "moreApps" }, PsdkStandIn.ShownLocations);
        }

        [Fact]
        public void TimedEventsAreStartedAndEndedAtTheService()
        {
            FlurryStats.Instance.LogEvent("Map_Duration", true);
            FlurryStats.Instance.EndTimedEvent("Map_Duration");

            // Passing true starts a timed event. The recorder prints events as "name {parameters}"
            // followed by "timed" for a start, or prefixed with "end" for an end.
            Assert.Equal(new[] { "Map_Duration {} timed", "end Map_Duration {}" }, PsdkStandIn.AnalyticsEvents.Select(e => e.ToString()));
        }
    }

    /// <summary>Interstitials, rewarded ads, banners, more apps and the connection check.</summary>
    public class ServicesAdsTests : ServicesTest
    {
        [Fact]
        public void NewSessionShowsTheSessionStartAdAndHandlesItsClose()
        {
            PsdkStandIn.InterstitialReady = true;
            PSDKAdMob adMob = Psdk().PSDKAdmob;
            int closed = 0;
            // OnClosedInterstitial is static, so the counter sees closes from any instance.
            PSDKAdMob.OnClosedInterstitial += () => closed++;

            // Staying in the background for 300 seconds, in 1-second steps, and then resuming
            // makes the game treat the return as a new session.
            EngineHost.Pause(true);
            EngineHost.RunFor(300f, 1f);
            EngineHost.Pause(false);
            // About a second after resuming, the sessionStart ad is visible and not yet closed.
            // The next two frames close it, and the close must be handled exactly once and logged
            // as Interstitials_views_psdk.
            EngineHost.RunFor(1.05f);
            Assert.Equal(new[] { "sessionStart" }, PsdkStandIn.ShownLocations);
            Assert.True(adMob.isVisible);
            Assert.Equal(0, closed);
            EngineHost.Frames(2);

            Assert.False(adMob.isVisible);
            Assert.Equal(1, closed);
            Assert.Contains(PsdkStandIn.AnalyticsEvents, e => e.Name == "Interstitials_views_psdk");
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 1)]
        public void NoSessionStartAdWhenNoneIsReadyOrAdsAreRemoved(bool ready, int adsRemoved)
        {
            PsdkStandIn.InterstitialReady = ready;
            PlayerPrefs.SetInt("adsRemoved", adsRemoved);
            Psdk();

            // The session is ended directly. Neither with no ad ready nor with adsRemoved set to 1
            // may anything be shown, and no error may be logged.
            PsdkStandIn.EndSession();
            EngineHost.RunFor(2f);

            Assert.Empty(PsdkStandIn.ShownLocations);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TransitionAdCloseIsHandledWhetherOrNotAnAdShows(bool ready)
        {
            PsdkStandIn.InterstitialReady = ready;
            Psdk();
            int closed = 0;
            PSDKAdMob.OnClosedInterstitial += () => closed++;

            AdService.Instance().ShowInterstitial("interstitial");
            // Sound is muted while an ad shows. With nothing to show, the volume stays at 1, yet
            // the close event still fires exactly once.
            Assert.Equal(ready ? 0f : 1f, AudioListener.volume);
            EngineHost.Frames(3);

            Assert.Equal(1, closed);
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(ready ? 1 : 0, PsdkStandIn.ShownLocations.Count);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RewardedAdReportsItsLocationAndRewardOnClose(bool rewards)
        {
            PsdkStandIn.RewardedAdReady = true;
            PsdkStandIn.RewardedAdRewards = rewards;
            PSDKSetup setup = Psdk();
            List<string> closes = new List<string>();
            // AdDidClose passes the location and the reward flag. The bool prints as True or
            // False, so the expected entry is "Spin True" or "Spin False".
            PSDKRewardedAds.AdDidClose += (location, reward) => closes.Add(location + " " + reward);

            setup.RewardedAds.Show("Spin");
            EngineHost.Frames(3);

            Assert.Equal(new[] { "Spin " + rewards }, closes);
        }

        [Fact]
        public void NoRewardedAdReadyShowsNothingAndReportsNoClose()
        {
            PSDKSetup setup = Psdk();
            bool closed = false;
            PSDKRewardedAds.AdDidClose += (location, reward) => closed = true;

            // No rewarded ad was marked ready, so Show must neither present an ad nor raise a
            // close.
            Assert.False(setup.RewardedAds.IsAdReady());
            setup.RewardedAds.Show("Spin");
            EngineHost.Frames(3);

            Assert.False(closed);
            Assert.Equal(0, PsdkStandIn.RewardedAdsShown);
        }

        [Theory]
        [InlineData(true, 0, true)]
        [InlineData(true, 1, false)]
        [InlineData(false, 0, false)]
        public void BannerShowsWhenActiveAndAdsAreNotRemoved(bool ready, int adsRemoved, bool visible)
        {
            PsdkStandIn.BannersReady = ready;
            PlayerPrefs.SetInt("adsRemoved", adsRemoved);
            PSDKSetup setup = Psdk();

            setup.PSDKBanners.Show();
            EngineHost.Frames(2);

            // The banner shows only when one is ready and ads are not removed. The reported height
            // is then 50, and 0 in every other row.
            Assert.Equal(visible, Settings.bannersAreVisible);
            Assert.Equal(visible ? 50f : 0f, Settings.bannersHeight);
        }

        [Fact]
        public void MapMoreAppsButtonWaitsForTheShelfToLoad()
        {
            PSDKSetup setup = Psdk();
            // MainMenuUI finds this button by its name. Until the more-apps shelf is ready, the
            // button stays disabled and its first child, the icon, stays hidden.
            GameObject button = new GameObject("more-apps-btn");
            button.AddComponent<Button>();
            new GameObject("icon").transform.SetParent(button.transform);
            Place<MainMenuUI>("MainMenuUI");
            Assert.False(button.GetComponent<Button>().enabled);
            Assert.False(button.transform.GetChild(0).gameObject.activeSelf);

            PsdkStandIn.MoreAppsReady = true;
            // Two frames after the shelf is ready, the button is enabled, the icon is shown, and
            // the "moreApps" location reports ready.
            EngineHost.Frames(2);

            Assert.True(button.GetComponent<Button>().enabled);
            Assert.True(button.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(setup.PSDKMoreApps.IsLocationReady("moreApps"));
        }

        [Fact]
        public void ConnectionCheckFollowsTheNetworkEveryFiveSeconds()
        {
            EngineHost.NetworkReachable = true;
            Place<CheckInternet>("SceneControl");
            EngineHost.Frames(2);
            Assert.True(Settings.connectedToInternet);

            EngineHost.NetworkReachable = false;
            // The network is checked every five seconds: the flag is still true 4.5 seconds after
            // the drop and false by 5.5 seconds.
            EngineHost.RunFor(4.5f);
            Assert.True(Settings.connectedToInternet);
            EngineHost.RunFor(1f);
            Assert.False(Settings.connectedToInternet);
        }
    }

    /// <summary>The in-game video panel and interstitial pacing.</summary>
    public class ServicesPacingTests : ServicesTest
    {
        [Fact]
        public void ChoosingALevelInTheMenuShowsAnAdThenLoadsTheLevel()
        {
            EngineHost.NetworkReachable = true;
            PsdkStandIn.InterstitialReady = true;
            Registry.currentLevel = 2;
            GameObject menuObject = new GameObject("MenuScene");
            menuObject.AddComponent<AudioSource>();
            menuObject.AddComponent<CheckInternet>();
            MenuScene menu = menuObject.AddComponent<MenuScene>();
            // With currentLevel 2 the test fills entry 1 of scenes and expects "level02" to be the
            // level that loads. The two seconds before the action let the menu and connection
            // check start.
            menu.scenes[1] = "level02";
            EngineHost.RunFor(2f);

            menu.SetAction("level");
            // Within four seconds of choosing the level, the interstitial is shown and then the
            // level is loaded, each exactly once.
            EngineHost.RunFor(4f);

            Assert.Equal(new[] { "interstitial" }, PsdkStandIn.ShownLocations);
            Assert.Equal(new[] { "level02" }, EngineHost.LoadedLevels);
        }

        [Theory]
        [InlineData(false, true, 2, false, false)]
        [InlineData(true, false, 2, false, false)]
        [InlineData(true, true, 1, false, false)]
        [InlineData(true, true, 1, true, true)]
        [InlineData(true, true, 2, false, true)]
        public void AdsNeedConnectionLoadedAdAndLevel(bool online, bool ready, int level, bool miniGame, bool show)
        {
            EngineHost.NetworkReachable = online;
            PsdkStandIn.InterstitialReady = ready;
            Registry.currentLevel = level;
            Settings.miniGameIsOn = miniGame;
            Place<CheckInternet>("SceneControl");
            Psdk();

            Assert.Equal(show, AdService.Instance().ShouldShowAds("interstitial"));
        }

        [Fact]
        public void NoSecondAdWithinTimeBetweenAds()
        {
            EngineHost.NetworkReachable = true;
            PsdkStandIn.InterstitialReady = true;
            Registry.currentLevel = 3;
            Place<CheckInternet>("SceneControl");
            Psdk();

            Assert.True(AdService.Instance().ShouldShowAds("interstitial"));
            AdService.Instance().ShowInterstitial("interstitial");
            EngineHost.RunFor(2f);
            // Right after one interstitial, the next is refused for the time between ads; two
            // seconds is still inside that window.
            Assert.False(AdService.Instance().ShouldShowAds("interstitial"));
        }

        [Fact]
        public void VideoPanelStartsMinimizedGivesItsRewardedVideoBonusAndOpensOnMinimizePress()
        {
            EngineHost.NetworkReachable = true;
            PsdkStandIn.RewardedAdReady = true;
            Psdk();
            Place<CheckInternet>("SceneControl");
            GameObject panel = new GameObject("Video Button");
            // The panel starts at (5, 70). After a second it is minimized to y = -38; pressing
            // minimize brings it back to y = 70 with x unchanged. Positions are compared to three
            // decimal places.
            panel.transform.localPosition = new Vector3(5f, 70f, 0f);
            VCButtonBase video = Place<VCButtonBase>("VideoB");
            VCButtonBase minimize = Place<VCButtonBase>("MinimizeVideoB");
            Place<VideoUI>("VideoUI");
            EngineHost.RunFor(1f);
            Assert.Equal(-38f, panel.transform.localPosition.y, 3);
            Assert.True(panel.activeSelf);

            video.Tap();
            // Four frames let the rewarded video open, close and grant the bonus, which sets
            // inGameVideoIsWatched.
            EngineHost.Frames(4);
            Assert.True(Settings.inGameVideoIsWatched);

            minimize.Tap();
            EngineHost.RunFor(1f);
            Assert.Equal(70f, panel.transform.localPosition.y, 3);
            Assert.Equal(5f, panel.transform.localPosition.x, 3);
        }

        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 1)]
        public void VideoButtonIsHiddenOfflineOrWhenDisabled(bool online, int disabled)
        {
            EngineHost.NetworkReachable = online;
            PlayerPrefs.SetInt("disableInGameVideoButton", disabled);
            Place<CheckInternet>("SceneControl");
            GameObject panel = new GameObject("Video Button");
            Place<VideoUI>("VideoUI");

            EngineHost.Frames(3);

            // Each row hides the panel for one reason alone: either the network is unreachable, or
            // disableInGameVideoButton is 1 while online.
            Assert.False(panel.activeSelf);
        }
    }
}
