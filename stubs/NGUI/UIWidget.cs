// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UIProgressBar), written from this project's callers.
using UnityEngine;

/// <summary>Base of the drawn widgets: keeps colour and alpha (nothing is drawn).</summary>
public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = Mathf.Clamp01(value); }
    }
}

/// <summary>A text label; keeps its text.</summary>
public class UILabel : UIWidget
{
    public string text = string.Empty;
}

/// <summary>A sprite of an atlas, named by spriteName.</summary>
public class UISprite : UIWidget
{
    public string spriteName = string.Empty;

    float mFillAmount = 1f;

    /// <summary>The filled part of the sprite, 0 to 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

/// <summary>A widget that shows a texture.</summary>
public class UITexture : UIWidget
{
    public Texture mainTexture;
}

/// <summary>A progress bar whose value runs from 0 to 1.</summary>
public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
