/*
 * Shows a popup listing the effects of one equipment item. On load it takes the shared equipment
 * table and the selected id from RoleEquipmentModule and binds its child widgets. It then fills
 * the icon and the localized name, and clones one row prefab per effect into a grid. Each row's
 * lock sprite is hidden once the owned level reaches that effect's level. The close button plays a
 * click sound, reverses the open scale tween and closes the window 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Equipmentinof : BaseUI
{
    /// <summary>
    /// Same dictionary object the module exposes, keyed by equipment id, so the popup reads the
    /// module's live records.
    /// </summary>
    private Dictionary<int, RoleEquipmentData> roleEquipDataDic;
    private UIGrid mygrid;
    private UILabel namelabel;
    private UISprite equipitemsprite;
    private GameObject colsebtn;
    /// <summary>
    /// Holds only the most recently cloned effect row, because EffectShow overwrites it on each
    /// pass of its loop.
    /// </summary>
    private GameObject equipmentinofitem;


    private int equipmentid;
    private RoleEquipmentModule roleequipmodule;
    TweenScale Scale;
    private UISprite jiesuosprite;

    private int equipmentlv;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_equipment_inof;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        this.roleequipmodule = ModuleManager.Instance.GetModule<RoleEquipmentModule>();
        roleEquipDataDic = roleequipmodule.RoleEquipDataDic;
        // Widget lookups must run before ShowInitData, which writes into the sprite, label and
        // grid found here.
        Getjiemian();
        this.transform.position = new Vector3(0, -0.1f, 0);
        // The id is read from the module's Onclickequipmentid; an id that is not a key of the
        // table makes the lookups in ShowInitData throw KeyNotFoundException.
        equipmentid = roleequipmodule.Onclickequipmentid;
        ShowInitData();
        AddAddBtnListener();

    }

    public void Getjiemian()
    {
        Scale = this.transform.GetComponent<TweenScale>();
        // All widget paths are fixed under the child named bg; if a node is renamed, FindChild
        // returns null and the chained call throws.
        colsebtn = this.transform.FindChild("bg").FindChild("colsebtn").gameObject;
        mygrid = this.transform.FindChild("bg").FindChild("Scroll View").FindChild("Grid").GetComponent<UIGrid>();
        equipitemsprite = this.transform.FindChild("bg").FindChild("quantaoSprite").GetComponent<UISprite>();
        namelabel = this.transform.FindChild("bg").FindChild("NameLabel").GetComponent<UILabel>();
    }

    public void AddAddBtnListener()
    {
        UIEventListener.Get(colsebtn).onClick = OnClickClose;
    }

    //加载数据
    public void ShowInitData()
    {
        equipitemsprite.spriteName = roleEquipDataDic[equipmentid].EquipmentSpriteName;
        namelabel.text = Singleton<LanguageManager>.Instance.GetValue(roleEquipDataDic[equipmentid].EquipmentName, namelabel);
        EffectShow();
    }
    //装备效果的显示
    public void EffectShow()
    {
        // Runs over indices 0 to Count-2, so the final effect entry never gets a row of its own,
        // and an empty or one-entry list creates no rows. Example: four effects give three rows.
        for (int i = 0; i < roleEquipDataDic[equipmentid].EquipmentEffectList.Count - 1; i++)
        {
            equipmentinofitem = Instantiate(roleequipmodule.equipmentinofitem) as GameObject;
            equipmentinofitem.transform.parent = mygrid.transform;
            equipmentinofitem.transform.localScale = new Vector3(1, 1, 1);

            UISprite Spritename = equipmentinofitem.transform.FindChild("Spritename").GetComponent<UISprite>();
            UILabel levellabel = equipmentinofitem.transform.FindChild("tiaojianlabel").GetComponent<UILabel>();
            UILabel describelabel = equipmentinofitem.transform.FindChild("describe").GetComponent<UILabel>();
            UILabel name = equipmentinofitem.transform.FindChild("name").GetComponent<UILabel>();
            GameObject jiesuoSprite = equipmentinofitem.transform.FindChild("jiesuoSprite").gameObject;

            Spritename.spriteName = roleEquipDataDic[equipmentid].EquipmentEffectList[i].Effectsprite;
            // The level number itself, turned into a string, is used as the localization key.
            levellabel.text = Singleton<LanguageManager>.Instance.GetValue(roleEquipDataDic[equipmentid].EquipmentEffectList[i].Lv.ToString(), levellabel);
            describelabel.text = Singleton<LanguageManager>.Instance.GetValue(roleEquipDataDic[equipmentid].EquipmentEffectList[i].Describe, describelabel);
            name.text = Singleton<LanguageManager>.Instance.GetValue(roleEquipDataDic[equipmentid].EquipmentEffectList[i].Effectname, name);

            // A row counts as unlocked once the owned level reaches the effect level; GetEquipLv
            // is queried again for every row.
            if (roleEquipDataDic[equipmentid].EquipmentEffectList[i].Lv <= ModuleManager.Instance.GetModule<RoleEquipmentModule>().GetEquipLv(equipmentid))
            {
                jiesuoSprite.SetActive(false);
            }
            // Any row whose level equals the final entry's level shows the final entry's sprite,
            // name and description in place of its own.
            if (roleEquipDataDic[equipmentid].EquipmentEffectList[(roleEquipDataDic[equipmentid].EquipmentEffectList.Count - 1)].Lv == roleEquipDataDic[equipmentid].EquipmentEffectList[i].Lv)
            {
                Spritename.spriteName = roleEquipDataDic[equipmentid].EquipmentEffectList[(roleEquipDataDic[equipmentid].EquipmentEffectList.Count - 1)].Effectsprite;
                name.text = Singleton<LanguageManager>.Instance.GetValue(roleEquipDataDic[equipmentid].EquipmentEffectList[(roleEquipDataDic[equipmentid].EquipmentEffectList.Count - 1)].Effectname, name);
                describelabel.text = Singleton<LanguageManager>.Instance.GetValue(roleEquipDataDic[equipmentid].EquipmentEffectList[(roleEquipDataDic[equipmentid].EquipmentEffectList.Count - 1)].Describe, describelabel);
            }
        }
    }

    void OnClickClose(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common);
        StartCoroutine(waittime(0.2f));
    }

    private IEnumerator waittime(float waittime)
    {
        // The reverse scale tween starts first, and the window is closed only after the wait, so
        // the shrink plays before the window goes.
        Scale.PlayReverse();
        yield return new WaitForSeconds(waittime);
        UIManager.Instance.CloseUI(EnumUIType.ui_equipment_inof);
    }
}
