using System.Collections.Generic;

/// <summary>
/// Field initializers are the values a new save starts from.
/// </summary>
[System.Serializable]
public class SaveFile
{
    //Audio settings
    public float sfxVolume = 1;
    public float musicVolume = 1;

    //Player data
    public int coins = 0;
    public int totalCoins = 0;
    public int totalAltitude = 0;
    public int maxAltitude = 0;
    public int totalEnemiesSlain = 0;
    public int totalSpentCoins = 0;
    public int totalPlaySessions = 0;
    public int boostUses = 0;
    public int hazardSwordUses = 0;
    public int hittedTimes = 0;
    /// <summary>
    /// Starts as an empty list, so a new save never holds null here.
    /// </summary>
    public List<int> boughtSkins = new List<int>();
    public int currentSkin = 0;

    //Other settings
    public bool showTuto = true;
    public float multiplier = 1f;

    //Ticket
    public int tickets = 0;
    
    //Challenges
    /// <summary>
    /// Each challenge type stores its current challenge index and progress.
    /// </summary>
    public int currentType1Challenge = 0;
    public int currentType1ChallengeProgress = 0;
    public int currentType2Challenge = 0;
    public int currentType2ChallengeProgress = 0;
    public int currentType3Challenge = 0;
    public int currentType3ChallengeProgress = 0;
    
    //Boost
    /// <summary>
    /// Stock of each power-up the player owns.
    /// </summary>
    public int boostQuantity = 0;
    public int magnetQuantity = 0;
    public int shieldQuantity = 0;
    public int extraLifeQuantity = 0;

    // Shop daily update
    public int lastTimeStamp;
}
