/*
 * Drives the main menu of a car game: a car picker, a level picker, and overlays for settings,
 * rankings, coin purchase, customization and loading. Awake reads saved sound, coin and control
 * settings from ObscuredPrefs, and Start opens the car picker, may show ads, and loads best
 * results and unlock flags. Each frame Update redraws coins, stat bars, the shown car, the level
 * panel and the buy or select buttons from carSelectNo and levelNo. The Sag and Sol handlers step
 * those indices, and Escape closes the top overlay. Purchases subtract from toplamPara and save
 * both the balance and the unlock flag.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Index of the car on show, stepped by Sag and Sol. It is static, so it is shared by all
    /// instances and outlives a scene load.
    /// </summary>
    public static int carSelectNo=0;  
    /// <summary>
    /// Stat bar fill amounts from 0 to 1, chosen per car by CarShow and applied to the bar images
    /// in Update.
    /// </summary>
    private float driftGucScore, speedGucScore, accGucScore;
    public Sprite[] bolumResimleri;
    /// <summary>
    /// Index of the level on show. Best results and the scene build index are both read at levelNo
    /// + 1.
    /// </summary>
    private int levelNo;
    public GameObject carSelect, levelSelect,settingMenu,siralamaMenu,paraSatinAlMenu,costimizeMenu,loadingMenu;
    public GameObject[] carShow,oklar,oklar1;
    public Image driftGuc, speedGuc, accGuc,levelImage,volumeCheck,effectCheck,gameController;
    /// <summary>
    /// ses 0 means music on and 1 means off, sesEfect 0 means effects on, and oynamaSekli 0 or 1
    /// picks the controlResimleri sprite.
    /// </summary>
    private int ses,sesEfect,oynamaSekli;
    private float volume;
    private AudioSource gameSound;
    public Text bestScoreText, bestTimeText;
    /// <summary>
    /// Indexed by level number 1 to 6; Start never loads slot 0.
    /// </summary>
    private float[] bestScore = new float[7];
    private float[] bestTime = new float[7];
    
    private ObscuredFloat toplamPara;
    public Text[] toplamParaText;
    public GameObject carParaGameObject,levelParaGameObject;
    public Text carParaText, levelParaText;
    public Sprite[] carSelectSprite;
    public Image carSelectButtonImage,levelSelectbuttonImage;
    public Text carSelectButtonText,levelSelectButtonText,baglantiYokText,paraSatinAlText;
    /// <summary>
    /// Per car or level, 1 means unlocked and 0 locked. Start sets the first three of each to 1 and
    /// loads the rest from prefs.
    /// </summary>
    private ObscuredInt[] carKilit=new ObscuredInt[13];
    private ObscuredInt[] bolumKilit=new ObscuredInt[15];
    public ObscuredFloat[] carPara = new ObscuredFloat[13];
    public ObscuredFloat[] bolumPara = new ObscuredFloat[15];
    /// <summary>
    /// Written by BaglantiTesti and checked by SiralamaButton before the rankings open.
    /// </summary>
    public static bool baglantiDurumu;
    private GameObject[] arabaColorButtonColor = new GameObject[8];
    public Color[] colors;
    public Material[] arabaColor;
    public Sprite[] controlResimleri = new Sprite[2];
    /// <summary>
    /// Coins one rewarded video grants. ParaSatinAl lowers it each time the coin menu opens.
    /// </summary>
    private ObscuredFloat paraIzle;
    /// <summary>
    /// Read by Start to space out ads; this class never changes it.
    /// </summary>
    public static int videoReklamSay;
    public Image loadingImage;
	
	void Awake () {
       ses = ObscuredPrefs.GetInt("Ses");
       sesEfect = ObscuredPrefs.GetInt("SesEfect");
       toplamPara = ObscuredPrefs.GetFloat("ToplamPara");
       oynamaSekli = ObscuredPrefs.GetInt("Oynama");
       gameSound = GameObject.Find("Sound").GetComponent<AudioSource>();
       // A stored value other than 0 or 1 leaves volume at 0 and the checkbox as the scene set it.
       if (ses==0)
       {
            volume = 0.4f;
            volumeCheck.enabled = true;
       }
       else if (ses == 1)
       {
            volume = 0;
            volumeCheck.enabled = false;
       }
	}
	
	void Start () {
        // For example, a counter of 2 passes both tests here: an interstitial after 3 seconds and
        // a Unity ad if one is ready.
        if (videoReklamSay % 3 == 2)
        {
            Invoke("ReklamAc", 3f);
        }
        StartCoroutine("BaglantiTesti");
        carSelect.SetActive(true);
        levelSelect.SetActive(false);
        settingMenu.SetActive(false);
        siralamaMenu.SetActive(false);
        costimizeMenu.SetActive(false);
        paraSatinAlMenu.SetActive(false);
        loadingMenu.SetActive(false);
        // This shows the raw float; Update rewrites all three texts as whole numbers every frame.
        toplamParaText[0].text = toplamPara.ToString();
        toplamParaText[1].text = toplamPara.ToString();
        toplamParaText[2].text = toplamPara.ToString();
        if (videoReklamSay % 5 == 2 && Advertisement.IsReady())
        {
            Advertisement.Show();
        }
        // Cars and levels 0 to 2 are always unlocked whatever prefs hold; only indices 3 and up
        // come from saved "Car"/"Level" keys.
        carKilit[0] = 1;
        carKilit[1] = 1;
        carKilit[2] = 1;

        bolumKilit[0] = 1;
        bolumKilit[1] = 1;
        bolumKilit[2] = 1;

        paraIzle = 8500;
        
        // Starts at 1 because the keys are numbered by level, which LevelMenuOzellik reads at
        // levelNo + 1.
        for (int i = 1; i < bestScore.Length;i++)
        {
            bestScore[i]=ObscuredPrefs.GetFloat("BestDrift" + i.ToString());
            bestTime[i]=ObscuredPrefs.GetFloat("BestTime" + i.ToString());
        }
         for (int i = 3; i < carKilit.Length; i++)
        {
            carKilit[i] = ObscuredPrefs.GetInt("Car"+i.ToString());
        }
        for (int i = 3; i < bolumKilit.Length; i++)
        {
            bolumKilit[i] = ObscuredPrefs.GetInt("Level" + i.ToString());
        }
        if (sesEfect == 1)
        {
            effectCheck.enabled = false;
        }
        else if (sesEfect == 0)
        {
            effectCheck.enabled = true;
        }
	}
    public IEnumerator BaglantiTesti()
    {
        // Reachability test: any request error marks the device offline, and a completed request
        // marks it online.
        WWW www = new WWW("https://www.google.com");
        yield return www;

        if (www.error != null)
        {
            baglantiDurumu = false;
        }
        else
        {
            baglantiDurumu = true;
        }
    }
	
	
	void Update () {
        // The cast drops the fraction, so 1234.9 coins show as "1234".
        toplamParaText[0].text = string.Empty + (int)toplamPara;
        toplamParaText[1].text = string.Empty + (int)toplamPara;
        toplamParaText[2].text = string.Empty + (int)toplamPara;

        driftGuc.fillAmount = driftGucScore;
        speedGuc.fillAmount = speedGucScore;
        accGuc.fillAmount = accGucScore;
        gameSound.volume = volume;

        // These run every frame, so panels follow carSelectNo and levelNo right after Sag, Sol or
        // a purchase changes them.
        CarShow();
        LevelMenuOzellik();
        ParaSatinAlButtonAktif();

        // The states are tested in order and the first match wins. A combination matching none,
        // such as level select with customization open, ignores Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //quit app
            if ((carSelect.activeSelf) && (!siralamaMenu.activeSelf) && (!settingMenu.activeSelf) && (!paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                Application.Quit();
            }
            //Level Back
            else if ((levelSelect.activeSelf) && (!siralamaMenu.activeSelf) && (!settingMenu.activeSelf) && (!paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                carSelect.SetActive(true);
                levelSelect.SetActive(false);
            }
            //siralama set false
            else if ((levelSelect.activeSelf) && (siralamaMenu.activeSelf) && (!settingMenu.activeSelf) && (!paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                carSelect.SetActive(false);
                levelSelect.SetActive(true);
                siralamaMenu.SetActive(false);
            }
            //setting menu set false
            else if ((levelSelect.activeSelf) && (!siralamaMenu.activeSelf) && (settingMenu.activeSelf) && (!paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                carSelect.SetActive(false);
                levelSelect.SetActive(true);
                settingMenu.SetActive(false);
            }
            else if ((levelSelect.activeSelf) && (!siralamaMenu.activeSelf) && (!settingMenu.activeSelf) && (paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                carSelect.SetActive(false);
                levelSelect.SetActive(true);
                paraSatinAlMenu.SetActive(false);
            }
           else if ((carSelect.activeSelf) && (siralamaMenu.activeSelf) && (!settingMenu.activeSelf) && (!paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                carSelect.SetActive(true);
                siralamaMenu.SetActive(false);
            }
            else if ((carSelect.activeSelf) && (!siralamaMenu.activeSelf) && (settingMenu.activeSelf) && (!paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                carSelect.SetActive(true);
                settingMenu.SetActive(false);
            }
            else if ((carSelect.activeSelf) && (!siralamaMenu.activeSelf) && (!settingMenu.activeSelf) && (paraSatinAlMenu.activeSelf) & (!costimizeMenu.activeSelf))
            {
                carSelect.SetActive(true);
                paraSatinAlMenu.SetActive(false);
            }
           else if ((carSelect.activeSelf) && (!siralamaMenu.activeSelf) && (!settingMenu.activeSelf) && (!paraSatinAlMenu.activeSelf) & (costimizeMenu.activeSelf))
            {
                carSelect.SetActive(true);
                costimizeMenu.SetActive(false);
            }
        }
	}
    void ReklamAc()
    {
        GoogleMobileAd.ShowInterstitialAd();
    }
    void CarShow()
    {
        // Each case only hides its neighbours, which relies on the index moving one step at a
        // time. A value outside 0 to 4 leaves the previous car and bars in place.
        switch (carSelectNo)
        {
            case 0:
                carShow[0].SetActive(true);
                carShow[1].SetActive(false);
                // oklar[0] is hidden only on car 0, and oklar[1] is hidden on car 4 and shown
                // again on car 3.
                oklar[0].SetActive(false);
                driftGucScore = 0.2f;
                speedGucScore = 0.5f;
                accGucScore = 0.5f;
                break;
            case 1:
                oklar[0].SetActive(true);
                carShow[0].SetActive(false);
                carShow[1].SetActive(true);
                carShow[2].SetActive(false);
                driftGucScore = 0.3f;
                speedGucScore = 0.52f;
                accGucScore = 0.52f;
                break;
            case 2:

                carShow[1].SetActive(false);
                carShow[2].SetActive(true);
                carShow[3].SetActive(false);
                driftGucScore = 0.4f;
                speedGucScore = 0.54f;
                accGucScore = 0.55f;
                break;
            case 3:

                carShow[2].SetActive(false);
                carShow[3].SetActive(true);
                carShow[4].SetActive(false);
                oklar[1].SetActive(true);
                driftGucScore = 0.5f;
                speedGucScore = 0.56f;
                accGucScore = 0.58f;
                break;
            case 4:
                carShow[3].SetActive(false);
                carShow[4].SetActive(true);
                oklar[1].SetActive(false);
                driftGucScore = 0.6f;
                speedGucScore = 0.6f;
                accGucScore = 0.61f;
                break;

        }
    }
    void ParaSatinAlButtonAktif()
    {
        // Redrawn every frame: an unlocked item gets carSelectSprite[1] and a select label, and a
        // locked one gets carSelectSprite[0], its price and a buy label. Levels reuse the same
        // sprites.
        if (carKilit[carSelectNo] == 1)
        {
            carParaGameObject.SetActive(false);
            carSelectButtonImage.sprite = carSelectSprite[1];
            carSelectButtonText.text = "Car Select";
        }

        else if (carKilit[carSelectNo] == 0)
        {
            carParaGameObject.SetActive(true);
            carParaText.text = string.Empty + carPara[carSelectNo];
            carSelectButtonImage.sprite = carSelectSprite[0];
            carSelectButtonText.text = "Car Buy";
        }

        if (bolumKilit[levelNo] == 1)
        {
            levelParaGameObject.SetActive(false);
            levelSelectbuttonImage.sprite = carSelectSprite[1];
            levelSelectButtonText.text = "Play!";
        }

        else if (bolumKilit[levelNo] == 0)
        {
            levelParaGameObject.SetActive(true);
            levelParaText.text = string.Empty + bolumPara[levelNo];
            levelSelectbuttonImage.sprite = carSelectSprite[0];
            levelSelectButtonText.text = "Level Buy";
        }
    }
    void LevelMenuOzellik()
    {
        levelImage.sprite = bolumResimleri[levelNo];
        // levelNo 0 reads slot 1, matching the level-numbered keys loaded in Start.
        bestScoreText.text = string.Empty + (int)bestScore[levelNo+1];
        
        // Example: 125.7 seconds casts to 125, giving 2 minutes; the float remainder 5.7 is below
        // 10, so a zero is padded: "2:05:000". The last field is always "000".
        if ((bestTime[levelNo+1] % 60) < 10)
        {
            bestTimeText.text = string.Empty + Mathf.Floor((int)bestTime[levelNo+1] / 60) + ":0" + ((int)bestTime[levelNo+1] % 60) + ":000";
        }
        else
        {
            bestTimeText.text = string.Empty + Mathf.Floor((int)bestTime[levelNo+1] / 60) + ":" + ((int)bestTime[levelNo+1] % 60) + ":000";
        }


        // oklar1[1] is hidden at the last level (5) and oklar1[0] at the first (0). Any middle
        // level shows both.
        if (levelNo == 5)
        {
            oklar1[1].SetActive(false);
        }

        else if (levelNo == 0)
        {
            oklar1[0].SetActive(false);
        }
        else
        {
            oklar1[0].SetActive(true);
            oklar1[1].SetActive(true);
        }
    }
    public void SettingButton()
    {
        if (settingMenu.activeSelf)
        {
            settingMenu.SetActive(false);
        }
        else
            settingMenu.SetActive(true);

        // Opening or closing settings always closes customization. The control image is then
        // matched to the saved play mode.
        costimizeMenu.SetActive(false);

        if (oynamaSekli == 1)
        {
            gameController.sprite = controlResimleri[1];
        }
        else if (oynamaSekli == 0)
        {
            gameController.sprite = controlResimleri[0];
        }
    }
    public void SiralamaButton()
    {
        if (siralamaMenu.activeSelf)
        {
            siralamaMenu.SetActive(false);
        }
        else
        {
            // With no connection the rankings stay closed and a message shows for 3 seconds until
            // BaglantiYokKapa clears it.
            if (baglantiDurumu == true)
            {
                siralamaMenu.SetActive(true);
            }
            else
            {
                baglantiYokText.text = "No Connection.";
                Invoke("BaglantiYokKapa", 3f);
            }
        }
    }

    void BaglantiYokKapa()
    {
        baglantiYokText.text = string.Empty;
    }
    public void LevelSelectBack()
    {
        carSelect.SetActive(true);
        levelSelect.SetActive(false);
    }
    public void ParaSatinAl()
    {
        // Starting from 8500, successive openings offer 7500, 6500, down to 1500, then 500, then
        // 900 on every later opening.
        if (paraIzle > 1000)
        {
            paraIzle = paraIzle - 1000;
            paraSatinAlText.text="WATCH A VIDEO TO EARN " + paraIzle + " COINS!";
        }
        else if (paraIzle <= 1000)
        {
            paraIzle = 900; paraSatinAlText.text = "WATCH A VIDEO TO EARN " + paraIzle + " COINS!";
        }
        paraSatinAlMenu.SetActive(true);
    }
    public void ParaSatinAlBack()
    {
        paraSatinAlMenu.SetActive(false);
    }
    public void WatchVideo()
    {
        // Coins are granted and saved as soon as the ad starts, without waiting for it to finish.
        // If no ad is ready, the menu just closes.
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
            toplamPara = toplamPara + paraIzle;
            ObscuredPrefs.SetFloat("ToplamPara", toplamPara);
        }
        paraSatinAlMenu.SetActive(false);
    }

    public void CostumizeButton()
    {
        if (costimizeMenu.activeSelf == false)
        {
            costimizeMenu.SetActive(true);
            // The menu is activated first because GameObject.Find only returns active objects
            // named "BTC0" to "BTC7". colors needs at least eight entries.
            for (int i = 0; i < arabaColorButtonColor.Length; i++)
            {
                arabaColorButtonColor[i] = GameObject.Find("BTC" + i.ToString());
                arabaColorButtonColor[i].GetComponent<Image>().color = colors[i];
            }
        }
        else
        {
            costimizeMenu.SetActive(false);
        }
    }
    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.rentatec.DriftCityClassic");
    }
    public void CarSelect()
    {
        if (carKilit[carSelectNo]==1)
        {
            carSelect.SetActive(false);
            levelSelect.SetActive(true);
            costimizeMenu.SetActive(false);
        }
        else if (carKilit[carSelectNo] == 0)
        {
            // The balance must be strictly greater than the price, so an exact amount is not
            // enough. A purchase only unlocks; a second tap moves on to level select.
            if (toplamPara > carPara[carSelectNo])
            {
                toplamPara = toplamPara - carPara[carSelectNo];
                carKilit[carSelectNo] = 1;
                ObscuredPrefs.SetFloat("ToplamPara", toplamPara);
                ObscuredPrefs.SetInt("Car" + carSelectNo.ToString(), carKilit[carSelectNo]);
            }
            else
            {
                paraSatinAlMenu.SetActive(true);
            }
        }
    }
    public void LevelSelect()
    {
        if (bolumKilit[levelNo] == 1)
        {
            // Scene build index is levelNo + 1, and the loading bar follows its progress through
            // loadLevelAsync.
            AsyncOperation async = Application.LoadLevelAsync(levelNo + 1);
            StartCoroutine(loadLevelAsync(async));
            loadingMenu.SetActive(true);
            levelSelect.SetActive(false);
        }

        else if (bolumKilit[levelNo] == 0)
        {
            // Same rule as car buying: more coins than the price, then the unlock flag and balance
            // are saved under "Level" plus the index.
            if (toplamPara > bolumPara[levelNo])
            {
                toplamPara = toplamPara - bolumPara[levelNo];
                bolumKilit[levelNo] = 1;
                ObscuredPrefs.SetFloat("ToplamPara", toplamPara);
                ObscuredPrefs.SetInt("Level" + levelNo.ToString(), bolumKilit[levelNo]);
            }
            else
            {
                paraSatinAlMenu.SetActive(true);
            }
        }
    }
   
    IEnumerator loadLevelAsync(AsyncOperation async)
    {
        while (!async.isDone)
        {
            // Progress is polled once per frame until the operation reports done.
            loadingImage.fillAmount = async.progress;
            yield return null;
        }
    }
    public void Sag()
    {
        // Arrows step the car index while the car picker is open, otherwise the level index. No
        // range check is made here.
        if (carSelect.activeSelf == true)
        {
            carSelectNo++;
        }
        else if (levelSelect.activeSelf == true)
        {
            levelNo++;
        }
    }
    public void Sol()
    {
        if (carSelect.activeSelf == true)
        {
            carSelectNo--;
        }
        else if (levelSelect.activeSelf == true)
        {
            levelNo--;
        }
    }

    public void SettingSave()
    {
        settingMenu.SetActive(false);
    }
    public void AudioMusic()
    {
        // Exact float comparison works because volume is only ever assigned the literals 0 and
        // 0.4. The saved flag is 0 for on and 1 for off.
        if (volume == 0f)
        {
            volume = 0.4f;
            volumeCheck.enabled = true;
            ses = 0;
        }
        else if (volume == 0.4f)
        {
            volume = 0f;
            volumeCheck.enabled = false;
            ses = 1;
        }
        ObscuredPrefs.SetInt("Ses", ses);
    }
    public void EffectMusic()
    {
        // Flips between 0 (effects on, check shown) and 1 (off) and saves the choice at once.
        if (sesEfect == 1)
        {
            effectCheck.enabled = true;
            sesEfect = 0;
        }
        else if(sesEfect==0)
        {
            effectCheck.enabled = false;
            sesEfect = 1;
        }
        ObscuredPrefs.SetInt("SesEfect", sesEfect);
    }
    public void ControlButton()
    {
        // Toggles the play mode between 0 and 1, shows the matching controlResimleri sprite, and
        // saves it under "Oynama".
        if (oynamaSekli == 1)
        {
            gameController.sprite = controlResimleri[0];
            oynamaSekli = 0;
        }
        else if (oynamaSekli == 0)
        {
            gameController.sprite = controlResimleri[1];
            oynamaSekli = 1;
        }
        ObscuredPrefs.SetInt("Oynama", oynamaSekli);
    }
    public void ArabaColorButton(int colorNumber)
    {
        // Sets the "_DiffuseColor" shader property on the material of the car on show, so every
        // renderer sharing that material changes.
        arabaColor[carSelectNo].SetColor("_DiffuseColor",colors[colorNumber]);
    }

   
    public void SiralamaBack()
    {
        siralamaMenu.SetActive(false);
    }

    public void SiralamaButonlari(string level)
    {
        
    }
    public void DilButton()
    {

    }
}
