using UnityEngine;

/// <summary>
/// On a message box's button: the sign that its handler receives.
/// </summary>
public class ButtonScript : MonoBehaviour
{
    public void SetButtonSign(string sign)
    {
    }
}
