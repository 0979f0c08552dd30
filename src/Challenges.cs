/// <summary>
/// Type 1 challenges: altitude, kills, combos and coins. Group values (Meters_Challenge,
/// Kill_Challenge, Kill_Especific, Combo_Challenge, Collect_Challenges, OnePlay) are flags that
/// the challenges carry; they are not challenges themselves.
/// </summary>
[System.Flags]
public enum Type1ChallengesEnum
{
    Meters = 1,
    Meters_OnePlay = 2 | OnePlay,
    Kill_Challenge = 4,
    Kill_Especific = 8,
    Combo_Challenge = 16,
    Combo = Combo_Challenge | 32,
    Collect_Challenges = 64,
    Collect = Collect_Challenges | 128,
    Meters_NoEnemies = 256 | OnePlay,
    Meters_NoWalls = 512 | OnePlay,
    Meters_NoCoins = 1024 | OnePlay,
    OnePlay = 2048,
    Kills = Kill_Challenge | 4096,
    Kill_Broco = Kill_Challenge | Kill_Especific | 8192,
    Kill_Hot = Kill_Challenge | Kill_Especific | 16384,
    Kill_Pie = Kill_Challenge | Kill_Especific | 32768,
    Combo_OnePlay = Combo_Challenge | OnePlay,
    Collect_OnePlay = Collect_Challenges | OnePlay,
    // The altitude bits 1 | 2 | 256 | 512 | 1024, without OnePlay.
    Meters_Challenge = 1795
}

/// <summary>
/// Type 2 challenges: buying, using and spending. BuyChallenges and UseChallenges are groups.
/// </summary>
[System.Flags]
public enum Type2ChallengesEnum
{
    BuyChallenges = 1,
    UseChallenges = 2,
    Spend = 4,
    BuyBoost = BuyChallenges | 8,
    BuyMagnet = BuyChallenges | 16,
    BuyShield = BuyChallenges | 32,
    BuyRes = BuyChallenges | 64,
    UseBoost = UseChallenges | 128,
    UseMagnet = UseChallenges | 256,
    UseShield = UseChallenges | 512,
    UseRes = UseChallenges | 1024
}

/// <summary>
/// Type 3 challenges. Bits 0, 3, 5, 11 and 21 form the mask 2099241 in ChallengesCounter.Update,
/// so only CellphoneUpsideDown may use any of them; the other own bits skip 8, 32, 2048 and 1 << 21.
/// </summary>
[System.Flags]
public enum Type3ChallengesEnum
{
    CountChallenges = 2,
    Accumulative = 4,
    OnePlay = 16,
    CellphoneUpsideDown = CountChallenges | OnePlay | 1,
    //Accumulative counters
    PlayAsRed = CountChallenges | Accumulative | 1 << 6,
    PlayAsGreen = CountChallenges | Accumulative | 1 << 7,
    PlayAsBlue = CountChallenges | Accumulative | 1 << 8,
    OpenChest = CountChallenges | Accumulative | 1 << 9,
    DeathByLavaOnCageRow = CountChallenges | Accumulative | 1 << 10,
    DeathOver700m = CountChallenges | Accumulative | 1 << 12,
    UseJumpPad = CountChallenges | Accumulative | 1 << 13,
    //One play counters
    HitSameObjectOnePlay = CountChallenges | OnePlay | 1 << 14,
    DestroyCagesInOnePlay = CountChallenges | OnePlay | 1 << 15,
    KillOneOfAllOnePlay = CountChallenges | OnePlay | 1 << 16,
    DeathOnEngage = CountChallenges | OnePlay | 1 << 17,
    //Single events
    DeathByCage = 1 << 18,
    LoseTugOfWar = 1 << 19,
    DeathByBamboo = 1 << 20,
    WatchVideo = 1 << 22,
    ChangeSkin = 1 << 23,
    DeathByLava100_120 = 1 << 24,
    DeathByLava200_210 = 1 << 25,
    DeathByLava500_520 = 1 << 26,
    DeathByLava1000_1100 = 1 << 27
}

[System.Serializable]
public class Type1Challenge
{
    public Type1ChallengesEnum challenge;
    public int quantity;
}

[System.Serializable]
public class Type2Challenge
{
    public Type2ChallengesEnum challenge;
    public int quantity;
}

[System.Serializable]
public class Type3Challenge
{
    public Type3ChallengesEnum challenge;
    public int quantity;
}
