/*
 * Keeps the player's progress in memory and on disk as JSON in save.json under the persistent data
 * path. Awake sets the static Instance and loads at once, so other scripts can read the fields
 * from their own Start on. LoadGame copies SaveFile values into public fields and two
 * dictionaries, and game code changes those. SaveGame copies them back into the same SaveFile
 * object and rewrites the whole file. Nothing reaches disk until SaveGame is called.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance;

    // The loaded save; fields that PlayerData does not mirror are written back as they were read.
    public SaveFile saveFile;

    public int coins;
    public int totalCoins;
    public int maxAltitude;
    // Last run's altitude, set at game over and not saved.
    public int altitude;
    public int currentSkin;
    public float multiplier;
    public bool showTuto;

    public int currentType1Challenge;
    public int currentType1ChallengeProgress;
    public int currentType2Challenge;
    public int currentType2ChallengeProgress;
    public int currentType3Challenge;
    public int currentType3ChallengeProgress;

    public Dictionary<ActiveType, int> activeQuantity;
    public Dictionary<PassiveSkills, int> passiveQuantity;

    /// <summary>
    /// Set only in Awake, so SaveGame cannot be used before Awake has run.
    /// </summary>
    private string savePath;

    private void Awake()
    {
        Instance = this;
        savePath = Path.Combine(Application.persistentDataPath, "save.json");
        LoadGame();
    }

    private void LoadGame()
    {
        if (File.Exists(savePath))
        {
            saveFile = JsonMapper.ToObject<SaveFile>(File.ReadAllText(savePath));
        }
        else
        {
            // A missing file starts from the default values of a new SaveFile.
            saveFile = new SaveFile();
        }

        coins = saveFile.coins;
        totalCoins = saveFile.totalCoins;
        maxAltitude = saveFile.maxAltitude;
        currentSkin = saveFile.currentSkin;
        multiplier = saveFile.multiplier;
        showTuto = saveFile.showTuto;

        currentType1Challenge = saveFile.currentType1Challenge;
        currentType1ChallengeProgress = saveFile.currentType1ChallengeProgress;
        currentType2Challenge = saveFile.currentType2Challenge;
        currentType2ChallengeProgress = saveFile.currentType2ChallengeProgress;
        currentType3Challenge = saveFile.currentType3Challenge;
        currentType3ChallengeProgress = saveFile.currentType3ChallengeProgress;

        // Every kind gets an entry, since the store and the extra-life check index them directly.
        activeQuantity = new Dictionary<ActiveType, int>
        {
            { ActiveType.Magnet, saveFile.magnetQuantity },
            { ActiveType.Boost, saveFile.boostQuantity }
        };
        passiveQuantity = new Dictionary<PassiveSkills, int>
        {
            { PassiveSkills.Shield, saveFile.shieldQuantity },
            { PassiveSkills.ExtraLife, saveFile.extraLifeQuantity }
        };
    }

    public void SaveGame()
    {
        saveFile.coins = coins;
        saveFile.totalCoins = totalCoins;
        saveFile.maxAltitude = maxAltitude;
        saveFile.currentSkin = currentSkin;
        saveFile.multiplier = multiplier;
        saveFile.showTuto = showTuto;

        saveFile.currentType1Challenge = currentType1Challenge;
        saveFile.currentType1ChallengeProgress = currentType1ChallengeProgress;
        saveFile.currentType2Challenge = currentType2Challenge;
        saveFile.currentType2ChallengeProgress = currentType2ChallengeProgress;
        saveFile.currentType3Challenge = currentType3Challenge;
        saveFile.currentType3ChallengeProgress = currentType3ChallengeProgress;

        // The indexers throw KeyNotFoundException if an entry was removed, so all four entries
        // made in LoadGame must stay in the dictionaries.
        saveFile.magnetQuantity = activeQuantity[ActiveType.Magnet];
        saveFile.boostQuantity = activeQuantity[ActiveType.Boost];
        saveFile.shieldQuantity = passiveQuantity[PassiveSkills.Shield];
        saveFile.extraLifeQuantity = passiveQuantity[PassiveSkills.ExtraLife];

        // WriteAllText replaces the file in full. Fields that are not mirrored here, such as
        // sfxVolume, which SoundManager reads, are written with the values the same object holds.
        File.WriteAllText(savePath, JsonMapper.ToJson(saveFile));
    }
}
