using UnityEngine;

public class AudioType
{
	/// <summary>
	/// Override this method to implement functionality for when a sound clip starts.
	/// </summary>
	/// <param name="clip">The audio clip that started.</param>
	/// <param name="source">The audio source that the clip was subscribed to.</param>
	/// <param name="soundManager">The sound manager that is handling this sound clip.</param>
	public virtual void ClipStarted(AudioClip clip, AudioSource source, SoundManager soundManager)
	{
	}
	
	/// <summary>
	/// Override this method to implement functionality for when a sound clip finishes playing.
	/// </summary>
	/// <param name="clip">The audio clip that finished playing.</param>
	/// <param name="source">The audio source that the clip was subscribed to.</param>
	/// <param name="soundManager">The sound manager that is handling this sound clip.</param>
	public virtual void ClipFinished(AudioClip clip, AudioSource source, SoundManager soundManager)
	{
	}
	
	/// <summary>
	/// Override this method to implement functionality for when a sound clip is destroyed.
	/// </summary>
	/// <param name="clip">The audio clip that was destroyed.</param>
	/// <param name="source">The audio source that the clip was subscribed to.</param>
	/// <param name="soundManager">The sound manager that is handling this sound clip.</param>
	public virtual void ClipDestroyed(AudioClip clip, AudioSource source, SoundManager soundManager)
	{
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="AudioType"/> can spawn playing a new 
	/// sound clip on the specified clipChannel. Useful to put limits on the amount of audio clips that can 
	/// be played at once for a particular audio type.
	/// </summary>
	/// <value><c>true</c> if this sound channels can spawn another audio clip; otherwise, <c>false</c>.</value>
	public virtual bool CanSpawnChannel { get { return false; } set { } }
}
