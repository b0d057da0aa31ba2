/*
 * A static façade over PlayerPrefs for settings, counters, dates and per-day event flags. Booleans
 * are stored as text: setters concatenate the value into "True" or "False", and getters parse it
 * back with Convert.ToBoolean, which throws on any other text. Many getters write a default on
 * first read, so reading can change stored data. Dates are stored as invariant-culture round-trip
 * ("o") strings. When StartArgumentsHolder says the process is a bot, the name, avatar and
 * tutorial values come from there, and the name and avatar setters do nothing.
 */
using System;
using System.Globalization;
using UnityEngine;

public class PlayerInfoKeeper
{
    #region Private Fields

    /// <summary>
    /// Both caches are updated by the getters and setters, but the getters always re-read
    /// PlayerPrefs instead of returning these.
    /// </summary>
    private static bool isMusicEnabled;
    private static bool isSoundEnabled = false;

    #endregion

    #region Public Fields

    /// <summary>
    /// Bounds for the default player number. Unity's integer Random.Range excludes the maximum, so
    /// names run from "Player 0" to "Player 999".
    /// </summary>
    private const int MaxRandomRange = 1000;
    private const int MinRandomRange = 0;

    #endregion

    #region Public Properties

    /// <summary>
    /// The first read stores "true", so sound defaults to on. Later reads parse the stored text.
    /// </summary>
    public static bool sound
    {
        get
        {
            if (PlayerPrefs.GetString("sound", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("sound", "true");
                isSoundEnabled = true;
                return true;
            }
            else
            {
                isSoundEnabled = Convert.ToBoolean(PlayerPrefs.GetString("sound"));
                return isSoundEnabled;
            }
        }
        set
        {
            isSoundEnabled = value;
            PlayerPrefs.SetString("sound", string.Empty + value);
        }
    }

    /// <summary>
    /// Follows the same pattern as sound: it defaults to on and is stored on first read.
    /// </summary>
    public static bool music
    {
        get
        {
            if (PlayerPrefs.GetString("music", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("music", "true");
                isMusicEnabled = true;
                return true;
            }
            else
            {
                isMusicEnabled = Convert.ToBoolean(PlayerPrefs.GetString("music"));
                return isMusicEnabled;
            }
        }
        set
        {
            isMusicEnabled = value;
            PlayerPrefs.SetString("music", string.Empty + value);
        }
    }

    /// <summary>
    /// Returns 0 when the key is missing, without storing it; the other integer getters below that
    /// use HasKey behave the same way.
    /// </summary>
    public static int currentSessionId
    {
        get
        {
            int value = 0;
            if (PlayerPrefs.HasKey("currentSessionId"))
            {
                value = PlayerPrefs.GetInt("currentSessionId");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("currentSessionId", value);
        }
    }

    public static int currentLaunchValue
    {
        get
        {
            int value = 0;
            if (PlayerPrefs.HasKey("currentLaunchValue"))
            {
                value = PlayerPrefs.GetInt("currentLaunchValue");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("currentLaunchValue", value);
        }
    }


    public static int prevSessionTime
    {
        get
        {
            int value = 0;
            if (PlayerPrefs.HasKey("prevSessionTime"))
            {
                value = PlayerPrefs.GetInt("prevSessionTime");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("prevSessionTime", value);
        }
    }

    /// <summary>
    /// Unlike its neighbours, this getter writes the default 0 on first read.
    /// </summary>
    public static int additionalEnergyPoints
    {
        get
        {
            if (!PlayerPrefs.HasKey("additionalEnergyPoints"))
            {
                PlayerPrefs.SetInt("additionalEnergyPoints", 0);
            }

            return PlayerPrefs.GetInt("additionalEnergyPoints");
        }
        set
        {
            PlayerPrefs.SetInt("additionalEnergyPoints", value);
        }
    }


    //Round-trip text; text saved before in the device's culture is read as it was.
    private static DateTime ReadDate(string key)
    {
        DateTime date;
        // Text that is not in the round-trip format goes through Convert.ToDateTime with the
        // current culture, which throws FormatException if it cannot be parsed. Callers check for
        // the key or create it first.
        return DateTime.TryParseExact(PlayerPrefs.GetString(key), "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date) ? date : Convert.ToDateTime(PlayerPrefs.GetString(key));
    }

    /// <summary>
    /// The first read stores the current local time, so the restore time defaults to the moment it
    /// is first queried. The "o" format keeps the DateTime kind, so the value reads back as local
    /// time.
    /// </summary>
    public static DateTime fullEnergyRestoreTime
    {
        get
        {
            DateTime date = DateTime.Now;
            if (!PlayerPrefs.HasKey("restoreTime"))
            {
                PlayerPrefs.SetString("restoreTime", date.ToString("o", CultureInfo.InvariantCulture));
            }
            return ReadDate("restoreTime");
        }
        set
        {
            PlayerPrefs.SetString("restoreTime", value.ToString("o", CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Bots get botName. Otherwise a missing name becomes a random "Player N", and assigning it
    /// through the setter persists it, so the first read that produces "Player 417" makes every
    /// later read return "Player 417" as well.
    /// </summary>
    public static string userName
    {
        get
        {
            //Bot name
            if (StartArgumentsHolder.isBot)
            {
                return StartArgumentsHolder.botName;
            }
            
            string value;
            if (PlayerPrefs.HasKey("userName"))
            {
                value = PlayerPrefs.GetString("userName");
            }
            else
            {
                value = "Player " + UnityEngine.Random.Range(MinRandomRange, MaxRandomRange);
            }
            userName = value;

            return value;
        }
        set
        {
            if (StartArgumentsHolder.isBot)
            {
                return;
            }
            PlayerPrefs.SetString("userName", value);
        }
    }

    public static int avatarId
    {
        get
        {
            //Bot skin Id
            if (StartArgumentsHolder.isBot)
            {
                return StartArgumentsHolder.skinId;
            }

            // -1 marks a missing key. It is replaced by 0 and stored, so a stored -1 is also reset
            // to 0.
            int value = PlayerPrefs.GetInt("AvatarId", -1);
            if (value == -1)
            {
                PlayerPrefs.SetInt("AvatarId", 0);
                value = 0;
            }
            return value;

        }
        set
        {
            if (StartArgumentsHolder.isBot)
            {
                return;
            }
            PlayerPrefs.SetInt("AvatarId", value);
        }
    }

    public static bool tutorial
    {
        // Bots always report the tutorial as done. For everyone else the first read stores
        // "false".
        get
        {
            if (StartArgumentsHolder.isBot)
            {
                return true;
            }

            if (PlayerPrefs.GetString("tutorial", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("tutorial", "false");
                return false;
            }
            else
            {
                return Convert.ToBoolean(PlayerPrefs.GetString("tutorial"));
            }
        }
        set
        {
            PlayerPrefs.SetString("tutorial", string.Empty + value);
        }
    }

    public static string serverAdress
    {
        // Returns an empty string when the key is unset and does not store it.
        get
        {
            string value = string.Empty;
            if (PlayerPrefs.HasKey("serverAdress"))
            {
                value = PlayerPrefs.GetString("serverAdress");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetString("serverAdress", value);
        }
    }

    /// <summary>
    /// Gets or sets current language.
    /// </summary>
    public static string language
    {
        get
        {
            // "none" marks a missing key. The first read stores "english" and then overwrites it
            // with "russian" for Russian, Ukrainian or Belarusian system languages. The detected
            // value persists, so a later change of system language does not affect it.
            if (PlayerPrefs.GetString("language", "none") == "none")
            {
                PlayerPrefs.SetString("language", "english");
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Russian:
                        PlayerPrefs.SetString("language", "russian");
                        break;
                    case SystemLanguage.Ukrainian:
                        PlayerPrefs.SetString("language", "russian");
                        break;
                    case SystemLanguage.Belarusian:
                        PlayerPrefs.SetString("language", "russian");
                        break;
                }
            }
            return PlayerPrefs.GetString("language");
        }
        set
        {
            PlayerPrefs.SetString("language", value);
        }
    }

    /// <summary>
    /// The PlayerPrefs key is "ShieldBoosters", not the property name; lifeBoostersAmount likewise
    /// uses "LifeBoosters".
    /// </summary>
    public static int shieldBoostersAmount
    {
        get
        {
            int value = 0;
            if (PlayerPrefs.HasKey("ShieldBoosters"))
            {
                value = PlayerPrefs.GetInt("ShieldBoosters");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("ShieldBoosters", value);
        }
    }

    public static int currentSpecialEventCount
    {
        get
        {
            int value = 0;
            if (PlayerPrefs.HasKey("currentSpecialEventCount"))
            {
                value = PlayerPrefs.GetInt("currentSpecialEventCount");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("currentSpecialEventCount", value);
        }
    }

    public static int lifeBoostersAmount
    {
        get
        {
            int value = 0;
            if (PlayerPrefs.HasKey("LifeBoosters"))
            {
                value = PlayerPrefs.GetInt("LifeBoosters");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("LifeBoosters", value);
        }
    }

    public static DateTime adsBlockTimePeriodEnd
    {
        // When the key is unset this returns the current time and stores nothing, so successive
        // reads return different values.
        get
        {
            var time = DateTime.Now;
            if (PlayerPrefs.HasKey("AdsBlockTime"))
            {
                time = ReadDate("AdsBlockTime");
            }
            return time;
        }
        set
        {
            PlayerPrefs.SetString("AdsBlockTime", value.ToString("o", CultureInfo.InvariantCulture));
        }
    }

    public static int wachedAdsAmountInOnePeriod
    {
        get
        {
            int value = 0;
            if (PlayerPrefs.HasKey("AdsAmountInOnePeriod"))
            {
                value = PlayerPrefs.GetInt("AdsAmountInOnePeriod");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetInt("AdsAmountInOnePeriod", value);
        }
    }

    public static bool isShieldBoostersActivated
    {
        // The first read stores "false"; isLifeBoostersActivated does the same.
        get
        {
            if (PlayerPrefs.GetString("isShieldBoostersActivated", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("isShieldBoostersActivated", "false");
                return false;
            }
            else
            {
                return Convert.ToBoolean(PlayerPrefs.GetString("isShieldBoostersActivated"));
            }
        }
        set
        {
            PlayerPrefs.SetString("isShieldBoostersActivated", string.Empty + value);
        }
    }

    public static bool isLifeBoostersActivated
    {
        get
        {
            if (PlayerPrefs.GetString("isLifeBoostersActivated", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("isLifeBoostersActivated", "false");
                return false;
            }
            else
            {
                return Convert.ToBoolean(PlayerPrefs.GetString("isLifeBoostersActivated"));
            }
        }
        set
        {
            PlayerPrefs.SetString("isLifeBoostersActivated", string.Empty + value);
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Keys are built per day by concatenation, so day 3 reads "dayClaimed[3]". A missing key means
    /// false; the value is stored as "True" or "False" by SetDayReward.
    /// </summary>
    public static bool IsDayRewardAlreadyClaimed(int dayNumber)
    {
        bool value = false;
        if (PlayerPrefs.HasKey("dayClaimed[" + dayNumber + "]"))
        {
            value = Convert.ToBoolean(PlayerPrefs.GetString("dayClaimed[" + dayNumber + "]"));
        }
        return value;
    }

    public static void SetDayReward(int dayNumber, bool value)
    {
        PlayerPrefs.SetString("dayClaimed[" + dayNumber + "]", Convert.ToString(value));
    }

    /// <summary>
    /// Uses the same per-day scheme as the claimed flag, under "dayWon[n]" written by SetDayWon.
    /// </summary>
    public static bool IsDayEventWon(int dayNumber)
    {
        bool value = false;
        if (PlayerPrefs.HasKey("dayWon[" + dayNumber + "]"))
        {
            value = Convert.ToBoolean(PlayerPrefs.GetString("dayWon[" + dayNumber + "]"));
        }
        return value;
    }

    public static void SetDayWon(int dayNumber, bool value)
    {
        PlayerPrefs.SetString("dayWon[" + dayNumber + "]", Convert.ToString(value));
    }

    /// <summary>
    /// Unlike the other flags, this one defaults to true and stores "true" on first read.
    /// </summary>
    public static bool IsCurrentDayEventActive
    {
        get
        {
            if (PlayerPrefs.GetString("isCurrentDayEventActive", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("isCurrentDayEventActive", "true");
                return true;
            }
            else
            {
               
                return Convert.ToBoolean(PlayerPrefs.GetString("isCurrentDayEventActive"));
            }
        }
        set
        {
            PlayerPrefs.SetString("isCurrentDayEventActive", string.Empty + value);
        }
    }

    public static bool isSpeshialEventActived
    {
        // The first read stores "false".
        get
        {
            if (PlayerPrefs.GetString("isSpeshialEventActived", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("isSpeshialEventActived", "false");
                return false;
            }
            else
            {

                return Convert.ToBoolean(PlayerPrefs.GetString("isSpeshialEventActived"));
            }
        }
        set
        {
            PlayerPrefs.SetString("isSpeshialEventActived", string.Empty + value);
        }
    }

    public static void SetEventCountWon(int dayNumber, int value)
    {
        PlayerPrefs.SetInt("eventsWon[" + dayNumber + "]", value);
    }

    /// <summary>
    /// The stored key is spelled "eventsLoosed[n]", and GetEventCountLost reads the same spelling;
    /// both must change together.
    /// </summary>
    public static void SetEventCountLost(int dayNumber, int value)
    {
        PlayerPrefs.SetInt("eventsLoosed[" + dayNumber + "]", value);
    }

    /// <summary>
    /// Returns 0 for a day with no stored count, without storing it.
    /// </summary>
    public static int GetEventCountWon(int dayNumber)
    {
        int value = 0;
        if (PlayerPrefs.HasKey("eventsWon[" + dayNumber + "]"))
        {
            value = PlayerPrefs.GetInt("eventsWon[" + dayNumber + "]");
        }

        return value;
    }

    public static int GetEventCountLost(int dayNumber)
    {
        int value = 0;
        if (PlayerPrefs.HasKey("eventsLoosed[" + dayNumber + "]"))
        {
            value = PlayerPrefs.GetInt("eventsLoosed[" + dayNumber + "]");
        }

        return value;
    }

    #endregion



    #region WarStuff PUSHs
    public static bool isSpeshialEventTimerEnabled
    {
        // The first read stores "false".
        get
        {
            if (PlayerPrefs.GetString("isSpeshialEventTimerEnabled", string.Empty).Length == 0)
            {
                PlayerPrefs.SetString("isSpeshialEventTimerEnabled", "false");
                return false;
            }
            else
            {

                return Convert.ToBoolean(PlayerPrefs.GetString("isSpeshialEventTimerEnabled"));
            }
        }
        set
        {
            PlayerPrefs.SetString("isSpeshialEventTimerEnabled", string.Empty + value);
        }
    }

    public static string speshialEventPushEndTime
    {
        // Kept as an opaque string that is never parsed here. It is empty when unset.
        get
        {
            string value = string.Empty;
            if (PlayerPrefs.HasKey("speshialEventPushEndTime"))
            {
                value = PlayerPrefs.GetString("speshialEventPushEndTime");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetString("speshialEventPushEndTime", value);
        }
    }

    public static string pushType
    {
        // Returns an empty string when unset and does not store it.
        get
        {
            string value = string.Empty;
            if (PlayerPrefs.HasKey("pushType"))
            {
                value = PlayerPrefs.GetString("pushType");
            }
            return value;
        }
        set
        {
            PlayerPrefs.SetString("pushType", value);
        }
    }
    #endregion
    
}
