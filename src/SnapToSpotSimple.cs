/*
 * On mouse release it checks whether this dragged piece lies near its spot. If so, it hides
 * itself, shows the spot, jiggles the spot if it can, plays a snap sound and raises
 * PiecePlacedEvent.
 */
using UnityEngine;

[RequireComponent(typeof(Selectable))]
public class SnapToSpotSimple : MonoBehaviour
{
    public Transform spot;

    public float snapDistance = 5.0f;

    public bool jiggleOnSnap;

    Selectable selectable;

    public AudioSource snapAudio;

    float originalVolume;

    void Start()
    {
        selectable = GetComponent<Selectable>();
        selectable.mouseReleasedEvent += OnMouseReleased;

        // With no sound assigned, an AudioSource on the spot is used if there is one.
        if(!snapAudio)
        {
            snapAudio = spot.GetComponent<AudioSource>();
        }

        if(snapAudio)
        {
            originalVolume = snapAudio.volume;
            // The source's own volume is scaled by the SFX setting, and again before each play so
            // later changes to the setting apply.
            snapAudio.volume = originalVolume * SoundManager.instance.SFXVolume;
        }
    }

    void OnMouseReleased()
    {
        // Both axes are checked separately, so the snap area is a square: with a snapDistance of
        // 5, offsets of 4.9 and 4.9 still snap.
        if (Mathf.Abs(transform.position.x - spot.position.x) < snapDistance)
        {
            if (Mathf.Abs(transform.position.y - spot.position.y) < snapDistance)
            {
                spot.gameObject.SetActive(true);
                // Hiding this object runs OnDisable, which unsubscribes it from later releases.
                gameObject.SetActive(false);

                if (spot.GetComponent<Jiggle>())
                {
                    spot.GetComponent<Jiggle>().StartJiggle();
                }

                if (snapAudio)
                {
                    Debug.Log("Playing snap audio " + snapAudio.gameObject.name);
                    snapAudio.volume = originalVolume * SoundManager.instance.SFXVolume;
                    // A random pitch from 0.8 to 1.2 makes repeated snaps sound different.
                    snapAudio.pitch = Random.Range(.8f, 1.2f);
                    snapAudio.Play();
                }

                // Raised with no fields set, unlike the event from ScoreOnSnap.
                Events.instance.Raise(new PiecePlacedEvent());
            }
        }
    }

    void OnEnable()
    {
        // The first subscription is made in Start; this one follows a disable.
        if (selectable) selectable.mouseReleasedEvent += OnMouseReleased;
    }

    void OnDisable()
    {
        selectable.mouseReleasedEvent -= OnMouseReleased;
    }

}
