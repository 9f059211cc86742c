/*
 * Holds the lives and the last level result on one shared instance. Awake fills lifes from
 * maxLifes, and SubtractLifes lowers it by one with no floor.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;

    public enum LastLevelResult { Win, Lose }
    public LastLevelResult lastLevelResult = LastLevelResult.Lose;

    public int maxLifes = 3;
    public int lifes;

    void Awake()
    {
        instance = this;
        lifes = maxLifes;
    }

    public void RestartLifes()
    {
        lifes = maxLifes;
    }

    public void SubtractLifes()
    {
        lifes--;
    }
}
