using UnityEngine;

public class UISoundsPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioSource musicAS;
    [SerializeField]
    private AudioSource effectsAS;

    [SerializeField]
    private AudioClip livingRoomMusic;
    [SerializeField]
    private AudioClip sleepingMusic;
    [SerializeField]
    private AudioClip danceMusic;

    [SerializeField]
    private AudioClip buyFoodCoinClip;
    [SerializeField]
    private AudioClip popUpClosedClip;
    [SerializeField]
    private AudioClip buttonClickedClip;
    [SerializeField]
    private AudioClip openBoxClip;
    [SerializeField]
    private AudioClip shakeBoxClip;
    [SerializeField]
    private AudioClip lostMinigameClip;

    private void Start()
    {
        SetMusicMuted(PlayerPrefs.GetInt("musicOn") != 1);
    }

    public void SetMusicMuted(bool muted)
    {
        musicAS.mute = muted;
    }

    public void PlayLivingRoomMusic()
    {
        PlayMusic(livingRoomMusic);
    }

    public void PlaySleepingMusic()
    {
        PlayMusic(sleepingMusic);
    }

    public void PlayDanceMusic()
    {
        PlayMusic(danceMusic);
    }

    public void StopMusic()
    {
        musicAS.Stop();
    }

    private void PlayMusic(AudioClip clip)
    {
        if (musicAS.clip == clip && musicAS.isPlaying)
        {
            return;
        }

        musicAS.clip = clip;
        musicAS.loop = true;
        musicAS.Play();
    }

    public void BuyFoodCoin()
    {
        effectsAS.PlayOneShot(buyFoodCoinClip);
    }

    public void PopUpClosed()
    {
        effectsAS.PlayOneShot(popUpClosedClip);
    }

    public void ButtonClicked()
    {
        effectsAS.PlayOneShot(buttonClickedClip);
    }

    public void OpenBox()
    {
        effectsAS.PlayOneShot(openBoxClip);
    }

    public void ShakeBox()
    {
        effectsAS.PlayOneShot(shakeBoxClip);
    }

    public void LostMinigame()
    {
        effectsAS.PlayOneShot(lostMinigameClip);
    }
}
