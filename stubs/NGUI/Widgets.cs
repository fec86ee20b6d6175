// Stand-in for NGUI (UI library): the widgets UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel and NGUIText.
// Nothing is drawn; each widget holds its state (text, sprite name, color and alpha, size, depth).
using UnityEngine;

/// <summary>
/// Base of widgets and panels: something with an alpha.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

/// <summary>
/// A rectangle drawn with a color; its alpha is the color's.
/// </summary>
public class UIWidget : UIRect
{
    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public virtual Texture mainTexture { get; set; }

    public virtual Material material { get; set; }

    /// <summary>
    /// Would size the widget to its art; there is no art here, so the size stays.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }
}

/// <summary>
/// A text label.
/// </summary>
public class UILabel : UIWidget
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize { get; set; } = 16;

    public Font trueTypeFont { get; set; }

    public NGUIText.Alignment alignment { get; set; }
}

/// <summary>
/// A sprite of an atlas, named by spriteName.
/// </summary>
public class UISprite : UIWidget
{
    float mFillAmount = 1f;

    public string spriteName { get; set; }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

/// <summary>
/// A widget showing a texture (mainTexture / material of UIWidget).
/// </summary>
public class UITexture : UIWidget
{
}

/// <summary>
/// A panel: the widgets under it are drawn in the order of its depth.
/// </summary>
public class UIPanel : UIRect
{
    public override float alpha { get; set; } = 1f;

    public int depth { get; set; }
}

/// <summary>
/// Text layout settings.
/// </summary>
public static class NGUIText
{
    public enum Alignment
    {
        Center
    }
}
