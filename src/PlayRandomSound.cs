using UnityEngine;

/// <summary>
/// Plays one random clip from clipArray once at start. Needs an AudioSource and at least one clip.
/// </summary>
public class PlayRandomSound : MonoBehaviour {

    public AudioClip[] clipArray;

    public AudioSource audSrc;

	// Use this for initialization
	void Start () {

        audSrc = GetComponent<AudioSource>();
        audSrc.clip = clipArray[Random.Range(0, clipArray.Length)];
        audSrc.PlayOneShot(audSrc.clip);


        }

    // Update is called once per frame
    void Update () {
		
	}
}
