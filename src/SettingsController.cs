/*
 * Connects the settings screen's buttons to GameSettingsController. Within each on/off pair, the
 * button matching the current state is disabled, and the chosen value is passed on for storage.
 * Start sets button states from PlayerPrefs and subscribes to PurchaseManager. Any non-consumable
 * purchase is treated as ad removal by writing the AdsNon key. The class also opens the terms and
 * privacy pages with Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;


public class SettingsController : MonoBehaviour
{
    [SerializeField]
    private GameSettingsController gameSettings;

    const string privacyPolicy = "https://dalroren-website.example/privacy_policy.html";

    const string termsOfService = "https://dalroren-website.example/terms_of_service.html";

    [SerializeField]
    private Button onVibrationButton;
    [SerializeField]
    private Button offVibrationButton;
    [SerializeField]
    private Button onSoundButton;
    [SerializeField]
    private Button offSoundButton;
    
   

    void Start()
    {
        
            if (PlayerPrefs.HasKey("SoundValue"))
            {
                // Sound counts as on at 0 and above and off below 0, matching the 0 and -80 that
                // EnableSound and DisableSound store; with no key the buttons keep their scene
                // state.
                if (PlayerPrefs.GetFloat("SoundValue") < 0f)
                {
                    onSoundButton.interactable = true;
                    offSoundButton.interactable = false;
                }
                else if (PlayerPrefs.GetFloat("SoundValue") >= 0f)
                {
                    onSoundButton.interactable = false;
                    offSoundButton.interactable = true;
                }

            }
            if (PlayerPrefs.HasKey("Vibration"))
            {
                // 1 means on and 2 means off; any other value leaves the buttons as set in the
                // scene.
                if (PlayerPrefs.GetInt("Vibration") == 2)
                {
                    onVibrationButton.interactable = true;
                    offVibrationButton.interactable = false;
                }
                else if (PlayerPrefs.GetInt("Vibration") == 1)
                {
                    onVibrationButton.interactable = false;
                    offVibrationButton.interactable = true;
                }
            }
        
        
        // The subscription is made in Start but removed in OnDisable, and Start runs only once, so
        // after the object is disabled and re-enabled, purchases are no longer heard.
        PurchaseManager.OnPurchaseNonConsumable += PurchaseManager_OnPurchaseNonConsumable;

 
    }

    private void OnDisable()
    {
        
        PurchaseManager.OnPurchaseNonConsumable -= PurchaseManager_OnPurchaseNonConsumable;
    }

   
       /// <summary>
       /// Any non-consumable purchase triggers ad removal whatever the product; the handler
       /// unsubscribes itself, so it acts at most once.
       /// </summary>
       private void PurchaseManager_OnPurchaseNonConsumable(PurchaseEventArgs args)
        {
            BuyNonAds();
            PurchaseManager.OnPurchaseNonConsumable -= PurchaseManager_OnPurchaseNonConsumable;
        }
   

    public void BuyNonAds()
    {
        //это для покупки отключения рекламы (не удалять)
        PlayerPrefs.SetString("AdsNon", "ads");
        // SetAdsNon checks only that the key exists, so adsActive turns false straight away.
        gameSettings.SetAdsNon();
    }

    public void EnableVibration()
    {
        // Vibrates once on the device when the setting is turned on.
        Handheld.Vibrate();
        onVibrationButton.interactable = false ;
        offVibrationButton.interactable = true;
        gameSettings.SetVibrationStatus(1);
    }
    public void DisableVibration()
    {
        onVibrationButton.interactable = true;
        offVibrationButton.interactable = false;
        gameSettings.SetVibrationStatus(2);
    }

    public void EnableSound()
    {
        onSoundButton.interactable = false;
        offSoundButton.interactable = true;
        gameSettings.SetSoundSettings(0f);
    }
    public void DisableSound()
    {
        onSoundButton.interactable = true;
        offSoundButton.interactable = false;
        // -80 is the mixer's lowest level in decibels and silences the group; 0 is unity gain.
        gameSettings.SetSoundSettings(-80f);
    }

    

    public void OpenTermsUrl()
    {
        Application.OpenURL(termsOfService);
    }
    public void OpenPolicyUrl()
    {
        Application.OpenURL(privacyPolicy);
    }
}
