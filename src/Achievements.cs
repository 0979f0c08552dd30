using UnityEngine;

/// <summary>
/// Keeps the lifetime totals held in the save.
/// </summary>
public class Achievements : MonoBehaviour
{
    public static Achievements Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void Hitted()
    {
        PlayerData.Instance.saveFile.hittedTimes++;
    }

    public void EnemySlain()
    {
        PlayerData.Instance.saveFile.totalEnemiesSlain++;
    }

    public void CoinSpent(int amount)
    {
        PlayerData.Instance.saveFile.totalSpentCoins += amount;
    }

    // GameManager posts totalCoins right after this, so the run's coins are added here.
    public void EndGameAchievements(int altitude, int coins)
    {
        PlayerData.Instance.saveFile.totalAltitude += altitude;
        PlayerData.Instance.saveFile.totalPlaySessions++;
        PlayerData.Instance.totalCoins += coins;
    }
}
