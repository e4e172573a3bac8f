/*
 * Runs the in-game touch overlay menus. Each Load...Menu call almost stops game time, shows the
 * shared canvas with one panel, hides the touch controls and records that panel as the active
 * menu, which the settings, buy and exit handlers then act on. Start finds Settings, AdService and
 * the consent canvas once, through the object tagged "Settings". Graphics and difficulty are
 * stepped within 1 to 3 on that Settings component and saved when the settings menu closes.
 * Leaving a menu sets the time scale back to 1, then either hides the canvas or shows the loading
 * panel and loads a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using UnityEngine.SceneManagement;
using BayatGames.SaveGamePro;

public class TouchMenu : MonoBehaviour {

  public GameObject _Canvas;
  public GameObject _PauseMenu;
  public GameObject _DeathMenu;
  public GameObject _DemoEndMenu;
  public GameObject _GameEndMenu;
  public GameObject _TouchControls;
  public GameObject _LoadingMenu;

  GameObject _GDPRConsent;

  private Settings _Settings;
  private AdService _AdService;

  public AudioSource _AudioSource;
  public AudioClip _ClickSound;

  /// <summary>
  /// Holds the panel most recently opened by a Load...Menu method. LoadSettingsMenu hides it,
  /// ExitSettingsRoutine shows it again, and BuyUltimate and ExitGame use it, so one of those Load
  /// methods must run first.
  /// </summary>
  GameObject _ActiveMenu;

  Text _ActualDifficultyText;
  Text _ActualGraphicsText;
  GameObject _ActualSettingsMenu;

  void Start () {

    //Stuff that only has to be loaded once at runtime
    GameObject _SettingsObj = GameObject.FindWithTag ("Settings");
    if(_SettingsObj){

      _Settings = _SettingsObj.GetComponent<Settings>();
      _AdService = _Settings.GetComponent<AdService>();

      _GDPRConsent = _Settings.transform.Find("Canvas").gameObject;
    }
  }

  /** PUBLIC **/

  public void LoadPauseMenu(){

      // A tiny positive scale stops game motion in practice. ContinueGame and the scene-loading
      // handlers set it back to 1.
      Time.timeScale = 0.00001f;
      _Canvas.SetActive(true);
      _PauseMenu.SetActive(true);
      _ActiveMenu = _PauseMenu;
      _TouchControls.SetActive(false);
      _AudioSource.PlayOneShot (_ClickSound);
  }


  public void LoadDeathMenu(){

      Time.timeScale = 0.00001f;
      _Canvas.SetActive(true);
      _DeathMenu.SetActive(true);
      _ActiveMenu = _DeathMenu;
      _TouchControls.SetActive(false);
      _AudioSource.PlayOneShot (_ClickSound);

      // The ad call is skipped when no AdService was found in Start.
      if(_AdService){
        _AdService.showInterstitial();
      }
  }

  public void LoadDemoEndMenu(){

      Time.timeScale = 0.00001f;
      _Canvas.SetActive(true);
      _DemoEndMenu.SetActive(true);
      _ActiveMenu = _DemoEndMenu;
      _TouchControls.SetActive(false);
      _AudioSource.PlayOneShot (_ClickSound);

      if(_AdService){
        _AdService.showInterstitial();
      }
  }

  public void LoadGameEndMenu(){

      Time.timeScale = 0.00001f;
      _Canvas.SetActive(true);
      _GameEndMenu.SetActive(true);
      _ActiveMenu = _GameEndMenu;
      _TouchControls.SetActive(false);
      _AudioSource.PlayOneShot (_ClickSound);


  }

  /// <summary>
  /// The given panel must have a Buttons child containing GraphicsPanel/GraphicsText and
  /// DifficultyPanel/DifficultyText. Their Text components are cached here for the Update...Text
  /// methods.
  /// </summary>
  public void LoadSettingsMenu (GameObject _SettingsMenuObject){
    _ActualSettingsMenu = _SettingsMenuObject;
    _ActualSettingsMenu.SetActive(true);
    _ActiveMenu.SetActive(false);

    Transform _currentMenuTransform = _ActualSettingsMenu.transform.Find("Buttons");
    _ActualGraphicsText = _currentMenuTransform.Find("GraphicsPanel").Find("GraphicsText").GetComponent<Text>();
    _ActualDifficultyText = _currentMenuTransform.Find("DifficultyPanel").Find("DifficultyText").GetComponent<Text>();

    UpdateGraphicsText();
    UpdateDifficultyText();
    _AudioSource.PlayOneShot (_ClickSound);
  }

  public void ExitSettingsMenu(){

    _ActualSettingsMenu.SetActive(false);
    _Settings.SaveSettings();
    _AudioSource.PlayOneShot (_ClickSound);

    StartCoroutine(ExitSettingsRoutine());
  }

  /// <summary>
  /// Waiting for five frame ends lets the loading panel render before the quality change is
  /// applied.
  /// </summary>
  IEnumerator ExitSettingsRoutine(){
    _LoadingMenu.SetActive(true);

    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();
    yield return new WaitForEndOfFrame();

    // Settings graphics 1 to 3 maps to quality index 0 to 2, so graphics 3 selects level 2.
    QualitySettings.SetQualityLevel (_Settings.graphics-1, true);

    // WaitForSeconds uses scaled time. At the pause scale of 0.00001, 0.000007 scaled seconds
    // lasts about 0.7 real seconds.
    yield return new WaitForSeconds(0.000007f);

    _LoadingMenu.SetActive(false);
    _ActiveMenu.SetActive(true);

    yield return null;
  }

  /// <summary>
  /// The value is clamped to 1 to 3. At 1, a left press leaves it unchanged but still refreshes the
  /// text and plays the click.
  /// </summary>
  public void SettingsMenu_GraphicsLeft(){
    if(_Settings.graphics > 1){
      _Settings.graphics -= 1;
    }
    UpdateGraphicsText();
    _AudioSource.PlayOneShot (_ClickSound);
  }

  public void SettingsMenu_GraphicsRight(){
    if(_Settings.graphics < 3){
      _Settings.graphics += 1;
    }
    UpdateGraphicsText();
    _AudioSource.PlayOneShot (_ClickSound);
  }

  public void SettingsMenu_DifficultyLeft(){
    if(_Settings.difficulty > 1){
      _Settings.difficulty -= 1;
    }
    UpdateDifficultyText();
    _AudioSource.PlayOneShot (_ClickSound);
  }

  public void SettingsMenu_DifficultyRight(){
    if(_Settings.difficulty < 3){
      _Settings.difficulty += 1;
    }
    UpdateDifficultyText();
    _AudioSource.PlayOneShot (_ClickSound);
  }

  /// <summary>
  /// Any value outside 1 to 3 leaves the text as it was.
  /// </summary>
  void UpdateDifficultyText(){
    if(_Settings.difficulty == 1){
      _ActualDifficultyText.text = "easy";
    } else if (_Settings.difficulty == 2){
      _ActualDifficultyText.text = "medium";
    } else if (_Settings.difficulty == 3){
      _ActualDifficultyText.text = "hard";
    }
  }

  void UpdateGraphicsText(){
    if(_Settings.graphics == 1){
      _ActualGraphicsText.text = "low";
    }
    if(_Settings.graphics == 2){
      _ActualGraphicsText.text = "mid";
    }
    if(_Settings.graphics == 3){
      _ActualGraphicsText.text = "high";
    }
  }

  /// <summary>
  /// The consent dialog is the Canvas child of the Settings object, so it is shown only if that
  /// object was found in Start.
  /// </summary>
  public void ShowGDPRDialogue(){
    if(_GDPRConsent){
      _GDPRConsent.SetActive(true);
    }

  }

  public void ContinueGame(){
      _PauseMenu.SetActive(false);
      _Canvas.SetActive(false);
      _TouchControls.SetActive(true);
      _AudioSource.PlayOneShot (_ClickSound);
      Time.timeScale = 1;
  }

  public void ExitGame(){

      // Time scale persists across scene loads, so it is reset before MainMenu loads.
      Time.timeScale = 1;
      _AudioSource.PlayOneShot (_ClickSound);
      GetComponentInParent<Player>().CloseEyes();
      _ActiveMenu.SetActive(false);
      _LoadingMenu.SetActive(true);
      SceneManager.LoadScene("MainMenu");
  }

  public void RestartGame(){

      _PauseMenu.SetActive(false);
      // Restart always loads Level_1 with loadNextStage off. RetryGame turns the flag on only when
      // a save exists.
      _Settings.loadNextStage = false;
      _AudioSource.PlayOneShot (_ClickSound);
      Time.timeScale = 1;
      _LoadingMenu.SetActive(true);
      SceneManager.LoadScene("Level_1");
  }

  public void RetryGame(){

      _DeathMenu.SetActive(false);
      _AudioSource.PlayOneShot (_ClickSound);
      Time.timeScale = 1;
      _LoadingMenu.SetActive(true);
      // The save key is built from the slot, so slot 2 gives "Savegame_2/SaveGame". A null result
      // falls back to Level_1.
      SaveTypeGame _LoadedSave = SaveGame.Load<SaveTypeGame>("Savegame_" + _Settings._SavegameSlot + "/SaveGame");
      if(_LoadedSave != null){

        _Settings.loadNextStage = true;
        SceneManager.LoadScene(_LoadedSave._Scene);
      } else {

        _Settings.loadNextStage = false;
        SceneManager.LoadScene("Level_1");
      }
  }


  /// <summary>
  /// Saves the ultimate flag, then swaps BuyUltimate for DemoContinue under the Buttons child of
  /// the active menu.
  /// </summary>
  public void BuyUltimate(){
    _Settings._UltimateEdition = true;
    _Settings.SaveSettings();

    Transform _currentMenuTransform = _ActiveMenu.transform.Find("Buttons");
    _currentMenuTransform.Find("BuyUltimate").gameObject.SetActive(false);
    _currentMenuTransform.Find("DemoContinue").gameObject.SetActive(true);
  }

  public void BuyFailed(){
    Debug.Log("Purchase Failed");
  }

  public void DemoEndUltimateContinue(){

      _PauseMenu.SetActive(false);
      _AudioSource.PlayOneShot (_ClickSound);
      Time.timeScale = 1;
      _LoadingMenu.SetActive(true);
      // Loads Level_4 behind the loading panel with time restored.
      SceneManager.LoadScene("Level_4");
  }

}
