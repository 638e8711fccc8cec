/*
 * Holds the clips a vehicle can play, in one public array per sound kind filled in the inspector,
 * and hands out one clip per call. Every getter follows the same rule: an empty array returns
 * null, and otherwise one element is chosen uniformly at random. Vehicle reads the engine and
 * ambient clips once in Awake and draws hit clips on each collision.
 */
using UnityEngine;

/**
 *  Vehicle's audio bank
 *
 *  This class contains all the audio clips that used by a vehicle.
 *  Each type of vehicle must have an instance of this class with
 *  all its sounds, in order to be played when necessary.
 *
 */
public class VehicleSoundsBank : MonoBehaviour
{
    /// <summary>
    /// Any array may be left empty, in which case its getter returns null.
    /// </summary>
    public AudioClip[] engineTurnOn;
    public AudioClip[] engineTurnOff;
    public AudioClip[] engineThrotle;
    public AudioClip[] engineIdle;

    public AudioClip[] engineChangeGear;
    public AudioClip[] engineTurbo;
    public AudioClip[] engineReleaseHighRPM;
    public AudioClip[] engineReleaseLowRPM;
    public AudioClip[] skid;
    public AudioClip[] mediumHit;
    public AudioClip[] heavyHit;
    public AudioClip[] smallexplosion;
    public AudioClip[] bigExplosion;
    public AudioClip[] horn;
    public AudioClip[] alarm;
    public AudioClip[] hornLoop;
    public AudioClip[] metalSparks;
    public AudioClip[] ambient;

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the index is always 0 to Length -
    /// 1; with three clips, each has a one-in-three chance.
    /// </summary>
    public AudioClip getEngineTurnOn()
    {
        if (engineTurnOn.Length > 0)
        {
            return engineTurnOn[Random.Range(0, engineTurnOn.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getEngineTurnOff()
    {
        if (engineTurnOff.Length > 0)
        {
            return engineTurnOff[Random.Range(0, engineTurnOff.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getEngineThrotle()
    {
        if (engineThrotle.Length > 0)
        {
            return engineThrotle[Random.Range(0, engineThrotle.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getEngineIdle()
    {
        if (engineIdle.Length > 0)
        {
            return engineIdle[Random.Range(0, engineIdle.Length)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Called once in Awake, so a vehicle keeps one gear-change clip for its lifetime.
    /// </summary>
    public AudioClip getEngineChangeGear()
    {
        if (engineChangeGear.Length > 0)
        {
            return engineChangeGear[Random.Range(0, engineChangeGear.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getEngineTurbo()
    {
        if (engineTurbo.Length > 0)
        {
            return engineTurbo[Random.Range(0, engineTurbo.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getSkid()
    {
        if (skid.Length > 0)
        {
            return skid[Random.Range(0, skid.Length)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Drawn anew on each medium collision, so repeated hits can sound different.
    /// </summary>
    public AudioClip getMediumHit()
    {
        if (mediumHit.Length > 0)
        {
            return mediumHit[Random.Range(0, mediumHit.Length)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Drawn anew on each heavy collision, with the same empty-to-null rule.
    /// </summary>
    public AudioClip getHeavyHit()
    {
        if (heavyHit.Length > 0)
        {
            return heavyHit[Random.Range(0, heavyHit.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getSmallexplosion()
    {
        if (smallexplosion.Length > 0)
        {
            return smallexplosion[Random.Range(0, smallexplosion.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getBigExplosion()
    {
        if (bigExplosion.Length > 0)
        {
            return bigExplosion[Random.Range(0, bigExplosion.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getHorn()
    {
        if (horn.Length > 0)
        {
            return horn[Random.Range(0, horn.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getAlarm()
    {
        if (alarm.Length > 0)
        {
            return alarm[Random.Range(0, alarm.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getHornLoop()
    {
        if (hornLoop.Length > 0)
        {
            return hornLoop[Random.Range(0, hornLoop.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getMetalSparks()
    {
        if (metalSparks.Length > 0)
        {
            return metalSparks[Random.Range(0, metalSparks.Length)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Picked once in Awake and looped while the engine runs.
    /// </summary>
    public AudioClip getAmbient()
    {
        if (ambient.Length > 0)
        {
            return ambient[Random.Range(0, ambient.Length)];
        }
        else
        {
            return null;
        }
    }

    public AudioClip getEngineReleaseHighRPM()
    {
        if (engineReleaseHighRPM.Length > 0)
        {
            return engineReleaseHighRPM[Random.Range(0, engineReleaseHighRPM.Length)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Follows the same empty-to-null rule as every getter in this class.
    /// </summary>
    public AudioClip getEngineReleaseLowRPM()
    {
        if (engineReleaseLowRPM.Length > 0)
        {
            return engineReleaseLowRPM[Random.Range(0, engineReleaseLowRPM.Length)];
        }
        else
        {
            return null;
        }
    }
}
