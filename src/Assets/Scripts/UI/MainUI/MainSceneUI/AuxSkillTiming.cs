/*
 * Drives a radial timer on this object's sprite for an aura skill. ValidTiming starts the active
 * phase and shows whole seconds left on child 1, while CdTiming switches to a cooldown shown as
 * m:ss. Both calls set the state label on child 0 and refresh the aura skill panel. ResetTiming
 * stops only the cooldown phase.
 */
using UnityEngine;

public class AuxSkillTiming : MonoBehaviour {
    bool isStartTiming;
    bool isStartCdTiming;
    float validTime;
    float currentVTime;

    float cdTime;
    float currentCTime;

    public void ValidTiming(float validtime)
    {
        transform.GetChild(0).GetComponent<UILabel>().text = "释放";
        validTime = validtime;
        currentVTime = validtime;
        UIManager.Instance.GetUIObject(EnumUIType.ui_main_auxskill).GetComponent<UIAuxeSkill>().updataui();
        isStartTiming = true;
    }
    public void CdTiming(float cdtime,float validtime)
    {
        isStartTiming = false;
        transform.GetChild(0).GetComponent<UILabel>().text = "冷却";
        cdTime = cdtime;
        // The cooldown is shortened by the active time and floored at zero. For example, cdtime 60
        // and validtime 10 start at 50, and validtime 70 starts at 0.
        currentCTime = cdtime - validtime > 0? cdtime - validtime : 0;
        UIManager.Instance.GetUIObject(EnumUIType.ui_main_auxskill).GetComponent<UIAuxeSkill>().updataui();
        isStartCdTiming = true;
    }
    public void ResetTiming()
    {

        isStartCdTiming = false;
    }

    void Update()
    {
        if (isStartTiming)
        {
            // The counters keep decreasing past zero until another call changes the flags.
            currentVTime -= Time.deltaTime;
            transform.GetComponent<UISprite>().fillAmount = currentVTime / validTime;
            transform.GetChild(1).GetComponent<UILabel>().text = ((int)currentVTime).ToString();
        }
        if (isStartCdTiming)
        {
            currentCTime -= Time.deltaTime;
            transform.GetComponent<UISprite>().fillAmount = currentCTime / cdTime;
            // For example, 125.4 seconds left shows "2:05".
            transform.GetChild(1).GetComponent<UILabel>().text = Mathf.Floor(currentCTime / 60) + ":" + Mathf.Floor(currentCTime % 60).ToString("00");
        }
    }
}
