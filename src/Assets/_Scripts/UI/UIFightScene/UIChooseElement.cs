/*
 * Element picker with six buttons. OnLoad finds the buttons by child name, caches the main UI and
 * gives every button the same click handler. A click routes by the button's object name to
 * ChangeElement, which closes the picker and writes that name into the main UI's element sprite.
 * Each child name must therefore also be a sprite name that sprite can display.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChooseElement :BaseUI   
{
    private List<GameObject> btnsName = new List<GameObject>();

    GameObject huo;
    GameObject dian;
    GameObject bing;
    GameObject shengming;
    GameObject guangming;
    GameObject heian;

    private UIMain uiMain;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_choose_element;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        huo = transform.FindChild("huo").gameObject;
        dian = transform.FindChild("dian").gameObject;
        bing = transform.FindChild("bing").gameObject;
        shengming = transform.FindChild("shengming").gameObject;
        guangming = transform.FindChild("guangming").gameObject;
        heian = transform.FindChild("heian").gameObject;

        // Cached once, so the main UI must already be open when the picker loads; ChangeElement
        // relies on this reference.
        uiMain = UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main);

        AddButtonOnClick();     
    }

    /// <summary>
    /// get all button UIEventListener add onlclick();
    /// </summary>
    private void AddButtonOnClick()
    {
        btnsName.Add(huo);
        btnsName.Add(dian);
        btnsName.Add(bing);
        btnsName.Add(shengming);
        btnsName.Add(guangming);
        btnsName.Add(heian);
        foreach (GameObject button in btnsName)
        {
            // Assignment replaces any handler already on the button rather than adding to it.
            UIEventListener.Get(button).onClick = OnClick;  
        }
    }

    private void OnClick(GameObject button)
    {
        // Names outside the six cases fall to default and leave the element unchanged.
        switch (button.name)
        {
            case "huo":
                ChangeElement("huo");
                break;
            case "dian":
                ChangeElement("dian");
                break;
            case "bing":
                ChangeElement("bing");
                break;
            case "shengming":
                ChangeElement("shengming");
                break;
            case "guangming":
                ChangeElement("guangming");
                break;
            case "heian":
                ChangeElement("heian");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// change the element by elementName
    /// </summary>
    /// <param name="ElementName">element button name.</param>
    private void ChangeElement(string ElementName)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_choose_element);
        uiMain.ElementSprite.spriteName = ElementName;
        // normalSprite is set too, so the chosen icon stays after the button leaves its hover or
        // pressed state.
        uiMain.ElementSprite.gameObject.GetComponent<UIButton>().normalSprite = ElementName;
    }
}
