/*
 * Waits three frames, then adds a 1920×1080 trigger collider pushed back to z 1000 and, if a
 * delegate was assigned by then, hooks it to clicks on this object.
 */
using System.Collections;
using UnityEngine;

public class UIMessageBlock : MonoBehaviour
{
    public UIEventListener.VoidDelegate UIMessageBlockEvt;
    private IEnumerator Start()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        BoxCollider collider = this.gameObject.AddComponent<BoxCollider>();
        collider.size = new Vector3(1920, 1080, 1);
        collider.center = new Vector3(0, 0, 1000);
        collider.isTrigger = true;
        if (UIMessageBlockEvt != null)
        {
            UIEventListener.Get(this.gameObject).onClick += UIMessageBlockEvt;
        }
    }
}
