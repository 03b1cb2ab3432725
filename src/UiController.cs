/*
 * Drives a single-instance UI that shows one panel per state and slides panels vertically with
 * DOTween. Awake records each panel's starting position as its on-screen spot, and a copy one
 * screen height higher as its off-screen spot. Changing state first slides the current panel up
 * and away, then hides it, activates the new panel at its off-screen spot and slides it down into
 * place. Static helpers update score, combo, stats and high-score visuals through the stored
 * instance, so Awake must have run before they are called.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI controller.
/// </summary>
[System.Serializable]
public class UiController : MonoBehaviour
{
    public Text StatsText;

    public GameObject[] SocialRelientButtons;

    public enum UIState
    {
        none,
        main,
        game,
        replay,
        help,
        videoPromo
    }


    /// <summary>
    /// The state being left; setUiState uses it to look up where the outgoing panel should slide
    /// to.
    /// </summary>
    UIState previousState;
    public UIState state;

    public GameObject MainPanel;
    public GameObject GamePanel;
    public GameObject ReplayPanel;
    public GameObject HelpPanel;
    public GameObject HighScore;

    public GameObject PromoPanel;

    /// <summary>
    /// Filled once in Awake; a state with no entry, such as none, throws when setUiStateStep2 looks
    /// it up.
    /// </summary>
    Dictionary<UIState, GameObject> UIPanelsIndexed = new Dictionary<UIState, GameObject>();

    Dictionary<UIState, Vector3> UIPanelOnScreenPos = new Dictionary<UIState, Vector3>();
    Dictionary<UIState, Vector3> UIPanelOffScreenPos = new Dictionary<UIState, Vector3>();

    public Text scoreBoard;
    public Text FinalScore;
    public Text ComboBoard;
    public GameObject ComboBoardOBJ;
    public Text FinalCombo;
    public Text PromoScoreText;

    public static float UITransitionTime = 0.35f;


    /// <summary>
    /// controller instance
    /// </summary>
    private static UiController _Instance = null;
    /// <summary>
    /// The panel currently shown; it is null until the first state change, which therefore skips
    /// the exit slide.
    /// </summary>
    GameObject ActivePanel;

    /// <summary>
    /// set the ui to the specified value
    /// </summary>
    public static void ShowUi(UIState newState)
    {
        _Instance.setUiState(newState);
    }
    /// <summary>
    /// Update the main score and the game over score.
    /// </summary>
    public static void SetScore(int score, int combo)
    {
        _Instance.scoreBoard.text = score.ToString();
        _Instance.FinalScore.text = score.ToString();
        _Instance.FinalCombo.text = string.Format("Max Combo:{0}", combo);
        _Instance.PromoScoreText.text = string.Format("Current Score: {0}", score);
    }

    /// <summary>
    /// Added to a panel's y position to park it off screen; it equals the screen height in pixels.
    /// </summary>
    public static float ScreenHeightBuffer
    {
        get { return Screen.height; }
    }

    /// <summary>
    /// create the instance of the controller
    /// </summary>
    private void Awake()
    {
        if (_Instance == null)
        {
            _Instance = this;
        }
        else
        {
            Destroy(this);
        }
        SavePanel(UIState.main, MainPanel);
        SavePanel(UIState.game, GamePanel);
        SavePanel(UIState.replay, ReplayPanel);
        SavePanel(UIState.help, HelpPanel);
        SavePanel(UIState.videoPromo, PromoPanel);

        SetSocailButtonsState(true);

    }

    void SavePanel(UIState state, GameObject panel)
    {
        UIPanelsIndexed.Add(state, panel);

        UIPanelOnScreenPos.Add(state, new Vector3(panel.transform.position.x, panel.transform.position.y, panel.transform.position.z));
        // For example, a panel at y = 540 on a 1080-pixel-high screen gets an off-screen y of
        // 1620.
        UIPanelOffScreenPos.Add(state, new Vector3(panel.transform.position.x, panel.transform.position.y + ScreenHeightBuffer, panel.transform.position.z));
    }

    void SetSocailButtonsState(bool active)
    {
        foreach (var button in SocialRelientButtons)
        {
            button.SetActive(active);
        }
    }

    void setUiState(UIState newState)
    {
        // Asking for the current state does nothing, so a repeated call does not replay the
        // transition.
        if (newState == state)
        {
            return;
        }
        previousState = state;
        state = newState;



        if (ActivePanel != null)   //check if its first run
        {
            MMSoundController.PlaySound(MMSoundController.Instance.MenuWoosh, 1.0f);

            // Step 2 runs only after the exit tween completes, so the panel swap happens once the
            // old panel is out of view.
            ActivePanel.transform.DOMoveY(UIPanelOffScreenPos[previousState].y, UITransitionTime).SetEase(Ease.InBack).
            OnComplete(setUiStateStep2);

        }
        else
        {
            setUiStateStep2();
        }

    }

    void setUiStateStep2()
    {

        if (ActivePanel != null)   //check if its first run
        {
            ActivePanel.SetActive(false);
        }
        ActivePanel = UIPanelsIndexed[state];
        ActivePanel.SetActive(true);
        // Starting from the off-screen spot makes the new panel drop in from above.
        ActivePanel.transform.position = UIPanelOffScreenPos[state];


        MMSoundController.PlaySound(MMSoundController.Instance.MenuWoosh, 1.0f);

        ActivePanel.transform.DOMove(UIPanelOnScreenPos[state], UITransitionTime).SetEase(Ease.OutBack);

        if (state == UIState.main)
        {
            updateStatsText();
        }

        // Stats show on the main and replay screens and fade out on all others.
        ShowStats(state == UIState.main || state == UIState.replay);
    }

    public static void ShowHighScoreBanner(bool visible = true)
    {
        // The banner is hidden at once; when visible is true, it reappears only as the punch tween
        // starts after a delay of two transition times, which also fires the fireworks and the
        // high-score sound.
        _Instance.HighScore.SetActive(false);
        if (visible)
        {
            _Instance.HighScore.transform.DOPunchScale(Vector3.one * 0.5f, scoreAnimTime).SetDelay(UITransitionTime * 2).
            OnStart(()=>
            {
                MonsterMasher.FireworksVolley();

                MMSoundController.PlaySound(MMSoundController.Instance.HighScore, 1.0f);
                _Instance.HighScore.SetActive(true);
            });
            
            
        }
    }

    public static void ShowStats(bool visible = true)
    {
        // Completing a pending fade runs its callback now, before the new fade starts, so an
        // earlier hide cannot disable the text later.
        _Instance.StatsText.DOKill(true);

        if (visible)
        {
            _Instance.StatsText.gameObject.SetActive(true);

            _Instance.StatsText.DOFade(1, scoreAnimTime);
        }
        else
        {
            _Instance.StatsText.DOFade(0, scoreAnimTime).OnComplete(
            ()=>
            {
                _Instance.StatsText.gameObject.SetActive(false);
            });
        }

    }

    public static void UpdateStats()
    {
        _Instance.updateStatsText();
    }

    void updateStatsText()
    {
        StatsText.transform.DOPunchScale(Vector3.one * 0.25f, scoreAnimTime);
        StatsText.text = string.Format("Lifetime\n{0}\n\nBest\n{1}\n\nCombo\n{2}", UserData.LifeSmashes, UserData.BestGame, UserData.BestCombo);
    }

    public static void SetCombo(int combo)
    {
        // A combo of 0 or 1 counts as broken: the board shows a sad face and shrinks away.
        if (combo > 1)
        {
            _Instance.ComboBoard.text = combo.ToString();

            _Instance.ComboBoardOBJ.transform.DOKill(true);

            _Instance.ComboBoardOBJ.SetActive(true);

            // Resets the scale instantly, since an earlier shrink may have left it at zero.
            _Instance.ComboBoardOBJ.transform.DOScale(1.0f, 0);

            _Instance.ComboBoardOBJ.transform.DOPunchScale(Vector3.one * 0.75f, 0.2f);
        }
        else
        {
            _Instance.ComboBoard.text = ":(";

            _Instance.ComboBoardOBJ.transform.DOKill(true);

            _Instance.ComboBoardOBJ.transform.DOScale(0.0f, scoreAnimTime).SetEase(Ease.InBack).OnComplete(()=>
            {
                _Instance.ComboBoardOBJ.SetActive(false);
            });
        }
        
    }

    const float scoreAnimTime = 0.3f;
}
