/*
 * Shows one maid's details. Awake caches the texture and labels, and SetDesMaid fills them from a
 * MaidData, so SetDesMaid must be called after Awake.
 */
using UnityEngine;

public class MaidDesItemUI : MonoBehaviour
{
    UITexture maidTexture;
    UILabel maidNameLableDown;
    UILabel maidDesLable;
    UISprite upMaidLevelBtn;
    MaidData maidDesItem;

    void Awake()
    {
        maidTexture = transform.Find("MaidIcon").GetComponent<UITexture>();
        maidNameLableDown = transform.Find("MaidNameLableDown").GetComponent<UILabel>();
        maidDesLable = transform.Find("DesLabel").GetComponent<UILabel>();

	}

 	public void SetDesMaid(MaidData maidDesItem)
    {
        this.maidDesItem = maidDesItem;

        // Loads a Material from Resources at "Texture/" plus MaidTextureName; if nothing is found
        // there, the cast gives null.
        maidTexture.material = Resources.Load("Texture/" + maidDesItem.MaidTextureName) as Material;
        maidNameLableDown.text = Singleton<LanguageManager>.Instance.GetValue(maidDesItem.MaidName, maidNameLableDown);
        maidDesLable.text = Singleton<LanguageManager>.Instance.GetValue(maidDesItem.MaidDescription, maidDesLable);
    }
}
