/*
 * Holds one car's shop and upgrade state: price, owned flag, selected flag, base stats and three
 * upgrade levels. The properties only wrap private fields. Because the class is Serializable,
 * Unity and the binary save file both store it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CarInfo
{
    public string name;
    public CarType type;
    [SerializeField] private int priсe;
    /// <summary>
    /// CarInformation.currentCar returns the first car whose flag is set.
    /// </summary>
    public bool current;
    /// <summary>
    /// This field has no SerializeField, so Unity neither shows nor stores it. BinaryFormatter
    /// still saves it, because it writes every field of a Serializable class.
    /// </summary>
    private bool bought;
    public int engineOriginal ;
    public int brakeOriginal ;
    public int steerOriginal ;
    /// <summary>
    /// Upgrade levels are plain counts. RefreshUpgrade multiplies the engine and brake levels by
    /// 300.
    /// </summary>
    [SerializeField] private int engineUpgrade;
    [SerializeField] private int brakeUpgrade;
    [SerializeField] private int steerUpgrade;
    
    public int Priсe
    {
        get => priсe;
        set => priсe = value;
    }
    public bool Bougth
    {
        get => bought;
        set => bought = value;
    }

    public int EngineUpgrade{
        get => engineUpgrade;   
        set => engineUpgrade = value;
    }
    public int BrakeUpgrade{
        get => brakeUpgrade;
        set => brakeUpgrade = value;
    }
    public int SteerUpgrade{
        get => steerUpgrade;
        set => steerUpgrade = value;
    }
}
