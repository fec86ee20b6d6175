/*
 * When the scene starts, hides the loading object and opens the login panel.
 */
using UnityEngine;


public class LoginScene : MonoBehaviour
{

    void Start()
    {
        Game.Instance.LoadingObj.Visible = false;
        UIManager.Instance.OpenUI(EnumUIType.ui_login_panel, typeof(UILogin));
    }
}
