/*
 * Keeps the music and sound toggles in the options window in step with the saved flags in
 * UserData. Start applies the saved state to the sprites and audio category volumes. Each toggle
 * flips its flag, then sets that category to full volume or silence and updates its sprite.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
    [SerializeField]
    private UISprite musicOn;
    [SerializeField]
    private UISprite musicOff;
    [SerializeField]
    private UISprite soundOn;
    [SerializeField]
    private UISprite soundOff;

    // Use this for initialization
    void Start()
    {
        // Only the "on" sprites follow the flags; the "off" sprites stay enabled in every state.
        musicOn.enabled = UserData.musicOn;
        musicOff.enabled = true;
        soundOn.enabled = UserData.soundOn;
        soundOff.enabled = true;

        AudioController.SetCategoryVolume("Music", UserData.musicOn ? 1f : 0f);
        AudioController.SetCategoryVolume("sfx", UserData.soundOn ? 1f : 0f);
    }

	public void ToggleMusic(UnityEngine.Object sender)
    {
        UserData.musicOn = !UserData.musicOn;
        AudioController.SetCategoryVolume("Music", UserData.musicOn ? 1f : 0f);

        musicOn.enabled = UserData.musicOn;
        musicOff.enabled = true;
    }

    public void ToggleSound(UnityEngine.Object sender)
    {
        UserData.soundOn = !UserData.soundOn;
        AudioController.SetCategoryVolume("sfx", UserData.soundOn ? 1f : 0f);

        soundOn.enabled = UserData.soundOn;
        soundOff.enabled = true;

        // Plays a sample only when sound is switched on, after the volume is back at 1, so it can
        // be heard.
        if (UserData.soundOn) AudioController.Play("ui_customize_scroll");
    }
}
