/*
 * Keeps the player's coin total and a consecutive-day visit streak, both stored in PlayerPrefs.
 * The total sits in a static field that each constructor call reloads from the "coins" key;
 * AddCoins, UseCoins and ResetCoins change it and write it straight back, while CanUseCoins only
 * checks it. For the streak, ProcDaily works out the day number a visit today would reach from the
 * stored last-visit date, and SetDay repeats that calculation and stores the date and streak. Once
 * SetDay has stored today's date, ProcDaily returns 0 for the rest of that day.
 */
using UnityEngine;
using System;

public class CoinManager {
    private int other;

    private int[] data;

    private int levels = 30;

    private bool debug;

    private static CoinManager instance;

    /// <summary>
    /// Static, so every instance shares it, and creating a new CoinManager overwrites it with the
    /// stored value.
    /// </summary>
    public static int total = 0;

    public CoinManager() {
        Recalc();
    }

    public static CoinManager GetInstance() {
        if (instance == null) {
            instance = new CoinManager();
        }

        return instance;
    }

    void Recalc() {
        total = 0;
        if (PlayerPrefs.HasKey("coins")) {
            total = PlayerPrefs.GetInt("coins");
        }
    }

    public int GetTotalCoins() {
        return total;
    }

    /// <summary>
    /// A negative amount is rejected with false; zero succeeds without writing anything.
    /// </summary>
    public bool AddCoins(int coins) {
        if (coins < 0) {
            return false;
        }

        if (coins > 0) {
            total += coins;
            Save();
        }
        return true;
    }

    /// <summary>
    /// Fails on a negative amount or one above the total: with 30 coins, UseCoins(40) returns false
    /// and leaves 30, while UseCoins(30) leaves 0 and saves.
    /// </summary>
    public bool UseCoins(int coins) {
        if (coins < 0) {
            return false;
        }

        if (coins > total) {
            return false;
        }

        if (coins > 0) {
            total -= coins;
            Save();
        }
        return true;
    }

    /// <summary>
    /// Runs the same checks as UseCoins but changes nothing.
    /// </summary>
    public bool CanUseCoins(int coins) {
        if (coins < 0) {
            return false;
        }

        if (coins > total) {
            return false;
        }

        return true;
    }

    public void ResetCoins() {
        total = 0;
        Save();
    }

    void Save() {
        PlayerPrefs.SetInt("coins", total);
    }



    /*-------------------*/
    /* Dienos prizai    */
    /*-----------------*/

    /*
	 * Apskaiciuojama , kelintą dieną visus dienos prizus renka zaidejas
	 * return int
	 */

    int ProcDaily() {

        // Returns the streak day without storing it. The only write is on a first visit, when the
        // stored date is seeded with yesterday.
        System.DateTime now_time;

        System.DateTime last_time;

        System.DateTime yesterday = System.DateTime.Now.AddDays(-1);
        int Year;
        int Month;
        int Day;
        int today = 0;


        // With no stored streak the count starts from 0, so a first visit (seeded yesterday) comes
        // out as day 1.
        if (PlayerPrefs.HasKey("cons_last_day")) {
            today = PlayerPrefs.GetInt("cons_last_day");
        }

        //jusu pirmas apsilankymas
        if (!PlayerPrefs.HasKey("cons_last_time_year")) {
            /*set start*/

            PlayerPrefs.SetInt("cons_last_time_year", yesterday.Year);
            PlayerPrefs.SetInt("cons_last_time_month", yesterday.Month);
            PlayerPrefs.SetInt("cons_last_time_day", yesterday.Day);
        }

        Year = System.DateTime.Now.Year;
        Month = System.DateTime.Now.Month;
        Day = System.DateTime.Now.Day;

        // Both dates are pinned to 01:00, so their difference is a whole number of days.
        now_time = new DateTime(Year, Month, Day, 1, 0, 0);

        if (debug) {
            Debug.Log("now_time: " + now_time.ToString());
        }

        //lyginama su siuo laiku
        last_time = now_time;

        if (PlayerPrefs.HasKey("cons_last_time_year")) {
            Year = PlayerPrefs.GetInt("cons_last_time_year");
            Month = PlayerPrefs.GetInt("cons_last_time_month");
            Day = PlayerPrefs.GetInt("cons_last_time_day");

            last_time = new DateTime(Year, Month, Day, 1, 0, 0);

            if (debug) {
                Debug.Log("last_time: " + last_time.ToString());
            }
        }


        //Kiek dienu skirtumas
        double tasday = (now_time - last_time).TotalDays;

        if (debug) {
            Debug.Log("TotalDays: " + tasday);
        }

        //ateities laikas ?
        if (tasday < 1 && PlayerPrefs.HasKey("cons_last_time_year")) {
            // The stored date is today or later, so no new day is counted. The key test always
            // passes here because the block above has just set the key if it was missing.
            return 0;
        }


        //+1 diena
        if (tasday >= 1 && tasday < 2) {
            // The stored date was exactly yesterday, so the streak grows; for example, a stored 3
            // becomes 4.
            today++;

            Year = System.DateTime.Now.Year;
            Month = System.DateTime.Now.Month;
            Day = System.DateTime.Now.Day;
        }
        //kartoti pradzia
        if (tasday >= 2) {
            // Two or more days have passed, so the streak restarts at 1.
            today = 1;
            Year = System.DateTime.Now.Year;
            Month = System.DateTime.Now.Month;
            Day = System.DateTime.Now.Day;
        }

        if (debug) {
            Debug.Log("day: " + today);
        }
        return today;
    }

