/// <summary>
/// Enemy families are flags; each kind carries its family's flag plus its own bit, so
/// (type &amp; EnemyType.HotDog) != 0 holds for every hot dog.
/// </summary>
[System.Flags]
public enum EnemyType
{
    Bubble = 1,
    HotDog = 2,
    MuayPie = 4,
    KungFuBrocoli = 8,
    HotDog_1 = HotDog | 16,
    HotDog_2 = HotDog | 32,
    HotDog_3 = HotDog | 64,
    HotDog_4 = HotDog | 128,
    MuayPie_1 = MuayPie | 256,
    MuayPie_2 = MuayPie | 512,
    MuayPie_3 = MuayPie | 1024,
    MuayPie_4 = MuayPie | 2048,
    KungFuBroccoli_1 = KungFuBrocoli | 4096,
    KungFuBroccoli_2 = KungFuBrocoli | 8192,
    KungFuBroccoli_3 = KungFuBrocoli | 16384,
    KungFuBroccoli_4 = KungFuBrocoli | 32768
}

public enum EnemyState
{
    Idle,
    OnTap
}

// Values 0, 1 and 2 index the three warning signs.
public enum BoulderLane
{
    Left,
    Center,
    Right
}

public enum DecorationNames
{
    None,
    Lantern,
    Banner
}

public enum KillRewardEnum
{
    Magnet,
    Boost,
    Shield
}

public enum ActiveType
{
    Magnet,
    Boost
}

public enum PassiveSkills
{
    Shield,
    ExtraLife
}

[System.Flags]
public enum EnemySlayedFlags
{
    NoneSlayed = 0,
    HotDogSlayed = 1,
    MuayPieSlayed = 2,
    BrocoliSlayed = 4
}
