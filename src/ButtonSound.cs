/*
 * Plays a click sound through SoundManager's SFX channel unless SetInteractableState(false) was
 * called; an assigned clip takes priority, otherwise the clip named by ButtonSoundString is loaded
 * by name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class ButtonSound : MonoBehaviour, IPointerClickHandler
{

    public float volume = 1f;
    public float pitch = 1f;
    public AudioClip clip;
    /// <summary>
    /// Static, so changing it changes the fallback sound for every button without a clip.
    /// </summary>
    public static string ButtonSoundString = "ButtonTouch";

    protected bool _interactable = true;

    public virtual void SetInteractableState(bool val)
    {
        this._interactable = val;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!this._interactable)
            return;

        if (clip != null)
        {
            Debug.Log("SOUND PLAY");
            SoundManager.Play<SFX>(clip, volume, pitch, false);
        }
        else
            SoundManager.Play<SFX>(ButtonSoundString, volume, pitch, false);
    }
}