    public int GetDay() {
        // Returns 1 without looking at the stored dates when Registry.pilnas equals "taip".
        // Otherwise it returns the computed day, which is 0 if today was already recorded.
        int today = (Registry.pilnas == "taip") ? 1 : ProcDaily();
        return today;
    }

    /// <summary>
    /// Computes the day as ProcDaily does, then stores today's date and the new streak. On a first
    /// visit the streak key is also seeded with 1, but the streak was already read as 0, so the
    /// one-day branch stores 1.
    /// </summary>
    public void SetDay() {

        System.DateTime now_time;

        System.DateTime last_time;

        System.DateTime yesterday = System.DateTime.Now.AddDays(-1);
        int Year;
        int Month;
        int Day;
        int today = 0;


        if (PlayerPrefs.HasKey("cons_last_day")) {
            today = PlayerPrefs.GetInt("cons_last_day");
        }

        //jusu pirmas apsilankymas
        if (!PlayerPrefs.HasKey("cons_last_time_year")) {
            /*set start*/

            PlayerPrefs.SetInt("cons_last_time_year", yesterday.Year);
            PlayerPrefs.SetInt("cons_last_time_month", yesterday.Month);
            PlayerPrefs.SetInt("cons_last_time_day", yesterday.Day);
            PlayerPrefs.SetInt("cons_last_day", 1);
        }

        Year = System.DateTime.Now.Year;
        Month = System.DateTime.Now.Month;
        Day = System.DateTime.Now.Day;

        now_time = new DateTime(Year, Month, Day, 1, 0, 0);

        //lyginama su siuo laiku
        last_time = now_time;

        if (PlayerPrefs.HasKey("cons_last_time_year")) {
            Year = PlayerPrefs.GetInt("cons_last_time_year");
            Month = PlayerPrefs.GetInt("cons_last_time_month");
            Day = PlayerPrefs.GetInt("cons_last_time_day");

            last_time = new DateTime(Year, Month, Day, 1, 0, 0);
        }

        //Kiek dienu skirtumas
        double tasday = (now_time - last_time).TotalDays;

        //+1 diena
        if (tasday >= 1 && tasday < 2) {
            today++;

            Year = System.DateTime.Now.Year;
            Month = System.DateTime.Now.Month;
            Day = System.DateTime.Now.Day;
        }
        //kartoti pradzia
        if (tasday >= 2) {
            today = 1;
            Year = System.DateTime.Now.Year;
            Month = System.DateTime.Now.Month;
            Day = System.DateTime.Now.Day;
        }

        // When the stored date is today or later, Year, Month and Day still hold that stored date,
        // so it and the streak are written back unchanged.
        PlayerPrefs.SetInt("cons_last_time_year", Year);
        PlayerPrefs.SetInt("cons_last_time_month", Month);
        PlayerPrefs.SetInt("cons_last_time_day", Day);
        PlayerPrefs.SetInt("cons_last_day", today);
    }


    /// <summary>
    /// Turns on the Debug.Log tracing inside ProcDaily.
    /// </summary>
    public void SetDebug(bool d) {
        debug = d;
    }
}
