/*
 * Makes this transform copy the target's leftward x movement and ignore rightward movement.
 * LateUpdate polls the target's x through ObserveValue. lastObserved holds the last reported
 * value, so each move is measured from it.
 */
using UnityEngine;
using UniRx;

public class FolowInOneDirection : MonoBehaviour
{
    public Transform targetToFollow;
    ObserveValue<float> obsTarget;
    public Direction direction;
    float lastObserved;
    CompositeDisposable clean = new CompositeDisposable();

    public enum Direction
    {
        xmin,
        xmax,
        ymin,
        ymax,
    }

    // Use this for initialization
	void Start () 
	{
        Init();
	}

    void LateUpdate()
    {
        obsTarget.Check();
    }

    void OnDisable()
    {
        clean.Dispose();
    }

    public void Init()
    {
        // Disposing the old subscriptions first lets Init run again without doubling the moves.
        clean.Dispose();
        clean = new CompositeDisposable();
        System.Func<float> getX = () => targetToFollow.position.x;
        lastObserved = getX();
        obsTarget = new ObserveValue<float>(getX);
        obsTarget.OnChange
            .Where(x => x < lastObserved)
            .Subscribe(x => { transform.position = new Vector3(transform.position.x - (lastObserved - x), transform.position.y, transform.position.z);
            lastObserved = x;
            })
            .AddTo(clean);
            obsTarget.OnChange
            .Where(x => x > lastObserved)
            .Subscribe(x => { lastObserved = x; })
            .AddTo(clean);
    }
}
