/*
 * Opens the main menu through Play.Menu, types player commands into it through Play.Run and checks
 * the panels, texts, volumes and saved values a player would meet. Values the menu must find at
 * start are written with ObscuredPrefs before Play.Menu, and results are read back the same way,
 * because ObscuredPrefs keeps its own key for the run. Play.Menu resets carSelectNo,
 * videoReklamSay and baglantiDurumu, so each test starts on car 0, with the ad counter at 0 and
 * offline.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// xUnit builds a new MenuTests for each test, so this wipe runs before every one; unset keys
    /// then read as 0 through ObscuredPrefs, and coins or purchases cannot carry from one test to
    /// the next.
    /// </summary>
    public MenuTests()
    {
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void MenuOpensFromSavedValues()
    {
        // Ses and SesEfect at 1 turn music and effects off, and Car3 at 1 makes car index 3 owned,
        // as the checks below show.
        ObscuredPrefs.SetFloat("ToplamPara", 1234);
        ObscuredPrefs.SetInt("Ses", 1);
        ObscuredPrefs.SetInt("SesEfect", 1);
        ObscuredPrefs.SetInt("Car3", 1);
        ObscuredPrefs.SetFloat("BestDrift1", 500);
        ObscuredPrefs.SetFloat("BestTime1", 125);
        MenuController menu = Play.Menu();
        Assert.All(menu.toplamParaText, text => Assert.Equal("1234", text.text));
        Assert.True(menu.carSelect.activeSelf);
        Assert.False(menu.levelSelect.activeSelf || menu.settingMenu.activeSelf || menu.siralamaMenu.activeSelf || menu.paraSatinAlMenu.activeSelf || menu.costimizeMenu.activeSelf || menu.loadingMenu.activeSelf);
        Assert.False(menu.volumeCheck.enabled || menu.effectCheck.enabled);
        Assert.Equal(0, Play.Music);
        Assert.Equal("500", menu.bestScoreText.text);
        // 125 seconds splits into 2 minutes and 05 seconds; the last field is milliseconds.
        Assert.Equal("2:05:000", menu.bestTimeText.text);
        // Three Sag from car 0 reach car 3, owned through Car3, so the button offers selection; a
        // fourth reaches car 4, which has no key and offers a purchase.
        Play.Run("Sag", "Sag", "Sag");
        Assert.Equal("Car Select", menu.carSelectButtonText.text);
        Play.Run("Sag");
        Assert.Equal("Car Buy", menu.carSelectButtonText.text);
    }

    [Fact]
    public void AdsShowWhenTheCounterSaysSo()
    {
        // The ad calls print to the console, so the captured output tells whether an ad was shown.
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Play.Menu();
        Play.Run("wait 3");
        Assert.DoesNotContain("ad shown", output.ToString());
        Assert.DoesNotContain("interstitial", output.ToString());
        MenuController.videoReklamSay = 2;
        // Called directly, not through Play.Menu, which would put videoReklamSay back to 0; with
        // the counter at 2 the video ad shows at once and the interstitial follows 3 seconds
        // later.
        Example.Start();
        Assert.Contains("[Unity Ads] video ad shown", output.ToString());
        Assert.DoesNotContain("interstitial", output.ToString());
        Play.Run("wait 3");
        Assert.Contains("[AdMob] interstitial shown", output.ToString());
    }

    [Fact]
    public void CarBrowsingShowsEachCarArrowsAndBars()
    {
        MenuController menu = Play.Menu();
        // Four Sag reach the fifth car: only carShow[4] is on, oklar[0] shows and oklar[1] hides,
        // and going back to car 0 reverses both arrows.
        Play.Run("Sag", "Sag", "Sag", "Sag");
        Assert.Equal(new[] { false, false, false, false, true }, Array.ConvertAll(menu.carShow, car => car.activeSelf));
        Assert.True(menu.oklar[0].activeSelf);
        Assert.False(menu.oklar[1].activeSelf);
        Assert.Equal(0.6f, menu.driftGuc.fillAmount);
        Assert.Equal(0.61f, menu.accGuc.fillAmount);
        Play.Run("Sol", "Sol", "Sol", "Sol");
        Assert.Equal(new[] { true, false, false, false, false }, Array.ConvertAll(menu.carShow, car => car.activeSelf));
        Assert.False(menu.oklar[0].activeSelf);
        Assert.True(menu.oklar[1].activeSelf);
        Assert.Equal(0.2f, menu.driftGuc.fillAmount);
    }

    [Fact]
    public void CarSelectGoesOnOrBuysTheCar()
    {
        // Car 3 costs 5000, so 6000 coins leave 1000 after buying, saved under ToplamPara, with
        // Car3 set to 1.
        ObscuredPrefs.SetFloat("ToplamPara", 6000);
        MenuController menu = Play.Menu();
        Play.Run("Sag", "Sag", "Sag");
        Assert.Equal("Car Buy", menu.carSelectButtonText.text);
        Assert.Equal("5000", menu.carParaText.text);
        Play.Run("CarSelect");
        Assert.Equal("1000", menu.toplamParaText[0].text);
        Assert.Equal(1000, ObscuredPrefs.GetFloat("ToplamPara"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Car3"));
        Assert.Equal("Car Select", menu.carSelectButtonText.text);
        Play.Run("CarSelect");
        Assert.True(menu.levelSelect.activeSelf);
        Assert.False(menu.carSelect.activeSelf);
    }

    [Fact]
    public void BuyingWithTooFewCoinsOpensTheCoinMenuAndSpendsNothing()
    {
        // 3000 is below car 3's price of 5000, so CarSelect opens the coin menu and spends
        // nothing.
        ObscuredPrefs.SetFloat("ToplamPara", 3000);
        MenuController menu = Play.Menu();
        Play.Run("Sag", "Sag", "Sag", "CarSelect");
        Assert.True(menu.paraSatinAlMenu.activeSelf);
        Assert.Equal("3000", menu.toplamParaText[0].text);
        Assert.Equal(0, ObscuredPrefs.GetInt("Car3"));
        // esc closes the coin menu, Sol and CarSelect go on with car 2, and three Sag reach level
        // 3, priced 3000; with exactly 3000 coins the coin menu still opens, nothing is spent and
        // no scene loads.
        Play.Run("esc", "Sol", "CarSelect", "Sag", "Sag", "Sag", "LevelSelect");
        Assert.True(menu.paraSatinAlMenu.activeSelf);
        Assert.Equal(0, ObscuredPrefs.GetInt("Level3"));
        Assert.Equal("3000", menu.toplamParaText[0].text);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void LevelBrowsingShowsPictureBestsArrowsAndPrice()
    {
        // Level index 3 reads BestDrift4 and BestTime4, one above its index; 130.7 seconds shows
        // as 2:10:000, the 0.7 not reaching the last field.
        ObscuredPrefs.SetFloat("BestDrift4", 321);
        ObscuredPrefs.SetFloat("BestTime4", 130.7f);
        MenuController menu = Play.Menu();
        Play.Run("CarSelect");
        // On the first level oklar1[0] is hidden; at index 3 both arrows show, and at index 5
        // oklar1[1] hides.
        Assert.False(menu.oklar1[0].activeSelf);
        Play.Run("Sag", "Sag", "Sag");
        Assert.Equal("bolumResimleri[3]", menu.levelImage.sprite.name);
        Assert.Equal("321", menu.bestScoreText.text);
        Assert.Equal("2:10:000", menu.bestTimeText.text);
        Assert.Equal("Level Buy", menu.levelSelectButtonText.text);
        Assert.Equal("3000", menu.levelParaText.text);
        Assert.True(menu.oklar1[0].activeSelf && menu.oklar1[1].activeSelf);
        Play.Run("Sag", "Sag");
        Assert.False(menu.oklar1[1].activeSelf);
        Play.Run("Sol", "Sol", "Sol", "Sol", "Sol");
        Assert.Equal("Play!", menu.levelSelectButtonText.text);
    }

    [Fact]
    public void BestTimeHasAZeroBeforeSecondsUnderTen()
    {
        // 65 seconds gives 1:05:000 and 9 seconds 0:09:000, so seconds under ten get a leading
        // zero; Sag after CarSelect moves to level index 1, which reads BestTime2.
        ObscuredPrefs.SetFloat("BestTime1", 65);
        ObscuredPrefs.SetFloat("BestTime2", 9);
        MenuController menu = Play.Menu();
        Assert.Equal("1:05:000", menu.bestTimeText.text);
        Play.Run("CarSelect", "Sag");
        Assert.Equal("0:09:000", menu.bestTimeText.text);
    }

    [Fact]
    public void LevelSelectPlaysOrBuysTheLevel()
    {
        // 4000 coins minus level 3's 3000 leaves 1000, and the purchase is saved as Level3, so
        // level keys match the index while best-score keys sit one above it.
        ObscuredPrefs.SetFloat("ToplamPara", 4000);
        MenuController menu = Play.Menu();
        Play.Run("CarSelect", "Sag", "Sag", "Sag", "LevelSelect");
        Assert.Equal("1000", menu.toplamParaText[0].text);
        Assert.Equal(1, ObscuredPrefs.GetInt("Level3"));
        Assert.Equal("Play!", menu.levelSelectButtonText.text);
        // Selecting the now owned level opens the loading panel at fill 0; after 0.1 seconds scene
        // 4, the level index plus one, is loaded with a GameController.
        menu.LevelSelect();
        Assert.True(menu.loadingMenu.activeSelf);
        Assert.False(menu.levelSelect.activeSelf);
        Assert.Equal(0, menu.loadingImage.fillAmount);
        Play.Run("wait 0.1");
        Assert.Equal(4, Application.loadedLevel);
        Assert.IsType<GameController>(Example.Controller);
    }

    [Fact]
    public void VideoEarnsTheOfferedCoins()
    {
        MenuController menu = Play.Menu();
        // With no coins saved, the first offer is 7500, and watching adds it to a total of 0.
        Play.Run("ParaSatinAl");
        Assert.True(menu.paraSatinAlMenu.activeSelf);
        Assert.Equal("WATCH A VIDEO TO EARN 7500 COINS!", menu.paraSatinAlText.text);
        Play.Run("WatchVideo");
        Assert.False(menu.paraSatinAlMenu.activeSelf);
        Assert.Equal("7500", menu.toplamParaText[2].text);
        Assert.Equal(7500, ObscuredPrefs.GetFloat("ToplamPara"));
        Play.Run("ParaSatinAl", "ParaSatinAlBack");
        Assert.False(menu.paraSatinAlMenu.activeSelf);
        Assert.Equal("WATCH A VIDEO TO EARN 6500 COINS!", menu.paraSatinAlText.text);
    }

    [Fact]
    public void VideoOfferFallsByAThousandAndStopsAt900()
    {
        MenuController menu = Play.Menu();
        string offers = string.Empty;
        for (int i = 0; i < 10; i++)
        {
            Play.Run("ParaSatinAl");
            // The amount is the sixth word of the offer text; each opening lowers it by 1000 down
            // to 500, after which it shows 900 and stays there.
            offers += menu.paraSatinAlText.text.Split(' ')[5] + " ";
        }
        Assert.Equal("7500 6500 5500 4500 3500 2500 1500 500 900 900 ", offers);
    }

    [Fact]
    public void SettingsSwitchAndSave()
    {
        MenuController menu = Play.Menu();
        // Settings open on controlResimleri[0]; AudioMusic, EffectMusic and ControlButton each
        // switch their setting and save 1 under Ses, SesEfect and Oynama, and AudioMusic pressed
        // again brings music back to 0.4.
        Play.Run("SettingButton");
        Assert.True(menu.settingMenu.activeSelf);
        Assert.Equal("controlResimleri[0]", menu.gameController.sprite.name);
        Play.Run("AudioMusic", "EffectMusic", "ControlButton");
        Assert.Equal(0, Play.Music);
        Assert.False(menu.volumeCheck.enabled || menu.effectCheck.enabled);
        Assert.Equal("controlResimleri[1]", menu.gameController.sprite.name);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { ObscuredPrefs.GetInt("Ses"), ObscuredPrefs.GetInt("SesEfect"), ObscuredPrefs.GetInt("Oynama") });
        Play.Run("AudioMusic");
        Assert.Equal(0.4f, Play.Music);
        Assert.True(menu.volumeCheck.enabled);
        Play.Run("SettingSave");
        Assert.False(menu.settingMenu.activeSelf);
    }

    [Fact]
    public void SettingsAreReadBackWhenTheSceneLoadsAgain()
    {
        Play.Menu();
        // The second Play.Menu leaves PlayerPrefs in place, so the switched settings are read back
        // on start.
        Play.Run("AudioMusic", "EffectMusic", "ControlButton");
        MenuController menu = Play.Menu();
        Assert.Equal(0, Play.Music);
        Assert.False(menu.volumeCheck.enabled || menu.effectCheck.enabled);
        Play.Run("SettingButton");
        Assert.Equal("controlResimleri[1]", menu.gameController.sprite.name);
    }

    [Fact]
    public void LeaderboardOpensOnlineAndCloses()
    {
        Play.Menu();
        Play.Run("online", "CarSelect", "LevelSelect", "MainMenu", "SiralamaButton");
        MenuController menu = (MenuController)Example.Controller;
        Assert.True(menu.siralamaMenu.activeSelf);
        // SiralamaButton toggles the leaderboard, SiralamaBack also closes it, and online no
        // connection message is set.
        Play.Run("SiralamaButton");
        Assert.False(menu.siralamaMenu.activeSelf);
        Play.Run("SiralamaButton", "SiralamaBack");
        Assert.False(menu.siralamaMenu.activeSelf);
        Assert.Equal(string.Empty, menu.baglantiYokText.text);
    }

    [Fact]
    public void LeaderboardOfflineSaysNoConnectionForThreeSeconds()
    {
        MenuController menu = Play.Menu();
        // Offline, the button leaves the leaderboard shut and shows the message for 3 seconds:
        // still there at 2.5, gone at 3.0.
        Play.Run("SiralamaButton");
        Assert.False(menu.siralamaMenu.activeSelf);
        Assert.Equal("No Connection.", menu.baglantiYokText.text);
        Play.Run("wait 2.5");
        Assert.Equal("No Connection.", menu.baglantiYokText.text);
        Play.Run("wait 0.5");
        Assert.Equal(string.Empty, menu.baglantiYokText.text);
    }

    [Fact]
    public void CustomizingColoursButtonsAndPaintsTheChosenCar()
    {
        MenuController menu = Play.Menu();
        Play.Run("SettingButton", "CostumizeButton");
        Assert.True(menu.costimizeMenu.activeSelf);
        for (int i = 0; i < 8; i++)
        {
            // Each of the eight colour buttons, found by the names BTC0 to BTC7, takes the colour
            // of the same index.
            Assert.Equal(menu.colors[i], GameObject.Find("BTC" + i).GetComponent<UnityEngine.UI.Image>().color);
        }
        // Sag moves to car 1, and colour button 2 paints only car 1's material; car 0's colour
        // stays default.
        Play.Run("Sag", "ArabaColorButton 2");
        Assert.Equal(menu.colors[2], menu.arabaColor[1].GetColor("_DiffuseColor"));
        Assert.Equal(default(Color), menu.arabaColor[0].GetColor("_DiffuseColor"));
        Play.Run("SettingButton");
        Assert.False(menu.costimizeMenu.activeSelf);
        Play.Run("CostumizeButton", "CostumizeButton");
        Assert.False(menu.costimizeMenu.activeSelf);
    }

    [Fact]
    public void EscapeStepsBackAndQuitsFromCarSelect()
    {
        MenuController menu = Play.Menu();
        // esc on the level panel steps back to the car panel; only esc on the car panel sets
        // Engine.quit.
        Play.Run("CarSelect", "esc");
        Assert.True(menu.carSelect.activeSelf);
        Assert.False(menu.levelSelect.activeSelf);
        Assert.False(Engine.quit);
        Play.Run("esc");
        Assert.True(Engine.quit);
    }

    [Theory]
    [InlineData("SettingButton")]
    [InlineData("ParaSatinAl")]
    [InlineData("SiralamaButton")]
    public void EscapeClosesAnOverlayOnEitherPanel(string opens)
    {
        MenuController menu = Play.Menu();
        // Set after Play.Menu, which clears it, so SiralamaButton opens the leaderboard instead of
        // the no-connection message.
        MenuController.baglantiDurumu = true;
        GameObject[] overlays = { menu.settingMenu, menu.paraSatinAlMenu, menu.siralamaMenu };
        // LevelSelectBack lands on the car panel and CarSelect on the level panel; esc then closes
        // the overlay and leaves that panel up.
        foreach (string panel in new[] { "LevelSelectBack", "CarSelect" })
        {
            Play.Run(panel, opens);
            Play.Run("esc");
            Assert.All(overlays, overlay => Assert.False(overlay.activeSelf));
            Assert.Equal(panel == "CarSelect", menu.levelSelect.activeSelf);
        }
        Play.Run("LevelSelectBack", "CostumizeButton", "esc");
        Assert.False(menu.costimizeMenu.activeSelf);
        Assert.False(Engine.quit);
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        Play.Menu();
        Play.Run("RateUs");
        Assert.Equal("market://details?id=com.rentatec.DriftCityClassic", Engine.url);
    }

    [Fact]
    public void LevelSelectBackReturnsToCarSelect()
    {
        MenuController menu = Play.Menu();
        Play.Run("CarSelect", "LevelSelectBack");
        Assert.True(menu.carSelect.activeSelf);
        Assert.False(menu.levelSelect.activeSelf);
    }
}
