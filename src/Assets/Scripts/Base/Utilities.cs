using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers shared by the scenes and panels.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// Sets again the shaders of an object loaded from an asset bundle. Nothing is drawn here, so no shader is bound
    /// and there is nothing to set again.
    /// </summary>
    public static void ResetShader(Object obj)
    {
    }

    /// <summary>
    /// The sprites of the drop icons by their id: 1 diamond, 2 power crystal, 3 thunder, 4 earth, 5 flame, 6 life and
    /// 7 ice debris, 8 guard debris (the sprites that the mail's awards show).
    /// </summary>
    private static readonly string[] dropIcons = { null, "mojinduo", "liliangjiejing", "element_golden", "element_soil", "element_fire", "element_wood", "element_ice", "shouweisuipian" };

    /// <summary>
    /// How long a drop icon flies.
    /// </summary>
    private const float dropFlyTime = 1f;

    /// <summary>
    /// Throws count drop icons of kind dropId from one point of the fight towards another: each icon (drop_icon, on the
    /// UI over the fight, where the life bars are) flies there, one after another, and goes.
    /// </summary>
    public static void InitializeObj(Vector3 from, Vector3 to, int count, int dropId)
    {
        GameObject parent = GameObject.FindGameObjectWithTag("LifeBarFather");
        for (int i = 0; i < count; i++)
        {
            GameObject icon = NGUITools.AddChild(parent);
            icon.name = "drop_icon";
            icon.AddComponent<UISprite>().spriteName = dropIcons[dropId];
            Game.Instance.StartCoroutine(flyDropIcon(icon, toUI(from), toUI(to), i * 0.1f));
        }
    }

    /// <summary>
    /// The point of the fight (main camera) on the UI (NGUI camera).
    /// </summary>
    private static Vector3 toUI(Vector3 fightPos)
    {
        Vector3 pos = Game.Instance.NguiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(fightPos));
        return new Vector3(pos.x, pos.y, 0f);
    }

    private static IEnumerator flyDropIcon(GameObject icon, Vector3 from, Vector3 to, float delay)
    {
        for (float t = -delay; t < dropFlyTime; t += Time.deltaTime)
        {
            icon.transform.position = Vector3.Lerp(from, to, t / dropFlyTime);
            yield return null;
        }
        Object.Destroy(icon);
    }
}
