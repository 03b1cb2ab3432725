/*
 * Exposes one loading panel through static calls: ShowLoading activates it and pulses the spinner
 * without end, and HideLoading hides it and stops the pulse. Both need a started instance, because
 * Instance is null until Start runs.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class LoadingScreen : MonoBehaviour{

    static LoadingScreen Instance;
    public GameObject LoadingPanel;
    public GameObject spinner;

    void Start () {
        if ( Instance == null ){
            Instance = this;
        }
        else{
            Destroy(this);
        }
    }

    public static void ShowLoading () {
        Instance.LoadingPanel.SetActive(true);
        Instance.spinner.transform.DOPunchScale(Vector3.one * 0.5f, 3.0f, 0, 0f).SetLoops(-1);
    }

    public static void HideLoading () {
        Instance.LoadingPanel.SetActive(false);
        // Passing true completes the punch, so the spinner returns to its resting scale.
        Instance.spinner.transform.DOKill(true);
    }

}
