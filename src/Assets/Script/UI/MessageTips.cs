/*
 * Tip label that raises its panels above all others on start and destroys itself when ShowFinished
 * runs.
 */
using UnityEngine;

public class MessageTips : MonoBehaviour
{
    public UILabel label_Text;

    private void Start()
    {
        UIManager.Instance.Set2Top(this.gameObject);
    }

    public void SetText(string text)
    {
        label_Text.text = text;
    }

    public void ShowFinished(UITweener tween)
    {
        DestroyObject(this.gameObject);
    }
}
