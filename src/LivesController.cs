/*
 * Keeps a static count of lives that refills one at a time on a timer, and drives the lives HUD.
 * The count and the start of the current recovery interval are saved to PlayerPrefs under
 * "LivesCount" and "LivesTimer". DecreaseHealth, IncreaseHealth and SetFullHealth change the count
 * and save it. Start finds the HUD, loads the interval, maximum and price from Settings, reloads
 * the saved state and applies the clock penalty. Update then refreshes the labels and grants a
 * life whenever a full interval has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LivesController : MonoBehaviour {
	static int m_MaxHealth = 5;
	static int m_DiamondPrice = 50;
	/// <summary>
	/// Length of one recovery interval. It is TimeSpan.Zero until InitPlistValues runs, so until
	/// then CanRecover is true for any interval start in the past.
	/// </summary>
	static TimeSpan m_LifeRecoveryTime;
	/// <summary>
	/// Start of the current recovery interval. A life is due once more than m_LifeRecoveryTime has
	/// passed since this moment.
	/// </summary>
	static DateTime m_TimeCounter;
	static int m_Health = 5;
	static TimeSpan m_CurrentDiff;
	DateTime m_TimeCheker;

	Text m_TimeLabel;
	Text m_LivesLabel;

	GameObject m_Canvas;
	static GameObject m_HudIcon;
	GameObject m_AddHealthButton;
	GameObject m_HealthButton;

	Vector3 m_OffScreenPosition = new Vector3(50, 200, 0);
	Vector3 m_OnScreenPosition = new Vector3(50, -50, 0);
	/// <summary>
	/// Chooses whether UpdatePosition moves the HUD toward m_OnScreenPosition or
	/// m_OffScreenPosition. SlowShow sets it.
	/// </summary>
	static bool m_OnScreen = true;

	public static bool HasHealth()
	{
		// A stored "allUnlocked" value of 1 counts as having lives whatever the count is, so
		// UpdateActiveButton keeps the plus button hidden.
		if(PlayerPrefs.GetInt("allUnlocked", 0) == 1){
			return true;
		}

		return m_Health > 0;
	}
	public static int GetMaxHealthCount()
	{
		return m_MaxHealth;
	}
	public static int GetHealthCount()
	{
		// Clamps into 0..m_MaxHealth in place as well as returning, so an out-of-range count
		// loaded from PlayerPrefs is corrected on the first read.
		m_Health = Mathf.Clamp(m_Health, 0, m_MaxHealth);
		return m_Health;
	}
	public static void DecreaseHealth(int punishmentInSec = 0)
	{
		DateTime timeToSet = DateTime.Now;
		// A positive punishment moves the interval start into the future, which delays the next
		// recovered life by that many seconds.
		if(punishmentInSec > 0){
			timeToSet = timeToSet.AddSeconds(punishmentInSec);
		}
		// Losing a life from full health starts a new interval. Below full, the running interval
		// is kept and only saved again, so earlier losses still recover on their original
		// schedule.
		if(m_Health == m_MaxHealth){
			m_TimeCounter = timeToSet;
			SetTimerData("LivesTimer", timeToSet);
		} else {
			SetTimerData("LivesTimer", m_TimeCounter);
		}

		// Clamping after the decrement keeps the count at 0 when a life is taken with none left.
		--m_Health;
		m_Health = Mathf.Clamp(m_Health, 0, m_MaxHealth);

		SetCurrentHealth(m_Health);
	}
	public static void IncreaseHealth()
	{
		++m_Health;
		SetCurrentHealth(m_Health);
		
		m_Health = Mathf.Clamp(m_Health, 0, m_MaxHealth);
		if(m_Health == m_MaxHealth){
			m_TimeCounter = DateTime.Now;
			SetTimerData("LivesTimer", m_TimeCounter);
		}
	}
	public static void SetFullHealth()
	{
		// Reset counter
		m_Health = m_MaxHealth;
		SetCurrentHealth(m_Health);
		m_TimeCounter = System.DateTime.Now;
		SetTimerData("LivesTimer", m_TimeCounter);
	}
	public static int GetFullHealthPrice()
	{
		return m_DiamondPrice;
	}
	public static string GetTimeLeft()
	{
		// Example: with a 30 minute interval and 12:15 elapsed since m_TimeCounter, diff is 17:45
		// and the text is "17:45".
		m_CurrentDiff = System.DateTime.Now.Subtract(m_TimeCounter);
		TimeSpan diff = m_LifeRecoveryTime.Subtract(m_CurrentDiff);

		// Past the deadline the parts come out negative.
		return (int)diff.TotalMinutes+":"+diff.Seconds.ToString("00");
	}
	public static string GetTimeLeftClamped()
	{
		m_CurrentDiff = System.DateTime.Now.Subtract(m_TimeCounter);
		TimeSpan diff = m_LifeRecoveryTime.Subtract(m_CurrentDiff);

		// Clamped to zero so the text reads "0:00" instead of negative parts once a life is due
		// but not yet granted.
		if(diff < TimeSpan.Zero){
			diff = new TimeSpan(0, 0, 0);
		}
		
		return (int)diff.TotalMinutes+":"+diff.Seconds.ToString("00");
	}
	public static int GetTimeLeftClampedInt()
	{
		m_CurrentDiff = System.DateTime.Now.Subtract(m_TimeCounter);
		TimeSpan diff = m_LifeRecoveryTime.Subtract(m_CurrentDiff);
		
		if(diff < TimeSpan.Zero){
			diff = new TimeSpan(0, 0, 0);
		}
		
		return (int)diff.TotalSeconds;
	}
	/// <summary>
	/// Only stores the flag. UpdatePosition then moves the HUD a little each frame.
	/// </summary>
	public static void SlowShow(bool value){
		m_OnScreen = value;
	}
	public static void Celebrate(){
		GameObject canvas = GameObject.Find("LivesHud");
		if(canvas != null){
			// Shows the HUD's particle effect if "LivesHud" exists. The audio plays either way.
			canvas.transform.Find("Button/ParticlesExplosion").gameObject.SetActive(true);
		}
		Sounds._Instance.PlayHappydAudio();
	}
	public static void PurchasedGame(){
		if(m_HudIcon != null){
			m_HudIcon.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Performs the same two PlayerPrefs reads as Start, without any HUD work.
	/// </summary>
	public static void InitFromGame(){
		m_Health = GetCurrentHealth();
		m_TimeCounter = GetTimerData("LivesTimer");
	}

	void Start () {
		// FindUIButtons runs first because PurchasedGame and the GUI updates use m_HudIcon and the
		// labels. InitPlistValues must come before the reads of m_MaxHealth and the interval
		// below.
		FindUIButtons();
		InitPlistValues();

		if(PlayerPrefs.GetInt("allUnlocked", 0) == 1){
			PurchasedGame();
		}

		m_Health = GetCurrentHealth();
		m_TimeCounter = GetTimerData("LivesTimer");
		UpdateGUITimer(m_Health == m_MaxHealth);
		UpdateGUILives();
		// Runs last so that the penalty acts on the freshly loaded count and timer.
		CheckForPenalty();
	}

	public static void RecoverProcess(){
		// Catches up several lives in one call. Example: 30 minute interval, 3 of 5 lives,
		// interval start 70 minutes ago. The first pass gives 4 and moves the start 30 minutes on,
		// leaving 40 elapsed. The second pass gives 5, IncreaseHealth resets the start to now, and
		// the loop ends.
		while(CanRecover() && m_Health < m_MaxHealth){
			IncreaseHealth();
			if(m_Health < m_MaxHealth){
				m_TimeCounter = m_TimeCounter.Add(m_LifeRecoveryTime);
				SetTimerData("LivesTimer", m_TimeCounter);
			}
		}
	}
	
	void Update () {
		UpdateGUITimer(m_Health == m_MaxHealth);
		UpdateGUILives();
		UpdateActiveButton();
		UpdatePosition();
		// Unlike RecoverProcess, this grants at most one life per frame and adds the celebration.
		// Because the start moves by only one interval, further due lives follow on later frames.
		if(CanRecover() && m_Health < m_MaxHealth){
			Celebrate();
			IncreaseHealth();
			if(m_Health < m_MaxHealth){
				m_TimeCounter = m_TimeCounter.Add(m_LifeRecoveryTime);
				SetTimerData("LivesTimer", m_TimeCounter);
			}
		}
	}

	void FindUIButtons(){
		m_Canvas = GameObject.Find("Canvas");
		// UpdatePosition, PurchasedGame and the label updates all depend on these lookups. A
		// missing "Canvas" or "LivesHud" makes this line throw.
		m_HudIcon = m_Canvas.transform.Find("LivesHud").gameObject;
		m_TimeLabel = m_HudIcon.transform.Find("Button/TimeLeft").GetComponent<Text>();
		m_LivesLabel = m_HudIcon.transform.Find("Button/LivesLeft").GetComponent<Text>();
		m_AddHealthButton = m_HudIcon.transform.Find("Button/ButtonPlus").gameObject;

		m_HealthButton = m_HudIcon.transform.Find("Button/Button").gameObject;
		
		Button button = m_HudIcon.transform.Find("Button/ButtonPlus").GetComponent<Button>();
		// Listeners are cleared first so a second Start does not attach the handler twice. The
		// plus button opens the lives dialog only when no life is left.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate {
			if(!HasHealth()){
				LivesDialog.Show(true);
			}
		});
	}

	void InitPlistValues(){
		// Values go through int.Parse, so non-numeric settings throw. "30", "5" and "50" are
		// passed as the default values.
		int timeNum = int.Parse(Settings.getGameData ("LivesRecoveryTimeMinutes", "30"));
		m_LifeRecoveryTime = new TimeSpan(0, timeNum , 0);
		m_MaxHealth = int.Parse(Settings.getGameData ("LivesMaximumAmount", "5"));
		m_DiamondPrice = int.Parse(Settings.getGameData ("LivesRecoveryPriceDiamonds", "50"));
	}

	public static int GetTimeLeftToFullHealth()
	{
		int timeLeft = GetTimeLeftClampedInt();
		// Each life still missing after the current one adds a full interval. With 5 max, 2 lives
		// and 30 minutes this is 2 × 1800 = 3600 seconds plus the current remainder.
		int livesToRestore = (m_MaxHealth - m_Health - 1) * (int)m_LifeRecoveryTime.TotalSeconds;

		return timeLeft + livesToRestore;
	}

	static bool CanRecover()
	{
		m_CurrentDiff = System.DateTime.Now.Subtract(m_TimeCounter);
		// The comparison is strict: at exactly one interval, no life is due yet.
		return m_CurrentDiff > m_LifeRecoveryTime;
	}

	void CheckForPenalty()
	{
		m_TimeCheker = GetTimerData("LivesPenalty");
		// A saved stamp more than 5 seconds ahead of now means the clock reads earlier than when
		// the stamp was written. That costs two lives and pushes the interval start two intervals
		// later.
		if(m_TimeCheker.Subtract(System.DateTime.Now) > new TimeSpan(0, 0, 5)){
			DecreaseHealth();
			DecreaseHealth();
			m_TimeCounter = m_TimeCounter.Add(m_LifeRecoveryTime);
			m_TimeCounter = m_TimeCounter.Add(m_LifeRecoveryTime);
			SetTimerData("LivesTimer", m_TimeCounter);
		}
		// The stamp is rewritten on every Start, so each check compares against the previous
		// Start.
		SetTimerData("LivesPenalty", System.DateTime.Now);
	}

	void UpdateGUITimer(bool full = false)
	{
		// At full health no life is being recovered, so the label shows "FULL" instead of a
		// countdown.
		if(full){
			m_TimeLabel.text = "FULL";
			return;
		}
		m_TimeLabel.text = GetTimeLeft();
	}
	void UpdatePosition()
	{
		RectTransform rt = m_HudIcon.GetComponent<RectTransform>();
		if(m_OnScreen){
			// Moves at 300 units per second toward an anchored y of -50 on screen or 200 off
			// screen.
			rt.anchoredPosition3D = Vector3.MoveTowards(rt.anchoredPosition3D, m_OnScreenPosition, Time.deltaTime * 300);
		} else {
			rt.anchoredPosition3D = Vector3.MoveTowards(rt.anchoredPosition3D, m_OffScreenPosition, Time.deltaTime * 300);
		}
	}
	void UpdateGUILives()
	{
		m_LivesLabel.text = GetHealthCount().ToString();
	}
	void UpdateActiveButton()
	{
		// The plus button shows only when out of lives, and the lives button only otherwise.
		// SetActive is called only when the state changes.
		if(m_AddHealthButton.activeSelf != (!HasHealth())){
			m_AddHealthButton.SetActive(!HasHealth());
		}
		if(m_HealthButton.activeSelf != HasHealth()){
			m_HealthButton.SetActive(HasHealth());
		}
	}

	public static DateTime GetTimerData(string key)
	{
		// A missing key yields the current time, so an unsaved timer counts as starting now.
		DateTime val = System.DateTime.Now;
		string valStr = string.Empty;

		if(PlayerPrefs.HasKey(key)){
			valStr = PlayerPrefs.GetString(key);
			// Parses the "M/d/yyyy h:mm:ss tt" text that SetTimerData writes by splitting on '/',
			// ' ' and ':'. A string in another shape can throw.
			string[] valComponents = valStr.Split(new char[]{'/'});
			int month = int.Parse(valComponents[0]);
			int day = int.Parse(valComponents[1]);
			valComponents = valComponents[2].Split(new char[]{' '});
			int year = int.Parse(valComponents[0]);
			String tt = string.Empty;
			if(valComponents.Length > 2){
				tt = valComponents[2];
			}
			valComponents = valComponents[1].Split(new char[]{':'});
			int hour = int.Parse(valComponents[0]);
			int min = int.Parse(valComponents[1]);
			int sec = int.Parse(valComponents[2]);

			// Converts 12-hour to 24-hour time: 1:05:09 PM becomes hour 13, 12 PM stays 12, and 12
			// AM becomes 0.
			if(tt == "PM"){
				if(hour != 12){
					hour = tt == "PM" ? hour + 12 : hour;
				}
			}
			if(tt == "AM" && hour == 12){
				hour = 0;
			}

			val = new DateTime(year, month, day, hour, min, sec);		
			Debug.Log(key + " "+val);
		}

		return val;
	
	}
	public static void SetTimerData(string key, DateTime time)
	{
		if(time.ToString("tt", System.Globalization.CultureInfo.InvariantCulture) == "PM"){
			time.AddHours(12);
		}
		// Written in the month/day/year form that GetTimerData parses, whatever the device's culture.
		PlayerPrefs.SetString(key, time.ToString("M/d/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture));
	}

	private static int GetCurrentHealth()
	{
		// With nothing saved, the player starts with the configured maximum.
		if(PlayerPrefs.HasKey("LivesCount")){
			return PlayerPrefs.GetInt("LivesCount");
		}
		return int.Parse(Settings.getGameData ("LivesMaximumAmount", "5"));
	}

	private static void SetCurrentHealth(int health)
	{
		// The value is saved as given, without clamping.
		PlayerPrefs.SetInt("LivesCount", health);
	}
}
