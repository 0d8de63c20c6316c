/*
 * Provides typed getters and setters over string keys for all of the game's saved state, backed by
 * three stores. The first is an in-memory dictionary in which each value is XOR-encoded with a
 * fresh random code. The second is plain PlayerPrefs, and the third is SPlayerPrefs, which every
 * game-specific accessor uses. Those accessors cover coins, shovels, daily tasks, timers, settings
 * and purchases, and they build each key from GNOMEZ_PROP_PREFIX plus a name and often an id. The
 * static constructor calls initState before any member is used, and a stored flag limits the
 * first-run defaults to a single write. Times are saved as minute-precision text and parsed back
 * with one fixed pattern.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class StateHolder
{
    /// <summary>
    /// Every persistent key below starts with this prefix. If it changes, values saved under the
    /// old keys are no longer read, and every getter falls back to its default.
    /// </summary>
    public const string GNOMEZ_PROP_PREFIX = "net.prilenix.gnomez.";

    /// <summary>
    /// storage holds the encoded text and codes holds the random code used for that key. store
    /// fills both, and extract reads both, so an entry in one always needs its partner in the
    /// other. The contents live only in memory for the life of the process and are never written
    /// out by this class.
    /// </summary>
    static Dictionary<int, string> storage = new Dictionary<int, string>();
    static Dictionary<int, int> codes = new Dictionary<int, int>();

    /// <summary>
    /// A static constructor runs before the first access to any member, so the first-run defaults
    /// exist before any getter can read them.
    /// </summary>
    static StateHolder()
    {
        initState();
    }

    /// <summary>
    /// XORs each ASCII byte of data with one byte of code, taken in turn from its four bytes.
    /// Because XOR undoes itself, calling this again with the same code restores the text. For
    /// example, a 6-character string is combined with key bytes 0,1,2,3,0,1. Only ASCII text
    /// round-trips, because the input first passes through Encoding.ASCII.
    /// </summary>
    static string convert(string data, int code)
    {
        byte[] bytes = BitConverter.GetBytes(code);
        int byteIdx = 0;
        byte[] bytes2 = System.Text.Encoding.ASCII.GetBytes(data);
        for (int i = 0; i < bytes2.Length; i++)
        {
            // Masking the key byte with 0x7F clears its high bit. An ASCII byte (below 128)
            // therefore stays below 128 after the XOR, and ASCII GetString can turn it back into
            // the same character.
            bytes2[i] ^= (byte)(bytes[byteIdx] & 0x7F);
            // Wraps the index after the last of the four bytes back to 0.
            byteIdx = (byteIdx < bytes.Length - 1) ? byteIdx + 1 : 0;
        }
        return System.Text.Encoding.ASCII.GetString(bytes2);
    }

    static void store(int key, string data)
    {
        // Each store draws a new code, so storing the same value twice gives different encoded
        // text. The int overload of Random.Range excludes the upper bound.
        int code = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        codes[key] = code;
        string encoded = convert(data, code);
        storage[key] = encoded;
    }

    static string extract(int key)
    {
        // The Dictionary indexer throws KeyNotFoundException for a key that was never stored.
        // There is no default here, unlike the persistent getters.
        int code = codes[key];
        string encoded = storage[key];
        string decoded = convert(encoded, code);
        return decoded;
    }

    public static void setString(int key, string value)
    {
        store(key, value);
    }

    public static void setInt(int key, int value)
    {
        // Numbers are kept as decimal text. The typed getters parse that text back, and floats and
        // longs are formatted and parsed with the current culture in both directions.
        store(key, string.Empty + value);
    }

    public static void setFloat(int key, float value)
    {
        store(key, string.Empty + value);
    }

    public static void setLong(int key, long value)
    {
        store(key, string.Empty + value);
    }

    public static string getString(int key)
    {
        return extract(key);
    }

    public static int getInt(int key)
    {
        // Every type shares one dictionary. A key last written with setString and non-numeric text
        // therefore makes this parse throw FormatException.
        return int.Parse(extract(key));
    }

    public static float getFloat(int key)
    {
        return float.Parse(extract(key));
    }

    public static long getLong(int key)
    {
        return long.Parse(extract(key));
    }

    public static string getStringPersistent(string key, string def)
    {
        // The persistent getters return def only when the key is absent.
        return PlayerPrefs.GetString(key, def);
    }

    public static void setStringPersistent(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static int getIntPersistent(string key, int def)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public static void setIntPersistent(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float getFloatPersistent(string key, float def)
    {
        return PlayerPrefs.GetFloat(key, def);
    }

    public static void setFloatPersistent(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static bool getBoolPersistent(string key, bool def)
    {
        // Bools are saved as 1 or 0. Any stored value other than 1 reads as false, and def is
        // mapped the same way, so a missing key gives back def.
        return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1;
    }

    public static void setBoolPersistent(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static string getStringPersistentS(string key, string def)
    {
        // The S variants have the same shapes and defaults but route through SPlayerPrefs. All
        // game-state methods below use them.
        return SPlayerPrefs.GetString(key, def);
    }

    public static void setStringPersistentS(string key, string value)
    {
        SPlayerPrefs.SetString(key, value);
    }

    public static int getIntPersistentS(string key, int def)
    {
        return SPlayerPrefs.GetInt(key, def);
    }

    public static void setIntPersistentS(string key, int value)
    {
        SPlayerPrefs.SetInt(key, value);
    }

    public static float getFloatPersistentS(string key, float def)
    {
        return SPlayerPrefs.GetFloat(key, def);
    }

    public static void setFloatPersistentS(string key, float value)
    {
        SPlayerPrefs.SetFloat(key, value);
    }

    public static bool getBoolPersistentS(string key, bool def)
    {
        return SPlayerPrefs.GetInt(key, def ? 1 : 0) == 1;
    }

    public static void setBoolPersistentS(string key, bool value)
    {
        SPlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// Seeds first-run state from the default shovel list. It runs from the static constructor and
    /// can also be called directly, because the flag check makes later calls return at once.
    /// </summary>
    public static void initState()
    {
        bool initialized = getBoolPersistentS(GNOMEZ_PROP_PREFIX + "state.initialized", false);
        if (initialized)
        {
            return;
        }
        // A shovel marked openDefault becomes owned, and one marked selectedDefault is flagged and
        // recorded as the current shovel. If several are marked selectedDefault, the last one in
        // the list ends up as the selected id.
        List<Shovel> shovels = ShovelList.loadDefault().items;
        foreach (Shovel shovel in shovels)
        {
            if (shovel.openDefault)
            {
                setShovelOpen(shovel);
            }
            if (shovel.selectedDefault)
            {
                setShovelSelected(shovel, true);
                setSelectedShovel(shovel);
            }
        }
        // Stamps the chest and ad-box times with now, so their waits start at first launch instead
        // of at DateTime.MinValue.
        setChestOpenTime();
        setAdBoxOpenTime();
        // The flag is written last. If any step above throws, the next run repeats the whole
        // setup.
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "state.initialized", true);
    }

    public static int getCoinsCount()
    {
        return getIntPersistentS(GNOMEZ_PROP_PREFIX + "coins", 0);
    }

    public static void setCoinsCount(int coins)
    {
        setIntPersistentS(GNOMEZ_PROP_PREFIX + "coins", coins);
    }

    /// <summary>
    /// Reads, adds and writes back, then returns the new total. No bound is applied: 30 coins with
    /// delta -50 stores and returns -20.
    /// </summary>
    public static int changeCoinsAmount(int delta)
    {
        int coins = getCoinsCount();
        coins += delta;
        setCoinsCount(coins);
        return coins;
    }

    public static int getHighScore()
    {
        return getIntPersistentS(GNOMEZ_PROP_PREFIX + "highScore", 0);
    }

    public static void setHighScore(int highScore)
    {
        setIntPersistentS(GNOMEZ_PROP_PREFIX + "highScore", highScore);
    }

    /// <summary>
    /// Stores the score only when it is strictly greater than the saved one. An equal score returns
    /// false and writes nothing.
    /// </summary>
    public static bool updateHighScore(int highScore)
    {
        int curHighScore = getHighScore();
        if (highScore > curHighScore)
        {
            setHighScore(highScore);
            return true;
        }
        return false;
    }

    public static bool isShovelOpen(Shovel shovel)
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "shovel.open." + shovel.shovelId, false);
    }

    public static void setShovelOpen(Shovel shovel)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "shovel.open." + shovel.shovelId, true);
    }

    /// <summary>
    /// Unlike the one-argument overload, this one can also clear ownership by passing false.
    /// </summary>
    public static void setShovelOpen(Shovel shovel, bool value)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "shovel.open." + shovel.shovelId, value);
    }

    public static bool isShovelSelected(Shovel shovel)
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "shovel.selected." + shovel.shovelId, false);
    }

    /// <summary>
    /// Passing true also records this shovel as the selected id. Passing false clears only this
    /// shovel's own flag and leaves the selected id in place.
    /// </summary>
    public static void setShovelSelected(Shovel shovel, bool value)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "shovel.selected." + shovel.shovelId, value);
        if (value)
        {
            setSelectedShovel(shovel);
        }
    }

    public static void setSelectedShovel(Shovel shovel)
    {
        setStringPersistentS(GNOMEZ_PROP_PREFIX + "selected.shovel.id", shovel.shovelId);
    }

    public static Shovel getSelectedShovel()
    {
        // Reloads the default list on every call and looks up the stored id in it. The result is
        // whatever getById returns for that id, including for null when nothing was ever selected.
        ShovelList shovels = ShovelList.loadDefault();
        string shovelId = getStringPersistentS(GNOMEZ_PROP_PREFIX + "selected.shovel.id", null);
        return shovels.getById(shovelId);
    }

    public static string getDailyTaskId(int idx)
    {
        // Slots are numbered by idx and hold only a task id. The task's own data is kept under
        // keys built from that id.
        return getStringPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.id." + idx, null);
    }

    public static void setDailyTaskId(int idx, string taskId)
    {
        setStringPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.id." + idx, taskId);
    }

    public static int getDailyTaskParam(DailyTask task)
    {
        return getIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.param." + task.taskId, 0);
    }

    public static void setDailyTaskParam(DailyTask task, int value)
    {
        setIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.param." + task.taskId, value);
    }

    public static int getDailyTaskStat(DailyTask task)
    {
        // When statType is "lifetime", the value comes from the shared lifetime counter named by
        // statKey. Any other statType reads the task's own counter.
        if ("lifetime".Equals(task.statType))
        {
            return getDailyTaskStatLifetime(task.statKey);
        }
        else
        {
            return getIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.stat." + task.taskId, 0);
        }
    }

    public static void setDailyTaskStat(DailyTask task, int value)
    {
        // Always writes the task's own counter, whatever its statType.
        setIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.stat." + task.taskId, value);
    }

    public static void incDailyTaskStat(DailyTask task, int value)
    {
        // A read-modify-write through the two methods above. For example, a stat of 4 with value 3
        // stores 7.
        int stat = getDailyTaskStat(task);
        stat += value;
        setDailyTaskStat(task, stat);
    }

    /// <summary>
    /// These string overloads build the same keys as the DailyTask overloads, so both address one
    /// counter per task id.
    /// </summary>
    public static int getDailyTaskStat(string taskId)
    {
        return getIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.stat." + taskId, 0);
    }

    public static void setDailyTaskStat(string taskId, int value)
    {
        setIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.stat." + taskId, value);
    }

    public static void incDailyTaskStat(string taskId, int value)
    {
        int stat = getDailyTaskStat(taskId);
        stat += value;
        setDailyTaskStat(taskId, stat);
    }

    public static void resetDailyTaskStat(DailyTask task)
    {
        setDailyTaskStat(task, 0);
    }

    public static bool isTaskActive(DailyTask task)
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.active." + task.taskId, false);
    }

    public static void setTaskActive(DailyTask task, bool active)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.active." + task.taskId, active);
    }

    public static void setTaskCompleted(DailyTask task)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.completed." + task.taskId, true);
    }

    public static bool isTaskCompleted(DailyTask task)
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.completed." + task.taskId, false);
    }

    public static int getDailyTaskStatLifetime(string key)
    {
        return getIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.stat.lifetime." + key, 0);
    }

    public static void setDailyTaskStatLifetime(string key, int value)
    {
        setIntPersistentS(GNOMEZ_PROP_PREFIX + "daily.task.stat.lifetime." + key, value);
    }

    /// <summary>
    /// Fills slot taskIdx with the task and gives it a new target from getNewTargetValue. It then
    /// marks the task active and stamps its creation time.
    /// </summary>
    public static void registerDailyTask(int taskIdx, DailyTask task)
    {
        setDailyTaskId(taskIdx, task.taskId);
        setDailyTaskParam(task, task.getNewTargetValue());
        setTaskActive(task, true);
        setDailyTaskCreationTime(task);
    }

    private static void saveCurrentTime(string key)
    {
        // Uses local time truncated to the minute, so seconds are lost. Times saved 30 seconds
        // apart can read back equal.
        string date = DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
        setStringPersistentS(key, date);
    }

    public static DateTime getTime(string key)
    {
        string dateStr = getStringPersistentS(key, null);
        // A missing key parses the fallback text, which is DateTime.MinValue (year 1). Subtracting
        // it from now gives a span of about two thousand years.
        return DateTime.ParseExact(dateStr != null ? dateStr : "01.01.0001 00:00", "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
    }

    public static void setDailyTaskCreationTime(DailyTask task)
    {
        saveCurrentTime(GNOMEZ_PROP_PREFIX + "daily.task.create.date." + task.taskId);
    }

    public static DateTime getDailyTaskCreationTime(DailyTask task)
    {
        return getTime(GNOMEZ_PROP_PREFIX + "daily.task.create.date." + task.taskId);
    }

    public static void setChestOpenTime()
    {
        saveCurrentTime(GNOMEZ_PROP_PREFIX + "daily.chest.open.time");
    }

    public static void setAdBoxOpenTime()
    {
        saveCurrentTime(GNOMEZ_PROP_PREFIX + "ad.box.open.time");
    }

    public static DateTime getChestOpenTime()
    {
        return getTime(GNOMEZ_PROP_PREFIX + "daily.chest.open.time");
    }

    public static bool isAdsDisabled()
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "ads.disabled", false);
    }

    /// <summary>
    /// There is no setter for false, so once this flag is set, no method here turns it off.
    /// </summary>
    public static void setAdsDisabled()
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "ads.disabled", true);
    }

    public static bool isSoundOn()
    {
        // Sound and music default to on for a player who never changed them.
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "sound.on", true);
    }

    public static void setSoundOn(bool value)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "sound.on", value);
    }

    public static bool isMusicOn()
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "music.on", true);
    }

    public static void setMusicOn(bool value)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "music.on", value);
    }

    public static string getSelectedLocale()
    {
        // An empty string means no locale has been chosen yet.
        return getStringPersistentS(GNOMEZ_PROP_PREFIX + "locale", string.Empty);
    }

    public static void setSelectedLocale(string value)
    {
        setStringPersistentS(GNOMEZ_PROP_PREFIX + "locale", value);
    }

    public static int getMaxReportedScore()
    {
        return getIntPersistentS(GNOMEZ_PROP_PREFIX + "max.reported.score", 0);
    }

    public static void setMaxReportedScore(int value)
    {
        setIntPersistentS(GNOMEZ_PROP_PREFIX + "max.reported.score", value);
    }

    public static bool isProductPurchased(string productId)
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "product.purchased" + productId, false);
    }

    public static void setProductPurchased(string productId, bool value)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "product.purchased" + productId, value);
    }

    public static bool isTutorialPassed()
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "tutorial.passed", false);
    }

    public static void setTutorialPassed(bool value)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "tutorial.passed", value);
    }

    public static bool isPurchasesRestored()
    {
        return getBoolPersistentS(GNOMEZ_PROP_PREFIX + "purchases.restored", false);
    }

    public static void setPurchasesRestored(bool value)
    {
        setBoolPersistentS(GNOMEZ_PROP_PREFIX + "purchases.restored", value);
    }
}
