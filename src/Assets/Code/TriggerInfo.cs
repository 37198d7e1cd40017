/*
 * Marks a trigger with one of the Type kinds, chosen through the public mType field.
 */
using UnityEngine;

public class TriggerInfo : MonoBehaviour
{
    public enum Type
    {
        kDeath,
        kSpin,
        kGas,
        kBoost,
        kCoin,
        kLaunch,
        kGasOff,
        kGasOn,
        kTurnOff,
        kTurnOn,
        kBank,
        kDrift
    }

    public Type mType;
}
