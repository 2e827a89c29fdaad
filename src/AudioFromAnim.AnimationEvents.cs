/*
 * Plays sounds through the AudioSource on the same object, mostly from animation events that pass
 * a clip or an array of clips. Start caches that source, so every method depends on Start having
 * run first. Each method fixes a volume scale, a random volume or clip index, or a temporary
 * pitch. The pitch-changing methods leave the source at a set pitch (1.35 or 1.4) instead of the
 * value it had before, so later sounds on this source use that pitch.
 */
using UnityEngine;

public partial class AudioFromAnim : MonoBehaviour
{
	private AudioSource source;

	private void Start()
	{
		source = GetComponent<AudioSource>();
	}

	private void ColderNorthWind(AudioClip sound)
	{
		// Float Random.Range includes both ends, so the volume lies between 0.3 and 0.5.
		source.PlayOneShot(sound, Random.Range(0.3f, 0.5f));
	}

	private void ColderNorthWind2(AudioClip sound)
	{
		source.PlayOneShot(sound, Random.Range(0.2f, 0.3f));
	}

	public void PlayOnTouchRandom(float min, float max)
	{
		// Plays the source's own assigned clip rather than a passed one, at a random volume
		// between min and max.
		source.PlayOneShot(source.clip, Random.Range(min, max));
	}

	private void PlayOnAnim(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.5f);
	}

	private void TreeImpact(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.1f);
	}

	private void PlayGeneric(AudioClip sound)
	{
		source.PlayOneShot(sound);
	}

	private void PlayGenericLowVolume1(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.075f);
	}

	private void PlayGenericLowVolume2(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.15f);
	}

	private void PlayGenericLowVolume3(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.2f);
	}

	private void PlayGenericLowVolume4(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.3f);
	}

	public void PlayTreeImpact()
	{
		source.PlayOneShot(source.clip, 0.1f);
	}

	private void PlayOnAnimSet(AudioClip sound)
	{
		source.PlayOneShot(sound);
	}

	private void PlayOnAnimSetSlow(AudioClip sound)
	{
		// Pitch is set just before the call and afterwards left at 1.35, not at whatever it was
		// before.
		source.pitch = 0.9f;
		source.PlayOneShot(sound);
		source.pitch = 1.35f;
	}

	private void PlayOnAnimSetVeryLowVolume(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.4f);
	}

	private void PlayOnAnimSetFasterAndLower(AudioClip sound)
	{
		source.pitch = 1.2f;
		source.PlayOneShot(sound, 1f);
		source.pitch = 1.4f;
	}

	private void PlayOnAnimSetFast(AudioClip sound)
	{
		source.pitch = 1.2f;
		source.PlayOneShot(sound, 0.5f);
		source.pitch = 1.4f;
	}

	private void PlayOnAnimSetLowVolume(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.5f);
	}

	private void PlayOnAnimSet2LowVolume(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.6f);
	}

	private void PlayOnAnimSet3LowVolume(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.175f);
	}

	private void PlayOnAnimSetVeryVeryLowVolume(AudioClip sound)
	{
		source.PlayOneShot(sound, 0.075f);
	}

	public void PlayOnAnimSetLowVolumeDynamic(AudioClip sound)
	{
		source.pitch = Random.Range(0.75f, 1.1f);
		source.PlayOneShot(sound, 0.5f);
		source.pitch = 1.4f;
	}

	public void PlayOnAnimSetLowVolumeDynamicPitch(AudioClip sound)
	{
		source.pitch = Random.Range(0.95f, 0.97f);
		source.PlayOneShot(sound, 0.5f);
		source.pitch = 1.4f;
	}

	public void PlayOnAnimSetLowVolumeDynamicPitch2(AudioClip sound)
	{
		source.pitch = Random.Range(0.85f, 0.9f);
		source.PlayOneShot(sound, 0.5f);
		source.pitch = 1.4f;
	}

	public void PlayOnCollideHitRandom(AudioClip[] sound)
	{
		// Integer Random.Range excludes the upper bound, so indices 0 to 11 are picked and the
		// array needs at least 12 clips.
		source.PlayOneShot(sound[Random.Range(0, 12)]);
	}

	public void PlayOnCollideMushroom(AudioClip[] sound)
	{
		source.PlayOneShot(sound[0]);
	}

	public void PlayOnCollideChicken(AudioClip[] sound)
	{
		// Picks index 0, 1 or 2, so the array needs at least three clips.
		source.PlayOneShot(sound[Random.Range(0, 3)]);
	}

	public void PlayOnCollideSkull(AudioClip[] sound)
	{
		// Picks index 0 or 1.
		source.PlayOneShot(sound[Random.Range(0, 2)]);
	}

	public void PlayOnCollideMonkey(AudioClip[] sound)
	{
		source.PlayOneShot(sound[Random.Range(0, 3)]);
	}

	public void PlayOnCollideHitRandomSlow(AudioClip[] sound)
	{
		source.PlayOneShot(sound[Random.Range(0, 12)]);
	}
}
