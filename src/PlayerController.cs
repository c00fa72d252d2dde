/*
 * Holds the player's tomato balance and writes it to on-screen text and PlayerPrefs on every
 * change. It also tracks best knife and stage counts, and reports the knife best to the platform
 * leaderboard. Tomatoes are added through the static PlussTomatosAction event and spent through
 * MinusTomatos. SetStageAndKnife compares the static knifeAllCount and stageCount with the stored
 * bests.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private Text tomatosCountText;
    [SerializeField]
    private Text knifeCountForBoardCount;
    [SerializeField]
    private Text stageCountText;

    [SerializeField]
    public int playerTomatosCount;

    private const string leaderBoardId = "YOUR_LEADERBOARD_ID";

    public static int knifeAllCount;
    public static int stageCount;

    /// <summary>
    /// Static, so callers need no reference to the component; every instance subscribed in Awake
    /// receives each raise.
    /// </summary>
    public static System.Action<int> PlussTomatosAction;

    void Awake()
    {
        // OnDestroy removes this subscription, so a destroyed controller gets no tomatoes.
        PlussTomatosAction += PlussTomatos;
        
        if (!PlayerPrefs.HasKey("TomatosCount"))
        {
            playerTomatosCount = 0;
            PlayerPrefs.SetInt("TomatosCount", playerTomatosCount);
        }
        // The key exists by this point, so the balance always comes from storage; a first run
        // shows 0.
        playerTomatosCount = PlayerPrefs.GetInt("TomatosCount");
        tomatosCountText.text = PlayerPrefs.GetInt("TomatosCount").ToString();
        
        ShoweResult();
    }

    void OnDestroy()
    {
        PlussTomatosAction -= PlussTomatos;
    }
    
   public void ShoweResult()
    {
        if (PlayerPrefs.HasKey("KnifeForBoard"))
        {
            knifeCountForBoardCount.text = "Knife " + PlayerPrefs.GetInt("KnifeForBoard").ToString();
        }
        else
        {
            PlayerPrefs.SetInt("KnifeForBoard", 0);
            knifeCountForBoardCount.text = "Knife " + PlayerPrefs.GetInt("KnifeForBoard").ToString();
        }

        if (PlayerPrefs.HasKey("StageForBoard"))
        {
            stageCountText.text = "Level " + PlayerPrefs.GetInt("StageForBoard").ToString();
        }
        else
        {
            PlayerPrefs.SetInt("StageForBoard", 0);
            stageCountText.text = "Level " + PlayerPrefs.GetInt("StageForBoard").ToString();
        }
        
    }

   public void SetStageAndKnife()
    {
        // Bests only rise: an equal or lower run keeps the stored value and skips the leaderboard
        // report.
        if (knifeAllCount > PlayerPrefs.GetInt("KnifeForBoard"))
        {
            PlayerPrefs.SetInt("KnifeForBoard", knifeAllCount);
            // Sends the freshly stored best; the callback only logs on success.
            Social.ReportScore(PlayerPrefs.GetInt("KnifeForBoard"), leaderBoardId, (bool success) => {
                if (success == true)
                {
                    Debug.Log("Удачно добавлено в таблицу рекордов");
                }
            });
        

        }
        // The stage best is stored locally but not reported to the leaderboard.
        if (stageCount > PlayerPrefs.GetInt("StageForBoard"))
        {
            PlayerPrefs.SetInt("StageForBoard", stageCount);
        }
        

    }

    public void ShoweLearderBoard()
    {
        Social.ShowLeaderboardUI();
    }
    void PlussTomatos(int tomatosCount)
    {
        playerTomatosCount += tomatosCount;
        tomatosCountText.text = playerTomatosCount.ToString();
        PlayerPrefs.SetInt("TomatosCount", playerTomatosCount);
    }

    public void MinusTomatos(int tomatoesCount)
    {
        // Subtracts without a lower bound; BuyKnife and BuyRandomKnife check the balance before
        // calling.
        playerTomatosCount -= tomatoesCount;
        tomatosCountText.text = playerTomatosCount.ToString();
        PlayerPrefs.SetInt("TomatosCount", playerTomatosCount);
    }

}
