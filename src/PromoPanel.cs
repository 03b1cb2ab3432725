/*
 * Shows a timed promo with a shrinking progress bar and reports one ad result to the caller:
 * Failed when the bar runs out, Skipped on cancel, or whatever the rewarded ad reports after the
 * video button. The PromoComplete flag makes the first outcome win and ignores later ones.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PromoPanel : MonoBehaviour
{
    public static PromoPanel Instance;

    public delegate void PromoPanelCallback(VideoAdController.AdResult callback);
    private PromoPanelCallback OnComplete;

    public Image ProgressBar;

    bool PromoComplete;

    public PromoPanel()
    {
        Instance = this;
    }

    void Start()
    {

    }

    public void InitPromoPanel(PromoPanelCallback callback)
    {
        PromoComplete = false;
        PostMaster.Log("PromoPanelShow", PostMaster.Priority.critical);
        OnComplete = callback;
        ProgressBar.rectTransform.localScale = Vector3.one;
        // The bar's x scale goes from 1 to 0 linearly over 20 seconds, then TimerComplete fires.
        ProgressBar.rectTransform.DOScaleX(0, 20).OnComplete(TimerComplete).SetEase(Ease.Linear);
    }

    void TimerComplete() //end without reward
    {
        EndPanel(VideoAdController.AdResult.Failed);
    }

    public void VideoButtonPressed() //end with reward
    {
        if (PromoComplete) return;

        // PromoComplete is not set here, so if the timer ends while the ad runs, Failed is
        // reported first and the ad's later result is ignored.
        VideoAdController.ShowRewardedAd(EndPanel);
    }

    public void CancelButtonPressed() //end without reward
    {
        if (PromoComplete) return;

        EndPanel(VideoAdController.AdResult.Skipped);
    }

    void EndPanel(VideoAdController.AdResult reason)
    {
        if (PromoComplete) return;

        PromoComplete = true;
        ProgressBar.transform.DOKill();
        if (OnComplete != null)
        {
            OnComplete(reason);
            OnComplete = null;
        }
    }
}
