// Stand-in for NGUI's UIButton and UIInput, written from this project's callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A button; a click (OnClick, which the host reaches with SendMessage) runs its onClick delegates.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}

/// <summary>A text field; its value is shown on its label.</summary>
public class UIInput : MonoBehaviour
{
    /// <summary>The label that shows the typed text.</summary>
    public UILabel label;

    string mValue = string.Empty;

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? string.Empty;
            if (label != null) label.text = mValue;
        }
    }

    /// <summary>Stand-in member for the host: the player types text into the field (replaces its value).</summary>
    public void Type(string text)
    {
        value = text;
    }
}
