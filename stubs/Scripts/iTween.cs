// Stand-in for the iTween Unity script, which can't be had: MoveTo, the one call the game makes,
// moves an object to a point over the given time.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float duration, elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.duration = time;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(from, to, duration <= 0 ? 1f : elapsed / duration);
        if (elapsed >= duration) Destroy(this);
    }
}
