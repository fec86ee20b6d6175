using UnityEngine;

/// <summary>
/// Base of the UI panels. UIManager adds the panel's class to the prefab's instance and calls SetUIWhenOpening;
/// CloseUI calls Release.
/// </summary>
public abstract class BaseUI : MonoBehaviour
{
    private EnumObjectState state = EnumObjectState.None;

    /// <summary>
    /// Raised when State changes: sender, new state, old state.
    /// </summary>
    public event StateChangedHandler StateChanged;

    /// <summary>
    /// The panel's own UIPanel, where the panel sets it.
    /// </summary>
    protected UIPanel MainPanel;

    /// <summary>
    /// Set by a panel that opens with a scale tween.
    /// </summary>
    protected bool isTweenScal;

    /// <summary>
    /// Where the panel is in its life: Loading while it opens, Ready when open, Closing once released.
    /// </summary>
    public EnumObjectState State
    {
        get
        {
            return state;
        }
        protected set
        {
            if (value == state)
            {
                return;
            }
            EnumObjectState oldState = state;
            state = value;
            if (StateChanged != null)
            {
                StateChanged(this, state, oldState);
            }
        }
    }

    /// <summary>
    /// The type that the panel was opened as.
    /// </summary>
    public abstract EnumUIType GetUIType();

    /// <summary>
    /// Opens the panel at once: OnLoad, then OnLoadData with the parameters of the opening.
    /// </summary>
    public void SetUIWhenOpening(params object[] uiParams)
    {
        State = EnumObjectState.Loading;
        OnLoad();
        OnLoadData(uiParams);
        if (state == EnumObjectState.Loading)
        {
            State = EnumObjectState.Ready;
        }
    }

    /// <summary>
    /// Closes the panel: raises StateChanged (Closing) and destroys its object.
    /// </summary>
    public void Release()
    {
        State = EnumObjectState.Closing;
        Destroy(gameObject);
    }

    /// <summary>
    /// Finds the panel's objects and sets it up.
    /// </summary>
    protected virtual void OnLoad()
    {
    }

    /// <summary>
    /// Takes the parameters of the opening.
    /// </summary>
    protected virtual void OnLoadData(params object[] uiParams)
    {
    }

    /// <summary>
    /// Called each frame while the panel is open.
    /// </summary>
    protected virtual void OnUpdate(float deltaTime)
    {
    }

    /// <summary>
    /// Called once the panels opened with this one are there: a guide places its highlight on its target.
    /// </summary>
    protected virtual void OnSetTargetPos()
    {
    }

    void Start()
    {
        OnSetTargetPos();
    }

    void Update()
    {
        if (state == EnumObjectState.Ready)
        {
            OnUpdate(Time.deltaTime);
        }
    }
}
