/*
 * Loading screen controlled directly by other code rather than through the UI manager. Init must
 * run first, because it finds the child widgets that every property uses. Progress shows as a bar
 * plus a percent label. It moves either through SimulateProgressing, a tween from 0 to 1 over a
 * set time, or through SetProgressing, a tween from the current value to a target.
 * SimulatProgressingDone turns true when the simulated tween ends, or when a SetProgressing tween
 * ends at 1 or above; showing or hiding the screen clears it.
 */
using UnityEngine;
using System.Collections;

public class UILoading :MonoBehaviour 
{
    /**
     * 进度条显示控制
     */
    private GameObject progressBarObj;

    private UIProgressBar progressBar;

    /**
     * 关于游戏过程的文本
     */
    private UILabel labelLoadingDes;

    private UILabel labelVersion;

    private UILabel labelRate;

    private bool isDone;

    private float toProgress;


    public bool SimulatProgressingDone
    {
        get
        {
            return isDone;
        }
        private set
        {
            isDone = value;
        }
    }

    public bool Visible
    {
        get
        {
            return transform.gameObject.activeSelf;
        }
        set
        {
            transform.gameObject.SetActive(value);
            // Every visibility change hides the bar and clears the done flag; the bar stays hidden
            // until SimulateProgressing or SetProgressing shows it again.
            ProgressBarVisible  = false;
            SimulatProgressingDone = false;
        }
    }

    public bool ProgressBarVisible
    {
        get
        {
            return progressBarObj.activeSelf;
        }
        set
        {
            progressBarObj.SetActive(value);
            // Setting 0 moves only the bar, because the setter returns before touching the label,
            // so the percent text from the last run stays.
            Progress = 0;
        }
    }

    public string Describe
    {
        get
        {
            return labelLoadingDes.text; 
        }
        set
        {
          
            labelLoadingDes.text = value;
        }
    }

    public float Progress
    {
        get
        {
            return progressBar.value; 
        }
        set
        {
            // Values outside 0..1 are ignored and leave the bar where it was.
            if(value >= 0 && value <= 1)
            {
                progressBar.value = value;

                //过渡进度
                if(value <= 0)
                {
                    return;
                }


                // Truncated, not rounded: 0.567 shows "56%".
                string valueStr = ((int)(progressBar.value * 100)).ToString();
                valueStr += "%";
                labelRate.text = valueStr;

                // Puts the percent just right of the centered description; with widths 300 and 60,
                // x is 150 + 30 + 20 = 200.
                labelRate.transform.localPosition = new Vector3(labelLoadingDes.width / 2 + labelRate.width / 2 + 20,labelRate.transform.localPosition.y,labelRate.transform.localPosition.z);


            }else
            {
                return;
            }
        }
    }


    public void Init()
    {
        progressBarObj = transform.FindChild("progress_bar").gameObject;
        progressBar = progressBarObj.GetComponent<UIProgressBar>();
        labelLoadingDes = transform.FindChild("loading_des").GetComponent<UILabel>();
        labelRate = transform.FindChild("loading_des/rate").GetComponent<UILabel>();
        labelVersion = transform.FindChild("version").GetComponent<UILabel>();
        labelVersion.text = Singleton<LanguageManager>.Instance.GetValue("当前版本号：{0}", labelVersion, "1.2.1.1");
        labelRate.text = string.Empty;
        
    }

    public void SimulateProgressing(float duation)
    {
        SimulatProgressingDone = false;
        ProgressBarVisible = true;

        Hashtable ht = new Hashtable();
        ht.Add("from", 0);
        ht.Add("to", 1);
        ht.Add("time", duation);
        ht.Add("easetype", iTween.EaseType.easeOutQuad);
        // iTween calls these callbacks by method name on the target, so renaming onSimulating or
        // onSimulateDone breaks the updates and the done flag without any compile error.
        ht.Add("onupdate", "onSimulating");
        ht.Add("oncomplete", "onSimulateDone");
        ht.Add("oncompletetarget", gameObject);

        iTween.ValueTo(gameObject, ht);
    }

    /// <summary>
    /// 用于游戏进行过程中比如load完毕已经进度一段的情况下，继续展示进度
    /// </summary>
    /// <param name="val"></param>
    public void SetProgressing(float val)
    {
        // Showing the bar here resets Progress to 0, so a first call tweens from 0 rather than
        // from the last value.
        if (!ProgressBarVisible)
        {
            ProgressBarVisible = true;
        }
        toProgress = val;
        goToProgress(toProgress);
    }

    public void AddProgressing(float addVal)
    {
        if (!ProgressBarVisible)
        {
            ProgressBarVisible = true;
        }
    }

    private void goToProgress(float val)
    {
        Hashtable ht = new Hashtable();
        ht.Add("from", Progress);
        ht.Add("to", val);
        // With speed instead of time, the duration scales with distance: at speed 1, going from
        // 0.2 to 0.8 takes about 0.6 seconds.
        ht.Add("speed", 1);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("onupdate", "onGoing");
        ht.Add("oncomplete", "onGoingDone");
        ht.Add("oncompletetarget", gameObject);
        
        
        iTween.ValueTo(gameObject, ht);

    }

    void onGoing(float value)
    {
        Progress = value;
    }

    void onGoingDone()
    {
        // Only a tween that reaches 1 marks loading done; a SetProgressing call to a partial value
        // leaves the flag false.
        if (Progress >= 1f)
        {
            SimulatProgressingDone = true;
            return;
        }

    }

    void onSimulating(float value)
    {
        Progress = value;
    }

    void onSimulateDone()
    {
        SimulatProgressingDone = true;
    }
}
