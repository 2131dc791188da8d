/*
 * Keeps the game's saved settings in PlayerPrefs behind one shared instance. Sound and the set
 * unlock flags are stored as bool.TrueString or bool.FalseString and saved at once on each write.
 * Level completion is stored per set as a string of '1' and '0' characters, one per level. Each
 * query reads, converts and indexes that string, and each completion rewrites it.
 */
using UnityEngine;

public class Preferences : MonoBehaviour {
    public static Preferences Instance;

    //-------------//

    public bool Sound {
        // When the key was never written, Sound defaults to on and the flags below default to
        // locked or not shown.
        get { return PlayerPrefs.GetString("Sound", bool.TrueString) == bool.TrueString; }
        set {
            PlayerPrefs.SetString("Sound", value ? bool.TrueString : bool.FalseString);
            PlayerPrefs.Save();
        }
    }

    public bool IsSetTwoUnlocked {
        get { return PlayerPrefs.GetString("SetTwoUnlocked", bool.FalseString) == bool.TrueString; }
        set {
            PlayerPrefs.SetString("SetTwoUnlocked", value ? bool.TrueString : bool.FalseString);
            PlayerPrefs.Save();
        }
    }

    public bool IsSetThreeUnlocked {
        get { return PlayerPrefs.GetString("SetThreeUnlocked", bool.FalseString) == bool.TrueString; }
        set {
            PlayerPrefs.SetString("SetThreeUnlocked", value ? bool.TrueString : bool.FalseString);
            PlayerPrefs.Save();
        }
    }

    public bool HasCookiesMessageBeenShown {
        get { return PlayerPrefs.GetString("CookiesMessageShown", bool.FalseString) == bool.TrueString; }
        set {
            PlayerPrefs.SetString("CookiesMessageShown", value ? bool.TrueString : bool.FalseString);
            PlayerPrefs.Save();
        }
    }

    //--------------//

    //TRUE/FALSE INDICATE WHETHER LEVEL HAS BEEN COMPLETED
    private static readonly string LEVEL_SET_KEY = "LevelCompletionStatus"; //LevelCompletionStatus + 1(2)(3)
    private static readonly int LEVELS_IN_SET = 8;
    private static readonly int NUMBER_OF_SETS = 3;

    //--------------//

    private static readonly char TRUE_CHAR = '1';
    private static readonly char FALSE_CHAR = '0';
    private static readonly string SET_RESET_STATE = "000000000";

    //--------------//

    private void Awake() {
        // The first Preferences to wake takes Instance; any later one removes this component, so
        // Instance keeps the first.
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(this);
        }
    }

    //--------------//

    public bool GetLevelCompletionStatus(int levelNumber) {
        // Level 11 is in set 2, position 11 − 8 = 3, so index 2 of the string under
        // "LevelCompletionStatus2" is read.
        int _set = DetermineSet(levelNumber);
        int _levelNumberInSet = GetLevelNumberInSet(_set, levelNumber);

        string _setString = GetSetStringFromFile(_set);
        bool[] _setArray = ConvertStringToBoolArray(_setString);

        return _setArray[_levelNumberInSet - 1];
    }

    /// <summary>
    /// Reads the set string, marks one entry and writes it all back, so other levels in the set
    /// keep their state.
    /// </summary>
    public void SetLevelComplete(int levelNumber) {
        int _set = DetermineSet(levelNumber);
        int _levelNumberInSet = GetLevelNumberInSet(_set, levelNumber);

        string _setString = GetSetStringFromFile(_set);
        bool[] _setArray = ConvertStringToBoolArray(_setString);

        _setArray[_levelNumberInSet - 1] = true;

        PutSetStringToFile(_set, ConvertBoolArrayToString(_setArray));

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Checks levels 1 to 24 (8 × 3) and does not stop at the first incomplete one.
    /// </summary>
    public bool AreAllLevelsComplete() {
        bool _allLevelsComplete = true;

        for (int i = 1; i <= LEVELS_IN_SET * NUMBER_OF_SETS; i++) {
            if (!GetLevelCompletionStatus(i)) {
                _allLevelsComplete = false;
            }
        }
        return _allLevelsComplete;
    }

    //----------------//

    private int GetLevelNumberInSet(int set, int levelNumber) {
        return levelNumber - ((set - 1) * LEVELS_IN_SET);
    }

    private string ConvertBoolArrayToString(bool[] boolArray) {
        string _string = string.Empty;

        foreach (bool value in boolArray) {
            // Each entry becomes one character, so the string length equals the array length.
            _string += value ? TRUE_CHAR : FALSE_CHAR;
        }
        return _string;
    }

    private bool[] ConvertStringToBoolArray(string setString) {
        bool[] _boolArray = new bool[setString.Length];

        for (int i = 0; i < setString.Length; i++) {
            _boolArray[i] = setString[i] == TRUE_CHAR;
        }
        return _boolArray;
    }

    private string GetSetStringFromFile(int set) {
        string key = LEVEL_SET_KEY + set.ToString();
        return PlayerPrefs.GetString(key, SET_RESET_STATE);
    }

    private void PutSetStringToFile(int setNumber, string set) {
        string key = LEVEL_SET_KEY + setNumber.ToString();
        PlayerPrefs.SetString(key, set);
    }

    /// <summary>
    /// Levels 1–8 map to set 1, 9–16 to set 2 and 17–24 to set 3; any other number, including 0 or
    /// negatives, gives 0.
    /// </summary>
    private int DetermineSet(int levelNumber) {
        int _set = 0;

        if (levelNumber > 0 && levelNumber <= LEVELS_IN_SET) {
            _set = 1;
        } else if (levelNumber > LEVELS_IN_SET && levelNumber <= LEVELS_IN_SET * 2) {
            _set = 2;
        } else if (levelNumber > LEVELS_IN_SET * 2 && levelNumber <= LEVELS_IN_SET * 3) {
            _set = 3;
        }
        return _set;
    }
}
