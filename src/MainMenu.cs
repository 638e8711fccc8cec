/*
 * Runs when the main menu scene loads. Awake loads the save, plays the menu music at the saved
 * volume and starts the analytics session once per run. Start then signals a pending level unlock
 * to its world.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public AudioClip mainMenuSong;

    public WorldInfo[] worlds;

    /// <summary>
    /// Static, so it survives scene reloads and the session starts only once per process.
    /// </summary>
    private static bool flurrySessionStarted = false;

    void Awake()
    {
        Blackboard.Instance.LoadGame();
        MusicManager.Instance.SetVolume(Blackboard.Instance.saveData.musicVolume);
        MusicManager.Instance.Play(mainMenuSong);
        if (!flurrySessionStarted) {
            flurrySessionStarted = true;
            BravoFlurry.StartSession();
        }
    }

    void Start()
    {
        // Zero means nothing is pending, so world 0 is never signalled; the value is reset so the
        // unlock shows only once.
        if (Blackboard.Instance.nextUnlockedWorld != 0)
        {
            this.worlds[Blackboard.Instance.nextUnlockedWorld].NewLevelUnlocked();
            Blackboard.Instance.nextUnlockedWorld = 0;
        }
    }
}
