/*
 * Reparents this object to alternateParent while the observed AfterEffectAnimation plays a frame
 * in the inclusive range frameToStartAlternate..frameToEndAlternate, e.g. frames 5 through 10 with
 * the defaults. On any other frame, or when the animation is not playing, the object returns to
 * defaultParent. It then snaps back to the world position and rotation captured in Start.
 */
using UnityEngine;

public class ChangeAEParentByFrame : MonoBehaviour
{
    public AfterEffectAnimation AEObserved;
    public Transform defaultParent;
    public Transform alternateParent;

    public int frameToStartAlternate = 5;
    public int frameToEndAlternate = 10;

    private Transform cachedTransform;

    private Vector3 originalPosition;
    private Quaternion originalRotation;

    void Start()
    {
        cachedTransform = transform;
        originalPosition = cachedTransform.position;
        originalRotation = cachedTransform.rotation;
    }

    void Update()
    {
        if (AEObserved.isPlaying)
        {
            if (AEObserved.currentFrame >= frameToStartAlternate && AEObserved.currentFrame <= frameToEndAlternate)
            {
                // Comparing parents first means the reparent and pose reset happen once per
                // switch, not every frame.
                if (cachedTransform.parent != alternateParent)
                {
                    cachedTransform.parent = alternateParent;
                }
            }
            else
            {
                if (cachedTransform.parent != defaultParent)
                {
                    cachedTransform.parent = defaultParent;
                    cachedTransform.position = originalPosition;
                    cachedTransform.rotation = originalRotation;
                }
            }
        }
        else
        {
            if (cachedTransform.parent != defaultParent)
            {
                cachedTransform.parent = defaultParent;
                cachedTransform.position = originalPosition;
                cachedTransform.rotation = originalRotation;
            }
        }
    }
}
