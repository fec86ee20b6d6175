/*
 * Shows one maid's head icon by setting a child sprite's name from the maid data it is given.
 */
using UnityEngine;

public class MaidHeadItemUI : MonoBehaviour {
    private UISprite maidHeadSprite;  //女仆头像精灵

    private MaidData maidDesItem; //女仆类Mdule内数据
   


     void Awake() {
        // Awake must run before SetMaidHeadUI, which writes through this sprite.
        maidHeadSprite = transform.Find("maidHead").GetComponent<UISprite>();
       
    }

    public void SetMaidHeadUI(MaidData maidDesItem) {
        this.maidDesItem = maidDesItem;
        maidHeadSprite.spriteName = maidDesItem.MaidHeadName;
      
    }
  
}
