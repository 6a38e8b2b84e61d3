/*
 * Runs one timed drift race in a Unity scene. Awake reads saved control, music and effect settings
 * and finds the track markers, Start spawns the chosen car and starts the countdown, and the
 * countdown coroutine sets the static oyunBaslar flag that Update checks before running the clock,
 * drift scoring and wrong-way check. Progress along the markers is tracked every frame, and
 * reaching the last marker turns it into a trigger tagged "bitis". The pause, menu, sound,
 * control-layout and camera buttons change Time.timeScale, AudioListener volume and saved
 * preferences, and the next Awake or Start reads those values back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene loads, which is why Awake sets it to false again.
    /// </summary>
    public static bool oyunBaslar;
    public GameObject[] activeCars;
    public GameObject playerObj;
    public int carSayisiGecici;

    /// <summary>
    /// The Obscured types come from the CodeStage anti-cheat library and keep these values encoded
    /// in memory while they behave like plain floats and ints.
    /// </summary>
    public ObscuredFloat gameTimer;
    public ObscuredFloat levelMaxTime;
    private int salise;
    /// <summary>
    /// Drift multiplier, from 1 to 13, that DriftHesapla applies to driftScore when it banks a
    /// drift.
    /// </summary>
    public ObscuredInt carpiZaman = 1;
    public ObscuredFloat driftScore;
    public ObscuredFloat drifTimer;
    public ObscuredFloat toplamDriftScore;
    private float nonDriftTimer;
    private float nonIcTime;

    public GameObject[] uzaklikNokta;
    /// <summary>
    /// ilkUzaklik[i] holds the distance from marker i to marker i+1, and a holds running totals of
    /// those gaps; a[0] is not written here and keeps its Inspector value.
    /// </summary>
    public float[] ilkUzaklik;
    public float[] a;
    private float mesafe;
    private int mesafeSayi;

    public Text timerClock;
    public Text driftScoreText;
    public Text anlikDrift;
    public Text carpiZamanText;

    public Text completeScore;
    public Image tersResim;

    private CameraFollow cameras;
    private int cameraNumara;

    //-------PauseScene---------
    public Text driftScoreText1;
    public Text driftScoreText2;
    public Text coinsScoreText;
    public Text driftCoinsScoreText;
    public Text timeCoinsScoreText;
    public Text timeScoreText;
    public Text bestDriftScoreText;
    public Text bestTimeScoreText;
    public Text goText;

    public AudioClip geriSayim;

    public GameObject pauseMenu;
    public GameObject finishMenu;


    public Image[] check = new Image[2];//CHECK

    //---------BAŞLONAMAZ-----------

    public GameObject gasDokun;//1.
    public GameObject frenDokun;
    public GameObject elFreniDokun;
    public GameObject sagDokun;
    public GameObject solDokun;


    public GameObject gasDon;//2.
    public GameObject frenDon;
    public GameObject elFreniDon;

    public RCCUIController gas;
    public RCCUIController fren;
    public RCCUIController elFreni;

    public Sprite[] oynamaSekliSprite = new Sprite[2];

    public int oynamaSekli;
    
    private int ses;
    public static int  effect;
    private float volumeYuk;

    public Image oynamaSekliImage;

    public GameObject[] oynamaGameObj;

    private AudioSource gameSound;

    void Awake()
    {
        // Layout 0 shows the touch buttons (the Dokun objects) and layout 1 shows the other set
        // (the Don objects); gas, fren and elFreni are pointed at whichever set is active.
        oynamaSekli = ObscuredPrefs.GetInt("Oynama");
        if (oynamaSekli == 0)
        {
            oynamaGameObj[0].SetActive(true);
            oynamaGameObj[1].SetActive(false);
            oynamaSekliImage.sprite = oynamaSekliSprite[0];
            gas = gasDokun.GetComponent<RCCUIController>();
            fren = frenDokun.GetComponent<RCCUIController>();
            elFreni = elFreniDokun.GetComponent<RCCUIController>();
        }
        else if (oynamaSekli == 1)
        {
            oynamaGameObj[1].SetActive(true);
            oynamaGameObj[0].SetActive(false);
            oynamaSekliImage.sprite = oynamaSekliSprite[1];
            gas = gasDon.GetComponent<RCCUIController>();
            fren = frenDon.GetComponent<RCCUIController>();
            elFreni = elFreniDon.GetComponent<RCCUIController>();
        }

        // The array length comes from the Inspector, and each slot is filled by name, so the scene
        // needs objects named "M (0)", "M (1)" and so on, up to that length minus one.
        for (int i = 0; i < uzaklikNokta.Length; i++)
        {
            uzaklikNokta[i] = GameObject.Find("M (" + i + ")");
        }

        ses = ObscuredPrefs.GetInt("Ses");
        effect = ObscuredPrefs.GetInt("SesEfect");

        if (GameObject.Find("Sound") != null)
        {
            gameSound = GameObject.Find("Sound").GetComponent<AudioSource>();
        }
        cameras = GameObject.Find("Main Camera").GetComponent<CameraFollow>();

        // Music setting 0 means on at volume 0.3 and 1 means off; check[0] is the tick that shows
        // it.
        if (ses == 0)
        {
            volumeYuk = 0.3f;
            check[0].enabled = true;
        }
        else if (ses == 1)
        {

            volumeYuk = 0;
            check[0].enabled = false;
        }
        if (gameSound != null)
        {
            gameSound.volume = volumeYuk;
        }
        // The effect setting works the other way round to its own checkmark: 0 plays this object's
        // AudioSource at 0.4, 1 mutes it.
        if (effect == 1)
        {
            this.gameObject.GetComponent<AudioSource>().volume = 0;
            check[1].enabled = false;
        }
        else if (effect == 0)
        {
            this.gameObject.GetComponent<AudioSource>().volume = 0.4f;
            check[1].enabled = true;
        }
        oyunBaslar = false;
    }
    // Use this for initialization
    void Start()
    {
        pauseMenu.SetActive(false);
        finishMenu.SetActive(false);


        // Camera presets 0, 1 and 2 give distance and height of 5/2, 6/2.5 and 7/2.75, the same
        // values that CameraDegis cycles through. This one key is read and written with plain
        // PlayerPrefs, not ObscuredPrefs.
        cameraNumara = PlayerPrefs.GetInt("Kamera");
        if (cameraNumara == 0)
        {
            cameras.distance = 5;
            cameras.height = 2;

        }
        else if (cameraNumara == 1)
        {
            cameras.distance = 6;
            cameras.height = 2.5f;
        }
        else if (cameraNumara == 2)
        {
            cameras.distance = 7;
            cameras.height = 2.75f;
        }
        tersResim.enabled = false;
        // The spawned car prefab must carry the "Player" tag, because the camera target is found
        // by that tag on the next line.
        playerObj = Instantiate(activeCars[MenuController.carSelectNo]);
        CameraFollow.target = GameObject.FindGameObjectWithTag("Player").transform;
        for (int i = 0; i < uzaklikNokta.Length - 1; i++)
        {
            ilkUzaklik[i] = Vector3.Distance(uzaklikNokta[i].transform.position, uzaklikNokta[i + 1].transform.position);
        }
        // Each entry adds the next gap to the one before it. With a[0]=0 and gaps of 100 and 150
        // at ilkUzaklik[1] and [2], a becomes 0, 100, 250. ilkUzaklik therefore needs at least
        // a.Length entries.
        for (int j = 0; j < a.Length - 1; j++)
        {
            a[j + 1] = a[j] + ilkUzaklik[j + 1];
        }
        // The finish collider starts disabled; MesafeHesapla enables it as a trigger only once the
        // last marker becomes the target.
        uzaklikNokta[a.Length - 1].AddComponent<BoxCollider>();
        uzaklikNokta[a.Length - 1].GetComponent<BoxCollider>().enabled = false;


        // Started by name, so renaming GeriSayim means changing this string too.
        StartCoroutine("GeriSayim");


    }

    // Update is called once per frame
    void Update()
    {

        // Button visuals and progress run every frame, even during the countdown. Timing, drift
        // and wrong-way checks wait for oyunBaslar.
        ButonCalis();
        MesafeHesapla();
        if (oyunBaslar)
        {
            TersYon();
            DriftHesapla();

            gameTimer += Time.deltaTime;
            // The cast to int makes this an integer division. With gameTimer 75.3: dk = 75/60 = 1
            // and sn = 75 % 60 = 15.
            float dk = Mathf.Floor((int)gameTimer / 60);

            float sn = (int)gameTimer % 60;

            // The last digit counts frames modulo 10, not real fractions of a second. With salise
            // 37 and the values above, the text reads "1:15:070".
            salise++;

            if (sn < 10)
            {
                timerClock.text = dk + ":0" + sn + ":0" + (salise) % 10 + "0";
            }
            else
            {
                timerClock.text = dk + ":" + sn + ":0" + (salise) % 10 + "0";
            }
        }
        else
        {

            anlikDrift.text = string.Empty;
        }
    }

    private void DriftHesapla()
    {
        // Sideways speed is the absolute dot product of the rigidbody velocity with the car's
        // right axis, and above 4.5 the car counts as drifting.
        float hiz = Mathf.Abs(Vector3.Dot(playerObj.GetComponent<Rigidbody>().velocity, playerObj.transform.right));


        if (hiz > 4.5f)
        {
            nonDriftTimer = 0;
            nonIcTime = 0;
            drifTimer += Time.deltaTime;

            // Score grows once per frame, not per second, by 1 plus 0.2 for each step in
            // carSelectNo; car 2 adds 1.4 per frame.
            driftScore += (1 + 0.2f * MenuController.carSelectNo);




            anlikDrift.color = new Color(251, 255, 188, 255);
            anlikDrift.text = string.Empty + (int)driftScore;





            // Every 3 seconds of continuous drift raises the multiplier by one, capped at x13
            // after 36 seconds; at 7.5 seconds it is x3. At 3 seconds or less the final branch
            // keeps x1 with no label.
            if (drifTimer > 3 && drifTimer <= 6)
            { carpiZaman = 2; carpiZamanText.text = "x2"; }
            else if (drifTimer > 6 && drifTimer <= 9)
            { carpiZaman = 3; carpiZamanText.text = "x3"; }
            else if (drifTimer > 9 && drifTimer <= 12)
            { carpiZaman = 4; carpiZamanText.text = "x4"; }
            else if (drifTimer > 12 && drifTimer <= 15)
            { carpiZaman = 5; carpiZamanText.text = "x5"; }
            else if (drifTimer > 15 && drifTimer <= 18)
            { carpiZaman = 6; carpiZamanText.text = "x6"; }
            else if (drifTimer > 18 && drifTimer <= 21)
            { carpiZaman = 7; carpiZamanText.text = "x7"; }
            else if (drifTimer > 21 && drifTimer <= 24)
            { carpiZaman = 8; carpiZamanText.text = "x8"; }
            else if (drifTimer > 24 && drifTimer <= 27)
            { carpiZaman = 9; carpiZamanText.text = "x9"; }
            else if (drifTimer > 27 && drifTimer <= 30)
            { carpiZaman = 10; carpiZamanText.text = "x10"; }
            else if (drifTimer > 30 && drifTimer <= 33)
            { carpiZaman = 11; carpiZamanText.text = "x11"; }
            else if (drifTimer > 33 && drifTimer <= 36)
            { carpiZaman = 12; carpiZamanText.text = "x12"; }
            else if (drifTimer > 36)
            { carpiZaman = 13; carpiZamanText.text = "x13"; }
            else if (drifTimer <= 4)
            { carpiZaman = 1; carpiZamanText.text = string.Empty; }
        }
        else
        {
            //NOTDRİFT VE DRİFT KONTROL

            if (drifTimer > 0)
            {
                // Once drifting stops, the drift is banked only after more than 2 seconds without
                // sideways speed. Any drift frame before then resets nonDriftTimer and extends the
                // same combo.
                nonDriftTimer += Time.deltaTime;


                if (nonDriftTimer > 2 && nonDriftTimer > 0)
                {


                    // A 200-point drift at x3 adds 600 to the total and shows "+600".
                    toplamDriftScore += driftScore * carpiZaman;

                    driftScoreText.text = string.Empty + (int)toplamDriftScore;
                    driftScoreText.color = Color.green;
                    driftScoreText.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1.5f);
                    anlikDrift.text = "+" + (int)(driftScore * carpiZaman);

                    driftScore = 0;
                    carpiZamanText.text = string.Empty;


                    anlikDrift.color = Color.green;
                    // Setting drifTimer to zero ends banking, so the next frames take the else
                    // branch below instead of banking again. DriftToplam restores the total's
                    // normal look 2 seconds later.
                    drifTimer = 0;
                    Invoke("DriftToplam", 2f);
                }
            }
            else
            {

                // With no drift in progress, 2 seconds of calm clears the "+N" popup and resets
                // the total's color and scale.
                nonIcTime += Time.deltaTime;
                if (nonIcTime > 2)
                {
                    anlikDrift.text = string.Empty;
                    anlikDrift.color = new Color(251, 255, 188, 255);
                    driftScoreText.color = Color.white;
                    driftScoreText.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                }
            }

        }
    }

    private void DriftToplam()
    {
        driftScoreText.color = Color.white;
        driftScoreText.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
    }

    private void MesafeHesapla()
    {

        // mesafe is the distance to the current target marker plus a stored total from the a
        // array, read from the end backwards as mesafeSayi rises. At mesafeSayi 0 it uses the
        // largest total, a[a.Length - 1].
        mesafe = Vector3.Distance(playerObj.transform.position, uzaklikNokta[mesafeSayi].transform.position) + a[a.Length - mesafeSayi - 1];

        // A marker counts as reached within 22 units. The index stops at a.Length - 1, so
        // uzaklikNokta must have at least that many entries.
        if (Vector3.Distance(playerObj.transform.position, uzaklikNokta[mesafeSayi].transform.position) < 22 && mesafeSayi < a.Length - 1)
        {
            mesafeSayi++;
        }


        if (mesafeSayi == a.Length - 1 && oyunBaslar)
        {
            uzaklikNokta[a.Length - 1].GetComponent<BoxCollider>().enabled = true;
            uzaklikNokta[a.Length - 1].tag = "bitis";
            uzaklikNokta[a.Length - 1].GetComponent<BoxCollider>().isTrigger = true;
        }
        else if (oyunBaslar == false) { uzaklikNokta[a.Length - 1].GetComponent<BoxCollider>().enabled = false; }

        // Progress is shown as a percentage of a[a.Length - 1]. With a total of 1000 and mesafe
        // 250, carpan is 75 and the text reads "% 75". A mesafe above the total makes carpan
        // negative, which shows as "% 0".
        float carpan = 100 - (100 * mesafe / a[a.Length - 1]);

        if (carpan < 0)
        { completeScore.text = "% 0"; }
        else
        {
            completeScore.text = "% " + (int)(carpan);
        }

    }
    private void TersYon()
    {
        Vector3 v1 = uzaklikNokta[mesafeSayi].transform.position - playerObj.transform.position;
        Vector3 v2 = playerObj.transform.forward;
        // Shows the wrong-way image when the car faces more than 120 degrees away from the
        // direction to its current target marker.
        float angle = Vector3.Angle(v1, v2);
        if (angle > 120)
        {
            tersResim.enabled = true;
        }
        else
        {
            tersResim.enabled = false;
        }
    }

    private void ButonCalis()
    {

        // Buttons shrink to scale 1 while held and sit at 1.1 when released; the handbrake button
        // tilts instead. Only layout 0 has left and right buttons.
        if (oynamaSekli == 0)
        {
            if (gasDokun.GetComponent<RCCUIController>().pressing)
            { gasDokun.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1); }
            else
            { gasDokun.GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1.1f); }

            if (frenDokun.GetComponent<RCCUIController>().pressing)
            { frenDokun.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1); }
            else
            { frenDokun.GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1.1f); }

            if (elFreniDokun.GetComponent<RCCUIController>().pressing)
            { elFreniDokun.GetComponent<RectTransform>().localRotation = new Quaternion(0, 0, 32, 180); }
            else
            { elFreniDokun.GetComponent<RectTransform>().localRotation = new Quaternion(0, 0, 11, 180); }

            if (solDokun.GetComponent<RCCUIController>().pressing)
            { solDokun.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1); }
            else
            { solDokun.GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1.1f); }

            if (sagDokun.GetComponent<RCCUIController>().pressing)
            { sagDokun.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1); }
            else
            { sagDokun.GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1.1f); }
        }
        else if (oynamaSekli == 1)
        {
            if (gasDon.GetComponent<RCCUIController>().pressing)
            { gasDon.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1); }
            else
            { gasDon.GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1.1f); }


            if (frenDon.GetComponent<RCCUIController>().pressing)
            { frenDon.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1); }
            else
            { frenDon.GetComponent<RectTransform>().localScale = new Vector3(1.1f, 1.1f, 1.1f); }

            if (elFreniDon.GetComponent<RCCUIController>().pressing)
            { elFreniDon.GetComponent<RectTransform>().localRotation = new Quaternion(0, 0, 32, 180); }
            else
            { elFreniDon.GetComponent<RectTransform>().localRotation = new Quaternion(0, 0, 11, 180); }
        }



    }
    IEnumerator GeriSayim()
    {
        goText.text = string.Empty;
        // WaitForSeconds uses scaled time, so a pause at timeScale 0 holds the countdown. The race
        // starts 2.4 seconds after the coroutine begins.
        yield return new WaitForSeconds(0.1f);
        goText.text = "3";

        GetComponent<AudioSource>().PlayOneShot(geriSayim);

        yield return new WaitForSeconds(0.9f);
        goText.text = "2";
        yield return new WaitForSeconds(0.7f);
        goText.text = "1";
        yield return new WaitForSeconds(0.7f);
        goText.color = Color.green;
        goText.text = "GO!";
        oyunBaslar = true;
        yield return new WaitForSeconds(0.75f);

        goText.gameObject.SetActive(false);
    }



    //---------------------PAUSEMENU-----------
    public void PauseGame()
    {
        // AudioListener.volume mutes every sound in the scene. Time.timeScale 0 makes
        // Time.deltaTime zero, which freezes the race clock and drift timers.
        AudioListener.volume = 0;

        pauseMenu.SetActive(true);
        oyunBaslar = false;

        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        Time.timeScale = 1;
        pauseMenu.SetActive(false);
        oyunBaslar = true;
        AudioListener.volume = 1;
        // Requests an interstitial ad from the GoogleMobileAd class each time play resumes.
        GoogleMobileAd.LoadInterstitialAd();

    }

    public void MainMenu()
    {
        // Volume and timeScale are global and outlast the scene load, so both are reset here;
        // otherwise the next scene would start muted or frozen.
        AudioListener.volume = 1;

        Application.LoadLevel("MainMenu");
        Time.timeScale = 1;
    }

    public void RestartGame()
    {
        AudioListener.volume = 1;
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = 1;

    }

    public void MusicButton()
    {//PLAYERPREF
        Debug.Log("Music");
        // Toggles music between 0.3 volume (ses 0) and silence (ses 1) and saves the choice for
        // the next Awake. gameSound is used directly here, unlike in Awake.
        if (ses == 1)//MUSİC.
        {
            volumeYuk = 0.3f;
            check[0].enabled = true;
            ses = 0;
        }
        else if (ses == 0)
        {
            volumeYuk = 0.0f;
            check[0].enabled = false;
            ses = 1;
        }

        gameSound.volume = volumeYuk;
        ObscuredPrefs.SetInt("Ses", ses);
    }

    public void EffectButton()//EFFECT.
    {//PLAYERPREF
        // Flips the effect flag and its checkmark and saves the new value; this method does not
        // change any AudioSource volume.
        if (effect == 0)
        {
            check[1].enabled = false;
            effect = 1;
        }
        else if (effect == 1)
        {
            check[1].enabled = true;
            effect = 0;
        }
        ObscuredPrefs.SetInt("SesEfect", effect);
    }

    public void OynamaSekliButton()//OYNAMA TUŞU.
    {
        // Switches to the other control layout in the same way as Awake and saves it, so the next
        // race opens with this layout.
        if (oynamaSekli == 0)
        {
            oynamaSekli = 1;
            oynamaGameObj[1].SetActive(true);
            oynamaGameObj[0].SetActive(false);
            oynamaSekliImage.sprite = oynamaSekliSprite[1];
            gas = gasDon.GetComponent<RCCUIController>();
            fren = frenDon.GetComponent<RCCUIController>();
            elFreni = elFreniDon.GetComponent<RCCUIController>();
        }
        else if (oynamaSekli == 1)
        {
            oynamaSekli = 0;
            oynamaGameObj[0].SetActive(true);
            oynamaGameObj[1].SetActive(false);
            oynamaSekliImage.sprite = oynamaSekliSprite[0];
            gas = gasDokun.GetComponent<RCCUIController>();
            fren = frenDokun.GetComponent<RCCUIController>();
            elFreni = elFreniDokun.GetComponent<RCCUIController>();
        }
        ObscuredPrefs.SetInt("Oynama", oynamaSekli);
    }

    public void CameraDegis()
    {
        // Cycles presets 0 to 1 to 2 and back to 0 with the same distance and height values as
        // Start, and saves the choice under "Kamera".
        if (cameraNumara == 0)
        {
            cameraNumara = 1;
            cameras.distance = 6;
            cameras.height = 2.5f;
        }
        else if (cameraNumara == 1)
        {
            cameraNumara = 2;
            cameras.distance = 7;
            cameras.height = 2.75f;
        }
        else if (cameraNumara == 2)
        {
            cameraNumara = 0;
            cameras.distance = 5;
            cameras.height = 2;
        }
        PlayerPrefs.SetInt("Kamera", cameraNumara);
    }


}
