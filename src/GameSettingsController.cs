/*
 * Loads the saved vibration and sound preferences on Start, writing defaults when a key is absent.
 * It then derives the ad and VIP flags from whether purchase keys exist in PlayerPrefs. The static
 * flags let other scripts read the settings without holding this component. Vibration is stored as
 * 1 for on and 2 for off. SetAdsNon must run before SetVip, because SetVip can clear adsActive.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameSettingsController : MonoBehaviour
{
    public static bool vibroActive;
    public static bool adsActive;
    public static bool vipActive;
    public AudioMixer audioMixer;
   public void Start()
    {
        if (!PlayerPrefs.HasKey("Vibration"))
        {
            PlayerPrefs.SetInt("Vibration", 1);
            vibroActive = true;
        }
        else
        {
            SetVibrationStatus(PlayerPrefs.GetInt("Vibration"));
        }

        if (!PlayerPrefs.HasKey("SoundValue"))
        {
            // On first launch 0 is pushed to the mixer and saved, the same level EnableSound uses
            // for sound on.
            SetSoundSettings(0f);
        }
        else
        {
            SetSoundSettings(PlayerPrefs.GetFloat("SoundValue"));

        }
        SetAdsNon();
        SetVip();
    }
    public void SetVibrationStatus(int number)
    {
        // Values other than 1 and 2 change neither the key nor vibroActive, so a stray stored
        // value leaves vibroActive at its default false.
        if (number == 1)
        {
            PlayerPrefs.SetInt("Vibration", 1);
            vibroActive = true;
        }
        else if (number == 2)
        {
            PlayerPrefs.SetInt("Vibration", 2);
            vibroActive = false;
        }
    }
    public void SetSoundSettings(float soundValue)
    {
        audioMixer.SetFloat("Volume", soundValue);
        PlayerPrefs.SetFloat("SoundValue", soundValue);
    }

    public void SetAdsNon()
    {
        // Only the key's presence matters, not its value: once BuyNonAds writes it, adsActive is
        // false on every later call.
        if (!PlayerPrefs.HasKey("AdsNon"))
        {
            adsActive = true;
        }
        else
        {
            adsActive = false;
        }
    }

    /// <summary>
    /// Runs after SetAdsNon: VIP turns ads off; otherwise adsActive stays as SetAdsNon set it.
    /// </summary>
    public void SetVip()
    {
        // With no key vipActive is true; with the key present both vipActive and adsActive become
        // false.
        if (!PlayerPrefs.HasKey("BuyVip"))
        {
            vipActive = true;
        }
        else
        {
            vipActive = false;
            adsActive = false;
        }
    }



}
