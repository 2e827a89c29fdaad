/*
 * Shows the bean total against the goal for the current phase and watches a particle system.
 * Particles that fall below a fixed height are removed, and each removal triggers the banner's
 * enter animation and sometimes a bean sound.
 */
using UnityEngine;

public class BudaBanner : MonoBehaviour
{
    public GameObject NoButton;
    public int[] budaPhases;
    public int totalBeans = 0;
    public ParticleSystem part;
    public AudioClip beanSound;
    private int partStart;
    private AudioSource[] sounds;
    private static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
    private int budaPhaseStart;
    // Use this for initialization
    void OnEnable ()
    {
        // The particle system is the first child of this object's grandparent.
        part = transform.parent.parent.GetChild(0).GetComponent<ParticleSystem>();
        totalBeans = EncryptedPlayerPrefs.GetInt("BudaBeans");
        // The text reads "beans/goal" with thousands separators, and BudaPhase indexes budaPhases,
        // so it must be below that array's length.
        transform.GetChild(0).GetChild(0).GetComponent<EasyFontTextMesh>().Text = string.Format("{0:N0}", totalBeans) + "/" + string.Format("{0:N0}", budaPhases[EncryptedPlayerPrefs.GetInt("BudaPhase")]);
        sounds = Camera.main.gameObject.GetComponents<AudioSource>();
        budaPhaseStart = EncryptedPlayerPrefs.GetInt("BudaPhase");
        partStart = EncryptedPlayerPrefs.GetInt("BudaBeans");
        StartCoroutine(MoveParticles());
    }

	private System.Collections.IEnumerator MoveParticles()
	{
		while (true) {
			// Polls every 0.025 s of real time, so it keeps running while Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(0.025f);
			int count = part.GetParticles (particles);

			for (int a = 0; a < part.particleCount; a++) {
				if (particles [a].position.y <= -1.58f) {
					GetComponent<Animator> ().SetTrigger ("enter");
					// Only every third particle index plays the sound, at raised pitch on the
					// third camera AudioSource.
					if (a % 3 == 0) {
						sounds [2].pitch = 2f;
						sounds [2].volume = 0.2f;
						sounds [2].PlayOneShot (beanSound, 1f);
                      
                    }
                    // A lifetime of zero makes the particle die once the array is written back.
                    particles[a].remainingLifetime = 0f;
				}

				part.SetParticles (particles, count);
			}
		}
	}
   public void ChangeText()
    {
        // Uses totalBeans as callers last set it, not the stored value.
        transform.GetChild(0).GetChild(0).GetComponent<EasyFontTextMesh>().Text = string.Format("{0:N0}", totalBeans) + "/" + string.Format("{0:N0}", budaPhases[EncryptedPlayerPrefs.GetInt("BudaPhase")]);
    }
}
