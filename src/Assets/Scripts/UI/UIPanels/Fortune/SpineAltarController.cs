using UnityEngine;

/// <summary>
/// On each Spine figure of the altar panel: the guard walks to and fro on the altar (its "run" animation set by the
/// panel), from where the panel put it to Range farther right and back, turning round at each end.
/// </summary>
public class SpineAltarController : MonoBehaviour
{
    public float Speed = 60f;

    public float Range = 120f;

    private float startX;

    private float direction = 1f;

    void Start()
    {
        startX = transform.localPosition.x;
    }

    void Update()
    {
        Vector3 pos = transform.localPosition;
        pos.x += direction * Speed * Time.deltaTime;
        if ((direction > 0 && pos.x >= startX + Range) || (direction < 0 && pos.x <= startX))
        {
            pos.x = Mathf.Clamp(pos.x, startX, startX + Range);
            direction = -direction;
            Vector3 scale = transform.localScale;
            scale.x = -scale.x;
            transform.localScale = scale;
        }
        transform.localPosition = pos;
    }
}
