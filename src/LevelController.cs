using System;
using UnityEngine;

/// <summary>
/// Every game subscribes to these in OnEnable; Start begins the level once they all have.
/// </summary>
public class LevelController : MonoBehaviour
{
    public Action OnStartLevel;
    public Action OnFinishLevel;

    void Start()
    {
        OnStartLevel?.Invoke();
    }
}
